/*
 * Lets Lua area scripts drive field events by exposing game commands to them. LoadAreaScript picks
 * the script for the current area, loads it with RegistCommand as the hook that fills the script's
 * globals, then hands it to SetupScript. Each registered command is a thin wrapper that reaches
 * into the field's player, camera, HUD, effect manager, first Boss01 or saved game data. Some
 * commands keep state between calls: demoApp lets IsEndDemo poll the last demo started, and
 * eventCamera lets only one event camera exist until EndEventCamera clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using MoonSharp.Interpreter;
using System;

/// <summary>
/// Event flow comes from MainGameScriptEvent; StartEvent and EndEvent are routed to the
/// FieldProcess passed to the constructor.
/// </summary>
public class FieldScriptEvent : MainGameScriptEvent
{
	/// <summary>
	/// Field whose player, cameras, effects and area ID every command acts on.
	/// </summary>
	FieldProcess field;

	/// <summary>
	/// Last demo started by PlayDemo or PlayDemoNoFade; stays null until one is played.
	/// </summary>
	DemoApplication demoApp;

	/// <summary>
	/// Event camera currently in use; non-null blocks StartEventCamera from creating another.
	/// </summary>
	CameraOffset eventCamera;

	public FieldScriptEvent(FieldProcess field)
	{
		this.field = field;
	}

	//---------------------------------------------
	// スクリプトファイルの読み込み
	//---------------------------------------------
	public FieldScriptEvent LoadAreaScript(string funcName, bool isDisableEventBar = false, Action<Script> commandRegistFunc = null)
	{
		Script script = null;
		// Stored before LoadScript runs, because loading calls back into RegistCommand.
		this.commandRegistFunc = commandRegistFunc;

		// エリアスクリプトの呼び出し
		string scriptPath = GetAreaScriptFileName();

		// RegistCommand is passed in so the script's globals are filled during loading.
		script = LuaScriptManager.LoadScript(field.MainProcess.ScriptStatus, scriptPath, RegistCommand);	// コマンド登録を引き渡す
		SetupScript(script, funcName, isDisableEventBar);

		// Returns itself so a call can be chained, as in LoadAreaScript(...).Exec1F().
		return this;
	}

	// エリアスクリプトのファイル名を返す
	string GetAreaScriptFileName()
	{
		// The list is indexed by the field's AreaID, so an ID outside the list throws.
		List<string> areaNameList = field.MainProcess.StageBuilder.GetAreaNameList();
		string areaName = areaNameList[field.AreaID];
		// The area name is appended with no separator: an area named "A1" gives "/AreaScriptA1".
		return "/AreaScript" + areaName;
	}

	//---------------------------------------------
	// オーバーライド
	//---------------------------------------------
	protected override void StartEvent() { field.StartEvent(); }
	protected override void EndEvent() { field.EndEvent(); }

	// コマンドの登録
	protected override void RegistCommand(Script scr)
	{
		// Each entry binds a Lua global name to a method here, so a script calling SetPlayerPos(1,
		// 2) runs SetPlayerPos(1f, 2f).
		scr.Globals["SetPlayerPos"] = (Action<float, float>)this.SetPlayerPos;
		scr.Globals["SetPlayerDir"] = (Action<bool>)this.SetPlayerDir;
		scr.Globals["GetSkill"] = (Action<string>)GetSkill;

		scr.Globals["AddPlayerPos"] = (Action<float, float>)this.AddPlayerPos;
		scr.Globals["ClearPlayerVelocity"] = (Action)ClearPlayerVelocity;

		scr.Globals["SetLastPoint"] = (Action<string, float, float>)SetLastPoint;

		// プレイヤー操作
		scr.Globals["StartJavelinTutorial"] = (Action)this.StartJavelinTutorial;
		scr.Globals["StartSwordTutorial"] = (Action)this.StartSwordTutorial;
		scr.Globals["StartLockTutorial"] = (Action)this.StartLockTutorial;
		scr.Globals["StartDrillTutorial"] = (Action)this.StartDrillTutorial;
		scr.Globals["EndTutorialMode"] = (Action)this.EndTutorialMode;

		scr.Globals["StartPlayerEventMotion"] = (Action<string>)this.StartPlayerEventMotion;
		scr.Globals["EndPlayerEventMotion"] = (Action)this.EndPlayerEventMotion;
		scr.Globals["IsEndPlayerEventMotion"] = (Func<bool>)this.IsEndPlayerEventMotion;

		// デモ
		scr.Globals["PlayDemo"] = (Action<string>)PlayDemo;
		scr.Globals["PlayDemoNoFade"] = (Action<string>)PlayDemoNoFade;
		scr.Globals["IsEndDemo"] = (Func<bool>)IsEndDemo;

		// HUD操作
		scr.Globals["SetHudVisible"] = (Action<bool>)SetHudVisible;

		// ボス1の制御
		scr.Globals["FactoryBoss_SetPos"] = (Action<float, float>)Boss01SetPos;
		scr.Globals["FactoryBoss_SetVisible"] = (Action<bool>)SetBoss01Visible;
		scr.Globals["FactoryBoss_Start"] = (Action)Boss01Start;
		scr.Globals["FactoryBoss_SetDir"] = (Action<bool>)SetBoss01Dir;
		scr.Globals["FactoryBoss_StartEventMotion"] = (Action<string>)StartBoss01EventMotion;

		// イベントカメラの制御
		scr.Globals["StartEventCamera"] = (Action<string>)StartEventCamera;
		scr.Globals["EndEventCamera"] = (Action<string>)EndEventCamera;
		// This global name is spelled as it stands here, so scripts must use that spelling.
		scr.Globals["PlayEventCamearaAnime"] = (Action<string>)PlayEventCamearaAnime;

		// エフェクト制御
		scr.Globals["CreateEffect"] = (Func<string, float, float, float, int>)CreateEffect;
		scr.Globals["DeleteEffect"] = (Action<int>)DeleteEffect;
		scr.Globals["SetFieldEffectVisible"] = (Action<bool>)SetFieldEffectVisible;

		// Runs after the field-specific commands so the base class can add its shared ones.
		base.RegistCommand(scr);
	}

	//---------------------------------------------
	// 命令の登録
	// 使いまわせる者は
	// 「Globals」　に登録すること
	//---------------------------------------------
	void SetPlayerPos(float x, float y)
	{
		// Moves the physics body directly, which places the player with no travel in between.
		field.CharacterManager.Player.MainBody.body.SetTransform(new Box2D.b2Vec2(x, y));
		// Resets camera smoothing so the view jumps to the new spot instead of sliding across the
		// map.
		field.CameraManager.ResetSmooth();
	}

	void SetPlayerDir(bool isRight)
	{
		field.CharacterManager.Player.SetFrontDirForce(isRight ? CharacterBase.Dir.Right : CharacterBase.Dir.Left);
	}

	void GetSkill(string skillID)
	{
		MainGamePersistData.SkillFlags.SetAcquired(skillID);
		// Called after setting the flag so the player picks up the newly acquired skill at once.
		field.CharacterManager.Player.ApplySkill();
	}


	// チュートリアルモードの設定
	void StartJavelinTutorial()
	{
		// Stored in the save data, so the tutorial mode is kept along with the game data.
		MainGamePersistData.MainGameProcess.SaveGameData.tutorialMode = Player.TutorialMode.Javelin;
	}
	void StartSwordTutorial()
	{
		MainGamePersistData.MainGameProcess.SaveGameData.tutorialMode = Player.TutorialMode.Sword;
	}
	void StartLockTutorial()
	{
		MainGamePersistData.MainGameProcess.SaveGameData.tutorialMode = Player.TutorialMode.Lock;
	}
	void StartDrillTutorial()
	{
		MainGamePersistData.MainGameProcess.SaveGameData.tutorialMode = Player.TutorialMode.Drill;
	}
	void EndTutorialMode()
	{
		MainGamePersistData.MainGameProcess.SaveGameData.tutorialMode = Player.TutorialMode.None;
	}



	//------------------------------------------------------------------------------------
	// イベント用のモーション制御
	void StartPlayerEventMotion(string motionName)
	{
		field.CharacterManager.Player.SetEventMotionRequest(motionName);
	}
	// イベント用モーションを終了する
	void EndPlayerEventMotion()
	{
		field.CharacterManager.Player.SetEventMotionEnd();
	}
	// イベント用モーションが終了したか？
	bool IsEndPlayerEventMotion()
	{
		return field.CharacterManager.Player.IsInEventMotion();
	}

	//------------------------------------------------------------------------------------

	void PlayDemo(string demoName)
	{
		// Kept in demoApp so IsEndDemo can poll it; the third argument is false here and true in
		// PlayDemoNoFade.
		demoApp = new DemoApplication("demo", demoName, false);
		GameSystem.ApplicationManager.CallApplication<DemoInputModule>(demoApp);
	}

	void PlayDemoNoFade(string demoName)
	{
		demoApp = new DemoApplication("demo", demoName, true);
		GameSystem.ApplicationManager.CallApplication<DemoInputModule>(demoApp);
	}

	void SetHudVisible(bool isVisible)
	{
		field.MainProcess.HudManager.SetVisible(isVisible);
	}

	// デモアプリの終了状態を返す
	bool IsEndDemo()
	{
		// True when no demo has ever been started or the last one has finished, so a script can
		// wait on it safely.
		return (demoApp == null || (demoApp != null && demoApp.IsFinish));
	}

	protected override bool WaitSetup()
	{
		// With no player this returns true at once; with a player, setup waits until it is in
		// PlayerStateWait.
		if (field.CharacterManager.Player) {
			if (field.CharacterManager.Player.CurrentState != typeof(PlayerStateWait)) {
				return false;
			}
		}
		return true;
	}

	protected void StartEventCamera(string eventCameraName)
	{
		// 既にカメラがあったら生成しない
		if(eventCamera != null) {
			return;
		}

		// The name is used twice in the path: "Intro" loads
		// "Prefabs/Demo/EventCamera/Intro/IntroEventCamera".
		UnityEngine.Object resource = Resources.Load("Prefabs/Demo/EventCamera/" + eventCameraName + "/" + eventCameraName + "EventCamera");
		GameObject instance = UnityEngine.Object.Instantiate(resource) as GameObject;
		eventCamera = instance.GetComponent<CameraOffset>();
		// Initialized before the camera manager takes it over.
		eventCamera.Initialize();
		field.CameraManager.StartEventCamera(eventCamera);
	}

	protected void PlayEventCamearaAnime(string animeName)
	{
		// Does nothing when no event camera has been started.
		if (eventCamera) {
			eventCamera.Play(animeName);
		}
	}
	protected void EndEventCamera(string animeName)
	{
		if (eventCamera) {
			// カメラが終了する前に消しておく
			field.CameraManager.EndEventCamera();
			// Clearing the reference is what lets a later StartEventCamera create a new camera.
			eventCamera = null;
		}
	}





	// ボスを探す
	public void Boss01SetPos(float x, float y)
	{
		// Only the first Boss01 in the list is moved; with none, the call does nothing.
		List<Boss01> list = field.CharacterManager.GetCharactor<Boss01>();
		if (0 < list.Count) {
			Boss01 boss = list[0];
			boss.BossSetPos(x, y);
		}
	}

	// ボスを探して表示状態を変える
	public void SetBoss01Visible(bool visible)
	{
		List<Boss01> list = field.CharacterManager.GetCharactor<Boss01>();
		if (0 < list.Count) {
			Boss01 boss = list[0];
			// true calls BossAppear and false calls BossHide, on the first Boss01 only.
			if(visible) {
				boss.BossAppear();
			}
			else {
				boss.BossHide();
			}
		}
	}

	// ボスを探す
	Boss01 GetBoss01()
	{
		List<Boss01> list = field.CharacterManager.GetCharactor<Boss01>();
		if (0 < list.Count) {
			Boss01 boss = list[0];
			return boss;
		}
		// Null when the field has no Boss01, which the callers below check before acting.
		return null;
	}

	public void Boss01Start()
	{
		Boss01 boss = GetBoss01();
		if (boss) {
			boss.BossStart();
		}
	}

	public void SetBoss01Dir(bool isRight)
	{
		Boss01 boss = GetBoss01();
		if (boss) {
			boss.BossTurn(isRight);
		}
	}

	//------------------------------------------------------------------------------------
	// イベント用のモーション制御
	public void StartBoss01EventMotion(string motionName)
	{
		Boss01 boss = GetBoss01();
		if (boss) {
			boss.SetEventMotionRequest(motionName);
		}
	}
	//------------------------------------------------------------------------------------

	public void AddPlayerPos(float x, float y)
	{
		// Shifts by an offset from the current body position, for example (3, 4) plus (1, -1)
		// gives (4, 3); unlike SetPlayerPos it does not reset the camera.
		PhysicsObject mainBody = field.CharacterManager.Player.MainBody;
		Box2D.b2Vec2 pos = mainBody.Position;
		pos.x += x;
		pos.y += y;
		mainBody.body.SetTransform(pos);
	}

	// 一応、作ったけどあんまり使わないと思う（あまりに出力が異なると制御が効かなくなるため）
	public void ClearPlayerVelocity()
	{
		field.CharacterManager.Player.MainBody.LinearVelocity = new Box2D.b2Vec2(0,0);
	}

	public void SetLastPoint(string areaName, float x, float y)
	{
		// Turns the area name into its ID first, so the checkpoint is stored by ID.
		int areaId = MainGamePersistData.MainGameProcess.StageBuilder.GetAreaIDFromName(areaName);
		MainGamePersistData.MainGameProcess.SetLastCheckPoint(areaId, new Vector2(x, y));
	}


	//========================================================================================
	// エフェクト操作
	//========================================================================================
	// エフェクトの作成と返却
	int CreateEffect(string prefabPath, float x, float y, float z)
	{
		// Registers GameObject with MoonSharp for reflection access each time an effect is
		// created.
		UserData.RegisterExtensionType(typeof(GameObject), InteropAccessMode.Reflection);
		GameObject obj = field.FieldEffectManager.GetEffect(prefabPath, new Vector3(x, y, z), Quaternion.identity);
		// The instance ID is the handle a script keeps and later passes to DeleteEffect.
		return obj.GetInstanceID();
	}

	// エフェクトの削除
	void DeleteEffect(int instanceID)
	{
		// An ID with no matching effect returns nothing, and the call then does nothing.
		GameObject obj = field.FieldEffectManager.GetEffectFromInstanceID(instanceID);
		if (obj) {
			GameObject.Destroy(obj);
		}
	}

	// フィールドエフェクトの表示状態を変更する
	void SetFieldEffectVisible(bool isVisible)
	{
		field.CameraManager.SetFieldEffectVisible(isVisible);
	}
}
