/*
 * A reset point that, when up is pressed in range, plays the player's TimeWarp motion and requests
 * a TimeWarpEvent which rewinds the current area and returns to the last checkpoint. It also acts
 * as a camera target above and in front of the player.
 */
using UnityEngine;

public class ResetPointEvent : EventBase, ICamera
{
	//スムーズカメラの値
	[SerializeField]
	float			smoothSpeed = 0.2f;

	GameObject		effectObject;

	//リクエストを出したか
	bool			isRequest;
	//アニメーションを開始したか
	bool			isAnimStart;
	//待ち時間
	int waitTimer;

	MainGameProcess MainProcess { get; set; }
	internal CameraManager CameraManager { get; set; }

	public float SmoothSpeed
	{
		get{ return smoothSpeed; }
	}

	public Vector3 CalcDestPosition()
	{
		Player player = (Player.FindObjectOfType(typeof(Player)) as Player);
		Vector3 playerPos = player.transform.position;
		// The target is 2 units above and 3 units along z from the player; a player at (5, 1, 0)
		// gives (5, 3, 3).
		return new Vector3(playerPos.x, playerPos.y + 2.0f, playerPos.z + 3.0f);
	}


	/// <summary>
	/// Inits the after rule check.
	/// </summary>
	public override void InitializeParam(ObjectInitializeManager manager) {
		base.InitializeParam(manager);
		MainProcess = manager.FieldProcess.MainProcess;

		IsWakeUp = true;
		if(!IsWakeUp){
			//表示を変更する
			SpriteRenderer resetPoint = GetComponent<SpriteRenderer>();
			resetPoint.sprite = Resources.Load<Sprite>("Sprites/Field/Gimmick/ResetPoint/ResetPoint_01");
		}

		this.CameraManager = manager.FieldProcess.CameraManager;
	}

	public override void EventBaseUpdate(){
		//範囲内でボタンを押していたら
		if(IsCanCallEvent)
		{
			if(MainProcess.InputManager.GetButtonTrigger(BUTTON.UP))
			{
				MainGameProcess mainProcess = MainGamePersistData.MainGameProcess;
				Player player = mainProcess.FieldProcess.CharacterManager.Player;
				player.SetEventMotionRequest("TimeWarp");
				EventManager.EventRequest(GetEvent());
				// Disabling the range stops the warp from being requested twice.
				SetRange(false);//このイベントを使えないようにする
			}
		}
	}

	//泣きフタを隠す処理
	void HideStopper()
	{
		//パーティクルが残っていると戻した後表示されるため
		var stoppers = FindObjectsOfType<StopperEvent>();
		
		foreach(var item in stoppers)
		{
			MainProcess.SaveGameData.AddBreakObjectList(item.gameObject);
		}
	}

	//このイベントが実行された際に呼ぶ処理
	protected override IEvent GetEvent() {
		//マップ内のFPビッドを削除する
		int deleteCount = MainProcess.ResetThisArea();

		// GetEvent has side effects: the area has already been reset above and the tachyon point
		// is stored below, so it must be called only when the event really fires.
		MainGameProcess mainProcess = MainGamePersistData.MainGameProcess;
		Player player = mainProcess.FieldProcess.CharacterManager.Player;
		GameObject effectObj = transform.FindChild("Effect").gameObject;
		MainProcess.SetLastTachyonPoint(player.transform.position);
		// The final false turns off the reset-point land effect, while areaChange keeps its
		// default of true, so the warp ends with an area change.
		return new TimeWarpEvent(mainProcess, mainProcess.FieldProcess.CameraManager, effectObj.transform.position, player.transform.position, false);
	}
}
