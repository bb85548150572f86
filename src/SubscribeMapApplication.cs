/*
 * Drives a workshop map browser screen on the Steamworks controller, from listing subscribed items
 * through download, stage building and a test play to a result menu. The constructor builds the
 * system-window steps, SetInputModule routes input to the On* handlers, and Setup wires the panels
 * and then waits for the controller. Steamworks requests run through command objects whose Execute
 * calls back into LoadStage, LoadStageWait or EndGameWait. Each wait method re-queues its own
 * command until its condition holds and then runs the callback. Paging state lives in
 * subscribePage and in the filter panel's isMoreSubscribed flag.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SubscribeMapApplication : GUIApplication {

	/// <summary>
	/// Indexes into prefabs in the order LoadPrefabs lists them: 0 is the canvas, 1 is the system
	/// window, and the WorkShopItemField rows start at Text (2). NormalMax is 1, so Setup
	/// instantiates only prefab 0.
	/// </summary>
	private enum PrefabsID {
		System = 1,
		Text,

		NormalMax = System,//ノーマルの数

		Max = System + Text,
	}
	/// <summary>
	/// Matched by position to the result panel's buttons, so endGameManager.current casts straight
	/// to this enum; the child order under "Result" must match it.
	/// </summary>
	private enum ResultType {
		Good,
		Bad,
		Favorite,
		WorkShop,
		Retry,
		Resume,
		Max
	}
	private enum WindowType {
		WorkShopItem,
		WorkShopItemPage,
		WorkShopItemDescription,
		Max
	}
	/// <summary>
	/// Each value is an index into systemWindowParameter and is the status passed to
	/// systemWindow.Activate. OnWindowYes moves from one step to the next by adding 1.
	/// </summary>
	private enum WindowStatus {
		DownLoadRequest,
		DownLoading,
		PlayRequest,
		Max
	}

	private ProcessManager parentProcessManager;
	private PlatformManager platformManager;

	private GUIWorkShopItemPanel workShopItemWindow { get { return windows[0].GetComponent<GUIWorkShopItemPanel>(); } }
	private GameObject baseObject {
		get {
			var t = canvas.transform.FindChild("Base");
			return t.gameObject;
		}
	}
	private RectTransform filterTransform {
		get {
			return baseObject.transform.FindChild("Filter") as RectTransform;
		}
	}
	private RectTransform tabTransform {
		get {
			return baseObject.transform.FindChild("Tab") as RectTransform;
		}
	}
	private RectTransform activeTabTransform {
		get {
			return baseObject.transform.FindChild("ActiveTab") as RectTransform;
		}
	}
	private RectTransform resultTransform {
		get {
			return canvas.transform.FindChild("Result") as RectTransform;
		}
	}
	SubscribeMapInputModule inputModule;
	SteamworksController steamworksController;

	SubscribeMapOrderManager orderManager;
	SubscribeMapEndGameManager	endGameManager;
	GUISubscribeItemPanel subscribeWindow;

	/// <summary>
	/// Stored on the filter panel rather than here, so subscribeWindow must be assigned in
	/// SetupFilterItemPanel before this is read or written.
	/// </summary>
	bool isMoreSubscribed {
		get {
			return subscribeWindow.isMoreSubscribed;
		}
		set {
			subscribeWindow.isMoreSubscribed = value; 
		}
	}

	/// <summary>
	/// Last page number reported by Subscribe; SubscribedItems asks for subscribePage + 1 when more
	/// results are wanted.
	/// </summary>
	uint subscribePage;

	/// <summary>
	/// Item set by OnDownload when its download finishes; the play step, voting, favorite and the
	/// workshop link all use it.
	/// </summary>
	IWorkShopItem installItem;

	GUISystemWindow.Parameter[] systemWindowParameter;

	StageBuilder stageBuilder;

	//======================================================================

	public SubscribeMapApplication(string processName, ProcessManager parentProcessManager, PlatformManager platformManager) : base(processName) {
		this.parentProcessManager = parentProcessManager;
		this.platformManager = platformManager;

		orderManager = new SubscribeMapOrderManager();
		endGameManager = new SubscribeMapEndGameManager();

		// Three steps in WindowStatus order. Step 0 asks to download and, on Yes, starts
		// DownloadItem and moves to step 1. Step 1 has no buttons or exit calls and stays up until
		// OnDownload advances it. Step 2 asks to play and, on Yes, requests the stage load. The
		// second exit call of each step only closes the window.
		systemWindowParameter = new GUISystemWindow.Parameter[]{
			new GUISystemWindow.Parameter{type = GUISystemWindow.ButtonType.Yes, message = ConvertString("CM_DL_CAUTION_01"), 
				exitCalls = new System.Action[]{
					()=>{
						// Yes counts only when the first button is selected and the cancel key was
						// not pressed.
						if(systemWindow.selected == 0 && !systemWindow.isCancel){
							steamworksController.DownloadItem(new SteamworksRequestDownloadItemCommand.CommandParameter(workShopItemWindow.current, OnDownload));
							OnWindowYes();
						}else{
							OnWindowNo();
						}
					},
					()=>{
						OnWindowNo();
					},
				}
			},
			new GUISystemWindow.Parameter{type = GUISystemWindow.ButtonType.Max, message = ConvertString("CM_DL_CAUTION_02")},
			new GUISystemWindow.Parameter{type = GUISystemWindow.ButtonType.Yes, message = ConvertString("CM_DL_CAUTION_03"), 
				exitCalls = new System.Action[]{
					()=>{
						if(systemWindow.selected == 0 && !systemWindow.isCancel){
							steamworksController.RequestLoadStage(new SubscribeMapApplicationRequestLoadItemCommand.CommandParameter(this, installItem.fileName, installItem.folderName, null));
						}else{
							OnWindowNo();
						}
					},
					()=>{
						OnWindowNo();
					},
				}
			}
		};
	}

	public override void SetInputModule(UnityEngine.EventSystems.BaseInputModule module) {
		inputModule = module as SubscribeMapInputModule;
		// Callbacks are grouped by delegate signature, so the input module picks them by position
		// inside each group; reordering entries changes which key runs which handler.
		inputModule.commands = new GUICommand(
			new GUICommandParameter<System.Func<bool, bool>>(
				(isOk)=>OnMainSubmit(isOk)
			),
			new GUICommandParameter<System.Action>(
				()=>OnWindowOk()
			),
			new GUICommandParameter<System.Func<bool>>(
				()=>{
					// Cancel only takes effect in a Yes/No window, where it marks the window as
					// cancelled for the exit calls to read.
					if(!systemWindow.isYesNoWindow){
						return false;
					}
					systemWindow.isCancel = true;
					return true;
				},
				()=>OnEscape(),
				()=>OnResultOk(),
				()=>{
					steamworksController.UploadItem(new SteamworksRequestUploadItemCommand.CommandParameter("log", 70));
					return true;
				}
			),
			new GUICommandParameter<System.Func<GameObject>>(
				()=>OnFilterOk()
			),
			new GUICommandParameter<System.Func<InputDir, bool>>(
				(inputDir)=>OnChangeItem(inputDir),
				(inputDir)=>OnChangeFilter(inputDir),
				(inputDir)=>OnChangeRequest(inputDir),
				(inputDir)=>OnChangeOrder(inputDir),
				(inputDir)=>OnChangeResult(inputDir)
			)
		);
	}

	private void SetupWorkShopItemPanel(){
		workShopItemWindow.AttachWindows(new GameObject[]{windows[1], windows[2]});
		// Copies every prefab from index Text onward. With the eight paths in LoadPrefabs that is
		// 8 - 2 = 6 row prefabs, one per RowType.
		var prefabArray = new GameObject[prefabs.Length - (int)PrefabsID.Text];
		for(int i = 0; i < prefabArray.Length; i++){
			prefabArray[i] = prefabs[i + (int)PrefabsID.Text] as GameObject;
		}
		workShopItemWindow.AttachPrefabs(prefabArray);
		// Each page of subscribed items arrives through Subscribe once this listener is
		// registered.
		steamworksController.AddSubscribeListener(Subscribe);
		workShopItemWindow.cursorActive = true;
	}
	private void SetupOrderItemPanel(){
		orderManager.AttachRoot(tabTransform.gameObject);
	}

	private void SetupFilterItemPanel(){
		var root = filterTransform.gameObject;
		// Scans the direct children of Filter; if several carry GUISubscribeItemPanel, the last
		// one found is kept.
		for(int i = 0; i < root.transform.childCount; i++){
			var t = root.transform.GetChild(i);
			var panel = t.gameObject.GetComponent<GUISubscribeItemPanel>();
			if(panel == null){
				continue;
			}
			subscribeWindow = panel;
		}
		subscribeWindow.AttachRoot(root);
	}

	private void SetupResultPanel(){
		endGameManager.AttachRoot(resultTransform.gameObject);
	}
	bool isFirst;

	bool windowSeStatus;

	/// <summary>
	/// Recursively tags the transform and every descendant.
	/// </summary>
	private void SetTag(Transform t, string tag){
		t.gameObject.tag = tag;
		for(int i = 0; i < t.childCount; i++){
			SetTag(t.GetChild(i), tag);
		}
	}

	/// <summary>
	/// While more results are wanted, fetches the next page unless the controller reports the list
	/// complete. Otherwise it starts a new query with the current order and filter values, with
	/// DeActiveWorkShopItemPanel as its callback, and sets the flag so later calls page onward.
	/// </summary>
	private void SubscribedItems(){
		if(isMoreSubscribed){
			if(!steamworksController.IsSubscribedCompleted()){
				steamworksController.SubscribedItems(new SteamworksRequestPublishedItemsCommand.CommandParameter(subscribePage + 1));
			}
		}else{
			steamworksController.SubscribedItems(new SteamworksRequestPublishedItemsCommand.CommandParameter((SteamworksParameter.SubscribedOrderType)orderManager.selected, true, subscribeWindow.stageMode, subscribeWindow.stageCategory, subscribeWindow.stageType, DeActiveWorkShopItemPanel));
			isMoreSubscribed = true;
		}
	}
	protected override bool IsReadyEnd()
	{
		if(!steamworksController.IsReady()){
			return false;
		}
		return true;
	}

	public override IEnumerator LoadPrefabs()
	{
		// The row prefab paths are this prefix plus each RowType name, in the order
		// SetupWorkShopItemPanel hands them to the panel.
		var t = "Prefabs/Application/SubscribeMap/WorkShopItemField";
		return LoadPrefabs(
			"Prefabs/Application/SubscribeMap/SubscribeMapCanvas",
			"Prefabs/Application/UI/system",
			t + GUIWorkShopItemPanel.RowType.Title.ToString(),
			t + GUIWorkShopItemPanel.RowType.Author.ToString(),
			t + GUIWorkShopItemPanel.RowType.StageMode.ToString(),
			t + GUIWorkShopItemPanel.RowType.StageCategory.ToString(),
			t + GUIWorkShopItemPanel.RowType.StageSize.ToString(),
			t + GUIWorkShopItemPanel.RowType.StageRank.ToString()
		);
	}

	public override IEnumerator Setup()
	{
		SteamworksManager steamManager = GameSystem.steamworksManager.StartApplication();
		steamworksController = steamManager.CreateController();
		// The first subscribed-items request is sent before the panels are built.
		steamworksController.SubscribedItems(new SteamworksRequestPublishedItemsCommand.CommandParameter(DeActiveWorkShopItemPanel));

		gameobject = new GameObject[(int)PrefabsID.NormalMax];
		for(int i = 0;i < gameobject.Length;i++){
			var o = Object.Instantiate(prefabs[i]) as GameObject;
			o.SetActive(true);
			gameobject[i] = o;
		}
		// Window order matters: windows[0] is the item panel that workShopItemWindow reads, and 1
		// and 2 are attached to it as its page and description windows.
		AttachWindow(baseObject, new string[]{
			"WorkShopItemPanel", 
			"WorkShopItemPage",
			"WorkShopItemDescriptionPanel",
		});

		SetupWorkShopItemPanel();
		SetupOrderItemPanel();
		SetupFilterItemPanel();

		SetupSystemPanel(prefabs[(int)PrefabsID.System]);
		SetupResultPanel();

		SetTag(canvas.transform, ProcessRootObject.Tag);
		// Yields one frame at a time until the controller is ready, so Setup does not finish
		// before Steamworks can take requests.
		while(true){
			if(steamworksController.IsReady()){
				break;
			}
			yield return null;
		}
	}

	public override void Dispose()
	{
		workShopItemWindow.Dispose();
		Object.Destroy(systemWindowObject);

		base.Dispose();

		MapChangeProcess.RemoveAllObject();

		GameSystem.steamworksManager.EndApplication();
	}

	protected override void SetupNext(){
	}
	/// <summary>
	/// Receives a page of items from the controller. Only on the first delivery, before isFirst is
	/// set, does it move input focus to the main list.
	/// </summary>
	private void Subscribe(IWorkShopItem[] items, uint page){
		isMoreSubscribed = true;
		subscribePage = page;
		workShopItemWindow.Subscribe(items);
		if(!isFirst){
			inputModule.ResetInput(SubscribeMapInputModule.ResetInputType.Main);
		}
		isFirst = true;
	}
	/// <summary>
	/// Starts a stage build for the chosen item and hands the stepwise building to
	/// RequestLoadStageWait, with StartGame as the final callback.
	/// </summary>
	public void LoadStage(string name, string folder){

		Debug.Log("LoadStage:" + name);

		stageBuilder = new StageBuilder(new GameObjectManager());
		stageBuilder.LoadStage(name, folder + "/");
		steamworksController.RequestLoadStageWait(new SubscribeMapApplicationRequestLoadWaitCommand.CommandParameter(this, stageBuilder, StartGame));
	}

	/// <summary>
	/// Advances the builder one step per command. While BuilderMoveNext returns true it queues
	/// itself again, so a stage needing three steps runs three more commands before call receives
	/// the builder.
	/// </summary>
	public void LoadStageWait(StageBuilder stageBuilder, System.Action<StageBuilder> call){

		if(stageBuilder.BuilderMoveNext()){
			steamworksController.RequestLoadStageWait(new SubscribeMapApplicationRequestLoadWaitCommand.CommandParameter(this, stageBuilder, call));
		}else{
			call(stageBuilder);
		}
	}

	/// <summary>
	/// Polls the game by re-queuing its own command until IsFinish is true, then runs call once.
	/// </summary>
	public void EndGameWait(MainGameProcess mainGame, System.Action call){
		if(mainGame.IsFinish){
			Debug.Log("mainGame.IsFinish");
			call();
		}else{
			steamworksController.RequestEndGameWait(new SubscribeMapApplicationRequestEndGameWaitCommand.CommandParameter(this, mainGame, call));
		}
	}

	/// <summary>
	/// Adds the test game as a child process and hides the browser UI, the system window and the
	/// result panel. Retry calls it again with the same stageBuilder.
	/// </summary>
	public void StartGame(StageBuilder builder){
		SerializeStaticObject.ResetStartInfoFromStartPoint(builder);

		// Passes 65535 as the second argument to AddChildProcess.
		AddChildProcess(new MainGameSetupProcess("MainGameSetupProcess", MainGameProcess.Mode.SubscribeTest, AppManger, platformManager, builder.GetStartAreaID(), builder.GetPlayerStartPosition(), builder), 65535);

		systemWindowObject.SetActive(false);
		baseObject.SetActive(false);
		endGameManager.active = false;
		inputModule.ResetInput(SubscribeMapInputModule.ResetInputType.Game);
	}
	/// <summary>
	/// Asks the game and its debug menu to finalize and clears map objects, then waits through
	/// EndGameWait for the game to finish before Result shows the result menu.
	/// </summary>
	public void EndGame(){
		var mainGame = MainGamePersistData.MainGameProcess;
		mainGame.SetFinalizeRequest();
		var debugMenuManager = MainGamePersistData.DebugMenuManager;
		debugMenuManager.SetFinalizeRequest();
		MapChangeProcess.RemoveAllObject();
		steamworksController.RequestEndGameWait(new SubscribeMapApplicationRequestEndGameWaitCommand.CommandParameter(this, mainGame, Result));
	}
	private void Result(){
		inputModule.ResetInput(SubscribeMapInputModule.ResetInputType.Result);
		// Setting active to true also moves the result cursor back to the first button.
		endGameManager.active = true;
	}
	private void Resume(){
		inputModule.ResetInput(SubscribeMapInputModule.ResetInputType.Main);
		endGameManager.active = false;
		baseObject.SetActive(true);
	}

	/// <summary>
	/// Callback of a fresh subscribed-items query: the list is marked unverified and focus goes to
	/// the filter panel, so OnChangeFilter refuses Left until the list is verified again.
	/// </summary>
	private void DeActiveWorkShopItemPanel(){
		workShopItemWindow.isVerify = false;
		workShopItemWindow.cursorActive = false;
		subscribeWindow.cursorActive = true;
		inputModule.ResetInput(SubscribeMapInputModule.ResetInputType.Filter);
		isFirst = true;
	}

	/// <summary>
	/// Right hands focus to the filter panel. Up and Down move within 0 to itemMax - 1 and return
	/// false at either end. Other directions do nothing and return true.
	/// </summary>
	private bool OnChangeItem(InputDir inputDir){
		if(inputDir == InputDir.Right){
			workShopItemWindow.cursorActive = false;
			subscribeWindow.cursorActive = true;
		}else if(inputDir == InputDir.Up){
			if(workShopItemWindow.current == 0){
				return false;
			}
			workShopItemWindow.SetPrevCursor();
		}else if(inputDir == InputDir.Down){
			if(workShopItemWindow.current == workShopItemWindow.itemMax - 1){
				return false;
			}
			workShopItemWindow.SetNextCursor();
		}
		return true;
	}
	private bool OnChangeFilter(InputDir inputDir){
		// Filter and order input are ignored until both the controller and the filter panel are
		// ready.
		if(!steamworksController.IsReady() || !subscribeWindow.isReady){
			return false;
		}
		if(inputDir == InputDir.Left){
			if(!workShopItemWindow.isVerify){
				return false;
			}
			workShopItemWindow.cursorActive = true;
			subscribeWindow.cursorActive = false;
			inputModule.ResetInput(SubscribeMapInputModule.ResetInputType.Main);
		}else{
			return subscribeWindow.OnInputDir(inputDir);
		}
		return true;
	}
	private bool OnChangeOrder(InputDir inputDir){
		if(!steamworksController.IsReady() || !subscribeWindow.isReady){
			return false;
		}
		if(!orderManager.OnInputDir(inputDir)){
			return false;
		}
		// Clearing the flag makes SubscribedItems send a fresh query with the new order instead of
		// paging.
		isMoreSubscribed = false;
		SubscribedItems();
		return true;
	}

	private bool OnChangeRequest(InputDir inputDir){
		return systemWindow.ToggleYesNoButton();
	}

	private bool OnChangeResult(InputDir inputDir){
		// The result cursor does not move while a vote or favorite message is showing.
		if(systemWindow.gameObject.activeSelf){
			return false;
		}
		if(inputDir == InputDir.Up){
			if(endGameManager.current == 0){
				return false;
			}
			endGameManager.SetPrevCursor();
		}else if(inputDir == InputDir.Down){
			// cursorMax is the last button index, so with six buttons Down stops at 5.
			if(endGameManager.current == endGameManager.cursorMax){
				return false;
			}
			endGameManager.SetNextCursor();
		}
		return true;
	}

	private bool OnMainSubmit(bool isOk)
	{
		// OK opens the download step only for a verified item. The other branch leaves for the
		// title application and finalizes this one.
		if(isOk){
			if(!steamworksController.IsReady()){
				return false;
			}
			if(!workShopItemWindow.isVerify){
				return false;
			}
			int param = (int)WindowStatus.DownLoadRequest;
			systemWindow.Activate(systemWindowParameter[param], param);
			windowSeStatus = true;
			return true;
		}else{
			AppManger.SetChangeApplicationRequest<TitleInputModule>(
				new TitleApplication("Title", parentProcessManager, platformManager)
			);
			SetFinalizeRequest();
			return true;
		}
	}

	private GameObject OnFilterOk(){
		if(!steamworksController.IsReady() || !subscribeWindow.isReady){
			return null;
		}
		// On an active panel it requests items with the chosen filters; once they arrive the panel
		// is marked ready, the list is queried again and the system window is hidden. The panel's
		// GameObject is returned only in this case.
		if(subscribeWindow.isActivePanel){
			subscribeWindow.RequestWorkShopItem(
				()=>{
					subscribeWindow.isReady = true;
					SubscribedItems();
					systemWindowObject.SetActive(false);
				}
			);
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON, null);
			return subscribeWindow.gameObject;
		}else{
			subscribeWindow.ToggleFilter();
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON, null);
		}
		return null;
	}

	/// <summary>
	/// Download finished: stores the item and advances from the downloading step to the play step.
	/// </summary>
	private void OnDownload(IWorkShopItem item){
		installItem = item;
		OnWindowYes();
	}

	/// <summary>
	/// Plays the select or cancel sound once after a window opens, using the windowSeStatus flag.
	/// No sound is played while the downloading step is shown.
	/// </summary>
	private void OnWindowOk(){
		if(windowSeStatus){
			windowSeStatus = false;
			if(systemWindow.status != (int)WindowStatus.DownLoading){
				if(systemWindow.selected == 0){
					SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON, null);
				}else{
					SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON, null);
				}
			}
		}
	}
	/// <summary>
	/// Advances to the next WindowStatus step, such as from DownLoadRequest (0) to DownLoading (1),
	/// and switches input to the window.
	/// </summary>
	private void OnWindowYes(){
		int param = (systemWindow.status + 1);
		systemWindow.Activate(systemWindowParameter[param], param);
		windowSeStatus = true;
		inputModule.ResetInput(SubscribeMapInputModule.ResetInputType.Window);
	}
	private void OnWindowNo(){
		systemWindowObject.SetActive(false);
		inputModule.ResetInput(SubscribeMapInputModule.ResetInputType.Main);
	}
	/// <summary>
	/// Leaving the game is allowed only after setup has finished (no MainGameSetupProcess child)
	/// and the main game exists and is initialized.
	/// </summary>
	private bool OnEscape(){
		var child = ChildProcessManager.GetProcess<MainGameSetupProcess>();
		if(child != null){
			return false;
		}
		var mainGame = MainGamePersistData.MainGameProcess;
		if(mainGame == null){
			return false;
		}
		if(!mainGame.IsInitialized){
			return false;
		}
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON, null);
		EndGame();
		return true;
	}	

	/// <summary>
	/// Works as a toggle: if the message window is showing, this press only closes it. Otherwise it
	/// sends the vote for installItem and shows the matching message.
	/// </summary>
	private bool RequestVoteItem(bool isGood){
		if(systemWindow.gameObject.activeSelf){
			systemWindow.gameObject.SetActive(false);
		}else{
			if(!steamworksController.IsReady()){
				return false;
			}
			steamworksController.RequestVoteItem(new SteamworksRequestVoteItemCommand.CommandParameter(installItem, isGood));
			systemWindow.Activate(ConvertString(isGood ? "CM_DL_CAUTION_04" : "CM_DL_CAUTION_05"), false);
		
			windowSeStatus = true;
		}
		return true;
	}
	private bool RequestFavorite(){
		if(systemWindow.gameObject.activeSelf){
			systemWindow.gameObject.SetActive(false);
		}else{
			if(!steamworksController.IsReady()){
				return false;
			}
			steamworksController.RequestRequestFavoriteItem(new SteamworksRequestFavoliteItemCommand.CommandParameter(installItem));
			systemWindow.Activate(ConvertString("CM_DL_CAUTION_06"), false);
			windowSeStatus = true;
		}
		return true;
	}

	/// <summary>
	/// Runs the action for the selected result button. Good, Bad, Favorite and Resume end by
	/// playing the select sound and returning false, as does WorkShop, which first opens the item's
	/// page built from steamURL plus publishedFileID. Retry returns true after restarting the game.
	/// </summary>
	private bool OnResultOk(){
		ResultType type = (ResultType)endGameManager.current;
		if(type == ResultType.Good){
			if(!RequestVoteItem(true)){
				return false;
			}
		}else if(type == ResultType.Bad){
			if(!RequestVoteItem(false)){
				return false;
			}
		}else if(type == ResultType.Favorite){
			if(!RequestFavorite()){
				return false;
			}
		}else if(type == ResultType.WorkShop){
			Application.OpenURL(SteamworksParameter.steamURL + installItem.publishedFileID);
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON, null);
			return false;
		}else if (type == ResultType.Retry){
			StartGame(stageBuilder);
			return true;
		}else if (type == ResultType.Resume){
			Resume();
		}
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON, null);
		return false;
	}
}

/// <summary>
/// Result menu cursor over the Button children of its root, in child order; current indexes into
/// buttons.
/// </summary>
public class SubscribeMapEndGameManager : IGUICursorManager{
	Transform rootTransform;
	Button[] buttons;

	public SubscribeMapEndGameManager(){
	}
	public int current{get;set;}
	public int cursorMax{
		get{
			return buttons.Length - 1;
		}
	}
	/// <summary>
	/// Showing the menu always resets the cursor to index 0; hiding leaves current unchanged.
	/// </summary>
	public bool active{
		get{
			return rootTransform.gameObject.activeSelf;
		}
		set{
			rootTransform.gameObject.SetActive(value);
			if(!value){
				return;
			}
			SetCursor(0);
		}
	}

	public RectTransform cursorTransform{
		get{
			return rootTransform.FindChild("Cursor") as RectTransform;
		}
	}

	/// <summary>
	/// Only direct children with a Button component are collected, and their order sets the index
	/// that each button gets.
	/// </summary>
	public void AttachRoot(GameObject root){
		rootTransform = root.transform;
		var list = new List<Button>();
		for(int i = 0; i < rootTransform.childCount; i++){
			var t = rootTransform.GetChild(i);
			var panel = t.gameObject.GetComponent<Button>();
			if(panel == null){
				continue;
			}
			list.Add(panel);
		}
		buttons = list.ToArray();
	}
	/// <summary>
	/// Moves the cursor to the button's height, keeping the cursor's x, and copies the button's
	/// label into the cursor's own Text.
	/// </summary>
	public void SetCursor(int index){
		current = index;
		cursorTransform.localPosition = new Vector3(cursorTransform.localPosition.x, buttons[index].transform.localPosition.y);
		var text = buttons[index].transform.Find("Text");
		var cursorText = cursorTransform.Find("Text");

		var t = text.GetComponent<Text>();
		var tt = cursorText.GetComponent<Text>();

		tt.text = t.text;
	}
	/// <summary>
	/// Clamped, so calling this on the last button keeps the cursor where it is.
	/// </summary>
	public void SetNextCursor(){
		SetCursor(System.Math.Min(current + 1, cursorMax));
	}
	public void SetPrevCursor(){
		SetCursor(System.Math.Max(current - 1, 0));
	}
}

/// <summary>
/// Base for queued commands that call back into the application when executed.
/// </summary>
public abstract class SubscribeMapApplicationCommand : ISubscribeMapApplicationCommand, IGUICommand{
	public abstract void Execute();

	public SubscribeMapApplicationCommand(SubscribeMapApplication application){
		this.application = application;
	}
	public SubscribeMapApplication application{get;set;}
}

/// <summary>
/// Executed after the play step is confirmed; forwards the item's file and folder names to
/// LoadStage.
/// </summary>
public class SubscribeMapApplicationRequestLoadItemCommand : SubscribeMapApplicationCommand{
	CommandParameter parameter;

	public SubscribeMapApplicationRequestLoadItemCommand(CommandParameter parameter) : base(parameter.application){
		this.parameter = parameter;
	}
	public override void Execute ()
	{
		application.LoadStage(parameter.name, parameter.folder);
	}
	public class CommandParameter{
		public SubscribeMapApplication application;
		public string name;
		public string folder;
		public System.Action call;
		public CommandParameter(SubscribeMapApplication application, string name, string folder, System.Action call){
			this.application = application;
			this.name = name;
			this.folder = folder;
			this.call = call;
		}
	}
}

/// <summary>
/// One build step per execution through LoadStageWait.
/// </summary>
public class SubscribeMapApplicationRequestLoadWaitCommand : SubscribeMapApplicationCommand{
	CommandParameter parameter;

	public SubscribeMapApplicationRequestLoadWaitCommand(CommandParameter parameter) : base(parameter.application){
		this.parameter = parameter;
	}
	public override void Execute ()
	{
		application.LoadStageWait(parameter.stageBuilder, parameter.call);
	}
	public class CommandParameter{
		public SubscribeMapApplication application;
		public StageBuilder stageBuilder;
		public System.Action<StageBuilder> call;
		public CommandParameter(SubscribeMapApplication application, StageBuilder stageBuilder, System.Action<StageBuilder> call){
			this.application = application;
			this.stageBuilder = stageBuilder;
			this.call = call;
		}
	}
}
/// <summary>
/// One finish check per execution through EndGameWait.
/// </summary>
public class SubscribeMapApplicationRequestEndGameWaitCommand : SubscribeMapApplicationCommand{
	CommandParameter parameter;

	public SubscribeMapApplicationRequestEndGameWaitCommand(CommandParameter parameter) : base(parameter.application){
		this.parameter = parameter;
	}
	public override void Execute ()
	{
		application.EndGameWait(parameter.mainGame, parameter.call);
	}
	public class CommandParameter{
		public SubscribeMapApplication application;
		public MainGameProcess mainGame;
		public System.Action call;
		public CommandParameter(SubscribeMapApplication application, MainGameProcess mainGame, System.Action call){
			this.application = application;
			this.mainGame = mainGame;
			this.call = call;
		}
	}
}
