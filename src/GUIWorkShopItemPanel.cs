/*
 * Scrolling table of workshop items. AttachPrefabs builds a title row and a grid of text cells
 * with one column per RowType, as many rows as fit the list height. Subscribe loads items and
 * resets the view. SetNextCursor and SetPrevCursor move the selection, sliding the visible window
 * of items and toggling the up/down arrows. current is the selected item index and cursor is its
 * visible row. Each move refreshes the page counter and the description pane inside the windows
 * given by AttachWindows. AttachWindows and AttachPrefabs must run before Subscribe, and Dispose
 * destroys the title clones and cells.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

public class GUIWorkShopItemPanel : Image,IDisposable,IGUICursorManager {
	public enum RowType {
		Title = 0,
		Author,
		StageMode,
		StageCategory,
		StageSize,
		StageRank,

		Max
	};

	private enum WindowType {
		WorkShopItemPage = 0,
		WorkShopItemDescription,

		Max
	};


	/// <summary>
	/// Indexed [row, column], each entry is the Text child of a cloned prefab, so its parent is the
	/// cell object.
	/// </summary>
	private GameObject[,] sheet;		// ここに GameObject を設定していく
	private GameObject[] windows;
	private IWorkShopItem[] items;

	public int current { get; set; }
	/// <summary>
	/// currentMin is the first shown item (inclusive) and currentMax is the end of the shown range
	/// (exclusive).
	/// </summary>
	private int currentMin;
	private int currentMax;
	
	/// <summary>
	/// Visible row of the selection, between 0 and cursorMax.
	/// </summary>
	private int cursor;
	
	public int cursorMax {
		get {
			return rowNum - 1;
		}
	}
	
	public int itemMax {
		get {
			return items.Length;
		}
	}

	public RectTransform cursorTransform {
		get {
			return bodyTransform.FindChild("Cursor") as RectTransform;
		}
	}
	
	public bool cursorActive {
		set {
			cursorTransform.gameObject.SetActive(value);
		}
	}
	 
	public RectTransform upArrowTransform {
		get {
			return bodyTransform.FindChild("Up") as RectTransform;
		}
	}
	
	public RectTransform downArrowTransform {
		get {
			return bodyTransform.FindChild("Down") as RectTransform;
		}
	}

	private RectTransform titleTransform {
		get {
			return transform.FindChild("Title") as RectTransform;
		}
	}
	
	private RectTransform bodyTransform {
		get {
			return transform.FindChild("Body") as RectTransform;
		}
	}

	private RectTransform listTransform {
		get {
			return bodyTransform.FindChild("List") as RectTransform;
		}
	}
	
	private RectTransform pageTransform {
		get {
			return windows[(int)WindowType.WorkShopItemPage].transform as RectTransform;
		}
	}

	
	private RectTransform descriptionTransform {
		get {
			return windows[(int)WindowType.WorkShopItemDescription].transform.FindChild("Description") as RectTransform;
		}
	}
	
	private RectTransform authorTransform {
		get {
			var t = windows[(int)WindowType.WorkShopItemDescription].transform.Find("Extend");
			return t.Find("Author") as RectTransform;
		}
	}
	
	private RectTransform rankTransform {
		get {
			var t = windows[(int)WindowType.WorkShopItemDescription].transform.Find("Extend");
			return t.Find("Rank") as RectTransform;
		}
	}

	private int fieldNum {
		get {
			return (int)RowType.Max;
		}
	}
	
	/// <summary>
	/// Total cells divided by the column count, which is the first dimension of sheet. This needs
	/// AttachPrefabs to have run.
	/// </summary>
	private int rowNum {
		get {
			return sheet.Length/fieldNum;
		}
	}

	private bool verify;
	public bool isVerify {
		get {
			return verify;
		}
		
		// Setting false hides both arrows and blanks every cell. Setting true only records the
		// flag.
		set {
			verify = value;
			if(value) {
				return;
			}
			upArrowTransform.gameObject.SetActive(false);
			downArrowTransform.gameObject.SetActive(false);
			ResetSheet();
		}
	}
	
	private void ResetSheet() {
		foreach(var itt in sheet) {
			if(itt == null) {
				continue;
			}
			var text = itt.GetComponent<Text>();
			text.text = string.Empty;
		}
	}

	/// <summary>
	/// Recurses over the whole subtree. Objects named "Arrow" keep their own width, but their
	/// children are still resized.
	/// </summary>
	private void SetSizeWithCurrentAnchorsHorizontal(RectTransform restTransform, float w) 
	{
		// RectTransform の restTransform.SetSizeWithCurrentAnchors で適当に height を指定すると
		// 矩形が伸び、 hierarchy 上に記述されている GameObject と矩形の高さが乖離してしまう
		// 使用対象である "矢印" は高さが変わるとまずいので除外する
		if(restTransform.gameObject.name != "Arrow") {
			restTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, w);
		}

		for(var i = 0; i < restTransform.childCount; ++i) {
			SetSizeWithCurrentAnchorsHorizontal(restTransform.GetChild(i) as RectTransform, w);
		}
	}
	
	private void SetPage(int index) {
		var obj = pageTransform.GetChild(0);
		var text = obj.gameObject.GetComponent<Text>();
		
		// For example, index 0 with 12 items shows "1/12".
		text.text = (index+1).ToString() + "/" + items.Length;
	}
	
	private String ConvertString(String s) {
		return Message.Get(s);
	}
	
	private void SetDescription(int index) {
		var item = items[index];
		var obj = descriptionTransform.GetChild(0);
		var text = obj.gameObject.GetComponent<Text>();
		
		text.text = ConvertString("CM_DETAIL_01") + item.description;
		
		var obj2 = authorTransform.GetChild(0);
		var text2 = obj2.gameObject.GetComponent<Text>();
		
		text2.text = ConvertString("CM_DETAIL_02") + item.author;
		
		var obj3 = rankTransform.GetChild(0);
		var text3 = obj3.gameObject.GetComponent<Text>();
		
		// stageRankRate is scaled by 100 and truncated, so 0.876 shows as 87.
		text3.text =  ConvertString("CM_DETAIL_03") + (uint)(item.stageRankRate*100) + "%(" + item.votesNumber + ConvertString("CM_DETAIL_04") + ")";
	}
	
	public void AttachWindows(GameObject[] windows) {
		this.windows = windows;
	}

	/// <summary>
	/// prefabs needs at least fieldNum entries. Entry 0 gives the row height and cell text colour,
	/// and entry 1 gives the title text colour.
	/// </summary>
	public void AttachPrefabs(GameObject[] prefabs) {
		float width = 0.0f;

		for(var i = 0; i < fieldNum; ++i) {
			var itt = prefabs[i];
			var ins = (itt.transform as RectTransform);
			width += ins.rect.width;
		}

		// 横幅を調整
		SetSizeWithCurrentAnchorsHorizontal(bodyTransform, width);
		titleTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);

		// um holds each column's x centre. Column 0 is left-aligned in the list, and each later
		// column adds half of the previous width and half of its own. With list width 300 and
		// widths 100, 80, 120, this gives -100, -10, 90.
		var um = new float[fieldNum];
		for(var i = 0; i < fieldNum; ++i) {
			var prefab = prefabs[i];
			var prefabTransform = prefab.transform as RectTransform;
			if(i == 0) {
				// 左から順に prefab の左端に合わせて矩形内の左端を指している
				um[i] = -(listTransform.rect.width - prefabTransform.rect.width) * 0.5f;
			}
			else {
				um[i] += um[i-1];
			}

			// The last column has no next column to prepare.
			if(i == fieldNum - 1) {
				break;
			}
			um[i+1] = prefabTransform.rect.width * 0.5f;
			
			var prefabTransform1 = prefabs[i+1].transform as RectTransform;
			um[i+1] += prefabTransform1.rect.width * 0.5f;			
		}

		var lineRectTransform = prefabs[1].transform as RectTransform;
		var lineTextTransform = lineRectTransform.Find("Text");
		var lineText = lineTextTransform.GetComponent<Text>();

		// Title clones get centred text in the line colour and are stretched to the title height.
		for(int i = 0; i < fieldNum; ++i) {
			var itt = prefabs[i];
			var ins = Instantiate<GameObject>(itt);
			var textTransform = ins.transform.Find("Text");
			var text = textTransform.GetComponent<Text>();
			textTransform.localPosition = new Vector3(0.0f, textTransform.localPosition.y, textTransform.localPosition.z);
			text.color = lineText.color;
			text.alignment = TextAnchor.MiddleCenter;
			RectTransform rt = ins.transform as RectTransform;
			rt.SetParent(titleTransform);
			rt.localPosition = new Vector3(um[i], 0);
			rt.localScale = Vector3.one;
			rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, titleTransform.rect.height);
			ins.SetActive(true);
		}


		var cursorRectTransform = prefabs[0].transform as RectTransform;
		var cursorTextTransform = cursorRectTransform.Find("Text");
		var cursorText = cursorTextTransform.GetComponent<Text>();
		cursorTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cursorRectTransform.rect.height);

		// list の高さ方向で自由に生成できる列数
		int row = (int)(listTransform.rect.height / cursorRectTransform.rect.height);
		listTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cursorRectTransform.rect.height * row);
		sheet = new GameObject[row, fieldNum];

		// ur starts at the centre of the top row, (240-40)/2 = 100 in the example, and drops by
		// one row height per row.
		var ur = (listTransform.rect.height - cursorRectTransform.rect.height) * 0.5f;
		for(int j = 0; j < row; ++j) {
			for(int i = 0; i < fieldNum; ++i) {
				var itt = prefabs[i];
				var ins = Instantiate<GameObject>(itt);
				var imagettransform = ins.transform.Find("Image");
				imagettransform.gameObject.SetActive(false);

				var textttransform = ins.transform.Find("Text");
				var text = textttransform.GetComponent<Text>();
				text.color = cursorText.color;

				ins.transform.SetParent(listTransform);
				ins.transform.localPosition = new Vector3(um[i], ur, 1);
				ins.transform.localScale = Vector3.one;
				ins.SetActive(true);
				// Any TextLabel is stripped so the cell shows only what SetField and ResetSheet
				// write.
				var tl = textttransform.GetComponent<TextLabel>();
				if(tl != null) {
					GameObject.Destroy(tl);
				}
				
				sheet[j, i] = textttransform.gameObject;
			}
		
			ur -= cursorRectTransform.rect.height;
		}

		ResetSheet();
	}

	/// <summary>
	/// Cells are gathered into a flat array and cleared from sheet before being destroyed.
	/// </summary>
	public void Dispose() {
		for(var i = titleTransform.childCount; i-- > 0; ) {
			var itt = titleTransform.GetChild(i);
			GameObject.Destroy(itt.gameObject);
		}

		var temp = new GameObject[rowNum * fieldNum];
		for(var j = 0; j < rowNum; ++j) {
			for(var i = 0; i < fieldNum; ++i) {
				temp[j * fieldNum + i] = sheet[j, i];
				sheet[j, i] = null;
			}
		}
		
		for(var i = temp.Length; i-- > 0; ) {
			GameObject.Destroy(temp[i]);
		}
	}
	
	private void SetField(int index, RowType field, String value) {
		var obj = sheet[index, (int)field];

		var text = obj.GetComponent<Text>();
		text.text = value;
	}

	private void SetField(int index, IWorkShopItem item) {
		SetField(index, RowType.Title, item.title);
		SetField(index, RowType.Author, item.author);
		SetField(index, RowType.StageMode, item.stageMode);
		SetField(index, RowType.StageCategory, item.stageCategory);
		SetField(index, RowType.StageSize, item.stageSize);
		SetField(index, RowType.StageRank, item.stageRankMark);
	}
	
	// より下位のオブジェクトの順で値を入れていく
	private void SetField() {
		// Fills visible rows from currentMin onward. With 3 items and 6 rows, only rows 0–2 are
		// written, and the rest stay blank from ResetSheet.
		for(var i = 0; i < Math.Min(items.Length, rowNum); ++i) {
			var item = items[currentMin+i];
			SetField(i, item);
		}
	}
	

	/// <summary>
	/// items must be non-empty, because the cursor is placed on item 0 and its description is read.
	/// </summary>
	public void Subscribe(IWorkShopItem[] items) {
		isVerify = true;
		ResetSheet();

		this.items = items;
		
		currentMin = 0;
		// currentMax starts at rowNum even when there are fewer items. The down arrow compares it
		// with items.Length.
		currentMax = rowNum;
		
		SetField();

		ChangeCursor(0);
	}

	/// <summary>
	/// With isSync, the visible row equals the item index, which only holds while currentMin is 0,
	/// as in ChangeCursor. The cursor's y is taken from the row's cell object.
	/// </summary>
	private void SetCursor(int index, bool isSync) {
		current = index;

		if(isSync) {
			cursor = index;
		}
		
		SetPage(index);
		SetDescription(index);
		
		// current が min と max の間にあることは保障されている

		var p = sheet[cursor, 0].transform.parent;
		cursorTransform.localPosition = new Vector3(cursorTransform.localPosition.x, p.transform.localPosition.y);
	}
	
	/// <summary>
	/// Stepping to currentMax scrolls the window by one. With 6 rows, 10 items and current 5, index
	/// 6 sets currentMin 1 and currentMax 7, the down arrow stays on since 7 &lt; 10, and cursor
	/// stays clamped at 5.
	/// </summary>
	private void SetCursor(int index) {
		if(index > current) {
			// next
			if(index == currentMax) {
				// show down
				++currentMin;
				
				upArrowTransform.gameObject.SetActive(true);
				downArrowTransform.gameObject.SetActive(((++currentMax) < items.Length));
				
				SetField();
			}
			cursor = Math.Min(cursor + 1, cursorMax);
		}
		else if(index < current) {
			// back
			if(index == currentMin-1) {
				// show up
				--currentMax;
				
				upArrowTransform.gameObject.SetActive(((--currentMin) > 0));
				downArrowTransform.gameObject.SetActive(true);
				
				SetField();
			}
			cursor = Math.Max(cursor - 1, 0);
		}
		
		SetCursor(index, false);
	}
	
	private void ChangeCursor(int index) {
		upArrowTransform.gameObject.SetActive(false);
		downArrowTransform.gameObject.SetActive(currentMax < items.Length);

		SetCursor(index, true);
	}

	/// <summary>
	/// With the down arrow shown, the step may scroll. Otherwise it is clamped to the last visible
	/// row and the last item, so current stays at the end.
	/// </summary>
	public void SetNextCursor() {		
		if(downArrowTransform.gameObject.activeSelf) {
			SetCursor(current + 1);
		}
		else {
			SetCursor(Math.Min(current + 1, Math.Min(currentMax-1, items.Length - 1)));
		}
	}
	
	/// <summary>
	/// Without the up arrow, the step is clamped at item 0.
	/// </summary>
	public void SetPrevCursor() {
		if(upArrowTransform.gameObject.activeSelf) {
			SetCursor(current - 1);
		}
		else {
			SetCursor(Math.Max(current - 1, 0));
		}
	}

}
