/*
 * Goal gate that starts the level-clear sequence. While the player is in range and presses Up, it
 * puts the player into the TimeWarp motion and queues a TimeWarpEvent followed by a GoalExitEvent.
 * It then turns off its own trigger so the sequence starts once. The public fields are timing and
 * camera values that GoalExitEvent reads from this component.
 */
using UnityEngine;

/// <summary>
/// ゴール地点に触れて上キーを押すとこのイベントが発生する
/// </summary>
public class GoalEvent : EventBase 
{
	public string goalAnimName = "Goal2";		// フィニッシュシーンのアニメーション
	public int goalWaitFrame = 30;				// 完成してからのアニメーションで待つ時間
	public int effectWaitFrame = 120;			// エフェクト終了時の待機時間
	/// <summary>
	/// Compared against the countdown that starts at exitWaitTime: with 180 and 60 the gate is
	/// swapped to its fixed look about 120 frames into the wait.
	/// </summary>
	public int fixTime = 60;					// ゲートに修理が完了する時間
	public int exitWaitTime = 180;				// 脱出するまでの待機時間
	public float cameraSpeed = 0.5f;			// カメラ追従速度
	/// <summary>
	/// Added to the player's position by GoalExitEvent.CalcDestPosition to place the camera.
	/// </summary>
	public float cameraY = 4;					// カメラ位置（Y）
	public float cameraZ = 5;					// カメラ位置（Z）

	private FieldProcess FieldProcess { get; set; }
	private MainGameProcess MainProcess { get; set; }

	// 初期化
	public override void InitializeParam(ObjectInitializeManager manager)
	{
		base.InitializeParam(manager);
		FieldProcess = manager.FieldProcess;
		MainProcess = manager.FieldProcess.MainProcess;
		
		// ゴールの中にある
		GameObject effect = GameObject.Instantiate(Resources.Load("Prefabs/Effect/Gimmick/ge_goalpoint_particle_o")) as GameObject;
		// Parented under the "Broken" child, so the particle goes away when GoalExitEvent turns
		// Broken off.
		effect.transform.SetParent(transform.FindChild("Broken"), false);
	}

	// 更新
	public override void EventBaseUpdate()
	{
		// 上キーを押している条件に変更(自分と接触している + 上キートリガー)
		if (IsCanCallEvent && FieldProcess.MainProcess.InputManager.GetButtonTrigger(BUTTON.UP))
		{
			MainGameProcess mainGameProcess = MainGamePersistData.MainGameProcess;
			Player player = mainGameProcess.FieldProcess.CharacterManager.Player;

			// プレイヤーを時間停止モードにしたかったので
			// タイムワープのコードを利用
			player.SetEventMotionRequest("TimeWarp");
			// The time warp is requested first, so it is queued ahead of the exit sequence.
			EventManager.EventRequest(GetTimeWarpEvent());
			EventManager.EventRequest(GetEvent());	
			// Turning the range off keeps further Up presses from queuing the sequence again.
			SetRange(false);	// あたり判定を消す
		}
	}

	// ゴールのタイムワープイベント
	protected IEvent GetTimeWarpEvent()
	{
		MainGameProcess mainGameProcess = MainGamePersistData.MainGameProcess;
		Player player = mainGameProcess.FieldProcess.CharacterManager.Player;

		// Runs from the goal's position to the player's; the two false flags are passed as they
		// stand.
		return new TimeWarpEvent(mainGameProcess,
			mainGameProcess.FieldProcess.CameraManager,
			transform.position,
			player.transform.position,
			false,
			false);
	}

	// 実行したいイベントをリターンで指定
	protected override IEvent GetEvent()
	{
		// Takes this component's GameObject so the exit event can read its settings and its
		// Broken/Fixed children.
		return new GoalExitEvent(this.FieldProcess.MainProcess, this.gameObject);
	}


}
