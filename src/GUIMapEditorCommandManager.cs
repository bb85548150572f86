/*
 * Turns menu and dialog commands from the map editor GUI into calls on the delegates and editor
 * state exposed by the base class. It keeps a stack of windows in gui: element 0 is the menu bar
 * and the last element is the active dialog. A dialog opens by disabling the top window, making a
 * masked window through resourceManager and pushing it; CloseWindow pops it and re-enables the
 * window below, unless error IDs are queued, in which case it shows an error window instead.
 * Deletions wait on a yes/no commitWindow. When a user map test run ends well, EndGame asks
 * Steamworks for published items, and Subscribe either opens the upload form or, once temporary
 * holds the form data, stages the files and uploads them.
 */
using UnityEngine;
using System;
using MoonSharp.Interpreter;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
/// <summary>
/// マップビルダー側が必要とするGUIコマンド
/// </summary>
public class GUIMapEditorCommandManager : GUIMapEditorPropertyManager
{
	/// <summary>
	/// 一時保存用
	/// </summary>
	private IGUIRequestData temporary = null;
	//
	/// <summary>
	/// 文字列を更新するかどうか
	/// </summary>
	private bool isSavePanelText = true;
	
	/// <summary>
	/// ユーザーマップのアップロードを許可するかどうか
	/// アップロードテスト時
	/// </summary>
	private bool isUpload = false;
	
	/// <summary>
	/// Factory for every window opened here; each dialog is made through its Instantiate.
	/// </summary>
	protected GUIResourceManager resourceManager = null;
	
	/// <summary>
	/// Made on the first successful EndGame, when its subscribe, upload and upload-error listeners
	/// are also registered, so they are added only once.
	/// </summary>
	protected SteamworksController steamworksController = null;
	/// <summary>
	/// GUIリスト
	/// </summary>
	protected List<IGUIEntity> gui = new List<IGUIEntity>();
	
	/// <summary>
	/// Tab panel that shows the selected item; hidden in start mode and while a game runs.
	/// </summary>
	protected GUITabWindow tabbar = null;
	
	/// <summary>
	/// Shows the stage name as title and the area name as message; OpenStageNameWindow must have
	/// run before any member that touches it.
	/// </summary>
	protected GUIStageNameWindow stageNameWindow = null;
	
	/// <summary>
	/// Non-null while a delete confirmation is open; CloseWindow pops nothing while it is set.
	/// </summary>
	protected GUIYesNoWindow commitWindow = null;
	
	/// <summary>
	/// Error IDs queued for the next CloseWindow; null means none are pending.
	/// </summary>
	protected int[] errorList = null;
	//
	/// <summary>
	/// メニューバー
	/// </summary>
	protected GUIMenubar menubar { get { return gui[0] as GUIMenubar; } }
	//
	/// <summary>
	/// タイトル画面用のモードへ変更
	/// </summary>
	public bool isStartMode { get { return menubar.isStartMode; } set {
			// Leaving start mode closes the top window (the warning window pushed by
			// OpenStartWindow, or the pending errors instead) and turns select mode off.
			menubar.isStartMode = value;
			//メニューバーのステージスタートモードを保存
			tabbar.SetActive(!value);
			stageNameWindow.SetActive(!value);
			if (!value) {
				CloseWindow();
				// Goes through the setter below, which calls RefreshSelectPanel(false); the setter
				// never writes the editor field that the getter reads.
				isSelectMode = false;
			}
		} }
	//
	/// <summary>
	/// セレクトモード
	/// </summary>
	public bool isSelectMode {
		get {
			Type type = typeof(MapEditorApplication);
			// Reads a non-public field of the running MapEditorApplication by reflection; the
			// flags match it whether it is static or instance.
			FieldInfo field = type.GetField("isSelectMode", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
			return (bool)field.GetValue(mapEditor);
		}
		set {
			// Entering select mode with nothing selected clears the tab element; every other case
			// rebuilds the panel with the new mode.
			if (value && itemParameter == null) {
				tabbar.DeleteElement();
			} else {
				RefreshSelectPanel(value);
			}
		}
	}
	/// <summary>
	/// 実行モード
	/// </summary>
	public bool isExecuteMode {
		// Only a setter is provided. Entering execution hides the stage name window; leaving it
		// shows the menu bar and tab bar again.
		set {
			menubar.isExecute = value;
			stageNameWindow.SetActive(!value);
			//選択されているアイテムを無効化する
			if (value && isSavePanelText) {
				RefreshSelectObject();
			}
			if (!value) {
				menubar.SetActive(true);
				tabbar.SetActive(true);
			}
			if (value || !isUserMapMode)
				return;
			// Example: an upload test that ends without escaping gives EndGame(true) and starts
			// the Steam query; after an escape, EndGame(false) returns at once. isUpload is reset
			// so the next run does not upload unless asked again.
			EndGame((!isEscapeMode) && isUpload);
			isUpload = false;
		}
	}
	
	//
	/// <summary>
	/// 実行できるかにかかわらず　編集可能かどうか
	/// </summary>
	public bool isExecutable { get { return !isStartMode && !isUserMapMode && menubar.interactable; } }
	/// <summary>
	/// ユーザーマップを実行しているかどうか
	/// </summary>
	public bool isUserMapMode;
	/// <summary>
	/// マップを試験中かどうか
	/// </summary>
	public bool isPublishTestMode;
	/// <summary>
	/// 脱出を試みたかどうか
	/// </summary>
	public bool isEscapeMode { get; set; }
	//
	/// <summary>
	/// Refreshをセットしてからの画面処理
	/// </summary>
	private Action Refresh = null;

	public GUIMapEditorCommandManager() : base()
	{
	}

	/// <summary>
	/// エラーをリストアップ
	/// </summary>
	/// <param name="id">Error.</param>
	protected void AddErrorID(int[] id)
	{
		// Appends to a new array and keeps duplicates: {1} plus {5} gives {1,5}.
		var errors = new List<int>();
		if (errorList != null) errors.AddRange(errorList);
		errors.AddRange(id);
		errorList = errors.ToArray();
	}

	protected void AddErrorID(int id)
	{
		AddErrorID(new int[]{id});
	}

	protected void ClearErrorID()
	{
		errorList = null;
	}

	/// <summary>
	/// Pushes an error window that lists all queued IDs, then clears the queue so that closing it
	/// pops normally.
	/// </summary>
	protected void OpenErrorWindow()
	{
		//ウィンドウを実は無効にしておく
		gui[gui.Count - 1].interactable = false;
		GUIErrorWindow window = resourceManager.Instantiate<GUIErrorWindow>(true, true);
		window.AddListener<UnityEngine.Events.UnityAction>(window.buttonID, new UnityEngine.Events.UnityAction(CloseWindow));
		window.SetMessage(errorList);
		gui.Add(window);
		ClearErrorID();
	}

	protected void CloseWindow()
	{
		// The else branch pops the top window and needs at least two entries, so the menu bar
		// stays. Errors queued while a confirmation is open are dropped by the final clear.
		if (commitWindow == null) {
			if (errorList != null) {
				OpenErrorWindow();
			} else {
				gui[gui.Count - 1].Dispose();
				gui.RemoveAt(gui.Count - 1);
				gui[gui.Count - 1].interactable = true;
			}
		}
		ClearErrorID();
	}
	//
	protected IEnumerable LoadStage(IGUIRequestData request)
	{
		// Element 0 is the stage name. Every path returns null, so callers get nothing to
		// enumerate.
		string[] parameters = request.GetRequestData() as string[];
		if (parameters == null || parameters.Length < 1)
			return null;
		string stageName = parameters[0];
		if (LoadAction == null)
			return null;
		//ステージをロードしてステージ名ウィンドウを見えなくする
		stageNameWindow.SetActive(false);
		LoadAction(stageName);
		//スタートモードを終わる
		if (isStartMode)
			isStartMode = false;
		return null;
	}
	//

	public IEnumerable CreateArea(IEnumerable parameters)
	{
		// A duplicate area name queues error 1 and creates nothing; the error appears at the next
		// CloseWindow. Example: areas {"A","B"} with "B" requested.
		if (CreateAreaAction == null)
			return null;
		string[] areaNames = parameters as string[];
		string name = areaNames[0];
		//エリアが重複していたら止める
		foreach (string areaName in areaNameList) {
			if (areaName != name)
				continue;
			AddErrorID(1);
			return null;
		}
		//エリアを作る
		CreateAreaAction(name);


		// Refreshes the title bar so it shows the new area.
		SetStageNameInformation(stageBuilder.CurrentStageData.stageName, name);

		return null;
	}
	
	
	public IEnumerable ChangeArea(IGUIRequestData request)
	{
		//動的キャストが通らない(データにかかわらずnullの場合)はすぐにstopさせる
		if (request == null)
			return null;
		// The request must also be the combo box itself; its selected index picks both the area to
		// switch to and the name to display.
		GUIComboBoxWindow combo = request as GUIComboBoxWindow;
		string[] parameters = request.GetRequestData() as string[];
		if (parameters == null || parameters.Length < 1)
			return null;
		int id = combo.GetID();
		ChangeAreaAction(id);

		SetStageNameInformation(stageBuilder.CurrentStageData.stageName, areaNameList[id]);

		return null;
	}

	//
	public IEnumerable DeleteArea(IGUIRequestData request)
	{
		string[] parameters = request.GetRequestData() as string[];
		if (parameters == null || parameters.Length < 1)
			return null;
		// The last remaining area cannot be deleted, so error 5 is queued instead.
		if (areaNameList.Length == 1) {
			AddErrorID(5);
			return null;
		} else {
			if (stageBuilder == null)
				return null;
			//ウィンドウを実は無効にしておく
			gui[gui.Count - 1].interactable = false;
			commitWindow = resourceManager.Instantiate<GUIYesNoWindow>(true, true);
			commitWindow.SetMessage(1);
			commitWindow.AddListener<UnityEngine.Events.UnityAction>(commitWindow.buttonID, new UnityEngine.Events.UnityAction(delegate {
				//削除
				int num = areaNameList.Length;
				// areaNameList is rebuilt on every read, so the loop walks backwards and a removal
				// never shifts indices still to be checked. Example: {A,B,C} deleting B checks C,
				// removes index 1, then checks A.
				while (num-- > 0)
				{
					foreach (string word in parameters)
					{
						if (areaNameList[num] != word)
							continue;
						RemoveAreaAction(num);
					}
				}
				// Clearing commitWindow first lets the CloseWindow listeners added after it
				// actually pop windows.
				commitWindow = null;
			}),  new UnityEngine.Events.UnityAction(delegate {
				//処理中断
				commitWindow = null;
			}));
			
			commitWindow.AddListener<UnityEngine.Events.UnityAction>(commitWindow.buttonID, new UnityEngine.Events.UnityAction(CloseWindow), new UnityEngine.Events.UnityAction(CloseWindow));
			// A further CloseWindow is added so that, once the confirmation is popped, the window
			// beneath it is closed too.
			commitWindow.AddListener<UnityEngine.Events.UnityAction>(commitWindow.buttonID, new UnityEngine.Events.UnityAction(CloseWindow));
			gui.Add(commitWindow);
		}
		
		return null;
	}
	/// <summary>
	/// ステージを削除する(ステージダイアログのもの)
	/// </summary>
	/// <param name="request">リクエスト情報</param>
	public IEnumerable DeleteStage(IGUIRequestData request)
	{
		string[] parameters = request.GetRequestData() as string[];
		if (parameters == null || parameters.Length < 1)
			return null;
		if (stageBuilder == null)
			return null;
		//ウィンドウを実は無効にしておく
		gui[gui.Count - 1].interactable = false;
		commitWindow = resourceManager.Instantiate<GUIYesNoWindow>(true, true);
		commitWindow.SetMessage(0);
		commitWindow.AddListener<UnityEngine.Events.UnityAction>(commitWindow.buttonID, new UnityEngine.Events.UnityAction(delegate {
			//削除
			string name = parameters[0];
			// Deleting the open stage defers OpenStartWindow through Refresh, so it runs after the
			// windows have closed.
			if (name == stageBuilder.CurrentStageData.stageName)
				Refresh = () => OpenStartWindow();
			stageBuilder.RemoveStage(name);
			commitWindow = null;
		}),  new UnityEngine.Events.UnityAction(delegate {
			//処理中断
			commitWindow = null;
		}));

		commitWindow.AddListener<UnityEngine.Events.UnityAction>(commitWindow.buttonID, new UnityEngine.Events.UnityAction(CloseWindow), new UnityEngine.Events.UnityAction(CloseWindow));
		commitWindow.AddListener<UnityEngine.Events.UnityAction>(commitWindow.buttonID, new UnityEngine.Events.UnityAction(CloseWindow));
		// Added last, so the start window is pushed onto the stack after it has been cleaned;
		// Refresh is reset so it fires once.
		commitWindow.AddListener<UnityEngine.Events.UnityAction>(commitWindow.buttonID, new UnityEngine.Events.UnityAction(new Action(() => {
			if (Refresh == null)
				return;
			Refresh();
			Refresh = null;
		})));
		gui.Add(commitWindow);
		return null;
	}
	//

	/// <summary>
	/// ステージを作る
	/// </summary>
	/// <param name="parameters">パラメータ(string型を3つ入れている)</param>
	public IEnumerable CreateStage(IEnumerable parameters)
	{
		// The indexes are [0] stage name, [1] area name and [2] author, which differs from the
		// order the variables are declared in.
		string[] param = parameters as string[];
		string stageName = param[0];
		string author = param[2];
		string areaname = param[1];
		if (CreateNewStageAction == null)
			return null;
		CreateNewStageAction(stageName, author, areaname);

		SetStageNameInformation(stageName, areaname);

		if (isStartMode)
			isStartMode = false;

		return null;
	}

	public IEnumerable SaveStage(IEnumerable parameters)
	{
		if (SaveStageAction == null)
			return null;
		// Null parameters save with an empty name and an empty author.
		if (parameters == null) {
			SaveStageAction(string.Empty, string.Empty);
		} else {
			string[] param = parameters as string[];
			string stageName = param[0];
			string author = param[1];
			SaveStageAction(stageName, author);
		}
		return null;
	}

	public void SetStageNameInformation(string stageName, string areaName)
	{
		stageNameWindow.SetTitle(stageName);
		stageNameWindow.SetMessage(areaName);
	}

	public void SetStageNameInformation()
	{
		stageNameWindow.SetActive(true);
		// Uses the editor's current area index, so the window shows the area being edited.
		SetStageNameInformation(stageBuilder.CurrentStageData.stageName, areaNameList[editAreaId]);
	}
	/// <summary>
	/// アップロード用ファイルを作成
	/// </summary>
	/// <returns>作成されたディレクトリのパス</returns>
	private string CreateUploadMapData(string name)
	{
		// Deletes and recreates the staging folder, then builds uploadfolder/name holding the
		// stage file and a subfolder uploadfolder/name/name. Files are copied from
		// sourcefolder/name, matched by the item file tail.
		string uploadfolder = SteamworksParameter.uploadfolder;
		//ファイル作成準備
		if (Directory.Exists(uploadfolder)) {
			Directory.Delete(uploadfolder, true);
		}
		Directory.CreateDirectory(uploadfolder);
		//フォルダ作成
		uploadfolder += "/" + name;
		Directory.CreateDirectory(uploadfolder);
		string jsonName = name + SteamworksParameter.itemFileTail;
		File.Copy(SteamworksParameter.sourcefolder + "/" + jsonName, uploadfolder + "/" + jsonName, true);
		//画像等の作成
		string graphdir = uploadfolder + "/" + name;
		Directory.CreateDirectory(graphdir);
		string[] graphpath = Directory.GetFiles(SteamworksParameter.sourcefolder + "/" + name, "*" + SteamworksParameter.itemFileTail);
		foreach (string path in graphpath) {
			// Splitting on both separators gets the bare file name whatever separator the returned
			// path uses.
			string[] paths = path.Split(new char[]{'/', '\\'});
			File.Copy(path, graphdir + "/" + paths[paths.Length - 1], true);
		}
		return uploadfolder;
	}

	/// <summary>
	/// ワークショップへアップロードする処理 -編集: 成功した
	/// </summary>
	/// <param name="item">Item.</param>
	private void CompletedUploadMapCommand(IWorkShopItem item)
	{
		// Clearing temporary makes the next Subscribe callback open the form again instead of
		// uploading. The browser opens the item page built from the URL and the published file ID.
		temporary = null;
		if (Directory.Exists(SteamworksParameter.uploadfolder)) {
			Directory.Delete(SteamworksParameter.uploadfolder, true);
		}
		Application.OpenURL(SteamworksParameter.steamURL + item.publishedFileID.ToString());
	}

	/// <summary>
	/// ワークショップへアップロードする処理 -編集: 失敗した
	/// </summary>
	private void NotCompletedUploadMapCommand()
	{
		// Clears the pending form data, shows error 8 and removes the staging folder.
		temporary = null;
		AddErrorID(8);
		OpenErrorWindow();
		if (Directory.Exists(SteamworksParameter.uploadfolder)) {
			Directory.Delete(SteamworksParameter.uploadfolder, true);
		}
	}
	/// <summary>
	/// ステマアップロード用の処理
	/// </summary>
	/// <param name="items">Items.</param>
	/// <param name="page">Page.</param>
	private void Subscribe(IWorkShopItem[] items, uint page)
	{
		// Runs in two phases. While temporary is null, the result only opens the upload form,
		// pre-filled from the first existing item if there is one. After the form's button stores
		// its data and queries again, the files are staged and uploaded, as a new item when items
		// is null and as an update otherwise.
		GUIUploadRequestData request = temporary as GUIUploadRequestData;
		//リクエストがあったらアップロード情報を作成
		if (request != null) {
			string uploadfolder = CreateUploadMapData(request.Title);
			if (uploadfolder != null) {
				//UGC用パラメーターを作成してアップロード
				if (items == null) {
					Debug.Log("Create:" + request.Title);
					steamworksController.UploadItem(new SteamworksRequestUploadItemCommand.CommandParameter(request.Title, request.Author, request.StageMode, request.StageCategory, request.StageSize, request.Description, false));
				} else {
					Debug.Log("Update[" + items.Length + "]:" + request.Title);
					steamworksController.UploadItem(new SteamworksRequestUploadItemCommand.CommandParameter(request.Title, request.Author, request.StageMode, request.StageCategory, request.StageSize, request.Description, true));
				}
				//セットしたUGC用パラメーターを可視化
				Debug.Log("author:" + request.Author);

				Debug.Log("stageMode:" + request.StageMode);

				Debug.Log("stageCategory:" + request.StageCategory);

				Debug.Log("stageSize:" + request.StageSize);

				Debug.Log("description:" + request.Description);
			} else {
				//専用メソッドへ
				NotCompletedUploadMapCommand();
			}
		} else if (items != null) {
			OpenUploadMapWindow(items[0]);
		} else {
			OpenUploadMapWindow();
		}
	}
	/// <summary>
	/// タイトルメニューウィンドウを開く
	/// </summary>
	public void OpenStartWindow()
	{
		//ゲームスタートモードへ移行する(メニューバー以外は消える))
		isStartMode = true;
		// Start mode hides the tab bar and stage name window; the warning window is pushed without
		// a mask.
		GUIWarningWindow window = resourceManager.Instantiate<GUIWarningWindow>(false, false);
		gui.Add(window);
	}
	/// <summary>
	/// ステージ名情報ウィンドウを開く
	/// </summary>
	public void OpenStageNameWindow()
	{
		stageNameWindow = resourceManager.Instantiate<GUIStageNameWindow>(false, false);
		
		SetStageNameInformation(string.Empty, string.Empty);
	}
	/// <summary>
	/// ユーザーマップアップロードウィンドウを開く(再アップロード用)
	/// </summary>
	private void OpenUploadMapWindow(IWorkShopItem item)
	{
		//ウィンドウを実は無効にしておく
		gui[gui.Count - 1].interactable = false;
		GUIUploadWindow window = resourceManager.Instantiate<GUIUploadWindow>(true, true);
		// The upload window is the top of the stack when its button fires, so the form data is
		// read from gui's last entry. Title and author come from the current stage, then the stage
		// is queried again so that Subscribe takes the upload path.
		window.AddListener<UnityEngine.Events.UnityAction>(window.buttonID, new UnityEngine.Events.UnityAction(delegate {
			string title = stageBuilder.CurrentStageData.stageName;
			GUIUploadWindow up = gui[gui.Count - 1] as GUIUploadWindow;
			GUIUploadRequestData data = up.GetRequestData();
			data.Title = title;
			data.Author = stageBuilder.CurrentStageData.author;
			temporary = data;
			steamworksController.SubscribedItems(new SteamworksRequestPublishedItemsCommand.CommandParameter(NotCompletedUploadMapCommand, title, false));
		}));

		window.AddListener<UnityEngine.Events.UnityAction>(window.buttonID, new UnityEngine.Events.UnityAction(CloseWindow), new UnityEngine.Events.UnityAction(CloseWindow));
		//ステージサイズをセット
		window.stageSize = stageBuilder.GetAreaCount();
		//もしアイテムが空でなかったらUGCのアイテム情報を埋め込む
		if (item != null) {
			window.SetWorkShopItem(item);
		}
		
		gui.Add(window);
		ClearErrorID();
	}
	/// <summary>
	/// ユーザーマップアップロードウィンドウを開く(アップロード初回用)
	/// </summary>
	private void OpenUploadMapWindow()
	{
		OpenUploadMapWindow(null);
	}
	/// <summary>
	/// ゲーム終了時の挙動(結果発表待機画面)
	/// </summary>
	/// <param name="result">成功かどうか</param>
	public void EndGame(bool result)
	{
		// A failed or escaped run does nothing. Otherwise the menu bar is locked while the upload
		// flow runs.
		if (!result)
			return;
		//メニューバーだけを使用不可にする(必要な動作）
		menubar.interactable = false;
		if (steamworksController == null) {
			SteamworksManager manager = GameSystem.steamworksManager;
			steamworksController = manager.CreateController();
			//リスナー登録
			steamworksController.AddSubscribeListener(Subscribe);
			steamworksController.AddUploadListener(CompletedUploadMapCommand);
			steamworksController.AddUploadErrorListener(NotCompletedUploadMapCommand);
		}
		// Results for the current stage name come back through Subscribe. The first argument is a
		// callback handed to the command: OpenUploadMapWindow here, and the failure handler in the
		// form's button.
		steamworksController.SubscribedItems(new SteamworksRequestPublishedItemsCommand.CommandParameter(OpenUploadMapWindow, stageBuilder.CurrentStageData.stageName, true));
	}
	/// <summary>
	/// タブレットと選択されているステージ名情報ウィンドウを非表示
	/// </summary>
	public void HideTabWindow()
	{
		menubar.SetActive(false);
		tabbar.SetActive(false);
		stageNameWindow.SetActive(false);
	}
	/// <summary>
	/// 編集中のゲームプレイ起動アクション(マウスボタン無効処理あり)
	/// </summary>
	protected void EditPlay()
	{
		if (CallTestPlay != null)
			CallTestPlay(GUIParameter.MenuBarCommandType.Execute);
		NoRefreshPlayAction();
	}

	protected void NoRefreshPlayAction()
	{
		HideTabWindow();
		// The flag is lowered only for the duration of PlayAction, so any entry into execute mode
		// reached from it skips RefreshSelectObject.
		isSavePanelText = false;
		PlayAction();
		isSavePanelText = true;
	}

	protected void TestPlayAction(bool isUploadTest)
	{
		// Stored until execute mode ends, where it decides whether EndGame may upload.
		isUpload = isUploadTest;
		NoRefreshPlayAction();
	}

	/// <summary>
	/// セレクトパネルを更新する(マウスのみ対応)
	/// </summary>
	/// <param name="isSelect">マウスが選択対応かどうか</param>
	public void RefreshSelectPanel(bool isSelect = true)
	{
		// With nothing selected, the panel gets SaveType.Camera and false.
		tabbar.ResetPanel(isSelect, (itemParameter != null) ? itemParameter.GetSaveType() : SaveType.Camera, (itemParameter != null));
	}
	/// <summary>
	/// セレクトアイテムを更新する(マウスのみ対応)
	/// </summary>
	public void RefreshSelectObject()
	{
		// Does nothing outside select mode; otherwise it clears the panel or rebuilds it depending
		// on whether an item is selected.
		if (!isSelectMode)
			return;
		if (itemParameter == null) {
			tabbar.DeleteElement();
		} else {
			RefreshSelectPanel();
		}
	}
}
