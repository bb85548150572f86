/*
 * Runs the goal exit sequence and serves as a camera target during it. EventUpdate halts the
 * field, fades out and back in, registers this object with the camera manager, then runs timed
 * waits for the activation effect, the player's celebration and the gate repair. It ends the game
 * or returns to the map editor, whichever of those applications is found. As an ICamera, its
 * destination and speed come from the GoalEvent settings, followed relative to the player.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ゴールに行くまでのカメラの制御
/// Cameraを継承しているのは、他の同期イベントカメラと一緒に動作させるため
/// </summary>
public class GoalExitEvent : ICamera, IEvent {
	
	private MainGameProcess mainGameProcess;
	private GameObject goalPoint;
	private GoalEvent goalEvent;
	private Player player;
	private Frame waitTimer = new Frame(0);
	private GameObject canvasObject;
	private GameObject effectObject;

	internal CameraManager CameraManager { get; set; }

	// コンストラクタ
	public GoalExitEvent(MainGameProcess mainGameProcess, GameObject goalPoint)
	{
		this.mainGameProcess = mainGameProcess;
		this.goalPoint = goalPoint;
		// The goal object must carry a GoalEvent, as the timings and camera values are read from
		// it.
		this.goalEvent = goalPoint.GetComponent<GoalEvent>();
		this.CameraManager = mainGameProcess.FieldProcess.CameraManager;
		player = mainGameProcess.FieldProcess.CharacterManager.Player;
	}

	/// <summary>
	/// イベントバーの表示のオンオフ。
	/// </summary>
	public bool DisablePause { get { return false; } } 

	/// <summary>
	/// trueを返したイベントは解放されます。
	/// </summary>
	public bool IsFinish { get; set; } 

	/// <summary>
	/// メイン画面での注視対象のカメラ内での速度パーセンテージ。0.5で半分ぐらい。
	/// カメラの移動速度を決める値っていうか。
	/// </summary>
	public float SmoothSpeed { get { return goalEvent.cameraSpeed; } }	// 2で二倍
	// カメラ
	public Vector3 CalcDestPosition() {
		// いい感じの位置まで持って行こうかなと
		Vector3 pos = player.transform.position;
		pos.y += goalEvent.cameraY;
		pos.z += goalEvent.cameraZ;
		return pos;
	}
	/// <summary>
	/// 中身をIEnumeratorにしてください
	/// </summary>
	public IEnumerator EventUpdate()
	{
		// Both applications are looked up before the sequence so the ending below can choose one
		// of them.
		SubscribeMapApplication subscribeMapApp = mainGameProcess.AppManager.FindApplication<SubscribeMapApplication>();
		MapEditorApplication mapEditorApp = mainGameProcess.AppManager.FindApplication<MapEditorApplication>();
		// フィールド更新中断
		mainGameProcess.FieldProcess.StartEvent();
		// Called with false; the player is still held by the event motion requested earlier.
		MainGamePersistData.Field.CharacterManager.Player.SetMoveLock(false);
		FadeManager.CaptureFadeOut(FadeSpeed.DefaultSpeed);

		// フェードアウト待ち
		while (!FadeManager.IsEnd)
		{
			yield return null;
		}
		// プレーヤーイベントを終了
		mainGameProcess.FieldProcess.CharacterManager.Player.SetEventMotionEnd();

		// フェードイン処理
		FadeManager.FadeIn (FadeSpeed.DefaultSpeed);

		// From here the camera manager moves the view using CalcDestPosition and SmoothSpeed.
		CameraManager.AddRequestList(this);	// プレイヤーにカメラを寄せる
		waitTimer.Set(goalEvent.goalWaitFrame);
		// The counter is decremented before each check, so the loop yields one time fewer than the
		// value set.
		while(0 < --waitTimer)
		{
			yield return null;
		}
		// エフェクト作成
		PlayEffect("ge_goalpoint_active_o");
		waitTimer.Set(goalEvent.effectWaitFrame);
		while(0 < --waitTimer)
		{
			yield return null;
		}

		// 脱出演出(プレイヤー喜び&カメラズーム)
		mainGameProcess.FieldProcess.CharacterManager.Player.SetEventMotionRequest("ItemGet");
		GoalAnimation(goalEvent.goalAnimName);
		waitTimer.Set(goalEvent.exitWaitTime);
		while(0 < --waitTimer)
		{
			// 完成時にゴールを修理中から完成状態に変更する
			if(waitTimer == goalEvent.fixTime) {
				goalPoint.transform.FindChild("Broken").gameObject.SetActive(false);
				goalPoint.transform.FindChild("Fixed").gameObject.SetActive(true);
				PlayEffect("ge_goalpoint_loop_o");
			}
			yield return null;
		}

		// ゲームを終了、またはエディタに戻る
		if(subscribeMapApp != null) {
			subscribeMapApp.EndGame();
		}
		else if(mapEditorApp != null) {
			mapEditorApp.OnClickPlayButton();
		}
		
		// 強制終了
		mainGameProcess.FieldProcess.EndEvent();	// 強制終了
	}
	
	// フィニッシュ演出
	private void GoalAnimation(string animName)
	{
		canvasObject = GameObject.Instantiate(Resources.Load("Prefabs/Effect/Ui/Start_Goal_Canvas")) as GameObject;
		Animator anim = canvasObject.GetComponent<Animator>();
		// Starts from time 0 on layer 0 so the animation plays from its beginning.
		anim.Play(animName, 0, 0); // 最初から再生
		anim.enabled = true;
	}

	// エフェクト再生
	private void PlayEffect(string name) {
		Vector3 pos = goalPoint.transform.FindChild("Fixed").transform.position;
		GameObject effect = GameObject.Instantiate(Resources.Load("Prefabs/Effect/Gimmick/" + name)) as GameObject;
		// Adds the Fixed child's position to the prefab's own, so the prefab's position acts as an
		// offset from the gate.
		effect.transform.position += pos;
	}
	
}
