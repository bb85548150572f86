/*
 * Runs the map editor as an application process: it creates the editor camera, canvas, player
 * marker and GUI, routes every input-module and GUI callback to an edit operation, and tears them
 * down again in FinalizeProcess. Long operations such as load, save, area changes and test play
 * are coroutines queued through SetNextAction; UpdateApplication steps one coroutine per frame,
 * and each one ends by queuing EditorUpdate again, which clears isActionRunning so input resumes.
 * Edits are wrapped in EditCommand objects whose Invoke, Redo and Undo closures refer to objects
 * by unique ID through GameObjectManager, so they still work after objects are destroyed and
 * rebuilt. Block and land tiles live as children of a combine root, while other items are
 * standalone objects, and both are listed in putObjectList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Most fields here are shared between input callbacks and the queued coroutines. Several of them,
/// such as parentObject and localGridOriented, are overwritten as a side effect of hit tests, so
/// any call that hit-tests changes what later grid and tile code sees.
/// </summary>
public class MapEditorApplication : ApplicationBase
{
	/// <summary>
	/// 現在配置するオブジェクトのID
	/// </summary>
	string putObjectId;

	/// <summary>
	/// 現在のモードが選択モードかどうか
	/// </summary>
	bool isSelectMode;

	/// <summary>
	/// 今タイル配置をしているかどうか
	/// </summary>
	bool isTileClick;

	/// <summary>
	/// マーカー
	/// </summary>
	GameObject playerMarker;

	/// <summary>
	/// 配置場所の親
	/// </summary>
	GameObject parentObject;

	/// <summary>
	/// 配置時グリッドのためのスケール変数
	/// </summary>
	Rect localGridOriented;

	/// <summary>
	/// エディタカメラ
	/// </summary>
	Camera editorCamera;

	/// <summary>
	/// キャンバスマネージャー
	/// </summary>
	CanvasManager canvas;

	/// <summary>
	/// Coroutine that UpdateApplication advances one step per frame; it is set to null once
	/// MoveNext returns false.
	/// </summary>
	EnumerateUpdate currentAction;
	/// <summary>
	/// Pending coroutine that replaces currentAction on the next pass of UpdateApplication. A
	/// second SetNextAction before that pass overwrites the first one, so only the last request
	/// runs.
	/// </summary>
	EnumerateUpdate nextAction;

	/// <summary>
	/// Result of GetCheckType, used by ResetAnchorFlag to split placed objects into floating blocks
	/// and the ground they can anchor to.
	/// </summary>
	enum CheckType { Block, Land, Obj, None }

	/// <summary>
	/// エディットするエリア
	/// </summary>
	int editAreaId;

	/// <summary>
	/// インプットマネージャー
	/// </summary>
	MapEditorInputModule mapEditorInputModule;
	/// <summary>
	/// World-space mouse position, refreshed only inside EditorUpdate, so it stays frozen while
	/// another action such as a load is running.
	/// </summary>
	Vector2 mousePosition;

	/// <summary>
	/// コマンドマネージャー
	/// </summary>
	CommandManager commandManager;

	/// <summary>
	/// Built on the same GameObjectManager as this class, so objects it builds are registered in
	/// the ID table that putObjectList and GetObject read.
	/// </summary>
	public StageBuilder stageBuilder;

	/// <summary>
	/// オブジェクトマネージャー
	/// </summary>
	GameObjectManager gameObjectManager;

	/// <summary>
	/// GUIのコマンドマネージャー
	/// </summary>
	GUICommandManager guiCommandManager;

	/// <summary>
	/// 何らかのアクション中か
	/// </summary>
	bool isActionRunning;

	/// <summary>
	/// 親になるプロセスマネージャー
	/// </summary>
	ProcessManager parentProcessManager;

	/// <summary>
	/// プラットフォームマネージャー
	/// </summary>
	PlatformManager platformManager;
	/// <summary>
	/// Both callbacks start as empty lambdas in the constructor so the coroutines can call them
	/// before the GUI exists; InitializeProcess later points them at the GUI's stage-name refresh.
	/// </summary>
	System.Action LoadStageCompleteAction;
	System.Action RemoveAreaCompleteAction;

	/// <summary>
	/// プレイインかどうか
	/// </summary>
	bool isPlayin;

	/// <summary>
	/// スクロールスピード
	/// </summary>
	float scrollSpeed = 0.1f;

	/// <summary>
	/// ズームスピード
	/// </summary>
	float zoomSpeed = 15f;

	/// <summary>
	/// スクロール座標
	/// </summary>
	Vector2 scrollPos;

	/// <summary>
	/// テストプレイ前のセーブデータ
	/// </summary>
	StageInterFace stageData;

	/// <summary>
	/// 0番目を表示するタイルのプレハブ名
	/// </summary>
	string putTilePrefabName;

	/// <summary>
	/// グループ選択の取っ掛かり
	/// </summary>
	Vector2 selectGroupRectStart;

	/// <summary>
	/// 選択されたグループ
	/// </summary>
	GameObject selectGroup;

	/// <summary>
	/// Every highlighted group, each being either a tile's combine root or a standalone object.
	/// UpdateSelectFrameColor blinks these, and deletion, group moves and rectangle selection act
	/// on all of them.
	/// </summary>
	List<GameObject> selectGroups = new List<GameObject>();

	/// <summary>
	/// 選択されたグループのインターフェース
	/// </summary>
	ParameterInterfaceBase selectGroupInterface;

	/// <summary>
	/// 選択されたグループの中心
	/// </summary>
	Vector2 selectGroupCenter;

	/// <summary>
	/// グループの回転の最初の角度
	/// </summary>
	float groupRotateStartAngle;

	/// <summary>
	/// グループの回転角度
	/// </summary>
	float groupRotateAngle;

	/// <summary>
	/// グループの移動始点
	/// </summary>
	Vector2 groupMoveStartPosition;

	/// <summary>
	/// 矩形選択オブジェクト
	/// </summary>
	GameObject selectRect;

	/// <summary>
	/// ID 0 means "no object": GetUniqID returns it for null, GetObject returns null for it, and
	/// the commands use it to mark "nothing was created or removed".
	/// </summary>
	enum DefinedUniqID
	{
		Null = 0,
	}

	/// <summary>
	/// 矩形選択オブジェクトがマウスに追随しているか
	/// </summary>
	bool SelectRectOn;

	/// <summary>
	/// Snapshot used to undo a deletion. posList, rotList, nanoList and skillList are filled only
	/// when isCombine is true; the door, camera, wire and putPosition fields are filled only for
	/// standalone objects.
	/// </summary>
	struct RemoveObjectsInfo
	{
		public bool isCombine;
		public int uniqID;
		public Vector2 pos;
		public Quaternion rot;
		public SaveType type;
		public string prefabName;
		public string itemID;
		public Dictionary<int, Vector2> posList;
		public Dictionary<int, Quaternion> rotList;
		public Dictionary<int, bool> nanoList;
		public Dictionary<int, bool> skillList;
		// Objのときに保存しておくデータ
		public string doorName;
		public string exitDoorName;
		public CameraType cameraType;
		public Vector3 offset;
		public float smoothSpeed;
		public Vector2 size;
		public Vector3 putPosition;
		public int wireJointBodyBuniqID;
		public Vector2 wireLocalAnchorB;
	}

	/// <summary>
	/// Before and after transform of one moved group. childList is filled only for Land and Block
	/// roots, and parentID is non-zero only for wire anchor dummies.
	/// </summary>
	struct MoveObjectsInfo
	{
		public int uniqID;
		public SaveType type;
		public float angle;
		public Vector3 position;
		public float angleOld;
		public Vector3 positionOld;
		public Dictionary<int, Vector3> childList;
		public Vector3 putPosition;
		public Vector3 oldPutPosition;
		public int parentID;
	}

	/// <summary>
	/// Static blink state: blinkTimer moves between 0 and 0.5 in steps of 0.01 per frame, and
	/// blinkUp gives the direction; the selection color's red channel is 0.5 plus this value.
	/// </summary>
	static bool blinkUp;
	static float blinkTimer;

	/// <summary>
	/// Creates the undo CommandManager, the object registry and the builder sharing that registry.
	/// The GUI and camera are not created here but in InitializeProcess.
	/// </summary>
	public MapEditorApplication(string processName, ProcessManager parentProcessManager, PlatformManager platformManager) : base(processName)
	{
		this.parentProcessManager = parentProcessManager;
		this.platformManager = platformManager;

		commandManager = new CommandManager();

		gameObjectManager = new GameObjectManager();
		stageBuilder = new StageBuilder(gameObjectManager);

		LoadStageCompleteAction = () => {};
		RemoveAreaCompleteAction = () => {};
	}

	// putObjectIdに対してゲームで実際使われるオブジェクトの名前を取得
	string putButtonName
	{
		get
		{
			return Message.Get(ItemData.Get(putObjectId).DisplayTextLabel);
		}
	}

	// putObjectIdに対して実際使われるオブジェクトの種類を取得
	SaveType putSaveType
	{
		get
		{
			return ItemData.Get(putObjectId).SaveType;
		}
	}

	// putObjectIdに対して実際使われるプレハブ名を取得
	string putPrefabName
	{
		get
		{
			return ItemData.Get(putObjectId).PrefabName;
		}
	}

	/// <summary>
	/// True only when the selected item saves as Land, which decides the combine component when a
	/// brand-new tile root is created.
	/// </summary>
	bool isLandMode
	{
		get
		{
			return putSaveType == SaveType.Land;
		}
	}

	/// <summary>
	/// Block and Land items are placed as grid tiles under a combine root; every other type goes
	/// through PutGameObject as a single object.
	/// </summary>
	bool isTilePutMode
	{
		get
		{
			return putSaveType == SaveType.Block || putSaveType == SaveType.Land;
		}
	}

	// 地面のルートかブロックのルートか
	bool IsTileRoot(GameObject obj)
	{
		// True only for the combine root itself: tiles created under a root get that root's ID as
		// parentID through SetParentUniqID, so they fail the parentID check.
		GameObjectHeader header = obj.GetComponent<GameObjectHeader>();
		return header && (header.type == SaveType.Block || header.type == SaveType.Land) && header.parentID == (int)DefinedUniqID.Null;
	}

	// 配置済みのリスト
	Dictionary<int, GameObject> putObjectList
	{
		get
		{
			return gameObjectManager.EditorObjectList;
		}
	}

	// エディットするエリアのゲッター
	public int EditAreaId
	{
		get {return editAreaId;}
	}

	public static GameObject LoadEditorResource(string prefabName)
	{
		return Resources.Load("Prefabs/Application/MapEditor/" + prefabName) as GameObject;
	}

	private void AddPutObject(GameObject obj)
	{
		// Keyed by the header's uniqueID, so a second object with the same ID replaces the first
		// entry instead of adding a new one.
		putObjectList[obj.GetComponent<GameObjectHeader>().uniqueID] = obj;
	}

	public override void SetInputModule(BaseInputModule module)
	{
		// Connects every input event to a handler here. InitializeProcess later dereferences
		// mapEditorInputModule, so this assignment must happen before initialization runs.
		mapEditorInputModule = module as MapEditorInputModule;
		mapEditorInputModule.PutObjectAction = PutObject;
		mapEditorInputModule.GrowObjectAction = GrowObject;
		mapEditorInputModule.AfterGrowObjectAction = ResetGroupPosition;
		mapEditorInputModule.RemoveObjectAction = RemoveObject;
		mapEditorInputModule.SelectObjectAction = SelectGroupObject;
		mapEditorInputModule.RemoveSelectObjectAction = RemoveSelectObject;
		mapEditorInputModule.MoveObjectAction = MoveGroupObject;
		mapEditorInputModule.RotateObjectAction = RotateGroupObject;
		mapEditorInputModule.AfterMoveObjectAction = SetMove;
		mapEditorInputModule.PutNanoAction = PutNanoMachine;
		mapEditorInputModule.GrowNanoAction = GrowNanoMachine;
		mapEditorInputModule.RemoveNanoAction = RemoveNanoMachine;
		mapEditorInputModule.PutSkillChipAction = PutSkillChip;
		mapEditorInputModule.GrowSkillChipAction = GrowSkillChip;
		mapEditorInputModule.RemoveSkillChipAction = RemoveSkillChip;

		mapEditorInputModule.MapDragStartAction = MapDragStart;
		mapEditorInputModule.MapDragAction = MapDrag;
		mapEditorInputModule.MapScrollLeftAction = MapScrollLeft;
		mapEditorInputModule.MapScrollRightAction = MapScrollRight;
		mapEditorInputModule.MapScrollUpAction = MapScrollUp;
		mapEditorInputModule.MapScrollDownAction = MapScrollDown;
		mapEditorInputModule.MapZoomInAction = MapZoomIn;
		mapEditorInputModule.MapZoomOutAction = MapZoomOut;

		// Play is ignored while the GUI is busy, and during test play it is ignored until the game
		// reports the clear status; it always closes the tab window before toggling.
		mapEditorInputModule.PlayAction = () =>
		{
			if(!guiCommandManager.isExecutable)
			{
				return;
			}

			if(isPlayin && ! GameSystem.GameStatus.IsClearStatus)
			{
				return;
			}
			guiCommandManager.HideTabWindow();
			OnClickPlayButton();
		};
		mapEditorInputModule.LoadAction = LoadStageAction;
		mapEditorInputModule.SaveAction = SaveStageAction;

		mapEditorInputModule.CreateNewStageAction = CreateNewStageAction;
		mapEditorInputModule.AddAreaAction = AddAreaAction;
		mapEditorInputModule.RemoveAreaAction = RemoveAreaAction;
		mapEditorInputModule.SwitchAreaAction = SwitchAreaAction;
		// During test play, Escape only returns to the editor in user-map mode after a clear, with
		// isEscapeMode raised just around the toggle. Outside test play it switches to the title
		// application and requests finalization of this one.
		mapEditorInputModule.EndAction = () =>
			{
				if(isPlayin)
				{
					if(!guiCommandManager.isUserMapMode)
					{
						return;
					}

					if(isPlayin && ! GameSystem.GameStatus.IsClearStatus)
					{
						return;
					}
					SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON , null);
					guiCommandManager.isEscapeMode = true;
					OnClickPlayButton();
					guiCommandManager.isEscapeMode = false;
				}
				else
				{
					SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON , null);
					AppManger.SetChangeApplicationRequest<TitleInputModule>(new TitleApplication("Title", parentProcessManager, platformManager));
					SetFinalizeRequest();
				}
			};

		mapEditorInputModule.ReDo += OnRedo;
		mapEditorInputModule.UnDo += OnUndo;

		// Passes the method as a delegate, so the module reads the current isActionRunning each
		// time instead of a copied value.
		mapEditorInputModule.IsInputDisable = IsActionRunning;

		// Input stays off until InitializeProcess has built the GUI and turns it back on.
		mapEditorInputModule.IsEnable = false;
	}

	/// <summary>
	/// Recomputes the anchor point of every wire whose joint body B is the given root, since moving
	/// or rebuilding a root shifts where its wires attach.
	/// </summary>
	void ResetAllLocalAnchorB(GameObject parent)
	{
		foreach(var it in putObjectList)
		{
			GimmickWire gimmickWire = it.Value.GetComponent<GimmickWire>();
			if(gimmickWire && gimmickWire && gimmickWire.Joint.JointBodyB == parent)
			{
				ResetWireAnchorB(gimmickWire.AnchorDummyB);
			}
		}
	}

	/// <summary>
	/// Runs after a tile drag ends: the root recomputes its position from its parts, and then the
	/// wires attached to it are re-anchored.
	/// </summary>
	void ResetGroupPosition()
	{
		if(parentObject)
		{
			parentObject.GetComponent<CombineBase>().ResetPosition();
			ResetAllLocalAnchorB(parentObject);
		}
	}

	/// <summary>
	/// Input is blocked from this call onwards; the queued coroutine starts on the next
	/// UpdateApplication pass.
	/// </summary>
	void SetNextAction(IEnumerator action)
	{
		isActionRunning = true;
		nextAction = new EnumerateUpdate(action);
	}

	/// <summary>
	/// 初期化
	/// マップが使うオブジェクトを生成
	/// </summary>
	protected override IEnumerator InitializeProcess()
	{
		GameSystem.steamworksManager.StartApplication();

		var cameraRes = Resources.Load("Prefabs/Application/MapEditor/EditorCamera");
		editorCamera = (Instantiate(cameraRes) as GameObject).GetComponent<Camera>();

		canvas = new CanvasManager("Prefabs/Application/MapEditor/EditorCanvas");
		IEnumerator init = canvas.InitializeCanvas();
		// Drives the canvas initializer by hand, one step per frame, so this coroutine only goes
		// on once the canvas is fully built.
		while(init.MoveNext())
		{
			yield return null;
		}

		playerMarker = new GameObject();
		playerMarker.name = "PlayerMarker";
		SpriteRenderer spriteRenderer = playerMarker.AddComponent<SpriteRenderer>();
		spriteRenderer.sprite = Resources.Load<Sprite>("Sprites/Player/idle00");

		// Only queues the editor loop; it begins once UpdateApplication picks it up, while the
		// rest of initialization continues here.
		SetNextAction(EditorUpdate());

		// This local is the GUI command manager and hides the undo CommandManager field inside
		// this method; it is stored in guiCommandManager only after all its callbacks are set.
		GUICommandManager commandManager = new GUICommandManager();
		IEnumerator guiInit = commandManager.Initialize();
		while(guiInit.MoveNext())
		{
			yield return null;
		}

		commandManager.CreateNewStageAction = CreateNewStageAction;
		commandManager.SaveStageAction = SaveStageAction;
		commandManager.CreateAreaAction = AddAreaAction;
		commandManager.PlayAction = OnClickPlayButton;

		// Publish sets both the user-map and publish-test flags, TestPlay sets only user-map mode,
		// and any other command clears user-map mode; none of these cases clears
		// isPublishTestMode.
		commandManager.CallTestPlay = (command) =>
		{
			switch (command)
			{
				case GUIParameter.MenuBarCommandType.Publish:
					commandManager.isUserMapMode = true;
					commandManager.isPublishTestMode = true;
					break;

				case GUIParameter.MenuBarCommandType.TestPlay:
					commandManager.isUserMapMode = true;
					break;
				default:
					commandManager.isUserMapMode = false;
					break;
			}
		};

		commandManager.LoadAction = LoadStageAction;
		commandManager.ChangeSelectMode = OnClickSelectMode;
		commandManager.SelectItemID = SelectItemIDAction;
		commandManager.ChangeAreaAction = SwitchAreaAction;
		commandManager.ReplaceBlockObject = ReplaceBlockObject;
		commandManager.RemoveAreaAction = RemoveAreaAction;
		commandManager.LoadStageAction = LoadStageAction;
		// Replaces the input module's LoadAction set in SetInputModule, so a load from input goes
		// through the GUI's LoadStage rather than straight to LoadStageAction.
		mapEditorInputModule.LoadAction = commandManager.LoadStage;

		LoadStageCompleteAction = commandManager.SetStageNameInformation;
		RemoveAreaCompleteAction = commandManager.SetStageNameInformation;

		guiCommandManager = commandManager;
		guiCommandManager.StartUp(false);

		mapEditorInputModule.IsEnable = true;
		// 矩形選択オブジェクトを生成・初期化
		selectRect = Instantiate(Resources.Load("Prefabs/Application/MapEditor/MouseSelectRect") as GameObject);
		selectRect.SetActive(false);
	}

	/// <summary>
	/// Fades to black and waits for the fade before disposing the GUI and canvas and destroying the
	/// camera and marker, then runs the base finalization one step per frame.
	/// </summary>
	protected override IEnumerator FinalizeProcess()
	{
		GameSystem.steamworksManager.EndApplication();
		FadeManager.FadeOut(Color.black, FadeSpeed.DefaultSpeed, false, true);
		while(!FadeManager.IsEnd)
		{
			yield return null;
		}
		guiCommandManager.Dispose();
		canvas.Dispose();

		Destroy(editorCamera.gameObject);
		Destroy(playerMarker);

		// Map objects are removed only when no main-game data persists.
		if(!MainGamePersistData.IsExist)
		{
			MapChangeProcess.RemoveAllObject();
		}

		IEnumerator finalize = base.FinalizeProcess();
		while(finalize.MoveNext())
		{
			yield return null;
		}
	}

	/// <summary>
	/// Clears the selection before queuing, so no panel refers to objects that the new stage will
	/// destroy.
	/// </summary>
	void CreateNewStageAction(string stageName, string author, string areaName)
	{
		UnsetSelectFrame();
		SetNextAction(CreateNewStage(stageName, author, areaName));
	}

	// ステージ読み込み用のアクション
	void LoadStageAction(string fileName)
	{
		UnsetSelectFrame();
		SetNextAction(LoadStage(fileName));
	}

	// ステージ保存用のアクション
	void SaveStageAction(string fileName, string author)
	{
		string authorCopu = author;
		SetNextAction(SaveStage(fileName, false, authorCopu));
	}

	// ステージ読み込み用のアクション
	void LoadStageAction(string fileName, bool isEasyMode)
	{
		SetNextAction(LoadStage(fileName, isEasyMode));
	}

	// ステージ保存用のアクション
	void SaveStageAction(string fileName, bool isEasySave)
	{
		SetNextAction(SaveStage(fileName, isEasySave));
	}

	// エリアを増やすボタン用のアクション
	void AddAreaAction(string areaName)
	{
		UnsetSelectFrame();
		SetNextAction(AddArea(areaName));
	}

	/// <summary>
	/// Removal needs at least two areas and an index below the count: with three areas, id 2 is
	/// accepted and id 3 is ignored.
	/// </summary>
	void RemoveAreaAction(int id)
	{
		if(stageBuilder.GetAreaCount() > 1 && stageBuilder.GetAreaCount() > id)
		{
			UnsetSelectFrame();
			SetNextAction(RemoveArea(id));
		}
	}

	// エリア切り替えボタン用のアクション
	void SwitchAreaAction(int areaId)
	{
		// Ignored when the target is the area already being edited or is past the last area.
		if(areaId != editAreaId && stageBuilder.GetAreaCount() > areaId)
		{
			UnsetSelectFrame();
			SetNextAction(SwitchArea(areaId));
		}
	}

	void SelectItemIDAction(string id)
	{
		putObjectId = id;
	}

	/// <summary>
	/// Destroys every object carrying a GameObjectHeader except those tagged as the process root,
	/// then empties putObjectList. DestroyImmediate removes them at once, so the rebuild that
	/// follows never runs next to them.
	/// </summary>
	void RemoveAllObject()
	{
		UnSelectGroups();
		GameObjectHeader[] objs = GameObject.FindObjectsOfType<GameObjectHeader>();
		foreach(GameObjectHeader obj in objs)
		{
			if(obj && obj.tag != ProcessRootObject.Tag)
			{
				if(obj.name == "StockBall")
				{
					Debug.Log(obj.name + obj.GetHashCode());
				}
				GameObject.DestroyImmediate(obj.gameObject);
			}
		}
		putObjectList.Clear();
	}

	// 新規作成の処理
	IEnumerator CreateNewStage(string stageName, string author, string areaName)
	{
		// The scene and undo history are cleared before the builder makes the new stage, so old
		// commands cannot act on IDs from the previous stage.
		RemoveAllObject();
		commandManager.Refresh();
		stageBuilder.CreateNewStage(stageName, author, areaName);
		// The condition itself calls BuilderMoveNext, so checking it advances the build one step
		// at a time until the builder reports that nothing is left.
		yield return new WaitCondition(() => ! stageBuilder.BuilderMoveNext());
		editAreaId = 0;
		SetNextAction(EditorUpdate());
	}


	/// <summary>
	/// The background sprite is the editor camera's first child, and its path comes from the theme
	/// of the area being edited.
	/// </summary>
	public void SetBG()
	{
		SpriteRenderer bg = editorCamera.transform.GetChild(0).GetComponent<SpriteRenderer>();
		bg.sprite = Resources.Load<Sprite>("Sprites/" + stageBuilder.GetAreaThemeData(editAreaId).bgSpritePath);
	}

	// ファイル読み込みの処理
	IEnumerator LoadStage(string fileName, bool isEasyMode = false)
	{
		// While loading, the camera renders only the UI layer, which hides the half-built world;
		// the saved mask is restored at the end.
		int defaultMask = editorCamera.cullingMask;
		editorCamera.cullingMask = 1 << LayerMask.NameToLayer("UI");
		RemoveAllObject();
		commandManager.Refresh();
		editAreaId = 0;
		StageBuilder.LoadPathType type = StageBuilder.LoadPathType.Editor;
		stageBuilder.LoadStage(fileName, type);
		yield return new WaitCondition(() => ! stageBuilder.BuilderMoveNext());
		LoadStageCompleteAction();
		if(type == StageBuilder.LoadPathType.Easy)
		{
			editAreaId = stageBuilder.GetStartAreaID();
			playerMarker.transform.localPosition = stageBuilder.GetPlayerStartPosition();
			editorCamera.transform.localPosition =
				new Vector3(playerMarker.transform.localPosition.x, playerMarker.transform.localPosition.y, editorCamera.transform.localPosition.z);
		}
		// After the stage data has loaded, only the area being edited is built into the scene.
		stageBuilder.BuildArea(editAreaId);
		yield return new WaitCondition(() => ! stageBuilder.BuilderMoveNext());
		SetBG();
		BGScrollUpdate();
		SetNextAction(EditorUpdate());
		editorCamera.cullingMask = defaultMask;
		Debug.Log("load stage end.");
	}

	/// <summary>
	/// Calls to this method are removed at compile time unless DEBUG is defined; it switches type
	/// to Easy only when isEasyMode is set.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	void GetLoadPathType(bool isEasyMode, ref StageBuilder.LoadPathType type)
	{
		if(isEasyMode)
		{
			type = StageBuilder.LoadPathType.Easy;
		}
	}

	// エリアを増やす処理
	IEnumerator AddArea(string areaName)
	{
		// Each area operation first recomputes anchor flags and writes the current area and marker
		// position back with SetArea, so edits are kept before RemoveAllObject clears the scene.
		ResetAnchorFlag();
		int defaultMask = editorCamera.cullingMask;
		editorCamera.cullingMask = 1 << LayerMask.NameToLayer("UI");
		stageBuilder.SetArea(editAreaId, playerMarker.transform.localPosition);
		yield return new WaitCondition(() => ! stageBuilder.BuilderMoveNext());
		RemoveAllObject();
		commandManager.Refresh();
		stageBuilder.AddArea(areaName);
		// The new area is the last index: going from two areas to three makes editAreaId 2.
		editAreaId = stageBuilder.GetAreaCount() - 1;
		stageBuilder.BuildArea(editAreaId);
		yield return new WaitCondition(() => ! stageBuilder.BuilderMoveNext());
		SetBG();
		SetNextAction(EditorUpdate());
		Debug.Log("add area end.");
		editorCamera.cullingMask = defaultMask;
	}

	IEnumerator RemoveArea(int areaId)
	{
		ResetAnchorFlag();
		int defaultMask = editorCamera.cullingMask;
		editorCamera.cullingMask = 1 << LayerMask.NameToLayer("UI");
		stageBuilder.SetArea(editAreaId, playerMarker.transform.localPosition);
		yield return new WaitCondition(() => ! stageBuilder.BuilderMoveNext());
		RemoveAllObject();
		commandManager.Refresh();
		stageBuilder.RemoveArea(areaId);
		// After a removal, editing always continues in area 0, whatever index was removed.
		editAreaId = 0;
		RemoveAreaCompleteAction();
		stageBuilder.BuildArea(editAreaId);
		yield return new WaitCondition(() => ! stageBuilder.BuilderMoveNext());
		SetBG();
		SetNextAction(EditorUpdate());
		editorCamera.cullingMask = defaultMask;
		Debug.Log("remove area end.");
	}

	// エリアを切り替える処理
	IEnumerator SwitchArea(int areaId)
	{
		ResetAnchorFlag();
		int defaultMask = editorCamera.cullingMask;
		editorCamera.cullingMask = 1 << LayerMask.NameToLayer("UI");
		stageBuilder.SetArea(editAreaId, playerMarker.transform.localPosition);
		yield return new WaitCondition(() => ! stageBuilder.BuilderMoveNext());
		// editAreaId changes only after SetArea has stored the old area, so the save goes to the
		// area being left.
		editAreaId = areaId;
		RemoveAllObject();
		commandManager.Refresh();
		stageBuilder.BuildArea(editAreaId);
		yield return new WaitCondition(() => ! stageBuilder.BuilderMoveNext());
		SetBG();
		BGScrollUpdate();
		SetNextAction(EditorUpdate());
		editorCamera.cullingMask = defaultMask;
		Debug.Log("switch area end.");
	}

	// セーブの処理
	IEnumerator SaveStage(string fileName, bool isEasyMode = false, string author = "")
	{
		ResetAnchorFlag();
		stageBuilder.SetArea(editAreaId, playerMarker.transform.localPosition);
		yield return new WaitCondition(() => ! stageBuilder.BuilderMoveNext());
		stageBuilder.SaveStage(fileName, isEasyMode, author);
		yield return new WaitCondition(() => ! stageBuilder.BuilderMoveNext());
		SetNextAction(EditorUpdate());
		Debug.Log("save stage end.");
	}

	/// <summary>
	/// テストプレイボタンを押した時
	/// </summary>
	public void OnClickPlayButton()
	{
		if(isPlayin)
		{
			SetNextAction(EndTestPlay());
		}
		else
		{
			SetNextAction(StartTestPlay());
		}
		isPlayin = !isPlayin;
		guiCommandManager.isExecuteMode = isPlayin;
		editorCamera.enabled = !isPlayin;
		editorCamera.transform.GetChild(0).gameObject.SetActive(!isPlayin);
		mapEditorInputModule.SetMapEditMode(!isPlayin);
		UnsetSelectFrame();
		UnSelectGroups();
	}

	/// <summary>
	/// Clearing the selection frame first keeps a stale panel from staying open when the mode
	/// changes; leaving select mode also clears every highlighted group.
	/// </summary>
	void OnClickSelectMode()
	{
		UnsetSelectFrame();
		isSelectMode = !isSelectMode;
		guiCommandManager.isSelectMode = isSelectMode;
		mapEditorInputModule.SetSelectMode(isSelectMode);
		if(!isSelectMode)
		{
			UnSelectGroups();
		}
	}

	public void OnClickTextField(bool isOnCursor)
	{
		mapEditorInputModule.SetOnTextField(isOnCursor);
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override IEnumerator UpdateApplication()
	{
		while (true)
		{
			if (currentAction != null)
			{
				if (!currentAction.MoveNext())
				{
					currentAction = null;
				}
			}

			if (nextAction != null)
			{
				currentAction = nextAction;
				nextAction = null;
			}
			yield return null;
		}
	}

	public bool IsActionRunning()
	{
		return isActionRunning;
	}

	/// <summary>
	/// オブジェクトを配置する
	/// </summary>
	void PutObject()
	{
		isTileClick = CheckClickTile();
		if(isTileClick)
		{
			return;
		}

		if(isTilePutMode)
		{
			PutTileObject(true);
			isTileClick = true;
		}
		else
		{
			PutGameObject();
		}
	}

	void GrowObject()
	{
		if(isTileClick)
		{
			PutTileObject();
		}
	}

	void RemoveObject()
	{
		RemoveTileObject();
	}

	/// <summary>
	/// The Put variants pass isFirst for the first click, the Grow variants repeat with isOn while
	/// dragging, and the Remove variants pass isOn false.
	/// </summary>
	void PutNanoMachine()
	{
		PutNanoMachine(true, true);
	}

	void GrowNanoMachine()
	{
		PutNanoMachine(true);
	}

	void RemoveNanoMachine()
	{
		PutNanoMachine(false);
	}

	void PutSkillChip()
	{
		PutSkillChip(true, true);
	}

	void GrowSkillChip()
	{
		PutSkillChip(true);
	}

	void RemoveSkillChip()
	{
		PutSkillChip(false);
	}

	void MapDragStart()
	{
		scrollPos = mousePosition;
	}

	// マップのドラッグ
	void MapDrag()
	{
		Vector2 diff = scrollPos - mousePosition;
		MapScroll(diff.x, diff.y);
	}

	// マップの左スクロール
	void MapScrollLeft()
	{
		MapScroll(-scrollSpeed, 0f);
	}

	// マップの右スクロール
	void MapScrollRight()
	{
		MapScroll(scrollSpeed, 0f);
	}

	// マップの上スクロール
	void MapScrollUp()
	{
		MapScroll(0f, scrollSpeed);
	}

	// マップの下スクロール
	void MapScrollDown()
	{
		MapScroll(0f, -scrollSpeed);
	}

	// 背景のスクロール
	void MapScroll(float x, float y)
	{
		editorCamera.transform.localPosition = editorCamera.transform.localPosition + new Vector3(x, y, 0f);
		BGScrollUpdate();
	}

	// マップの拡大
	void MapZoomIn()
	{
		editorCamera.orthographicSize = editorCamera.orthographicSize - scrollSpeed * zoomSpeed;
		editorCamera.orthographicSize = Mathf.Max(editorCamera.orthographicSize, 2f);
		BGScrollUpdate();
	}

	// マップの縮小
	void MapZoomOut()
	{
		editorCamera.orthographicSize = editorCamera.orthographicSize + scrollSpeed * zoomSpeed;
		BGScrollUpdate();
	}

	/// <summary>
	/// Parallax objects are placed again from their stored PutPosition each time the view changes,
	/// with the marker position as x/y and the orthographic size passed as z, and scaled for the
	/// current size.
	/// </summary>
	void BGScrollUpdate()
	{
		foreach(var item in putObjectList)
		{
			GameObject obj = item.Value;
			BGObjectScroll bgObjectScroll = obj.GetComponent<BGObjectScroll>();
			if(bgObjectScroll)
			{
				Vector3 camPos = new Vector3(playerMarker.transform.position.x, playerMarker.transform.position.y, editorCamera.orthographicSize);
				obj.transform.position = bgObjectScroll.WorldToLocalPosition(bgObjectScroll.PutPosition, camPos);
				obj.transform.localScale = bgObjectScroll.GetObjectScale(editorCamera.orthographicSize);
			}
		}
	}

	/// <summary>
	/// Runs every frame while editing: the marker follows the camera, the mouse is converted to
	/// world space, and the background child is scaled by size / 5, so a size of 10 gives a scale
	/// of 2.
	/// </summary>
	IEnumerator EditorUpdate()
	{
		isActionRunning = false;
		while (true)
		{
			playerMarker.transform.localPosition = new Vector2(editorCamera.transform.localPosition.x, editorCamera.transform.localPosition.y);
			mousePosition = editorCamera.ScreenToWorldPoint(Input.mousePosition);
			UpdateSelectFrameColor();
			UpdateSelectRect();
			editorCamera.transform.GetChild(0).transform.localScale = new Vector3(editorCamera.orthographicSize / 5f, editorCamera.orthographicSize / 5f, 1f);
			yield return null;
		}
	}

	// マウスをタイルの左上に移すための変数（左下を0,0とする）
	Vector2 GetGlobalGridPosition(Vector2 pos)
	{
		int x = (int) (pos.x / 0.5f);
		int y = (int) (pos.y / 0.5f);

		return new Vector2(x * 0.5f, y * 0.5f);
	}

	/// <summary>
	/// Stores the current area, clones the stage so it can be restored, and empties putObjectList,
	/// then starts the game as a child process. In user-map mode play starts from the stage's start
	/// area and position, otherwise from the edited area at the marker.
	/// </summary>
	IEnumerator StartTestPlay()
	{
		ResetAnchorFlag();
		FadeManager.SetColor(Color.black);
		playerMarker.SetActive(false);
		// 一度セーブ
		stageBuilder.SetArea(editAreaId, playerMarker.transform.localPosition);
		yield return new WaitCondition(() => ! stageBuilder.BuilderMoveNext());
		stageData = stageBuilder.CurrentStageData.CloneStage();
		putObjectList.Clear();
		MainGameSetupProcess p;
		if(guiCommandManager.isUserMapMode)
		{
			SerializeStaticObject.ResetStartInfoFromStartPoint(stageBuilder);
			var mode = MainGameProcess.Mode.Edit;
			if(guiCommandManager.isPublishTestMode)
			{
				mode = MainGameProcess.Mode.SubscribeTest;
			}
			p = new MainGameSetupProcess("MainGameSetupProcess", mode, AppManger, platformManager, stageBuilder.GetStartAreaID(), stageBuilder.GetPlayerStartPosition(), stageBuilder);
		}
		else
		{
			p = new MainGameSetupProcess("MainGameSetupProcess", MainGameProcess.Mode.Edit, AppManger, platformManager, editAreaId, playerMarker.transform.localPosition, stageBuilder);
		}
		// 子プロセスとして追加
		AddChildProcess(p, 65535);
		yield return new WaitCondition(() => p.IsFinish);
		p.MainGameProcess.SaveGameData.ClearSave();
		// The save data is cleared after setup finishes but before the game reports it is
		// initialized, and the camera smoothing is reset once it is initialized.
		yield return new WaitCondition(() => p.MainGameProcess.IsInitialized);
		p.MainGameProcess.FieldProcess.CameraManager.ResetSmooth();
		// WaitPlayEnd keeps input enabled while the game runs, until EndTestPlay replaces it.
		SetNextAction(WaitPlayEnd());
	}

	//プレイ終了
	IEnumerator EndTestPlay()
	{
		GameSound.StopSE();
		int defaultMask = editorCamera.cullingMask;
		editorCamera.cullingMask = 1 << LayerMask.NameToLayer("UI");
		stageBuilder.CurrentStageData = stageData;
		Player player = FindObjectOfType(typeof(Player)) as Player;
		playerMarker.transform.localPosition = player.transform.localPosition;
		editorCamera.transform.localPosition =
			new Vector3(playerMarker.transform.localPosition.x, playerMarker.transform.localPosition.y, editorCamera.transform.localPosition.z);

		MainGameProcess mainGame = MainGamePersistData.MainGameProcess;
		mainGame.SetFinalizeRequest();
		DebugMenuManager debugMenu = MainGamePersistData.DebugMenuManager;
		debugMenu.SetFinalizeRequest();
		MapChangeProcess.RemoveAllObject();
		yield return new WaitCondition(() => mainGame.IsFinish);
		putObjectList.Clear();
		stageBuilder.BuildArea(editAreaId);
		yield return new WaitCondition(() => ! stageBuilder.BuilderMoveNext());
		SetBG();
		playerMarker.SetActive(true);
		BGScrollUpdate();
		SetNextAction(EditorUpdate());
		editorCamera.cullingMask = defaultMask;
		guiCommandManager.isUserMapMode = false;
	}

	/// <summary>
	/// Idle action: it clears isActionRunning and yields forever, so editor input such as Escape
	/// still works during test play.
	/// </summary>
	IEnumerator WaitPlayEnd()
	{
		isActionRunning = false;
		while(true)
		{
			yield return null;
		}
	}

	/// <summary>
	/// By default the rect is localScale × scale centered on the position, so a tile with scale
	/// (1,1) gets a 0.5 × 0.5 box. Root objects without a parent are sized from their components,
	/// checked in this order: joint types, box fixture, circle fixture, sprite.
	/// </summary>
	Rect GetRectFromObj(GameObject obj, bool isLocal = false, float scale = 0.5f)
	{
		Vector2 pos = isLocal ? obj.transform.localPosition : obj.transform.position;
		Vector2 size = obj.transform.localScale * scale;
		// Parentが居なければ、アイテムの可能性が高い
		if(!obj.transform.parent)
		{
			BoxFixtureB2D boxFixture = obj.GetComponent<BoxFixtureB2D>();
			CircleFixtureB2D circleFixture = obj.GetComponent<CircleFixtureB2D>();
			GameObjectHeader header = obj.GetComponent<GameObjectHeader>();
			SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
			if(header.type == SaveType.StaticObj && !renderer && obj.transform.childCount > 0)
			{
				renderer = obj.transform.GetChild(0).GetComponent<SpriteRenderer>();
			}

			// WireTriggerは本体のサイズ計算に含める（スケールがデカくなりすぎると、マウスの mouseOver が常に true になってしまうので）
			if(header.type == SaveType.JointObj || header.type == SaveType.JointDummy)
			{
				// Joint objects get a fixed 0.5 box; otherwise a long wire's scale would make the
				// mouse test hit almost everywhere.
				size = Vector2.one * 0.5f;
			}
			else if(boxFixture && header.type != SaveType.Camera && header.type != SaveType.ScriptEvent)
			{
				pos = pos + boxFixture.Center;
				size = boxFixture.Size;
			}
			else if(circleFixture)
			{
				pos = pos + circleFixture.Center;
				Transform aBox = obj.transform.FindChild("AreaBox");
				if(aBox)
				{
					size = aBox.localScale;
				}
				else
				{
					size = new Vector2(circleFixture.Radius * 2, circleFixture.Radius * 2);
				}
			}
			else if(renderer)
			{
				// Sprite size in world units is pixels / pixelsPerUnit × x scale: 64 px at 32 per
				// unit with scale 2 gives 4.
				size = renderer.sprite.rect.size;
				size = size / renderer.sprite.pixelsPerUnit;
				size *= obj.transform.localScale.x;
			}
		}
		return GetRect(pos, size);
	}

	/// <summary>
	/// The size is set before the center so that the center is placed using the final size.
	/// </summary>
	Rect GetRect(Vector2 pos, Vector2 size)
	{
		Rect rect = new Rect();
		rect.size = size;
		rect.center = pos;
		return rect;
	}

	/// <summary>
	/// Takes the tile's root as parentObject and derives the snapping grid from this tile.
	/// </summary>
	void SetParent(GameObject obj)
	{
		parentObject = obj.transform.parent.gameObject;
		SetStartGrid(obj);
	}

	/// <summary>
	/// Rect position is its corner, so adding half the size gives back the tile's local center;
	/// that center modulo the cell size is the grid phase. A center at 1.25 with width 0.5 gives
	/// 1.25 − 2 × 0.5 = 0.25.
	/// </summary>
	void SetStartGrid(GameObject obj)
	{
		localGridOriented = GetRectFromObj(obj, true);
		localGridOriented.x = localGridOriented.x + localGridOriented.width / 2f;
		localGridOriented.y = localGridOriented.y + localGridOriented.height / 2f;
		localGridOriented.x = localGridOriented.x - Mathf.Floor(localGridOriented.x / localGridOriented.width) * localGridOriented.width;
		localGridOriented.y = localGridOriented.y - Mathf.Floor(localGridOriented.y / localGridOriented.height) * localGridOriented.height;
	}

	/// <summary>
	/// Snaps to the nearest grid point, in parent-local space when isLocal is set. With width 0.5,
	/// phase 0.25 and x 0.9: workX = 1 × 0.5 + 0.25 = 0.75, the other candidate is 1.25, and 0.75
	/// is closer, so it wins.
	/// </summary>
	Vector2 GetFixGridPos(Vector2 position, bool isLocal = true)
	{
		Vector2 pos = position;
		if(isLocal)
		{
			pos = parentObject.transform.InverseTransformPoint(position);
		}
		float workX = Mathf.Floor(pos.x / localGridOriented.width) * localGridOriented.width + localGridOriented.x;
		float workY = Mathf.Floor(pos.y / localGridOriented.height) * localGridOriented.height + localGridOriented.y;

		float x = workX + (pos.x > workX ? localGridOriented.width : -localGridOriented.width);
		float y = workY + (pos.y > workY ? localGridOriented.height : -localGridOriented.height);

		pos.x = (Mathf.Abs(pos.x - workX) < Mathf.Abs(pos.x - x)) ? workX : x;
		pos.y = (Mathf.Abs(pos.y - workY) < Mathf.Abs(pos.y - y)) ? workY : y;

		return pos;
	}

	/// <summary>
	/// A tile or its root with PieceCombine is Block, with LandCombine is Land; a standalone
	/// StaticObj with a static body is Obj. Anything else, or null, is None.
	/// </summary>
	CheckType GetCheckType(GameObject obj)
	{
		var result = CheckType.None;
		if(obj != null)
		{
			if(obj.GetComponent<PieceCombine>() || (obj.transform.parent && obj.transform.parent.GetComponent<PieceCombine>()))
			{
				result = CheckType.Block;
			}
			else if(obj.GetComponent<LandCombine>() || (obj.transform.parent && obj.transform.parent.GetComponent<LandCombine>()))
			{
				result = CheckType.Land;
			}
			else if(obj.GetComponent<PhysicsObject>() && obj.GetComponent<GameObjectHeader>().type == SaveType.StaticObj && obj.GetComponent<BodyB2D>().BodyType == Box2D.b2BodyType.b2_staticBody)
			{
				result = CheckType.Obj;
			}
		}
		return result;
	}

	/// <summary>
	/// Re-derives each floating block tile's anchor flag: it is true when the tile's rect (scale
	/// 0.7) overlaps any land tile or static object's rect (default 0.5 scale), and false
	/// otherwise.
	/// </summary>
	void ResetAnchorFlag()
	{
		List<GameObject> stageObjList = new List<GameObject>();
		List<GameObject> floatList = new List<GameObject>();
		foreach(var item in putObjectList)
		{
			if(GetCheckType(item.Value) == CheckType.Land || GetCheckType(item.Value) == CheckType.Obj)
			{
				stageObjList.Add(item.Value);
			}
			else if(GetCheckType(item.Value) == CheckType.Block)
			{
				floatList.Add(item.Value);
			}
		}

		foreach(GameObject obj in floatList)
		{
			Rect rect = GetRectFromObj(obj, false, 0.7f);
			PhysicsObject po = obj.GetComponent<PhysicsObject>();
			bool onAnchor = po.dropPieceParam.isAnchor;
			po.dropPieceParam.isAnchor = false;
			foreach(GameObject stageObj in stageObjList)
			{
				Rect stageRect = GetRectFromObj(stageObj, false);
				if(stageRect.Overlaps(rect))
				{
					po.dropPieceParam.isAnchor = true;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Re-runs wire setup on every placed object, since adding or removing anything can change what
	/// a wire attaches to, and refreshes the parameter panel if something is selected.
	/// </summary>
	void ResetSelectObject()
	{
		foreach(var it in putObjectList)
		{
			ResetWire(it.Value);
		}
		if(selectGroup)
		{
			guiCommandManager.RefreshSelectPanel();
		}
	}

	/// <summary>
	/// タイルを配置しているかどうか
	/// </summary>
	/// <returns><c>true</c> if this instance is putting tile; otherwise, <c>false</c>.</returns>
	bool CheckClickTile()
	{
		localGridOriented = new Rect();
		parentObject = null;
		foreach(var it in putObjectList)
		{
			var item = it.Value;
			if(!item.transform.parent)
			{
				continue;
			}

			Rect itemRect = GetRectFromObj(item);
			if(itemRect.Contains(mousePosition))
			{
				SetParent(item);

				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true when there is no root, which tells the caller to abort; otherwise it snaps pos
	/// to the root's grid and returns false.
	/// </summary>
	bool GetStartTilePosition(ref Vector2 pos)
	{
		if(parentObject)
		{
			pos = GetFixGridPos(pos);
		}
		else
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when the snapped mouse cell is already covered by a child of the root, so a drag never
	/// stacks two tiles in one cell.
	/// </summary>
	bool GetGrowTilePosition()
	{
		if(parentObject)
		{
			foreach(Transform item in parentObject.transform)
			{
				Rect itemRect = GetRectFromObj(item.gameObject, true);
				Vector2 mouseGridPos = GetFixGridPos(mousePosition);
				if(itemRect.Contains(mouseGridPos))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// A second start point is refused: if the current area already has one, the click does
	/// nothing.
	/// </summary>
	void PutGameObject()
	{
		// A second start point is refused.
		if(putObjectId == "STARTPOINT")
		{
			bool isStart = false;
			bool isGoal = false;
			SerializeStaticObject.CheckStartGoalPoint(ref isStart, ref isGoal, stageBuilder.CurrentStageData, editAreaId);
			if(isStart)
			{
				return;
			}
		}
		EditCommand item = CreatePutObjectCommand(mousePosition);
		commandManager.Invoke(item);
	}

	/// <summary>
	/// The unique ID is reserved when the command is built, so Invoke and Redo always rebuild the
	/// object under the same ID and Undo can find it. The camera position for parallax items is
	/// also captured here.
	/// </summary>
	EditCommand CreatePutObjectCommand(Vector2 pos)
	{
		EditCommand cmd = new EditCommand();
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_MAKE_OBJECT, null);
		// リドゥアンドゥ用
		int createObjID = (int)DefinedUniqID.Null;
		SaveType type = putSaveType;
		string prefabName = putPrefabName;
		string itemID = putObjectId;
		Vector3 camPos = new Vector3(playerMarker.transform.position.x, playerMarker.transform.position.y, editorCamera.orthographicSize);
		createObjID = gameObjectManager.GetNextUniqID();
		cmd.Invoke = () =>
		{
			GameObject obj = CreateEditorObject(itemID, createObjID);
			obj.transform.position = new Vector3(pos.x, pos.y, obj.transform.position.z);
			BGObjectScroll scroll = obj.GetComponent<BGObjectScroll>();
			if(scroll)
			{
				scroll.PutPosition = scroll.LocalToWorldPosition(obj.transform.position, camPos);
			}
			AddObjectCommand(obj, type);
		};
		cmd.Redo = () =>
		{
			if(createObjID != (int)DefinedUniqID.Null)
			{
				cmd.Invoke();
			}
		};
		cmd.Undo = () =>
		{
			if(createObjID != (int)DefinedUniqID.Null)
			{
				RemoveObjectCommand(createObjID);
			}
		};
		return cmd;
	}

	/// <summary>
	/// The header type is overwritten with the type captured for the command, and the object is
	/// registered before wires are reset, so ResetWire can find it through the manager.
	/// </summary>
	void AddObjectCommand(GameObject obj, SaveType type)
	{
		obj.GetComponent<GameObjectHeader>().type = type;
		AddPutObject(obj);
		ResetSelectObject();
		BGScrollUpdate();
		//ドアやスイッチなどにWireの値が入っている場合セット開始
		ResetWire(obj, gameObjectManager);
	}

	/// <summary>
	/// The object leaves putObjectList before it is destroyed, so no later loop over the list meets
	/// a destroyed object.
	/// </summary>
	void RemoveObjectCommandSub(int uniqID)
	{
		putObjectList.Remove(uniqID);
		GameObject.DestroyImmediate(GetObject(uniqID));
	}

	/// <summary>
	/// A wire and its anchor-B dummy are removed together, whichever of the two was targeted.
	/// </summary>
	void RemoveObjectCommand(int uniqID)
	{
		UnsetSelectFrame();
		GameObject removeAnchor = GetObject(uniqID);
		GimmickWire removeWire = removeAnchor.GetComponent<GimmickWire>();
		GimmickWireAnchorB removeWireAnchor = removeAnchor.GetComponent<GimmickWireAnchorB>();
		if(removeWire && removeWire.AnchorDummyB)
		{
			RemoveObjectCommandSub(GetUniqID(removeWire.AnchorDummyB));
		}
		else if(removeWireAnchor)
		{
			RemoveObjectCommandSub(GetUniqID(removeWireAnchor.AnchorA));
		}
		RemoveObjectCommandSub(uniqID);
		ResetSelectObject();
	}

	/// <summary>
	/// Growth, with isFirst false, needs a root and snaps to its local grid; a first click uses the
	/// mouse truncated to the 0.5 world grid. An occupied cell or an off-axis cell stops the
	/// placement before a command is made.
	/// </summary>
	void PutTileObject(bool isFirst = false)
	{
		Vector2 posSub = mousePosition;
		if(! isFirst && GetStartTilePosition(ref posSub))
		{
			return;
		}

		if(GetGrowTilePosition())
		{
			return;
		}

		TileResourceHeader parentObjHeader = null;
		string parentTileItemID = string.Empty;
		// Growing an existing root takes the item ID and prefab from its first child, so the group
		// keeps its tile type whatever item is selected now.
		if(parentObject && parentObject.transform.childCount > 0)
		{
			parentObjHeader = parentObject.transform.GetChild(0).GetComponent<TileResourceHeader>();
			parentTileItemID = parentObject.transform.GetChild(0).GetComponent<GameObjectHeader>().itemID;
			putTilePrefabName = parentObjHeader.prefabName;
		}
		else
		{
			parentTileItemID = putObjectId;
			putTilePrefabName = putPrefabName;
		}

		if(isFirst)
		{
			posSub = GetGlobalGridPosition(posSub);
		}

		if(CheckOneDirection(parentObjHeader, posSub))
		{
			return;
		}

		EditCommand item = CreatePutTileCommand(posSub, parentTileItemID);
		commandManager.Invoke(item);
	}

	/// <summary>
	/// For tiles marked to grow in one direction, once the root has two children: isXDiff is true
	/// when those children differ in x by more than 0.5, and then a pos more than 0.5 from the
	/// first child's y is refused; otherwise a pos more than 0.5 from its x is refused.
	/// </summary>
	bool CheckOneDirection(TileResourceHeader res, Vector2 pos)
	{
		if(res && res.isGrowOneDirection && parentObject.transform.childCount > 1)
		{
			Vector3 transA = parentObject.transform.GetChild(0).transform.localPosition;
			Vector2 dir = transA - parentObject.transform.GetChild(1).transform.localPosition;
			bool isXDiff = Mathf.Abs(dir.x) > 0.5f;
			if(isXDiff && Mathf.Abs(pos.y - transA.y) > 0.5f)
			{
				return true;
			}
			else if(!isXDiff && Mathf.Abs(pos.x - transA.x) > 0.5f)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Invoke creates a combine root when none exists yet and records its ID, so Redo can rebuild
	/// the root and tile under the same IDs. Undo destroys what this command created, then
	/// re-derives the parts of the remaining root.
	/// </summary>
	EditCommand CreatePutTileCommand(Vector2 pos, string putItemID)
	{
		EditCommand cmd = new EditCommand();
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_MAKE_OBJECT, null);
		// リドゥアンドゥ用
		int createParentID = (int)DefinedUniqID.Null;
		int createTileID = (int)DefinedUniqID.Null;
		int parentUniqID = GetUniqID(parentObject);
		string itemID = putItemID;
		// An existing root decides land or block through its component; a new root follows the
		// selected item.
		bool isLand = parentObject ? parentObject.GetComponent<LandCombine>() != null : isLandMode;
		string prefabName =  putTilePrefabName;

		Vector2 globalPos = Vector2.zero;
		///ファーストタッチ限定のアクション
		cmd.Invoke = () =>
		{
			GameObject beforeParent = GetObject(parentUniqID);
			if(!beforeParent)
			{
				// タイルのルートがない場合作成
				createParentID = gameObjectManager.GetNextUniqID();
				beforeParent = CreatePutTileBase(createParentID, isLand);
				parentObject = beforeParent;
				parentUniqID = GetUniqID(beforeParent);
			}

			// 親の中にタイルを配置
			createTileID = gameObjectManager.GetNextUniqID();
			GameObject rtnObj = CreatePutTile(itemID, parentUniqID, createTileID, pos, isLand, prefabName, true, false);

			// The world position is recorded after creation, because Redo places the tile with
			// posStay set, which needs world coordinates.
			globalPos = rtnObj.transform.position;
		};

		cmd.Redo = () =>
		{
			UnSelectGroups();
			UnsetSelectFrame();
			GameObject beforeParent = null;
			if (createParentID != (int)DefinedUniqID.Null)
			{
				beforeParent = CreatePutTileBase(createParentID, isLand);
			}
			else
			{
				beforeParent = GetObject(parentUniqID);
			}

			if (createTileID != (int)DefinedUniqID.Null)
			{
				CreatePutTile(itemID, parentUniqID, createTileID, globalPos, isLand, prefabName, true, true);
				beforeParent.GetComponent<CombineBase>().ResetPosition();
				ResetAllLocalAnchorB(beforeParent);
			}
		};

		cmd.Undo = () =>
		{
			UnSelectGroups();
			UnsetSelectFrame();
			if(createParentID != (int)DefinedUniqID.Null)
			{
				GameObject.DestroyImmediate(GetObject(createParentID));
			}
			if(createTileID != (int)DefinedUniqID.Null)
			{
				putObjectList.Remove(createTileID);
				GameObject.DestroyImmediate(GetObject(createTileID));
			}

			GameObject beforeParent = GetObject(parentUniqID);
			if(beforeParent)
			{
				ResetSelectObject();
				beforeParent.GetComponent<CombineBase>().ResetParts(true);
				ResetAllLocalAnchorB(beforeParent);
			}
		};
		return cmd;
	}

	/// <summary>
	/// Builds a bare root registered under the given ID, adds LandCombine or PieceCombine, and sets
	/// the header type to match.
	/// </summary>
	GameObject CreatePutTileBase(int createParentID, bool isLand)
	{
		GameObject obj = CreateGameObject(createParentID);
		// 親のアタッチ
		if(isLand)
		{
			obj.AddComponent<LandCombine>();
			obj.GetComponent<GameObjectHeader>().type = SaveType.Land;
		}
		else
		{
			obj.AddComponent<PieceCombine>();
			obj.GetComponent<GameObjectHeader>().type = SaveType.Block;
		}
		return obj;
	}

	/// <summary>
	/// Creates and registers the tile, makes it a child of the root, zeroes its rotation and links
	/// its parentID; SetParent then points parentObject and the grid at this tile. With posStay
	/// false the position set above is kept as local coordinates under the root, which matches the
	/// parent-local snapped positions that growth passes in.
	/// </summary>
	GameObject CreatePutTile(string itemID, int parentUniqID, int createTileID, Vector2 pos, bool isLand, string prefabName, bool doReset = true, bool posStay = false)
	{
		GameObject beforeParent = GetObject(parentUniqID);
		GameObject createItem = CreateEditorObject(itemID, createTileID);
		createItem.transform.position = new Vector3(pos.x, pos.y, createItem.transform.position.z);
		AddPutObject(createItem);
		// 子として登録
		createItem.transform.SetParent(beforeParent.transform, posStay);
		createItem.transform.localEulerAngles = Vector2.zero;
		SetParentUniqID(createItem, beforeParent);
		SetParent(createItem);
		createItem.GetComponent<GameObjectHeader>().type = isLand ? SaveType.Land : SaveType.Block;

		// Bulk restores pass doReset false so that ResetParts runs once after all tiles are back,
		// instead of once per tile.
		if(doReset)
		{
			ResetSelectObject();
			beforeParent.GetComponent<CombineBase>().ResetParts(false);
			CombineBase.SetNanoMachineTexture(createItem);
		}
		return createItem;
	}

	/// <summary>
	/// Removes the first child tile in dictionary order whose rect contains the mouse; standalone
	/// objects are skipped.
	/// </summary>
	void RemoveTileObject()
	{
		foreach(var it in putObjectList)
		{
			var item = it.Value;

			// 関係ない要素は飛ばす
			if(!item.transform.parent)
			{
				continue;
			}

			// リムーブ用オブジェクトのrectを作る
			Rect itemRect = GetRectFromObj(item);

			if(itemRect.Contains(mousePosition))
			{
				EditCommand cmd = RemovePutTileCommand(item);
				commandManager.Invoke(cmd);
				return;
			}
		}
	}

	/// <summary>
	/// The tile's item ID, prefab, world position and land flag are captured when the command is
	/// built. Invoke records the root's pose and the tile's flags, destroys the tile, and then
	/// either removes an empty root or splits what remains into connected groups.
	/// </summary>
	EditCommand RemovePutTileCommand(GameObject obj)
	{
		EditCommand cmd = new EditCommand();
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_DELETE_OBJECT, null);
		// リドゥアンドゥ用
		// 削除したら消すコマンド
		int removeParentID = (int)DefinedUniqID.Null;
		int removeTileID = (int)DefinedUniqID.Null;
		int parentUniqID = (int)DefinedUniqID.Null;
		List<int> divideParentList = new List<int>();
		// 子のユニークIDを持つ
		Dictionary<int, int> divideParentAndChild = new Dictionary<int, int>();
		bool isLand = obj.GetComponent<GameObjectHeader>().type == SaveType.Land;

		string itemID = obj.GetComponent<GameObjectHeader>().itemID;
		string prefabName = obj.GetComponent<TileResourceHeader>().prefabName;
		Vector2 pos = obj.transform.position;
		bool isNanoMachine = false;
		bool isSkillChipOption = false;

		float angle = 0;
		Vector3 position = Vector3.zero;

		// 実際に実行されるコマンド
		cmd.Invoke = () =>
		{
			parentObject = obj.transform.parent.gameObject;
			parentUniqID = GetUniqID(parentObject);
			removeTileID = GetUniqID(obj);
			// 消す
			putObjectList.Remove(removeTileID);
			ResetSelectObject();
			angle = parentObject.transform.eulerAngles.z;
			position = parentObject.transform.localPosition;
			if(!isLand)
			{
				isNanoMachine = obj.GetComponent<PhysicsObject>().dropPieceParam.isNanomachine;
				isSkillChipOption = obj.GetComponent<PhysicsObject>().dropPieceParam.isSkillChipOption;
			}

			GameObject.DestroyImmediate(obj);
			// 他に子が居ない場合
			if(parentObject.transform.childCount == 0)
			{
				// 親は要らない
				removeParentID = GetUniqID(parentObject);
				// Destroy is deferred to the end of the frame, unlike the DestroyImmediate used on
				// the tile.
				GameObject.Destroy(parentObject);
			}
			// 子が居る場合、ブレイクし、親に全部の子を親に繋げる
			else
			{
				RemoveTileCmdInvoke(divideParentList, divideParentAndChild);
			}
		};
		// Redo repeats the removal using only recorded IDs: it drops the recreated root if the
		// root had been removed, or it removes the tile and rebuilds the split groups.
		cmd.Redo = () =>
		{
			UnsetSelectFrame();
			// 親が作られていた場合は消す
			if(removeParentID != (int)DefinedUniqID.Null)
			{
				GameObject.DestroyImmediate(GetObject(removeParentID));
			}

			// 消す予定のタイルがいる場合は消す
			if(removeTileID != (int)DefinedUniqID.Null)
			{
				RemoveTileCmdRedo(removeTileID, parentUniqID, divideParentList, divideParentAndChild, isLand, angle, position);
			}
		};
		// Undo rebuilds a removed root under its old ID with the recorded angle and position
		// before restoring the tile into it.
		cmd.Undo = () =>
		{
			UnsetSelectFrame();
			// 親消した
			if (removeParentID != (int)DefinedUniqID.Null)
			{
				CreatePutTileBase(removeParentID, isLand);
				GameObject putParentObject = GetObject(removeParentID);
				putParentObject.transform.eulerAngles = new Vector3(putParentObject.transform.eulerAngles.x, putParentObject.transform.eulerAngles.y, angle);
				putParentObject.transform.localPosition = position;
			}

			// 消したオブジェクトがいる場合
			if (removeTileID != (int)DefinedUniqID.Null)
			{
				RemoveTileCmdUndo(itemID, removeTileID, parentUniqID, divideParentList, isLand, prefabName, pos, isNanoMachine, isSkillChipOption);
			}
		};
		return cmd;
	}

	/// <summary>
	/// Puts the tile back at its world position under the original root with its flags, moves every
	/// child of each split root back into that root, destroys the split roots and re-derives the
	/// parts.
	/// </summary>
	void RemoveTileCmdUndo(string itemID, int removeTileID, int parentUniqID, List<int> divideParentList, bool isLand, string prefabName, Vector2 pos, bool isNanoMachine, bool isSkillChipOption)
	{
		CreatePutTile(itemID, parentUniqID, removeTileID, pos, isLand, prefabName, true, true);
		GameObject putTileObject = GetObject(removeTileID);
		PhysicsObject putPhysicsObject = putTileObject.GetComponent<PhysicsObject>();
		if(putPhysicsObject)
		{
			putTileObject.GetComponent<PhysicsObject>().dropPieceParam.isNanomachine = isNanoMachine;
			putTileObject.GetComponent<PhysicsObject>().dropPieceParam.isSkillChipOption = isSkillChipOption;
			CombineBase.SetNanoMachineTexture(putTileObject);
		}
		GameObject removeParent = GetObject(parentUniqID);
		foreach(int item in divideParentList)
		{
			GameObject divideParent = GetObject(item);
			// Iterates from the last child because reparenting removes the child from divideParent
			// and shifts the lower indices.
			for(int i = divideParent.transform.childCount - 1; i >= 0; i--)
			{
				Transform chil = divideParent.transform.GetChild(i);
				SetParentUniqID(chil.gameObject, removeParent);
				chil.SetParent(removeParent.transform, true);
			}
			GameObject.Destroy(divideParent);

		}
		ResetSelectObject();
		removeParent.GetComponent<CombineBase>().ResetParts(true);
		ResetAllLocalAnchorB(removeParent);
	}

	/// <summary>
	/// Rebuilds each split root under its recorded ID with the original root's angle and position,
	/// reattaches the recorded children, and re-derives parts for the split roots and, if it still
	/// exists, the original root.
	/// </summary>
	void RemoveTileCmdRedo(int removeTileID, int parentUniqID, List<int> divideParentList, Dictionary<int,int> divideParentAndChild, bool isLand, float angle, Vector3 position)
	{
		GameObject removeParent = GetObject(parentUniqID);
		// 消す
		putObjectList.Remove(removeTileID);
		GameObject.DestroyImmediate(GetObject(removeTileID));

		foreach(int item in divideParentList)
		{
			CreatePutTileBase(item, isLand);
			GameObject workDivideParent = GetObject(item);
			workDivideParent.transform.eulerAngles = new Vector3(workDivideParent.transform.eulerAngles.x, workDivideParent.transform.eulerAngles.y, angle);
			workDivideParent.transform.localPosition = position;
		}

		// 子供をリンクしなおす
		foreach(var item in divideParentAndChild)
		{
			GameObject divideParent = GetObject(item.Value);
			GameObject divideChild = GetObject(item.Key);
			SetParentUniqID(divideChild, divideParent);
			// worldPositionStays is false, so each child keeps its local offset; the split roots
			// share the original root's pose, so the tiles do not move.
			divideChild.transform.SetParent(divideParent.transform, false);
		}

		foreach(int item in divideParentList)
		{
			GetObject(item).GetComponent<CombineBase>().ResetParts(true);
		}
		ResetSelectObject();
		if(removeParent)
		{
			removeParent.GetComponent<CombineBase>().ResetParts(true);
			ResetAllLocalAnchorB(removeParent);
		}
	}

	/// <summary>
	/// CheckLinkAndDivide returns the new roots for disconnected pieces. Each gets a fresh ID and
	/// the old root's type, and every child's new parent is written to its header and recorded for
	/// Redo and Undo.
	/// </summary>
	void RemoveTileCmdInvoke(List<int> divideParentList, Dictionary<int, int> divideParentAndChild)
	{
		List<GameObject> linkWorkList = parentObject.GetComponent<CombineBase>().CheckLinkAndDivide();
		// 新しい親をブレイクした数だけ
		foreach(var item in linkWorkList)
		{
			int linkParentID = gameObjectManager.GetNextUniqID();
			divideParentList.Add(linkParentID);
			SetUniqID(item, linkParentID);
			item.GetComponent<GameObjectHeader>().type = parentObject.GetComponent<GameObjectHeader>().type;

			// 新しい親の中にある, チャイルドのIDと現在の親を作っておく
			foreach(Transform child in item.transform)
			{
				divideParentAndChild.Add(GetUniqID(child.gameObject), linkParentID);
				SetParentUniqID(child.gameObject, item);
			}
		}
		ResetAllLocalAnchorB(parentObject);
	}

	/// <summary>
	/// Acts on the first block tile under the mouse and then stops. A command is issued only when
	/// the tile's flag differs from isOn, so dragging over tiles that are already set adds nothing
	/// to the undo history.
	/// </summary>
	void PutNanoMachine(bool isOn, bool isFirst = false)
	{
		foreach(var item in putObjectList)
		{
			GameObject obj = item.Value;
			Transform parent = obj.transform.parent;

			// 関係ない要素は飛ばす
			if(!parent || !parent.GetComponent<PieceCombine>())
			{
				continue;
			}

			Rect itemRect = GetRectFromObj(obj);
			if(itemRect.Contains(mousePosition))
			{
				parentObject = parent.gameObject;
				if(parentObject.GetComponent<PieceCombine>() != null)
				{
					PhysicsObject po = obj.GetComponent<PhysicsObject>();
					if(po && (po.dropPieceParam.isNanomachine != isOn || isFirst))
					{
						if(po.dropPieceParam.isNanomachine != isOn)
						{
							EditCommand cmd = PutNanoMachineCommand(obj, isOn);
							commandManager.Invoke(cmd);
						}
					}
				}
				return;
			}
		}
	}

	void PutSkillChip(bool isOn, bool isFirst = false)
	{
		foreach(var item in putObjectList)
		{
			GameObject obj = item.Value;
			Transform parent = obj.transform.parent;
			
			// 関係ない要素は飛ばす
			if(!parent || !parent.GetComponent<PieceCombine>())
			{
				continue;
			}
			
			Rect itemRect = GetRectFromObj(obj);
			if(itemRect.Contains(mousePosition))
			{
				parentObject = parent.gameObject;
				if(parentObject.GetComponent<PieceCombine>() != null)
				{
					PhysicsObject po = obj.GetComponent<PhysicsObject>();
					if(po && (po.dropPieceParam.isSkillChipOption != isOn || isFirst))
					{
						if(po.dropPieceParam.isSkillChipOption != isOn)
						{
							EditCommand cmd = PutNanoMachineCommand(obj, isOn, true);
							commandManager.Invoke(cmd);
						}
					}
				}
				return;
			}
		}
	}

	/// <summary>
	/// Invoke uses the component captured at creation, while Redo and Undo look the tile up again
	/// by ID because it may have been rebuilt. Undo writes !isOn, which is the previous value,
	/// because callers only create the command when the flag differs.
	/// </summary>
	EditCommand PutNanoMachineCommand(GameObject obj, bool isOn, bool isSkillCHip = false)
	{
		EditCommand cmd = new EditCommand();
		int uniqID = GetUniqID(obj);

		PhysicsObject po = obj.GetComponent<PhysicsObject>();
		cmd.Invoke = () =>
		{
			if(isSkillCHip)
			{
				po.dropPieceParam.isSkillChipOption = isOn;
			}
			else
			{
				po.dropPieceParam.isNanomachine = isOn;
			}
			CombineBase.SetNanoMachineTexture(obj);
		};
		cmd.Redo = () =>
		{
			GameObject workObj = GetObject(uniqID);
			po = workObj.GetComponent<PhysicsObject>();
			if(isSkillCHip)
			{
				po.dropPieceParam.isSkillChipOption = isOn;
			}
			else
			{
				po.dropPieceParam.isNanomachine = isOn;
			}
			CombineBase.SetNanoMachineTexture(workObj);
		};
		cmd.Undo = () =>
		{
			GameObject workObj = GetObject(uniqID);
			po = workObj.GetComponent<PhysicsObject>();
			if(isSkillCHip)
			{
				po.dropPieceParam.isSkillChipOption = !isOn;
			}
			else
			{
				po.dropPieceParam.isNanomachine = !isOn;
			}
			CombineBase.SetNanoMachineTexture(workObj);
		};
		return cmd;
	}

	/// <summary>
	/// The scale is reset to zero so that no leftover size is shown before the next
	/// UpdateSelectRect.
	/// </summary>
	void SetSelectRect(bool isOn)
	{
		selectRect.transform.localScale = Vector3.zero;
		SelectRectOn = isOn;
		selectRect.SetActive(isOn);
	}

	/// <summary>
	/// 矩形選択オブジェクトの位置をマウスに随時送る
	/// </summary>
	void UpdateSelectRect()
	{
		if(SelectRectOn)
		{
			float offsetX = selectGroupRectStart.x < mousePosition.x ? selectGroupRectStart.x : mousePosition.x;
			float offsetY = selectGroupRectStart.y < mousePosition.y ? selectGroupRectStart.y : mousePosition.y;

			float scaleX = Mathf.Abs(selectGroupRectStart.x - mousePosition.x);
			float scaleY = Mathf.Abs(selectGroupRectStart.y - mousePosition.y);
			selectRect.transform.localScale = new Vector3(scaleX, scaleY, 1);
			selectRect.transform.position = new Vector3(offsetX + scaleX / 2, offsetY + scaleY / 2, -2);
		}
	}

	/// <summary>
	/// Hit-tests only background objects or only non-background ones, depending on isBgOnlyMode.
	/// Among several hits the one with the smallest z is kept, and an EventCamera never replaces an
	/// earlier hit. A tile selects its combine root, a standalone object selects itself, and a miss
	/// starts rectangle selection.
	/// </summary>
	void SelectGroupObject(bool isBgOnlyMode, bool isAddSelectMode)
	{
		// マウスオブジェクトの下にあるオブジェクトを取得
		GameObject hitItem = null;

		foreach(var item in putObjectList)
		{
			// BGで、通常ならスキップ処理
			bool isBg = item.Value.GetComponent<BGObjectScroll>();
			if((isBgOnlyMode && !isBg) || (!isBgOnlyMode && isBg))
			{
				continue;
			}
			// マウスオブジェクトの下にあるオブジェクトを取得
			Rect itemRect = GetRectFromObj(item.Value, false, 0.7f);
							
			if(itemRect.Contains(mousePosition))
			{
				if(hitItem != null)
				{
					// システムオブジェクトは視差背景オブジェクトより下に設置
					if(item.Value.GetComponent<EventCamera>() != null)
					{
						continue;
					}
					else if(item.Value.transform.position.z > hitItem.transform.position.z)
					{
						continue;
					}
				}
				hitItem = item.Value;
			}
		}
		// 下にオブジェクトがあった場合
		if(hitItem)
		{
			if(hitItem.transform.parent)
			{
				parentObject = hitItem.transform.parent.gameObject;
				CombineBase combineObj = parentObject.GetComponent<CombineBase>();
				if(combineObj != null)
				{
					SetSelectFrame(combineObj.gameObject);
					SetSelectGroupInfo(combineObj.gameObject);
				}
			}
			else
			{
				SetSelectFrame(hitItem);
				SetSelectGroupInfo(hitItem);
			}
		}
		// 下にオブジェクトが無かった場合
		else
		{
			UnsetSelectFrame();
			SetSelectRect(true);
		}

		GameObject hitGroup = null;
		if(hitItem)
		{
			hitGroup = hitItem.transform.parent ? hitItem.transform.parent.gameObject : hitItem;
		}
		// 加算（追加選択モードで無い場合はそのオブジェクトのみに）
		if(!isAddSelectMode && (!hitGroup || !selectGroups.Contains(hitGroup)))
		{
			UnSelectGroups();
		}

		selectGroupRectStart = mousePosition;

		if(hitGroup && !selectGroups.Contains(hitGroup))
		{
			selectGroups.Add(hitGroup);
		}
	}
	
	/// <summary>
	/// 選択リセット
	/// </summary>
	void UnSelectGroups()
	{
		foreach(GameObject obj in selectGroups)
		{
			UnsetSelectColor(obj);
		}
		selectGroups.Clear();
	}

	void RemoveSelectObject()
	{
		if(selectGroups.Count > 0)
		{
			EditCommand cmd = RemoveSelectObjectsCommand();
			commandManager.Invoke(cmd);
		}
	}

	void ReplaceBlockObject(string itemID)
	{
		if(selectGroup)
		{
			EditCommand cmd = ReplaceBlockObjectCommand(itemID);
			commandManager.Invoke(cmd);
		}
	}

	/// <summary>
	/// Children are copied to a list first because the hierarchy changes during the loop. Each
	/// replacement copies the old header, so it takes over the same unique ID in putObjectList and
	/// the registry, and it inherits the nanomachine, skill-chip and anchor flags; the old tiles
	/// are destroyed only after all replacements exist.
	/// </summary>
	void ReplaceBlock(string itemID, GameObject parent)
	{
		CombineBase comb = parent.GetComponent<CombineBase>();
		if(comb)
		{
			GameObject putPrefab = LoadEditorResource(ItemData.Get(itemID).PrefabName);
			List<GameObject> removeList = new List<GameObject>();
			foreach(Transform item in parent.transform)
			{
				removeList.Add(item.gameObject);
			}
			foreach(var item in removeList)
			{
				GameObjectHeader header = item.GetComponent<GameObjectHeader>();
				GameObject createObj = Instantiate(putPrefab, item.transform.position, item.transform.rotation) as GameObject;

				GameObjectHeader newHeader = createObj.AddComponent<GameObjectHeader>();
				newHeader.Copy(header);
				newHeader.itemID = itemID;
				putObjectList.Remove(header.uniqueID);
				createObj.transform.SetParent(parent.transform, true);
				AddPutObject(createObj);
				gameObjectManager.RegistObject(createObj);
				PhysicsObject po = item.GetComponent<PhysicsObject>();
				if(po)
				{
					PhysicsObject newPo = createObj.GetComponent<PhysicsObject>();
					newPo.dropPieceParam.isNanomachine = po.dropPieceParam.isNanomachine;
					newPo.dropPieceParam.isSkillChipOption = po.dropPieceParam.isSkillChipOption;
					newPo.dropPieceParam.isAnchor = po.dropPieceParam.isAnchor;
					CombineBase.SetNanoMachineTexture(createObj);
				}
			}
			for(int i = removeList.Count - 1; i >= 0; i--)
			{
				GameObject obj = removeList[i].gameObject;
				GameObject.DestroyImmediate(obj);
			}
			comb.ResetParts(false);
			// isForce is needed because the group is already the selection; forcing rebuilds its
			// parameter interface for the new item.
			SetSelectFrame(parent, true);
		}
	}

	/// <summary>
	/// The old item ID is read once from the current selection, so Undo replaces the blocks back
	/// with it.
	/// </summary>
	EditCommand ReplaceBlockObjectCommand(string itemID)
	{
		EditCommand cmd = new EditCommand();
		ParameterInterfaceLand interfaceLand = new ParameterInterfaceLand(selectGroup);
		string OldItemID = interfaceLand.Data.ID;
		int parentUniqID = GetUniqID(selectGroup);
		cmd.Invoke = () =>
		{
			GameObject parent = GetObject(parentUniqID);
			ReplaceBlock(itemID, parent);
		};
		cmd.Redo = () =>
		{
			GameObject parent = GetObject(parentUniqID);
			ReplaceBlock(itemID, parent);
		};
		cmd.Undo = () =>
		{
			GameObject parent = GetObject(parentUniqID);
			ReplaceBlock(OldItemID, parent);
		};
		return cmd;
	}



	/// <summary>
	/// Builds one undo record per selected group and removes the highlight. A combine root's
	/// children leave putObjectList here, while the record is built. A selected anchor-B dummy is
	/// recorded as its wire, and duplicate IDs are dropped, so selecting a wire and its anchor
	/// yields a single record.
	/// </summary>
	List<RemoveObjectsInfo> GetRemoveObjectsInfoList()
	{
		List<RemoveObjectsInfo> list = new List<RemoveObjectsInfo>();
		List<int> uniqIDList = new List<int>();
			// 削除用
			foreach(GameObject objct in selectGroups)
			{
				UnsetSelectColor(objct);
				RemoveObjectsInfo info;
				info = new RemoveObjectsInfo();
				info.isCombine = objct.GetComponent<CombineBase>();
				info.uniqID = GetUniqID(objct);
				if(info.isCombine)
				{
					info.pos = objct.transform.localPosition;
					info.rot = objct.transform.localRotation;
					info.type = objct.transform.GetChild(0).GetComponent<GameObjectHeader>().type;
					info.itemID = objct.transform.GetChild(0).GetComponent<GameObjectHeader>().itemID;
					info.prefabName = objct.transform.GetChild(0).GetComponent<TileResourceHeader>().prefabName;
					info.posList = new Dictionary<int, Vector2>();
					info.rotList = new Dictionary<int, Quaternion>();
					info.nanoList = new Dictionary<int, bool>();
					info.skillList = new Dictionary<int, bool>();

					GameObject work = GetObject(info.uniqID);
					foreach(Transform workObj in work.transform)
					{
						int chilID = GetUniqID(workObj.gameObject);
						info.posList.Add(chilID, workObj.localPosition);
						info.rotList.Add(chilID, workObj.localRotation);
						PhysicsObject po = workObj.GetComponent<PhysicsObject>();
						if(po)
						{
							info.nanoList.Add(chilID, po.dropPieceParam.isNanomachine);
							info.skillList.Add(chilID, po.dropPieceParam.isSkillChipOption);
						}
						putObjectList.Remove(chilID);
					}
				}
				else
				{
					// リンクワイヤーの場合は親を削除
					GimmickWireAnchorB anchorB = objct.GetComponent<GimmickWireAnchorB>();
					if(anchorB)
					{
						info.uniqID = GetUniqID(anchorB.AnchorA);
					}

					GameObject work = GetObject(info.uniqID);
					info.pos = work.transform.localPosition;
					info.rot = work.transform.localRotation;
					info.type = work.GetComponent<GameObjectHeader>().type;
					info.prefabName = work.GetComponent<ObjResourceHeader>().prefabName;
					info.itemID = work.GetComponent<GameObjectHeader>().itemID;
					info.doorName = string.Empty;
					info.exitDoorName = string.Empty;
					info.cameraType = CameraType.Center;
					info.offset = Vector3.zero;
					info.smoothSpeed = 0;
					info.size = Vector2.zero;
					info.wireJointBodyBuniqID = 0;
					info.wireLocalAnchorB = Vector2.zero;
					
					if (info.type == SaveType.Door)
					{
						DoorEvent doorEvent = work.GetComponent<DoorEvent>();
						info.doorName = doorEvent.DoorName;
						info.exitDoorName = doorEvent.ExitDoorName;
					}
					else if(info.type == SaveType.Camera)
					{
						EventCamera eventCamera = work.GetComponent<EventCamera>();
						info.cameraType = eventCamera.type;
						info.offset = eventCamera.offset;
						info.smoothSpeed = eventCamera.smoothSpeed;
						BoxFixtureB2D boxFixture = work.GetComponent<BoxFixtureB2D>();
						info.size = boxFixture.Size;
					}
					else if(info.type == SaveType.JointObj)
					{
						GimmickWire gW = work.GetComponent<GimmickWire>();
						info.wireJointBodyBuniqID = GetUniqID(gW.Joint.JointBodyB);
						info.wireLocalAnchorB = gW.Joint.localAnchorB;
					}
					info.putPosition = Vector3.zero;
					BGObjectScroll scroll = work.GetComponent<BGObjectScroll>();
					if(scroll)
					{
						info.putPosition = scroll.PutPosition;
					}
				}
				
				if(!uniqIDList.Contains(info.uniqID))
				{
					list.Add(info);
					uniqIDList.Add(info.uniqID);
				}
			}
		return list;
	}

	/// <summary>
	/// Destroying the root also destroys its child tiles; only their dictionary entries need
	/// removing by hand.
	/// </summary>
	void RemoveCombineObject(RemoveObjectsInfo info)
	{
		foreach(int chilID in info.posList.Keys)
		{
			putObjectList.Remove(chilID);
		}
		GameObject.DestroyImmediate(GetObject(info.uniqID));
	}

	/// <summary>
	/// Rebuilds the root with its old ID and pose, then each tile with its old ID, local transform
	/// and flags, deferring ResetParts until all tiles are back.
	/// </summary>
	void UndoRemoveCombineObject(RemoveObjectsInfo info)
	{
		GameObject parent = CreatePutTileBase(info.uniqID, info.type == SaveType.Land);
		parent.transform.localPosition = info.pos;
		parent.transform.localRotation = info.rot;
		foreach(int chilID in info.posList.Keys)
		{
			GameObject chil = CreatePutTile(info.itemID, info.uniqID, chilID, Vector2.zero, info.type == SaveType.Land, info.prefabName, false);
			chil.transform.localPosition = info.posList[chilID];
			chil.transform.localRotation = info.rotList[chilID];
			PhysicsObject po = chil.GetComponent<PhysicsObject>();
			if(po)
			{
				chil.GetComponent<PhysicsObject>().dropPieceParam.isNanomachine = info.nanoList[chilID];
				chil.GetComponent<PhysicsObject>().dropPieceParam.isSkillChipOption = info.skillList[chilID];
				CombineBase.SetNanoMachineTexture(chil);
			}
		}
		ResetSelectObject();
		parent.GetComponent<CombineBase>().ResetParts(false);
	}

	/// <summary>
	/// Rebuilds the object under its old ID with its stored transform and type-specific settings.
	/// These records come from root objects, so the stored local pose equals the world pose passed
	/// here. The wire's body B is looked up by ID after registration, so a body rebuilt earlier in
	/// the same undo is found.
	/// </summary>
	void UndoRemoveObject(RemoveObjectsInfo info)
	{
		GameObject workObj = CreateEditorObject(info.itemID, info.uniqID, info.pos, info.rot);
		if (info.type == SaveType.Door)
		{
			DoorEvent doorEvent = workObj.GetComponent<DoorEvent>();
			doorEvent.DoorName = info.doorName;
			doorEvent.ExitDoorName = info.exitDoorName;
		}
		else if(info.type == SaveType.Camera)
		{
			EventCamera eventCamera = workObj.GetComponent<EventCamera>();
			eventCamera.type = info.cameraType;
			eventCamera.offset = info.offset;
			eventCamera.smoothSpeed = info.smoothSpeed;
			BoxFixtureB2D boxFixture = workObj.GetComponent<BoxFixtureB2D>();
			boxFixture.Size = info.size;
		}

		BGObjectScroll scroll = workObj.GetComponent<BGObjectScroll>();
		if(scroll)
		{
			scroll.PutPosition = info.putPosition;
		}
		AddObjectCommand(workObj, info.type);

		if(info.type == SaveType.JointObj)
		{
			GimmickWire gW = workObj.GetComponent<GimmickWire>();
			gW.Joint.JointBodyB = GetObject(info.wireJointBodyBuniqID);
			gW.Joint.localAnchorB = info.wireLocalAnchorB;
			ResetWire(workObj);
		}
	}

	/// <summary>
	/// The snapshot is taken when the command is built, so Redo replays Invoke on the same records;
	/// standalone objects go through RemoveObjectCommand, so their wire partners are removed too.
	/// </summary>
	EditCommand RemoveSelectObjectsCommand()
	{
		EditCommand cmd = new EditCommand();
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_DELETE_OBJECT, null);
		// 削除用
		List<RemoveObjectsInfo> infoList = GetRemoveObjectsInfoList();

		cmd.Invoke = () =>
		{
			SetUICancel();
			foreach(RemoveObjectsInfo removeInfo in infoList)
			{
				if(removeInfo.isCombine)
				{
					RemoveCombineObject(removeInfo);
				}
				else
				{
					RemoveObjectCommand(removeInfo.uniqID);
				}
			}
			selectGroups.Clear();
			UnsetSelectFrame();
			ResetSelectObject();

		};
		cmd.Redo = () =>
		{
			cmd.Invoke();
		};
		cmd.Undo = () =>
		{
			foreach(RemoveObjectsInfo removeInfo in infoList)
			{
				if(removeInfo.isCombine)
				{
					UndoRemoveCombineObject(removeInfo);
				}
				else
				{
					UndoRemoveObject(removeInfo);
				}
			}
		};
		return cmd;
	}
	/// <summary>
	/// 選択状態の対象を外す
	/// </summary>
	void UnsetSelectFrame()
	{
		SetUICancel();
		selectGroup = null;
		selectGroupInterface = null;
		SetSelectRect(false);
		guiCommandManager.RefreshSelectObject();
	}

	/// <summary>
	/// 選択対象設定
	/// </summary>
	/// <param name="group"></param>
	/// <param name="isForce"></param>
	void SetSelectFrame(GameObject group, bool isForce = false)
	{
		// 同じ対象が設定された場合何もしない
		if(!isForce && selectGroup == group || !isSelectMode)
		{
			return;
		}

		UnsetSelectFrame();
		blinkUp = false;
		blinkTimer = 0.5f;
		selectGroup = group;

		// タイプに応じてパラメータを扱うクラスのインスタンスを作成
		switch (group.GetComponent<GameObjectHeader>().type)
		{
			case SaveType.Door:
				selectGroupInterface = new ParameterInterfaceDoor(group);
				break;
			case SaveType.ScriptEvent:
				selectGroupInterface = new ParameterInterfaceScriptEvent(group);
				break;
			case SaveType.Camera:
				selectGroupInterface = new ParameterInterfaceCamera(group);
				break;
			case SaveType.SignBoard:
				selectGroupInterface = new ParameterInterfaceSignBoard(group);
				break;
			case SaveType.DoorSwitch:
				selectGroupInterface = new ParameterInterfaceDoorSwitch(group);
				break;
			case SaveType.DataDevice:
				selectGroupInterface = new ParameterInterfaceDataDevice(group);
				break;
			case SaveType.BeamCannon:
				selectGroupInterface = new ParameterInterfaceBeamCannon(group);
				break;
			case SaveType.LazerCannon:
				selectGroupInterface = new ParameterInterfaceLazerCannon(group);
				break;
			// 通常はブロック
			case SaveType.Land:
			case SaveType.Block:
			case SaveType.Enemy:
			default:
				selectGroupInterface = new ParameterInterfaceLand(group);
				break;
		}
		guiCommandManager.RefreshSelectObject();
	}

	/// <summary>
	/// Reads selectGroup, which SetSelectFrame has just assigned, to store the pivot, starting
	/// angle and starting position for later moves and rotations.
	/// </summary>
	void SetSelectGroupInfo(GameObject group)
	{
		selectGroupCenter = GetGroupCenter(group);
		groupRotateStartAngle = selectGroup.transform.eulerAngles.z;
		groupRotateAngle = groupRotateStartAngle;
		groupMoveStartPosition = selectGroup.transform.localPosition;
	}

	/// <summary>
	/// Returns the center of the bounding box of the children's positions: children spanning x 0 to
	/// 2 and y 0 to 1 give (1, 0.5). A group without children uses its own position.
	/// </summary>
	Vector2 GetGroupCenter(GameObject group)
	{
		if(group.transform.childCount == 0)
		{
			return group.transform.position;
		}
		Transform temp = group.transform.GetChild(0);
		Vector2 minVec = new Vector2(temp.position.x, temp.position.y);
		Vector2 maxVec = new Vector2(temp.position.x, temp.position.y);
		foreach(Transform item in group.transform)
		{
			if(minVec.x > item.position.x)
			{
				minVec.x = item.position.x;
			}
			if(minVec.y > item.position.y)
			{
				minVec.y = item.position.y;
			}
			if(maxVec.x < item.position.x)
			{
				maxVec.x = item.position.x;
			}
			if(maxVec.y < item.position.y)
			{
				maxVec.y = item.position.y;
			}
		}
		return (maxVec - minVec) / 2 + minVec;
	}
	
	/// <summary>
	/// Collects the object's renderer and those of all descendants, recursing into each child that
	/// has children of its own.
	/// </summary>
	List<Renderer> GetRendererList(Transform obj)
	{
		List<Renderer> rendererList = new List<Renderer>();
		Renderer r = null;
		r = obj.GetComponent<Renderer>();
		if(r)
		{
			rendererList.Add(r);
		}
		foreach(Transform chilObj in obj)
		{
			r = chilObj.GetComponent<Renderer>();
			if(r)
			{
				rendererList.Add(r);
			}
			if(chilObj.childCount > 0)
			{
				rendererList.AddRange(GetRendererList(chilObj));
			}
		}
		return rendererList;
	}

	/// <summary>
	/// 選択対象の色変更
	/// </summary>
	void SetSelectMaterialColor(GameObject obj, Color color)
	{
		foreach(var r in GetRendererList(obj.transform))
		{
			foreach(var mat in r.materials)
			{
				mat.color = color;
			}
		}
	}
	
	/// <summary>
	/// The red channel runs from 0.5 to 1.0 as blinkTimer moves between 0 and 0.5.
	/// </summary>
	void SetSelectColor(GameObject obj)
	{
		SetSelectMaterialColor(obj, new Color(0.5f + blinkTimer, 0.4f, 0.4f));
	}


	void UnsetSelectColor(GameObject obj)
	{
		SetSelectMaterialColor(obj, Color.white);
	}
	
	/// <summary>
	/// Applied every frame by EditorUpdate; at 0.01 per frame each direction takes 50 frames, so a
	/// full blink lasts 100 frames.
	/// </summary>
	void UpdateSelectFrameColor()
	{
		foreach(GameObject gameObj in selectGroups)
		{
			SetSelectColor(gameObj);
		}
		if(blinkUp)
		{
			blinkTimer += 0.01f;
			if(blinkTimer > 0.5f)
			{
				blinkTimer = 0.5f;
				blinkUp = false;
			}
		}
		else
		{
			blinkTimer -= 0.01f;
			if(blinkTimer < 0.0f)
			{
				blinkTimer = 0f;
				blinkUp = true;
			}
		}
	}

	/// <summary>
	/// Only anchor-B dummies are handled. The wire's joint is cleared, then attached to the first
	/// block tile, or static object of category DYNAMIC_UNBREAK, whose 0.7 rect contains the dummy;
	/// a block attaches through its root.
	/// </summary>
	void ResetWireAnchorB(GameObject putObj)
	{
		GimmickWireAnchorB gimmickWireAnchorB = putObj.GetComponent<GimmickWireAnchorB>();
		if(gimmickWireAnchorB)
		{
			GimmickWire gimmickWire = gimmickWireAnchorB.AnchorA.GetComponent<GimmickWire>();
			gimmickWire.Joint.JointBodyB = null;
			gimmickWire.Joint.localAnchorB = Vector2.zero;
			// 足場ついてない
			foreach(var obj in putObjectList)
			{
				var type = obj.Value.GetComponent<GameObjectHeader>().type;
				bool isBG = obj.Value.GetComponent<BGObjectScroll>();
				if(type != SaveType.Block)
				{
					if(type != SaveType.StaticObj)
					{
						continue;
					}
					if(ItemData.GetFromPrefabName(obj.Value.GetComponent<ObjResourceHeader>().prefabName).Category != "DYNAMIC_UNBREAK")
					{
						continue;
					}
				}
				Rect rect = GetRectFromObj(obj.Value, false, 0.7f);
				if(rect.Contains(gimmickWireAnchorB.transform.position))
				{
					// 回転時に備えてローカル座標を保存
					gimmickWire.Joint.JointBodyB = type == SaveType.Block ? obj.Value.transform.parent.gameObject : obj.Value;
					// The offset is rotated by the body's negative z angle into the body's own
					// frame: a body at the origin turned 90° with the anchor at (0,1) stores
					// (1,0).
					gimmickWire.Joint.localAnchorB = Quaternion.Euler(0, 0, -gimmickWire.Joint.JointBodyB.transform.localEulerAngles.z) * (gimmickWireAnchorB.transform.position - gimmickWire.Joint.JointBodyB.transform.position);
					break;
				}
			}
		}
	}

	void ResetWire(GameObject obj, GameObjectManager mgr = null)
	{
		GimmickWire gimmickWire = obj.GetComponent<GimmickWire>();
		if(gimmickWire)
		{
			gimmickWire.ResetWire(mgr);
		}
	}

	/// <summary>
	/// Returns 0 when the object has no wire or no dummy, and GetObject(0) then yields null.
	/// </summary>
	int GetWireDummyUniqID(int id)
	{
		int result = 0;
		GimmickWire wire = GetObject(id).GetComponent<GimmickWire>();
		if(wire && wire.AnchorDummyB)
		{
			result = wire.AnchorDummyB.GetComponent<GameObjectHeader>().uniqueID;
		}
		return result;
	}

	/// <summary>
	/// Target = start position + mouse − drag anchor: start (2,2), anchor (5,5) and mouse (5.8,5.3)
	/// give (2.8,2.3), snapped to (2.5,2.0) unless Ctrl is held or the group is turned more than
	/// 1°. The other selected groups move by the same delta.
	/// </summary>
	void MoveGroupObject(bool isCtrlMode)
	{
		if(selectGroup)
		{
			Vector2 moveAmount = groupMoveStartPosition + mousePosition - scrollPos;
			Vector2 pos = isCtrlMode || (Mathf.Abs(selectGroup.transform.localEulerAngles.z) > 1f) ? moveAmount : GetGlobalGridPosition(moveAmount);
			Vector2 nowPos = selectGroup.transform.localPosition;
			Vector3 diff = pos - nowPos;
			selectGroup.transform.localPosition = new Vector3(pos.x, pos.y, selectGroup.transform.localPosition.z);
			foreach(GameObject group in selectGroups)
			{
				if(group != selectGroup)
				{
					group.transform.localPosition += diff;
				}
			}
			guiCommandManager.RefreshSelectPanel();
			ResetWire(selectGroup);
		}
	}

	/// <summary>
	/// Only a single selection rotates. The angle between the previous and current mouse vectors
	/// around the group center takes the sign of their cross product: (1,0) to (0,1) gives +90°.
	/// scrollPos is then moved to the mouse, so the next frame measures only the new step.
	/// </summary>
	void RotateGroupObject()
	{
		if(selectGroup && selectGroups.Count == 1 && GUIItemCommonParameterPanel.CheckNeedRotation())
		{
			float rotateAmount = 0f;
			Vector2 point1 = scrollPos - selectGroupCenter;
			Vector2 point2 = mousePosition - selectGroupCenter;
			rotateAmount = Vector2.Angle(point1, point2);
			if(point1.x * point2.y - point1.y * point2.x < 0f)
			{
				rotateAmount = rotateAmount * -1f;
			}
			selectGroup.transform.RotateAround(selectGroupCenter, Vector3.forward, groupRotateAngle + rotateAmount - selectGroup.transform.eulerAngles.z);
			scrollPos = mousePosition;
			groupRotateAngle = selectGroup.transform.eulerAngles.z;
			guiCommandManager.RefreshSelectPanel();
		}
	}

	/// <summary>
	/// On release, a real move or turn (more than 0.01 in angle or position) becomes one undoable
	/// command. Without a primary selection, the drag closes the rectangle, and the parent or self
	/// of every overlapping object, background-filtered as for clicks, joins selectGroups.
	/// </summary>
	void SetMove(bool isBgOnlyMode)
	{
		if(selectGroup)
		{
			if(Mathf.Abs(groupRotateStartAngle - selectGroup.transform.eulerAngles.z) > 0.01f || Mathf.Abs(groupMoveStartPosition.x - selectGroup.transform.localPosition.x) > 0.01f || Mathf.Abs(groupMoveStartPosition.y - selectGroup.transform.localPosition.y) > 0.01f)
			{
				EditCommand cmd = SetMoveObjectsCommand();
				commandManager.Invoke(cmd);
			}
		}
		else
		{
			SetSelectRect(false);
			// マウスで指定した矩形の情報生成
			Rect hitRect;
			hitRect = new Rect();
			float offsetX = selectGroupRectStart.x < mousePosition.x ? selectGroupRectStart.x : mousePosition.x;
			float offsetY = selectGroupRectStart.y < mousePosition.y ? selectGroupRectStart.y : mousePosition.y;
			
			float scaleX = Mathf.Abs(selectGroupRectStart.x - mousePosition.x);
			float scaleY = Mathf.Abs(selectGroupRectStart.y - mousePosition.y);
			hitRect.Set(offsetX, offsetY, scaleX, scaleY);

			foreach(var item in putObjectList)
			{
				// BGで、通常ならスキップ処理
				bool isBg = item.Value.GetComponent<BGObjectScroll>();
				if((isBgOnlyMode && !isBg) || (!isBgOnlyMode && isBg))
				{
					continue;
				}
				// マウスオブジェクトの下にあるオブジェクトを取得
				Rect itemRect = GetRectFromObj(item.Value, false, 0.7f);
							
				if(hitRect.Overlaps(itemRect))
				{
					GameObject hitItem = item.Value.transform.parent ? item.Value.transform.parent.gameObject : item.Value;
					if(!selectGroups.Contains(hitItem))
					{
						selectGroups.Add(hitItem);
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs after the drag has already moved the objects. Each group's old position is its current
	/// one minus the primary group's delta, since all groups moved together, and the old angle is
	/// known only for a single selection.
	/// </summary>
	List<MoveObjectsInfo> GetMoveObjectsInfoList()
	{
		List<MoveObjectsInfo> list = new List<MoveObjectsInfo>();
		Vector2 nowPos = selectGroup.transform.localPosition;
		Vector2 oldDiff = nowPos - groupMoveStartPosition;
		foreach(GameObject group in selectGroups)
		{
			// パラメータを保存
			MoveObjectsInfo info;
			info = new MoveObjectsInfo();
			info.uniqID = GetUniqID(group);
			SaveType type = group.GetComponent<GameObjectHeader>().type;
			info.angle = group.transform.eulerAngles.z;
			info.position = group.transform.localPosition;
			info.angleOld = selectGroups.Count == 1 ? groupRotateStartAngle : info.angle;
			info.positionOld = new Vector3(info.position.x - oldDiff.x, info.position.y - oldDiff.y, info.position.z);
			info.childList = new Dictionary<int, Vector3>();
			if(type == SaveType.Land || type == SaveType.Block)
			{
				foreach(Transform chil in group.transform)
				{
					info.childList.Add(GetUniqID(chil.gameObject), chil.transform.localPosition);
				}
			}
			info.putPosition = Vector3.zero;
			info.oldPutPosition = Vector3.zero;
			info.parentID = 0;
			
			GimmickWireAnchorB anchor = group.GetComponent<GimmickWireAnchorB>();
			if(anchor)
			{
				// For a wire anchor the wire's ID is stored, and the move code resolves the anchor
				// through the wire's dummy.
				info.parentID = anchor.AnchorA.GetComponent<GameObjectHeader>().uniqueID;
			}

			BGObjectScroll scroll = group.GetComponent<BGObjectScroll>();
			if(scroll)
			{
				info.oldPutPosition = scroll.PutPosition;
				Vector3 camPos = new Vector3(playerMarker.transform.position.x, playerMarker.transform.position.y, editorCamera.orthographicSize);
				info.putPosition = scroll.LocalToWorldPosition(group.transform.position, camPos);
			}
			list.Add(info);
		}
		return list;
	}

	/// <summary>
	/// Invoke re-applies the recorded final pose and parallax position, then re-anchors the wire
	/// and refreshes every wire.
	/// </summary>
	void MoveCombineObject(MoveObjectsInfo info)
	{
		GameObject workObj = info.parentID > 0 ? GetObject(GetWireDummyUniqID(info.parentID)) : GetObject(info.uniqID);
		workObj.transform.eulerAngles = new Vector3(workObj.transform.eulerAngles.x, workObj.transform.eulerAngles.y, info.angle);
		workObj.transform.localPosition = info.position;
		BGObjectScroll scroll = workObj.GetComponent<BGObjectScroll>();
		if(scroll)
		{
			scroll.PutPosition = info.putPosition;
		}
		ResetWireAnchorB(workObj);
		ResetSelectObject();
	}

	/// <summary>
	/// Restores the old pose and, for tile roots, each child's recorded local position before
	/// re-anchoring wires.
	/// </summary>
	void UndoMoveCombineObject(MoveObjectsInfo info)
	{
		GameObject workObj = info.parentID > 0 ? GetObject(GetWireDummyUniqID(info.parentID)) : GetObject(info.uniqID);
		workObj.transform.eulerAngles = new Vector3(workObj.transform.eulerAngles.x, workObj.transform.eulerAngles.y, info.angleOld);
		workObj.transform.localPosition = info.positionOld;
		if(info.childList.Count > 0)
		{
			foreach(var item in info.childList)
			{
				GetObject(item.Key).transform.localPosition = item.Value;
			}
		}
		BGObjectScroll scroll = workObj.GetComponent<BGObjectScroll>();
		if(scroll)
		{
			scroll.PutPosition = info.oldPutPosition;
		}
		ResetWireAnchorB(workObj);
		ResetSelectObject();
	}

	/// <summary>
	/// The first Invoke re-applies positions the objects already hold, while Redo and Undo work
	/// from the same recorded list and also clear the highlighting.
	/// </summary>
	EditCommand SetMoveObjectsCommand()
	{
		EditCommand cmd = new EditCommand();
		List<MoveObjectsInfo> infoList = GetMoveObjectsInfoList();

		cmd.Invoke = () =>
		{
			foreach(MoveObjectsInfo info in infoList)
			{
				MoveCombineObject(info);
			}
		};
		cmd.Redo = () =>
		{
			cmd.Invoke();
			UnSelectGroups();
		};
		cmd.Undo = () =>
		{
			foreach(MoveObjectsInfo info in infoList)
			{
				UndoMoveCombineObject(info);
			}
			UnSelectGroups();
		};
		return cmd;
	}

	GameObject CreateGameObject(int uniqID)
	{
		GameObject obj = new GameObject();
		SetUniqID(obj, uniqID);

		return obj;
	}

	/// <summary>
	/// Stores the parent's unique ID in the child's header; IsTileRoot tells roots from tiles
	/// through this link.
	/// </summary>
	static GameObject SetParentUniqID(GameObject obj, GameObject parent)
	{
		GameObjectHeader objh = obj.GetComponent<GameObjectHeader>();
		GameObjectHeader parenth = parent.GetComponent<GameObjectHeader>();
		objh.parentID = parenth.uniqueID;
		return obj;
	}

	/// <summary>
	/// Both overloads load the item's prefab path, register the new instance under the given ID and
	/// write the item ID into its header.
	/// </summary>
	public GameObject CreateEditorObject(string itemID, int uniqID, Vector3 position, Quaternion rotation)
	{
		UnityEngine.Object workObj = Resources.Load(ItemData.Get(itemID).Path);
		GameObject editObject = Instantiate(workObj, position, rotation) as GameObject;
		editObject = SetUniqID(editObject, uniqID);
		editObject.GetComponent<GameObjectHeader>().itemID = itemID;
		return editObject;
	}

	public GameObject CreateEditorObject(string itemID, int uniqID)
	{
		UnityEngine.Object workObj = Resources.Load(ItemData.Get(itemID).Path);
		GameObject editObject = Instantiate(workObj) as GameObject;
		editObject = SetUniqID(editObject, uniqID);
		editObject.GetComponent<GameObjectHeader>().itemID = itemID;

		return editObject;
	}

	/// <summary>
	/// Adds a header when the object has none, so bare roots created by CreateGameObject can be
	/// registered as well.
	/// </summary>
	public GameObject SetUniqID(GameObject obj, int uniqID)
	{
		GameObjectHeader header = obj.GetComponent<GameObjectHeader>();
		if(!header)
		{
			header = obj.AddComponent<GameObjectHeader>();
		}
		header.uniqueID = uniqID;
		gameObjectManager.RegistObject(header.gameObject);
		return obj;
	}

	public int GetNextUniqID()
	{
		return gameObjectManager.GetNextUniqID();
	}

	int GetUniqID(GameObject obj)
	{
		if(!obj)
		{
			return 0;
		}
		return obj.GetComponent<GameObjectHeader>().uniqueID;
	}

	GameObject GetObject(int uniqID)
	{
		if(uniqID == 0)
		{
			return null;
		}
		return gameObjectManager.GetRegistObject(uniqID);
	}

	void OnUndo()
	{
		commandManager.Undo();
	}

	void OnRedo()
	{
		commandManager.Redo();
	}

	protected override void OnPause()
	{
		// テキストフィールドから抜ける
		SetUICancel();
		base.OnPause();
	}

	/// <summary>
	/// Sends deselect and cancel to every Selectable in the scene, which drops keyboard focus from
	/// text fields before a pause or a change of selection.
	/// </summary>
	static void SetUICancel()
	{
		Selectable[] objs = FindObjectsOfType<Selectable>();
		foreach(Selectable item in objs)
		{
			ExecuteEvents.Execute(item.gameObject, null, ExecuteEvents.deselectHandler);
			ExecuteEvents.Execute(item.gameObject, null, ExecuteEvents.cancelHandler);
		}
	}
}
