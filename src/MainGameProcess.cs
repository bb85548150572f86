/*
 * Runs a main game session. Initialize adds the debug menu, input, message window, stage map and
 * HUD as child processes, then builds or reuses the stage. It restores save data and script and
 * skill flags, records a checkpoint, and starts the first area change event. Checkpoint data lives
 * in GameData.saveGameData, with a cloned area and a cloned SaveData kept for the debug menu to
 * restore. Finish stops input vibration, capture, post effects and BGM and clears persistent data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using MoonSharp.Interpreter;

/// ゲーム本体
public class MainGameProcess : EnumlateProcessBase
{
  /// ゲーム本体のモードを決めるもの
  public enum Mode
  {
    Story,
    Edit,
    SubscribeTest,
    Debug
  };

  private Input inputManager;
  private ApplicationManager appManager;
  private StageBuilder stageBuilder;
  /// <summary>
  /// Clone of the whole stage taken right after loading. ResetThisArea uses it to restore one area.
  /// </summary>
  private StageInterFace resetStageData;
  private int areaId;
  private Mode mode;
  private MessageWindowProcess messageWindow;

  /// <summary>
  /// Maps debug submenu labels of the form "area:door" to door names. AddSubMenu fills it and
  /// AreaChange reads it.
  /// </summary>
  Dictionary<string, string> areaDoorList = new Dictionary<string, string>();

  private int saveDataIndex;
  /// <summary>
  /// Area data cloned at the last checkpoint and copied back by BackToLastCheckPoint.
  /// </summary>
  private AreaInterFace lastCheckPointAreaData;
  private SaveData lastCheckPointSaveData;
  private Vector2 position;
  private HudManager hudManager;

  private StageMapManager stageMapManager = new StageMapManager("StageMap");

  /// <summary>
  /// Save-slot start. stageBuilder stays null, so Initialize builds the stage and loads the save.
  /// Only this constructor sets IsSyncFinalizeChiled.
  /// </summary>
  internal MainGameProcess(string name, Mode mode, ApplicationManager appManager, PlatformManager platformManager, int saveDataIndex) : base(name)
  {
    this.IsSyncFinalizeChiled = true;
    this.appManager = appManager;
    this.saveDataIndex = saveDataIndex;
    this.mode = mode;
  }

  /// <summary>
  /// Start from an already built stage with an explicit area and position. Initialize then only
  /// snapshots the stage for resets.
  /// </summary>
  internal MainGameProcess(string name, Mode mode, ApplicationManager appManager, PlatformManager platformManager, int areaId, Vector2 position, StageBuilder stageBuilder)
      : base(name)
  {
    this.appManager = appManager;
    this.stageBuilder = stageBuilder;
    this.areaId = areaId;
    this.position = position;
    this.mode = mode;
  }

  public Mode MainGameMode
  {
    get
    {
      return this.mode;
    }

    set
    {
      this.mode = value;
    }
  }

  public MessageWindowProcess MessageWindow
  {
    get
    {
      return this.messageWindow;
    }

    set
    {
      this.messageWindow = value;
    }
  }

  /// <summary>
  /// Returns the global GameData save rather than a field of this process. When
  /// BackToLastCheckPoint replaces GameData.saveGameData, this returns the new object.
  /// </summary>
  public SaveData SaveGameData
  {
    get
    {
      return GameData.saveGameData;
    }
  }

  public int SaveDataIndex
  {
    get
    {
      return this.saveDataIndex;
    }
  }

  /// <summary>
  /// The checkpoint area and positions are stored in the save data itself, not on this process.
  /// </summary>
  public int LastCheckPointAreaId
  {
    get
    {
      return this.SaveGameData.startAreaId;
    }

    set
    {
      this.SaveGameData.startAreaId = value;
    }
  }

  /// <summary>
  /// Built from two separate floats in the save data, and the setter writes x and y separately.
  /// </summary>
  public Vector2 LastCheckPointPosition
  {
    get
    {
      return new Vector2(this.SaveGameData.startPositionX, this.SaveGameData.startPositionY);
    }

    set
    {
      this.SaveGameData.startPositionX = value.x;
      this.SaveGameData.startPositionY = value.y;
    }
  }

  public Vector2 LastTachyonPosition
  {
    get
    {
      return new Vector2(this.SaveGameData.startTachyonPositionX, this.SaveGameData.startTachyonPositionY);
    }

    set
    {
      this.SaveGameData.startTachyonPositionX = value.x;
      this.SaveGameData.startTachyonPositionY = value.y;
    }
  }

  public SaveData LastCheckPointSaveData
  {
    get
    {
      return this.lastCheckPointSaveData;
    }

    set
    {
      this.lastCheckPointSaveData = value;
    }
  }

  public ApplicationManager AppManager
  {
    get
    {
      return this.appManager;
    }
  }

  public Input InputManager
  {
    get
    {
      return this.inputManager;
    }
  }

  public int AreaId
  {
    get
    {
      return this.areaId;
    }

    set
    {
      this.areaId = value;
    }
  }

  public ScriptStatus ScriptStatus
  {
    get;
    private set;
  }

  public StageBuilder StageBuilder
  {
    get
    {
      return stageBuilder;
    }
  }

  public FieldProcess FieldProcess
  {
    get;
    private set;
  }

  public HudManager HudManager
  {
    get
    {
      return this.hudManager;
    }

    set
    {
      this.hudManager = value;
    }
  }

	public StageMapManager StageMapManager
  {
    get
    {
			return this.stageMapManager;
    }
    
    set
    {
			this.stageMapManager = value;
    }
  }

  /// <summary>
  /// Writes the checkpoint into the save data, then clones the area and the whole SaveData. The
  /// clone comes last so it holds the new values. Example: SetLastCheckPoint(3, (10,2)) sets
  /// startAreaId to 3 and both start and tachyon positions to (10,2), then takes the snapshots.
  /// </summary>
  public void SetLastCheckPoint(int areaId, Vector2 position)
  {
    this.SetLastTachyonPoint(position);
    this.LastCheckPointAreaId = areaId;
    this.LastCheckPointPosition = position;
    // Needs stageBuilder to be set; Initialize sets it before calling this.
    this.lastCheckPointAreaData = this.stageBuilder.CurrentStageData.CloneArea(areaId);
    this.LastCheckPointSaveData = this.SaveGameData.Clone();
  }

  public void SetLastTachyonPoint(Vector2 position)
  {
    this.LastTachyonPosition = position;
  }

  protected override IEnumerator Initialize()
  {
    DebugMenuManager debugMenu = new DebugMenuManager("DebugMenu", this);
    // Persistent data is set up with this process first, so later steps can reach it, such as the
    // HUD reading PlayerData.hpManager.
    MainGamePersistData.Initialize(this, debugMenu);
    this.AddChildProcess(debugMenu, ushort.MaxValue);

    // The debug menu has to be initialized before the other children are added.
    yield return new WaitCondition(() => debugMenu.IsInitialized);

    this.inputManager = new Input("Input Manager");
    AddChildProcess(this.inputManager, ushort.MaxValue);

    /// メッセージウィンドウプロセス生成
    this.MessageWindow = new MessageWindowProcess("MainGameMessageWindow");
    this.AddChildProcess(this.MessageWindow, ushort.MaxValue);

    /// HUD
    this.HudManager = new HudManager("HUD", MainGamePersistData.PlayerData.hpManager);
    // The wait that follows covers every child added so far, including the stage map and HUD.
    this.AddChildProcess(this.StageMapManager, ushort.MaxValue);
    this.AddChildProcess(this.HudManager, ushort.MaxValue);

    yield return new WaitCondition(() => this.CheckHaveUnInitializedChildProcess() == false);

    /// 生成していなかった場合は、stageBuilderを生成するように動く
    if (this.StageBuilder == null)
    {
      GameObjectManager gameObjectManager = new GameObjectManager();
      this.stageBuilder = new StageBuilder(gameObjectManager);
      // Loads the stage named in the current save, then steps the builder until it reports no more
      // work.
      this.stageBuilder.LoadStage(this.SaveGameData.currentStageName, StageBuilder.LoadPathType.Main);
      yield return new WaitCondition(() => this.stageBuilder.BuilderMoveNext() == false);
			// The snapshot is taken before any save overwrite, so area resets return to the
			// stage's loaded layout.
			this.resetStageData = this.stageBuilder.CurrentStageData.CloneStage();

      /// セーブファイルが存在していたら、
      if (SaveData.SaveGameDataExists(this.saveDataIndex))
      {
        // Loading is stepped with MoveNext, one frame at a time, until it is done.
        this.SaveGameData.Load(this.saveDataIndex);
        
        while (this.SaveGameData.MoveNext() == true)
        {
          yield return null;
        }
        
        // シーンの上書き
        this.stageBuilder.LoadOverwriteMainGameStageSave(VolatilityData.SelectSaveIndex, this.SaveGameData.saveStageInfo, this.SaveGameData.currentStageName);
        // Waits for the saved stage overwrite to finish building.
        yield return new WaitCondition(() => this.stageBuilder.BuilderMoveNext() == false);
      }

      /// 最後にセーブしたときのidを使う
      areaId = LastCheckPointAreaId;

      /// 保存した時の位置から始める
      position = LastCheckPointPosition;
    }
    else
    {
      /// 開始時のステージにもどす
      this.resetStageData = this.stageBuilder.CurrentStageData.CloneStage();
      /// 新規開始であれば
      if( this.MainGameMode == Mode.SubscribeTest )
      {
        /// セーブのパラメータを初期化する
        this.SaveGameData.ClearSave();
      }
    }

    // Depends on the mode and the final stage name, so it runs after the stage and save are
    // settled.
    this.ScriptStatus = this.stageBuilder.GetScriptStatus(this.stageBuilder.CurrentStageData.stageName, this.MainGameMode);

    /// BGM
    var bgmEventID = GameSound.GetFieldBGMEventID(this.SaveGameData.currentStageName);
    GameSound.PlayFieldBGM(bgmEventID, GameData.saveGameData.factorySoundLevel, true);

    /// セーブデータを読み込んで現在のスクリプトフラグとして設定する
    this.SetupScriptFlags();

    /// セーブデータを読み込んで現在のスキルフラグとして設定する
    this.SetupSKillFlags();

    // The starting point becomes the first checkpoint, so returning to the checkpoint comes back
    // here until a new one is set.
    this.SetLastCheckPoint(this.areaId, position);

    FadeManager.SetVisiblePostEffect(true);

    /// 最初はフィールドを作るためにフィールドプロセスを作るように操作する
    AreaChangeEvent mapChangeEvent = new AreaChangeEvent(this, areaId, position);
    // Initialization waits until this event finishes. The camera reset below reads FieldProcess,
    // so it must be set by then.
    this.EventManager.EventRequest(mapChangeEvent);

    while (mapChangeEvent.IsFinish == false)
    {
      yield return null;
    }

    this.AddDebugMenu();

    /// カメラを初期位置に即移動させる
    this.FieldProcess.CameraManager.ResetSmooth();
  }

  /// <summary>
  /// Binds script flags to the save's storage, then registers the flags listed for this stage.
  /// ScriptStatus must be set first.
  /// </summary>
  private void SetupScriptFlags()
  {
    MainGamePersistData.ScriptFlags.SetCurrentSaveData(this.SaveGameData.scriptFlags);
    MainGamePersistData.ScriptFlags.RegistFlagsForFile(this.ScriptStatus, "/ScriptFlags");
  }

  /// <summary>
  /// Binds skill flags to the save and registers every skill ID. Outside Story mode, all skills are
  /// granted.
  /// </summary>
  private void SetupSKillFlags()
  {
    MainGamePersistData.SkillFlags.SetCurrentSaveData(this.SaveGameData.skillFlags);

    var ids = SkillDB.GetSkillIDs();
    foreach (var id in ids)
    {
      MainGamePersistData.SkillFlags.RegistFlag(id);
		}

		if (this.MainGameMode != MainGameProcess.Mode.Story )
    {
      SkillDB.GetAllSkill();
    }

		/// スキル「アタック」は常時取得状態にする
		MainGamePersistData.SkillFlags.SetAcquired("S00");
	}

	/// <summary>
	/// Each frame, updates capture only once a fade has ended.
	/// </summary>
	protected override IEnumerator Update()
  {
    while (true)
    {
      if (FadeManager.IsEnd)
      {
        GameSystem.CaptureManager.UpdateCapture();
      }
      
      yield return null;
    }
  }

  /// <summary>
  /// Registers the debug menu entries. The third one opens a submenu built by AddSubMenu.
  /// </summary>
  private void AddDebugMenu()
  {
    DebugMenuManager.AddMenu("リスタート", GameRestart);
    DebugMenuManager.AddMenu("最後にドアを出た時間まで戻る", BackToLastCheckPoint);
    DebugMenuManager.AddMenu("指定エリアからスタート", AddSubMenu, true);
    DebugMenuManager.AddMenu("最初からスタート", GoToTutorial);
    DebugMenuManager.AddMenu("全スキル取得", GetAllSkill);
    DebugMenuManager.AddMenu("基本スキル取得", GetBaseSkill);
    DebugMenuManager.AddMenu("スキルリセット", ResetAllSkill);
    DebugMenuManager.AddMenu("スキルポイント99", GetSKillPiont);
    DebugMenuManager.AddMenu("ボス弱体化", SetWeakBoss);
  }

  private void ResetAllSkill(string obj)
  {
    SkillDB.DebugReset();
    // Reapplies skills only when a field, a character manager and a player all exist. Player goes
    // through Unity's object truthiness, so a destroyed player counts as absent.
    if (FieldProcess != null && FieldProcess.CharacterManager != null && FieldProcess.CharacterManager.Player)
    {
      FieldProcess.CharacterManager.Player.ApplySkill();
    }
  }

  private void GetAllSkill(string obj)
  {
    SkillDB.GetAllSkill();
    if (FieldProcess != null && FieldProcess.CharacterManager != null && FieldProcess.CharacterManager.Player)
    {
      FieldProcess.CharacterManager.Player.ApplySkill();
    }
  }

  private void GetBaseSkill(string obj)
  {
    MainGamePersistData.SkillFlags.SetAcquired("SKILL_ATTACK_00");
    MainGamePersistData.SkillFlags.SetAcquired("SKILL_RECALL_00");
    MainGamePersistData.SkillFlags.SetAcquired("SKILL_LOCK_00");
    MainGamePersistData.SkillFlags.SetAcquired("SKILL_BLADE_00");
    MainGamePersistData.SkillFlags.SetAcquired("SKILL_JAVELIN_00");
    MainGamePersistData.SkillFlags.SetAcquired("SKILL_DRILL_00");
    MainGamePersistData.SkillFlags.SetAcquired("SKILL_TIMEWARP_00");
    if (FieldProcess != null && FieldProcess.CharacterManager != null && FieldProcess.CharacterManager.Player)
    {
      FieldProcess.CharacterManager.Player.ApplySkill();
    }
  }

  private void GetSKillPiont(string obj)
  {
    // Adds 99 skill points straight to the global save.
    GameData.saveGameData.AddSkillPoint(99);
	}

	private void SetWeakBoss(string obj)
	{
		var field = MainGamePersistData.Field;

		if (field == null)
		{
			return;
		}

		var boss01List = field.CharacterManager.GetCharactor<Boss01>();
		if (0 < boss01List.Count)
		{
		}
	}

  /// エリアの情報をもどす
  public int ResetThisArea()
  {
    // Copies the current area back from the snapshot taken at load, dropping changes made in it
    // since, and returns the area id.
    this.stageBuilder.CurrentStageData.CopyArea(this.areaId, this.resetStageData);

    return this.areaId;
  }

  /// <summary>
  /// Restores the checkpoint area. It replaces the global save with a fresh clone of the checkpoint
  /// save, so the snapshot stays reusable for later returns. It then rebinds both flag sets to the
  /// new save before reserving the area change.
  /// </summary>
  public void BackToLastCheckPoint(string menuName)
  {
    // エリアの情報をロードする
    this.stageBuilder.CurrentStageData.CopyArea(this.LastCheckPointAreaId, this.lastCheckPointAreaData);

    GameData.saveGameData = this.LastCheckPointSaveData.Clone();
    MainGamePersistData.ScriptFlags.SetCurrentSaveData(this.SaveGameData.scriptFlags);
    MainGamePersistData.SkillFlags.SetCurrentSaveData(this.SaveGameData.skillFlags);

    // 音量は特別にリセットする
    GameSound.SetFieldBGMLevel(GameData.saveGameData.factorySoundLevel);

    // セーブしたエリアに切り替え
    this.EventManager.ReserveEvent(new AreaChangeEvent(this, this.LastCheckPointAreaId, this.LastCheckPointPosition));
  }

  /// ゲームのリスタート メニューのボタンそのもの
  public  void GameRestart(string menuName)
  {
		// Resets the current area, then restarts it at the position of the Player found in the
		// scene.
		this.ResetThisArea();

    Player player = GameObject.FindObjectOfType(typeof(Player)) as Player;

    this.EventManager.EventRequest(new AreaChangeEvent(this, areaId, (Vector2)player.transform.position));
  }

  /// <summary>
  /// Builds one entry per area from the stage's door info. When an area has several doors, a later
  /// door overwrites an earlier one, so each area appears once. Example: doors A then B in the area
  /// named Lab yield the single entry "Lab:B".
  /// </summary>
  private void AddSubMenu(string menuName)
  {
    var doorList = SerializeDoorObject.GetDoors(this.stageBuilder.CurrentStageData);
    var dictDoorInfo = SerializeDoorObject.GetDoorsInfo(this.stageBuilder.CurrentStageData);

    var doorDictionary = new Dictionary<string, string>();
    var areaNameList = this.stageBuilder.GetAreaNameList();
    foreach (var info in dictDoorInfo)
    {
      // The door's areaId indexes the builder's area name list directly.
      var areaName = areaNameList[info.Value.areaId];
      var doorName = SerializeDoorObject.GetDoorNameFromUniqId(info.Value.uniqId, doorList);
      doorDictionary[areaName] = doorName;
    }

    foreach (string key in doorDictionary.Keys)
    {
      var value = doorDictionary[key];
    
      string areaMenuName = key + ":" + value;
      areaDoorList[areaMenuName] = value;
      DebugMenuManager.AddMenu(areaMenuName, AreaChange);
    }
  }

  private void AreaChange(string maneuName)
  {
    // Looks up the door name for the chosen label and passes it with no position.
    this.EventManager.EventRequest(new AreaChangeEvent(this, areaDoorList[maneuName], null));
  }

  private void GoToTutorial(string menuName)
  {
    /// areaのIDをしていしない場合はチュートリアルへ飛びます。
    this.EventManager.EventRequest(new AreaChangeEvent(this, string.Empty, null));
  }

  /// <summary>
  /// Creates the field process, stores it in FieldProcess and adds it as a child. SetVisible and
  /// the pause handling read it from there.
  /// </summary>
  internal FieldProcess AddFieldProcess()
  {
    this.FieldProcess = new FieldProcess("field", this);
    this.AddChildProcess(this.FieldProcess, ushort.MaxValue);

    return this.FieldProcess;
  }

  protected override IEnumerator Finish()
  {
    // inputManager is null if Finish runs before Initialize has created it.
    if (inputManager != null)
    {
      inputManager.ResetVibration();
    }

    GameSystem.CaptureManager.EndCaptureMode();
    FadeManager.SetVisiblePostEffect(false);
    GameSound.StopBGM();

    MainGamePersistData.ExitMainGame();

    yield return null;
  }

  /// 表示設定
  public void SetVisible(bool isVisible)
  {
    // The cameras and HUD are toggled only when a field exists, while the message window is always
    // toggled.
    if (this.FieldProcess != null)
    {
      if (this.FieldProcess.CameraManager.MainCamera != null)
      {
        this.FieldProcess.CameraManager.MainCamera.enabled = isVisible;
      }

      if (this.FieldProcess.CameraManager.EffectCamera != null)
      {
        this.FieldProcess.CameraManager.EffectCamera.enabled = isVisible;
      }

      hudManager.SetVisible(isVisible);
    }

    this.MessageWindow.SetVisible(isVisible);
  }
}
