/*
 * Drives an intro sequence once the player touches the start point while it is awake: it shows the
 * start canvas animation, locks the player and points the camera at itself. After startWaitFrame
 * frames it plays the explosion effect, unlocks the player after playerFallTime frames or at the
 * latest when effectWaitFrame runs out, drops its camera request, then destroys its physics and
 * effect objects. Steps advance with ++, so the enum order defines the sequence, not the order of
 * the switch cases.
 */
using UnityEngine;

public class StartPoint : EventBase, ICamera
{
	bool isFallStart = false;
	public string						startAnimName	 = "Start2";		//startのアニメーション名
	public int							startWaitFrame	 = 30;				//演出が流れるまでに待つフレーム数
	public int							effectWaitFrame	 = 120;				//演出終了後に待つフレーム数
	public int							playerFallTime	 = 80;				//プレイヤーが落ちてくるまでに待つフレーム数

	public float cameraSpeed = 0.3f;	//カメラ移動の線形補間スピード
	public float cameraY	 = -1.5f;	//カメラY座標
	public float cameraZ	 = 5.0f;	//カメラZ座標

	//演出用オブジェクト
	GameObject canvasObject;	//canvas
	GameObject effectObject;	//爆発演出
	//一時変数
	Frame		waitTimer = new Frame(0);//待機フレーム
	Frame		playerWaitTimer = new Frame(0);//プレイヤー落下待機フレーム

	//演出進行用
	enum SequenceStep
	{
		//全ステップを通して、LandFixtureに当たった際にプレイヤーがリセットする
		Wait,	//入力待ち
		Start,	//開始
		StartWait,
		Effect,	//爆発
		EffectWait,
		End,	//終了
		/// <summary>
		/// Reached after End; no case handles it, so the start point stays idle from then on.
		/// </summary>
		Destroy,
	}
	/// <summary>
	/// The default value is Wait, the first member, so nothing happens until BeginContact moves to
	/// Start.
	/// </summary>
	SequenceStep sequenceStep = new SequenceStep();

	/// <summary>
	/// UnityのCameraで言う、dampTime。オブジェクトに近づく時の速度(smooth)に相当。初期値は0.3f
	/// </summary>
	public float SmoothSpeed {
		get { return cameraSpeed; }
	}

	/// <summary>
	/// CalcDestPosition.
	/// 
	/// 返却するのはカメラのワールド座標。
	/// </summary>
	/// <returns></returns>
	public Vector3 CalcDestPosition()
	{
		Vector3 pos = transform.position;

		// Example: at (0, 0, -10) with the defaults -1.5 and 5, the camera target is (0, -1.5,
		// -5).
		return new Vector3(pos.x, pos.y + cameraY, pos.z + cameraZ);
	}

	internal CameraManager CameraManager { get; set; }

	/// 初期化
	public override void InitializeParam(ObjectInitializeManager manager) {
		base.InitializeParam(manager);
		this.CameraManager = manager.FieldProcess.CameraManager;
	}

	/// <summary>
	/// Updates the after rule check.
	/// </summary>
	public override void EventBaseUpdate(){
		/////////////////////////////
		// StartPointイベント
		/////////////////////////////
		switch(sequenceStep)
		{
		case SequenceStep.Start:
			//開始演出へ
			waitTimer.Set(startWaitFrame);
			// The canvas animation starts here, while the explosion waits until the Effect step.
			StartAnimation();//開始演出開始
			//プレイヤーを立たせて操作不能に
			MainGamePersistData.Field.CharacterManager.Player.SetMoveLock(true);

			//カメラを起動して移動させる
			this.CameraManager.AddRequestList(this);
			this.CameraManager.ResetSmooth();

			sequenceStep++;
			break;
		case SequenceStep.Effect:
			waitTimer.Set(effectWaitFrame);
			// Both timers count down together in EffectWait; with the defaults the player is
			// released at frame 80 and the step ends at frame 120.
			playerWaitTimer.Set(playerFallTime);
			PlayEffect();//演出開始
			sequenceStep++;
			break;
		case SequenceStep.StartWait:
			//フレーム終了で次の処理へ
			if((--waitTimer) <= 0)
			{
				sequenceStep++;
			}
			break;
		case SequenceStep.EffectWait:
			//プレイヤーの落下を有効にする
			if((--playerWaitTimer) <= 0
			   && !isFallStart)
			{
				// isFallStart keeps SetFall from running more than once.
				SetFall();//プレイヤーの落下を開始
			}

			//フレーム終了でイベント終了
			if((--waitTimer) <= 0)
			{
				//これが動作していないここから先に進めない
				if(!isFallStart)
				{
					// This covers playerFallTime being longer than effectWaitFrame, so the
					// sequence never ends with the player still locked.
					SetFall();//プレイヤーの落下を開始
				}
				// The camera goes back to its other targets only after the effect wait ends.
				this.CameraManager.RemoveRequestList(this);

				sequenceStep++;
			}
			break;
		case SequenceStep.End:
			//演出用のオブジェクト等を全削除
			GetComponent<PhysicsObject>().DestroyPhysicsObject();
			Destroy(canvasObject);
			Destroy(effectObject);
			
			sequenceStep++;

			if(MainGamePersistData.MainGameProcess.MainGameMode == MainGameProcess.Mode.SubscribeTest)
			{
				GameSystem.CaptureManager.StartCaptureMode();
			}
			break;
		}
	}

	/// <summary>
	/// Sets the fall.
	/// 落下を開始
	/// </summary>
	void SetFall()
	{
		MainGamePersistData.Field.CharacterManager.Player.SetMoveLock(false);//プレイヤーの制御を開始
		isFallStart = true;
	}

	public override void BeginContact(Box2D.b2Contact contact) {
		if(sequenceStep == SequenceStep.Wait)
		{
			PhysicsObject physicalObject = GetComponent<PhysicsObject>();
			PhysicsObject otherObject = physicalObject.GetOther(contact);
			// Only a contact with the player's body starts the sequence, and only while the point
			// is awake and still waiting.
			if(IsWakeUp && (otherObject.CategoryBits == PhysicsObject.CollisionFilterType.PLAYER))
			{
				sequenceStep = SequenceStep.Start;
			}
		}
	}

	//このイベントが実行された際に呼ぶ処理
	protected override IEvent GetEvent() {
		//再生演出を開始する
		return null;
	}

	/// <summary>
	/// Starts the animation.
	/// </summary>
	void StartAnimation()
	{
		//スタートするためのアニメーションをCanvasごと出現させる
		canvasObject = Instantiate(Resources.Load("Prefabs/Effect/Ui/Start_Goal_Canvas") as GameObject) as GameObject;
		Animator animator = canvasObject.GetComponent<Animator>();
		animator.Play(startAnimName, 0, 0);
		animator.enabled = true;
	}
	/// <summary>
	/// Plaies the effect.
	/// </summary>
	void PlayEffect()
	{
		//黒枠を消す
		GetComponent<SpriteRenderer>().enabled = false;
		// The first child's sprite is hidden along with this object's own.
		transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
		//爆発演出を再生する
		//ローカルにイベントレベルでspriteファイルを読めないためResourcesフォルダから読む
		effectObject = Instantiate(Resources.Load("Prefabs/Effect/Gimmick/ge_startpoint_o") as GameObject, transform.position, Quaternion.identity) as GameObject;
		Animator animator = effectObject.GetComponent<Animator>();
		animator.enabled = true;
		animator.Play ("ge_startpoint_anim", 0, 0);
	}
}
