/*
 * Material bank that reacts to the player's lock action and plays out a short sequence in
 * EventBaseUpdate. When the player creates a stock box in range, it halts the field and drives the
 * box onto the bank. An L-size box opens the bank, drops skill chips and records the bank as
 * broken, while other sizes only play a failure effect. The End step cleans up the box and effect,
 * resumes the field and returns to Wait, so a failed try can be repeated.
 */
using UnityEngine;

// マテリアルバンク
public class MaterialBankEvent : EventBase
{
	private FieldProcess FieldProcess { get; set; }

	// オブジェクト
	private GameObject baseObject;
	private GameObject backObject;
	private GameObject bankObject;
	private StockBox box;

	// シーケンス
	private enum SequenceStep
	{
		/// <summary>
		/// No case handles Wait, so the bank stays idle until CreateLargeLock moves it to Start.
		/// </summary>
		Wait,
		Start,
		Lock,
		Effect,
		Crystal,
		End,
	}
	/// <summary>
	/// Stepped forward with ++ in most places, so the order of the enum members is the order of the
	/// sequence.
	/// </summary>
	private SequenceStep sequenceStep;

	// パラメータ
	[SerializeField] private int skillChipNum = 100;	// スキルチップ量

	// シーケンスタイマー
	private int timer;

	// ロック位置
	private Vector3 destPos;

	// 中央座標からどれくらい落とすのか？
	private float dropOfs = 0.5f;

	// 破壊エフェクトオブジェクト
	private GameObject effectObject;


	//-----------------------------------------------
	// 初期化
	//-----------------------------------------------
	public override void InitializeParam(ObjectInitializeManager manager)
	{
		base.InitializeParam(manager);
		FieldProcess = manager.FieldProcess;
		baseObject = transform.FindChild("Base").gameObject;
		backObject = transform.FindChild("Back").gameObject;
		bankObject = transform.FindChild("Bank").gameObject;

		Player player = FindObjectOfType(typeof(Player)) as Player;
		// A bank that is not awake starts at End, so its first update shows the broken state and
		// then waits with nothing to do.
		sequenceStep = IsWakeUp ? SequenceStep.Wait : SequenceStep.End;

		// Subscribed to the player's lock action so any stock box the player creates is checked
		// here.
		player.CreateLockAction += CreateLargeLock;
	}

	//-----------------------------------------------
	// 大型ストックボックスの生成を監視
	//-----------------------------------------------
	void CreateLargeLock(StockBox box)
	{
		// Boxes of every size are accepted; the size only decides success or failure later.
		if (IsWakeUp && sequenceStep == SequenceStep.Wait) {
			if (IsCanCallEvent) {
				this.box = box;
				sequenceStep = SequenceStep.Start;
				// Halts the field for the sequence; the End step resumes it.
				FieldProcess.StartEvent();
			}
		}
	}

	//-----------------------------------------------
	// 更新
	//-----------------------------------------------
	public override void EventBaseUpdate()
	{
		switch (sequenceStep) {
			case SequenceStep.Start:	// 開始
				// The Start step lasts one frame: it sets the timer and target, then moves on to
				// Lock.
				timer = box.StockSize == Stock.Size.L ? 170 : 120;  // 時間測定

				// バンクの位置を計測
				destPos = transform.position;
				destPos.y += 0.35f;
                // Target height from the bank: L stays at +0.35, M ends at -0.15 and S at -0.65.
                if (box.StockSize == Stock.Size.S) { destPos.y -= 1.0f; }
                else if (box.StockSize == Stock.Size.M) { destPos.y -= 0.5f; }

                // 要は地面にめり込むからなんだけど
                box.RootPhysicsObject.body.BodyType = Box2D.b2BodyType.b2_staticBody;

				sequenceStep++;
				break;
			case SequenceStep.Lock:		// 箱の移動
				// Each frame covers 10% of the distance left and 15% of the turn toward 45
				// degrees, so the box eases in.
				Vector3 pos = Vector3.Lerp(box.RootPhysicsObject.transform.position, destPos, 0.1f);
				float angle = Mathf.Lerp(box.RootPhysicsObject.transform.rotation.eulerAngles.z, 45.0f, 0.15f);
				box.RootPhysicsObject.body.SetTransform(pos, angle);

				// 収束
				if (Vector2.Distance(destPos, Box2D.UtilB2D.ToVector2(box.RootPhysicsObject.Position)) < 0.01f) {
					// 破壊エフェクト生成
					Vector3 effectPos = transform.position;
					effectPos.z += 0.05f;
					bool isLargeLock = box.StockSize == Stock.Size.L;
					// An L-size box uses the plain effect; other sizes use the "_miss" version.
					string effectName = isLargeLock ? string.Empty : "_miss";
					effectObject = MainGamePersistData.Field.FieldEffectManager.GetEffect(
						"Prefabs/Effect/Gimmick/ge_nanobank" + effectName + "_o", effectPos, Quaternion.identity);

					SoundManager.PosEvent(
						box.StockSize == Stock.Size.L ? AK.EVENTS.PLAY_SE_BANK_BOOT : AK.EVENTS.PLAY_SE_BANK_BOOT_FAILED,
						this.gameObject);

					// 大型時は鍵開け成功、そうでない場合は鍵開け失敗（マテリアル吸い込みだけ…）
					if (isLargeLock) {
						MainGamePersistData.GameControlEffect.SetEffect(GameControlEffectManager.EffectID.MaterialBankSuccess, false,
							MainGamePersistData.MainGameProcess.InputManager);
					}
					else {
						MainGamePersistData.GameControlEffect.SetEffect(GameControlEffectManager.EffectID.MaterialBankMiss, false,
							MainGamePersistData.MainGameProcess.InputManager);
					}
					sequenceStep++;
				}
				break;

			case SequenceStep.Effect:   // 破壊エフェクト中
				// After the timer runs out, only an L-size box goes on to Crystal; others skip to
				// End.
				if ((--timer) <= 0) {
					if (box.StockSize == Stock.Size.L)  // 大型の場合
					{
						sequenceStep++;
					}
					else {
						sequenceStep = SequenceStep.End;
					}
				}
				break;
			case SequenceStep.Crystal:  // クリスタル生成
				DropPieceObject.SetSkillChipEffect(destPos, skillChipNum);

				// 壊したので
				// もう動かさないぞ
				// 後もう呼びにこないし、
				// 呼ぶ意味もない
				IsWakeUp = false;
				// Recorded in the save data as a broken object.
				this.FieldProcess.MainProcess.SaveGameData.AddBreakObjectList(this.gameObject);

				sequenceStep++;
				break;
			case SequenceStep.End:      // 終了
				// Only a spent bank switches to the opened look; after a failed try the bank keeps
				// its look.
				if (!IsWakeUp) {                
					baseObject.SetActive (true);
					backObject.SetActive (false);
					bankObject.SetActive (false);
				}
				// EndEvent is only called when a box started the sequence, not on the first update
				// of a bank that began at End.
				if (box != null) {
					if (box.StockSize == Stock.Size.L) {
						box.ExplotionDestroy ();
						SoundManager.PosEvent (AK.EVENTS.PLAY_SE_BANK_BOOT_SUCCESS, this.gameObject);
					}
					else {
						box.Destroy (true);
					}
					this.FieldProcess.EndEvent ();	// シーン更新を開始
				}
				if (effectObject != null) {
					// The effect is removed two seconds later so it can finish playing.
					Destroy (effectObject, 2);
				}
				// Returning to Wait lets an awake bank accept another box.
				sequenceStep = SequenceStep.Wait;
				break;
		}
	}

	protected override IEvent GetEvent()
	{
		// Returns null because this bank runs its sequence through EventBaseUpdate.
		return null;
	}
}
