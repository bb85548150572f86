/*
 * A door variant for portals: only the entrance plays animations and effects, while the exit hides
 * its sprite and skips updates. Pressing up in range runs a frame-driven sequence that locks the
 * player, plays the warp-in effect, waits out effectWaitFrame, then records the passage in the
 * save data and requests an AreaChangeEvent to exitDoorName with the portal entrance effect. The
 * effect objects used by the animation methods are found and parented in InitializeParam for
 * entrances only.
 */
using UnityEngine;

//========================================================
// ポータルイベント用
//========================================================
public class PortalEvent : DoorEvent
{
	//アニメーション名
	const string LockCloseAnime = "lock_idle";
	const string LockOpenAnime = "unlock";
	const string NormalCloseAnime = "idle";
	const string NormalOpenAnime = "open";

	/// <summary>
	/// Steps advance with ++ in EventBaseUpdate; once past EventCall the default case leaves the
	/// portal idle.
	/// </summary>
	enum EventSeq
	{
		EffectStart,
		EffectWait,
		EventCall,
	}

	//イベント進行用
	EventSeq eventSeq = new EventSeq();

	//エフェクト用オブジェクト
	GameObject effectRoot;

	//ポータルエフェクトオブジェクト
	AnimatorObject idleEffect;

	//進入演出待ち用
	Frame effectWaitFrame = new Frame(145);

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="isLock">アニメーションをロック状態にするのか.</param>
	protected override void InitializeAnime(bool isLock)
	{
		if(doorType != DoorType.PortalEntrance){
			//入口以外は処理しない
			return;
		}
		
		// Locked entrances show lock_idle and unlocked ones idle; only unlocked ones also get the
		// idle sound and a visible effect.
		GetComponent<Animator>().Play(isLock?LockCloseAnime:NormalCloseAnime, 0, 0);

		if(isLock == false)
		{
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PORTAL_IDLE, gameObject);
			effectRoot.SetActive(true);
		}
	}

	/// <summary>
	/// ロック切り替え動作処理.
	/// </summary>
	public override void ExecLockSwitch()
	{
		Locked = !Locked;
		PlayDoorOpenCloseAnime(Locked);
		SoundManager.PosEvent(Locked? AK.EVENTS.PLAY_SE_PORTAL_ON: AK.EVENTS.PLAY_SE_PORTAL_ON, gameObject);
		FieldProcess.MainProcess.SaveGameData.AddDoorLocked(gameObject);
	}

	protected override void PlayDoorOpenCloseAnime(bool isLock)
	{
		if(doorType != DoorType.PortalEntrance){
			//入口以外は処理しない
			return;
		}
		// Unlocking plays unlock and shows the effect root, locking plays lock_idle and hides it;
		// start_up is played on the idle effect in both cases.
		GetComponent<Animator>().Play(isLock?LockCloseAnime:LockOpenAnime, 0, 0);
		effectRoot.SetActive(!isLock);
		idleEffect.Play("start_up");
	}

	protected override void PlayOpenAnime()
	{
		if(doorType != DoorType.PortalEntrance){
			//入口以外は処理しない
			return;
		}
		GetComponent<Animator>().Play(NormalOpenAnime);
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PORTAL_WARP_IN, gameObject);
		effectRoot.SetActive(true);
		idleEffect.Play("start");
	}

	public override void EventBaseUpdate()
	{
		if(doorType == DoorType.PortalExit){
			return;
		}

		switch(eventSeq) {
		case EventSeq.EffectStart:
			if(IsCanCallEvent)
			{
				if(FieldProcess.MainProcess.InputManager.GetButtonTrigger(BUTTON.UP))
				{
					FieldProcess.StartEvent();

					///////////////////////////////////
					// プレイヤー操作をロック
					///////////////////////////////////
					var player = FieldProcess.CharacterManager.Player;					//プレイヤー取得
					player.DestroyStock();												//プレイヤー操作の蓄積削除
					player.MainBody.LinearVelocity = new Box2D.b2Vec2(0, 0);			//速度を０に

					//アニメーションポーズ無視して再生
					GetComponent<AnimatorObject>().isNoPause = true;
		
					//ドア開閉アニメーション再生処理
					PlayOpenAnime();
					// Disabling the range keeps the event from being triggered again while the
					// sequence runs.
					SetRange(false);//このイベントを使えないようにする
					eventSeq++;
				}
			}
			break;
		case EventSeq.EffectWait:
			//エフェクトの再生を待つ
			if(effectWaitFrame < Frame.FrameToFrame(95))
			{
				// Late in the wait, once the remaining count is below FrameToFrame(95), the player
				// is made visible again on each remaining frame.
				Player player = MainGamePersistData.Field.CharacterManager.Player;
				player.SetVanish(false);//プレイヤー戻す
			}

			// The counter is decremented first, and the step advances only once it has gone
			// negative.
			if((--effectWaitFrame).IsNegative)
			{
				eventSeq++;
			}
			break;
		case EventSeq.EventCall:
			//出口用自動イベントへ
			FieldProcess.MainProcess.SaveGameData.AddDoorThroughTimes(gameObject);
			MainGamePersistData.MainGameProcess.EventManager.EventRequest(GetEvent());
			// Stepping past EventCall lands in the default case, so the area change is requested
			// only once.
			eventSeq++;
			break;
		default:
			break;
		}
	}

	protected override IEvent GetEvent()
	{
		AreaChangeEvent.EntranceEffect entEff = new AreaChangeEvent.EntranceEffect();
		entEff.portalEffect = true;
		// portalEffect makes the area change use the portal style entrance effect.
		return new AreaChangeEvent(FieldProcess.MainProcess, exitDoorName, entEff);
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="manager">Manager.</param>
	public override void InitializeParam(ObjectInitializeManager manager) {
		//ポータルだけ生成済のエフェクトを子にする
		//他はスクリプトから発生なので、ここでは初期化しない
		if(doorType == DoorType.PortalEntrance){
			//親
			effectRoot = transform.FindChild("Effect").gameObject;
			//ゲームマネージャから資源をロード（インスタンス生成しており参照だけ）
			GameObject effObj = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Gimmick/ge_portal_o");
			
			//ポータルエフェクトの参照を取る
			idleEffect = effObj.GetComponent<AnimatorObject>();
			// Passing false keeps the effect's local position, rotation and scale under the new
			// parent rather than its world placement.
			idleEffect.transform.SetParent(effectRoot.transform ,false);//親子設定

			// The effect starts hidden and is shown by InitializeAnime when unlocked or by the
			// open and lock animations.
			effectRoot.SetActive(false);
		}
		else if(doorType == DoorType.PortalExit){
			//スプライトレンダラの描画を切る
			GetComponentInChildren<SpriteRenderer>().enabled = false;
		}
		// The base setup runs last, after the entrance's effect objects have been found and
		// parented.
		base.InitializeParam(manager);
	}
}
