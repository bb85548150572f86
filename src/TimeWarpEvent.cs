/*
 * An event coroutine that doubles as a camera target and plays the time warp. It starts a field
 * event, locks the player, turns on the time warp screen effect, spawns the reset-point and player
 * effects and plays the sound. It then moves the camera above the player and waits until it is
 * within 0.1 units, starts the fade image effect and waits the warp delay. Finally it either hides
 * stoppers and reserves an area change to the last checkpoint, or only removes the player effect
 * after a short delay.
 */
using UnityEngine;
using System.Collections;

public class TimeWarpEvent : ICamera, IEvent
{
	const int WaitFrame_TimeWarp = 30;	//演出が流れるまでに待つフレーム数
	
	//スムーズカメラの値
	[SerializeField]
	float			smoothSpeed = 0.2f;

#region 変数
	GameObject	root;			//タイムワープの親特異オブジェクト
	Vector3		returnPos;		//プレイヤーの戻る位置
	Player		player;
	GameObject effectObject;	//エフェクト（リセットポイント）
	GameObject	playerEffectObject;//エフェクト（プレイヤー）

	/// <summary>
	/// Counted down with a pre-decrement in EventUpdate; starting at 30, the wait loop yields 29
	/// times.
	/// </summary>
	int waitTimer = WaitFrame_TimeWarp;

	public bool			useLandEffect	{ get; set; } //エフェクト（リセットポイント）使うか
	
	//エリア変更するかどうか
	public bool areaChange
	{
		get; set;
	}
	public bool IsFinish {get; set;}
	#endregion
	
	//コンストラクタ
	public TimeWarpEvent(MainGameProcess MainProcess, CameraManager CameraManager, Vector3 effectPos, Vector3 returnPos, bool useLandEffect = true, bool areaChange = true)
	{
		this.MainProcess = MainProcess;	//MainProcessをセット
		this.CameraManager = CameraManager;
		// A new root object at effectPos holds the reset-point effect as its child.
		this.root = new GameObject("TimeWarp");
		this.root.transform.position = effectPos;
		this.useLandEffect = useLandEffect;
		this.areaChange = areaChange;
		this.returnPos = returnPos;
		// The player is captured once here, so CalcDestPosition and CreateEffect follow this
		// player.
		player = MainProcess.FieldProcess.CharacterManager.Player;
	}

	public bool DisablePause
	{
		get { return false; }
	} 

	MainGameProcess MainProcess { get; set; }
	internal CameraManager CameraManager { get; set; }

	/// <summary>
	/// UnityのCameraで言う、dampTime。オブジェクトに近づく時の速度(smooth)に相当。初期値は0.3f
	/// </summary>
	public float SmoothSpeed {
		get { return smoothSpeed; }
	}

	/// <summary>
	/// CalcDestPosition.
	/// 
	/// 返却するのはカメラのワールド座標。
	/// </summary>
	/// <returns></returns>
	public Vector3 CalcDestPosition()
	{
		Vector3 playerPos = player.transform.position;
		// The target is 2 units above and 3 units along z from the player; a player at (5, 1, 0)
		// gives (5, 3, 3).
		return new Vector3(playerPos.x, playerPos.y + 2.0f, playerPos.z + 3.0f);
	}

	/// <summary>
	/// エフェクトオブジェクトを作る処理
	/// </summary>
	void CreateEffect()
	{
		//リセットポイントのエフェクトを生成
		if(useLandEffect)
		{
			effectObject = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Gimmick/ge_reset_activate_o");
			effectObject.transform.SetParent(root.transform ,false);
		}

		//プレイヤーのエフェクトを生成
		Vector3 playerPos = player.transform.position;
		// The player effect is placed 2 units above the player and is not parented to root.
		playerEffectObject = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Player/pl_timewarp_o"
			,new Vector3(playerPos.x, playerPos.y+2.0f, playerPos.z)
			,Quaternion.identity);
	}

	//泣きフタを隠す処理
	void HideStopper()
	{
		//パーティクルが残っていると戻した後表示されるため
		var stoppers = Object.FindObjectsOfType<StopperEvent>();
		
		foreach(var item in stoppers)
		{
			// Each stopper in the scene is added to the save data's broken-object list before the
			// area change.
			MainProcess.SaveGameData.AddBreakObjectList(item.gameObject);
		}
	}

	/// <summary>
	/// タイムワープ演出のイベント
	/// </summary>
	public virtual IEnumerator EventUpdate()
	{
		//ゲーム画面をポーズモードに
		MainProcess.FieldProcess.StartEvent();

		//プレイヤーを移動不能に
		MainGamePersistData.Field.CharacterManager.Player.SetMoveLock(true);

		//エフェクトをかけるカメラを選ぶ（sysから）
		MainGamePersistData.GameControlEffect.SetEffect(GameControlEffectManager.EffectID.TimeWarp, false, MainGamePersistData.MainGameProcess.InputManager);
		//リセットポイントエフェクトと、プレイヤーエフェクトを生成する
		CreateEffect();
		//タイムワープのSEを鳴らす
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PLAYER_TIMEWARP, null);
	
		//カメラをロックして、ワールド座標から見て上空にする
		this.CameraManager.AddRequestList(this);
		
		//すぐには飛んでいかない
		var dist = Vector3.Distance(this.CameraManager.GetCameraPosition(), CalcDestPosition());

		// Distance is rechecked each frame while the camera request moves the camera, and the loop
		// ends once it is closer than 0.1 units.
		while(0.1f <= dist)
		{
			dist = Vector3.Distance(this.CameraManager.GetCameraPosition(), CalcDestPosition());
			yield return null;
		}

		//アニメーション用の時間を進める
		FadeManager.SetTimeWarpImageEffect();

		//少し待って、タイムワープするエフェクトが再生されるまでにワープ処理を実行する
		while(0<--waitTimer) { yield return null; }
		
		//ワープで戻す場合の分岐
		if(areaChange)
		{
			//泣きフタを隠す
			HideStopper();

			// The area change is reserved rather than requested; creating it here also resets the
			// current area.
			MainProcess.EventManager.ReserveEvent(CreateAreaChangeEvent());
		}
		else{//その場所に戻す場合
			// Without an area change, the player effect is destroyed after 0.3 seconds.
			Object.Destroy(playerEffectObject, 0.3f);
		}
	}

	/// <summary>
	/// エリアチェンジイベント生成
	/// </summary>
	protected IEvent CreateAreaChangeEvent()
	{
		//マップ内のFPビッドを削除する
		int deleteCount = MainProcess.ResetThisArea();

		// Returns to the last checkpoint's area, placing the player at returnPos.
		return new AreaChangeEvent(MainProcess, MainProcess.LastCheckPointAreaId, returnPos);
	}
}
