/*
 * Base for panels with a text label child, whose text can be switched among the localized names
 * from the asset and which can be resized and shifted to follow the parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUILabelPanel <Entity> : GUIElementEntity <Entity> , IGUILabelPanel, IGUISyncLabelPanel
	where Entity : GUIElementEntity <Entity>, new ()
{
	private enum ElementID
	{
		Element = 0,
	}

	private enum EntityID
	{
		Element = 0,
	}

	public enum ItemID
	{
		Label = 0,
	}

	public string[] labelNames;

	protected float offset;
	
	public GUILabelPanel()
	{
		initializeAction += OnInitialize;
		offset = 10;
	}

	public virtual string label { 
		get { var text = labelTransform.gameObject.GetComponent<Text>(); return text.text; }
		set { var text = labelTransform.gameObject.GetComponent<Text>(); text.text = value; }
	}

	public RectTransform labelTransform { get { return childItem[(int)ItemID.Label].transform as RectTransform; } }
	public virtual void SyncPanel(bool isPositionOnly, bool isLabelOnly =false)
	{
		// isPositionOnly skips all resizing; isLabelOnly resizes only the label. The shift adds
		// offset to the current x, so two calls with offset 10 move the label 20.
		var parentRect = parentItem.transform as RectTransform;

		if(!isPositionOnly)
		{
			if(!isLabelOnly)
			{
				SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, parentRect.rect.width);
			}

			labelTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, parentRect.rect.width);
		}

		labelTransform.localPosition = new Vector3(labelTransform.localPosition.x + offset, labelTransform.localPosition.y);
	}

	public virtual void ChangeLabel(int id)
	{
		// An out-of-range, null or empty entry keeps the current text, so empty strings in a
		// preset leave the previous label shown.
		if (labelNames == null || labelNames.Length <= id || labelNames[id] == null || labelNames[id].Length < 1)
		    return;
		label = ConvertString(labelNames[id]);
	}

	public ChildEntity GetChildEntity<ChildEntity>()
	{
		// Falls back to the first childEntity when the panel has no childElement.
		return childElement == null? (ChildEntity)(object)childEntity[(int)EntityID.Element] : (ChildEntity)(object)childElement[(int)ElementID.Element];
	}
	
	void OnInitialize(GUIInitializeActionData data)
	{
		var asset = data.asset;
		labelNames = asset.labelNames;
		labelTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, selfTransform.rect.width);
		ChangeLabel(0);

		// Without itemOffset, the shift stays at the constructor's 10.
		if (asset.itemOffset == null)
			return;

		offset = asset.itemOffset[0].x;
	}
}
