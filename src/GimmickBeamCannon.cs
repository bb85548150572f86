/*
 * Runs a rotating beam cannon as a per-update state machine. In Wait it counts down and, unless
 * isFix is set, picks the next of eight 45-degree angles and eases the Cannon child there in Rot.
 * A Recall fires only from Wait and only after the cooldown has run out, which starts Shoot. In
 * Shoot each update ray-casts for the nearest land and sizes the beam's Box2D box and effect to
 * that distance. After a hold the beam collapses and the off animation plays, then EndWait returns
 * to Wait.
 */
using UnityEngine;
using Box2D;

/// <summary>
/// ギミック：ビーム発射 装置
/// </summary>
public class GimmickBeamCannon: FieldObjectBase, IRecallReceiver  {
    private Frame waitTime = new Frame( 0);     //待機時間
    private Frame rotTime = new Frame( 0);      //回転時間
    private Frame shootTime = new Frame( 0);    //発射時間
    private Frame stretchTime = new Frame( 0);    //伸びる時間
    private const int MaxWaitTime = 10;
	/// <summary>
	/// Recall cooldown. It starts full, so recalls right after creation are ignored, and each
	/// update lowers it toward 0. Every accepted shot refills it with RecallWaitMax.
	/// </summary>
	private Frame recallWaitTime = new Frame( RecallWaitMax ); //リコールによるビームの引き延ばしの待機時間



	private const int RecallWaitMax = 30;
    /// <summary>
    /// 回転速度フレーム数
    /// </summary>
    private const int RotTime = 10;

    /// <summary>
    /// 発射速度
    /// </summary>
    private const int MaxShootTime = 5;

    /// <summary>
    /// 伸びる速度
    /// </summary>
    private const int MaxStretchTime = 5;

    //固定しているかどうか
    public bool isFix = false;

	//ビームの幅
	private float beamWidth = 0;

	//ビームのアップデートを制御するオブジェクト
	private PhysicsObject beamPhysicsObject;

	//ビームのフィクスチャ
	private BoxFixtureB2D beamFixture;

    //発射しているときのエフェクト（長くなるビーム）
    private AnimatorObject idleEffectObject;

    //発射後のビームがない場合のエフェクト
    private EffectObject tailEffectObject;

    //大きさを調整するためのオブジェクト
    private GameObject scaleRoot;

    //攻撃判定を制御するオブジェクト
    private AttackerObject attackerObject;

    //キャノンの中心点
    private GameObject cannonRoot;

    private float beamLength = 0;

    //回転の向き
    public bool isLeftRotation;

	/// <summary>
	/// Snaps the cannon straight to a table angle and skips the Rot easing. The index must be 0 to
	/// 7, or the table lookup throws.
	/// </summary>
	public void SetAngleIndex( int index ) {
		angleIndex = index;
		Vector3 angle = GetCannonRoot().transform.rotation.eulerAngles;
		angle.z = angleTable[ angleIndex ];
		GetCannonRoot().transform.rotation = Quaternion.Euler( angle );
		
	}

    protected override void FieldObjectInitialize() {
        cannonRoot = GetCannonRoot();
        beamFixture = cannonRoot.transform.FindChild("Beam").GetComponent<BoxFixtureB2D>();
        beamPhysicsObject = cannonRoot.transform.FindChild("Beam").GetComponent<PhysicsObject>();
        // Read from the authored fixture before SetBeamLength runs, because SetBeamLength rebuilds
        // the box from this width and would otherwise make it zero wide.
        beamWidth = beamFixture.Size.x;
        idleEffectObject = CreateBeamEffect().GetComponent<AnimatorObject>();
        idleEffectObject.gameObject.SetActive(false);
        tailEffectObject = CreateTailEffect().GetComponent<EffectObject>();
        tailEffectObject.gameObject.SetActive(false);
        scaleRoot = idleEffectObject.transform.FindChild("Yscale").gameObject;
        attackerObject = transform.GetComponentInChildren<AttackerObject>();
        attackerObject.OnAttackEvent += OnAttackEvent;
        // Must come after scaleRoot is found, since SetBeamLength scales it. A zero length keeps
        // the beam collider and effect collapsed until a shot.
        SetBeamLength(0);
        waitTime = MaxWaitTime;
        cannonRoot.transform.rotation = Quaternion.Euler( 0, 0, angleTable[ angleIndex ] );
    }

    private GameObject GetCannonRoot() {
        return transform.FindChild("Cannon").gameObject;
    }

    private GameObject CreateBeamEffect() {
        GameObject effect = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Gimmick/ge_beam_o");
        effect.transform.parent = cannonRoot.transform;
        effect.transform.transform.localPosition = Vector3.zero;
        effect.transform.localEulerAngles = Vector3.zero;
        return effect;
    }

    private GameObject CreateTailEffect() {
        GameObject effect = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Gimmick/ge_beam_end_o");
        effect.transform.parent = cannonRoot.transform;
        effect.transform.transform.localPosition = Vector3.zero;
        effect.transform.rotation = Quaternion.identity;
        return effect;
    }

    protected override void FieldObjectUpdate() {
        recallWaitTime = Mathf.Max( --recallWaitTime, 0 );
        switch (status) {
        case Status.Wait:
            if (!isFix) {
                // Only this branch leaves Wait on its own. With isFix set, the cannon holds its
                // angle and changes state only through Recall.
                if (--waitTime <= 0) {
                    SetNextAngleIndex();
                    status = Status.Rot;
                }
            }
            break;

        case Status.Rot:
            rotTime = Mathf.Max(--rotTime, 0);
            // ratio rises toward 1 as rotTime runs down. LerpAngle takes the shorter way, so a
            // step from 315 to 0 turns through 360 rather than back through 180.
            float ratio = 1 - CalcRatio(rotTime, RotTime);
            Vector3 angle = GetCannonRoot().transform.rotation.eulerAngles;
            angle.z = Mathf.LerpAngle(lastAngle, angleTable[angleIndex], ratio);
            GetCannonRoot().transform.rotation = Quaternion.Euler(angle);
            if (rotTime <= 0) {
                status = Status.Wait;
                waitTime = MaxWaitTime;
            }
            break;

        case Status.Shoot:
            stretchTime = Mathf.Max(--stretchTime, 0);
            float stretchRatio = CalcRatio(stretchTime, MaxStretchTime);
            beamPhysicsObject.body.Body.SetAwake(true);
            Vector2 dir = GetBeamDir();
            bool isHit;
            Vector2 normal;
            float length = CalcBeamLength(dir, out isHit, out normal);
            // The length is eased toward the cast distance as stretchRatio falls. Once stretchTime
            // is 0 the weight is 1, and the beam matches the cast length exactly.
            SetBeamLength(Mathf.Lerp(beamLength, length, 1- stretchRatio));
            if (stretchTime <= 0) {
                // Vector3.Angle is unsigned, so it is negated for normals pointing right, and the
                // +180 turns the tail against the normal. For example, an upward normal (0,1)
                // gives 0 and a rotation of 180.
                float ang = Vector3.Angle(new Vector3(0, 1, 0), normal);
                if (normal.x > 0) ang *= -1f;

                tailEffectObject.transform.rotation = Quaternion.Euler(0, 0, ang+180);
                tailEffectObject.transform.localPosition = new Vector3(0, length, 0);
                tailEffectObject.gameObject.SetActive(isHit);

                // Relies on the enum order: Shoot plus one is EndStart.
                status = (Status)((int)status + 1);
            }
            break;

        case Status.EndStart:
            if (--shootTime <= 0) {
                SetBeamLength(0);
                idleEffectObject.Play("ge_beam_off",0,0);
                status = (Status)((int)status + 1);
            }
            break;

        case Status.EndWait:
            // Waits for the off animation on layer 0 to finish. Soot refuses shots until the
            // cannon is back in Wait.
            if (idleEffectObject.IsEndCurrentAnimatorState(0)) {
                tailEffectObject.gameObject.SetActive(false);
                status = Status.Wait;
            }
            break;
        }
    }

    /// <summary>
    /// Returns the remaining count divided by Frame.FrameToFrame of the starting constant. The
    /// result falls toward 0 as the counter runs down, and callers invert it as 1 minus the ratio.
    /// </summary>
    private float CalcRatio(Frame f,int Max) {
        return (float)(int)f / Frame.FrameToFrame(Max);
    }

    private Status status;
    public int angleIndex;
    private float lastAngle;
    public static readonly float[] angleTable = { 0, 45, 90, 135, 180, 225, 270, 315 };

    /// <summary>
    /// Records the current angle as lastAngle for the Rot easing, then steps the index.
    /// isLeftRotation moves up the table and otherwise it moves down: 7 going up wraps to 0, and 0
    /// going down wraps to 7.
    /// </summary>
    private void SetNextAngleIndex() {
        rotTime = RotTime;
        lastAngle = angleTable[angleIndex];
        angleIndex += isLeftRotation ? 1 : -1;
        if (angleTable.Length <= angleIndex) {
            angleIndex = 0;
        }
        if (angleIndex < 0) {
            angleIndex = angleTable.Length - 1;
        }
    }

    //ビームの長さを着弾距離を求めてその距離に合わせる
    private float CalcBeamLength(Vector2 dir, out bool isHit, out Vector2 normal) {
        // Range cap: a cast that finds no land reports the full 50 units.
        float maxLength = 50;
        BeamRayCast castCallback = new BeamRayCast(transform.position, dir, maxLength);
        float length = 0;
        if (!castCallback.GetLength(MainGamePersistData.Field.Box2DManager, out length, out isHit, out normal)) {
            length = maxLength;
        }
        return length;
    }

    //レイキャストを実行したときのコールバック関数
    private class BeamRayCast : b2RayCastCallback {
        private Vector2 rootPos;
        private Vector2 dir;
        private int hitCount;
        private bool isContact = false;
		private float minLength;
		private float sqrMinLength;

		private Vector2 normal;


		public float MinLayLength { get; private set; }
        public BeamRayCast(Vector2 rootPos, Vector2 dir,float length) {
            this.rootPos = rootPos;
            this.dir = dir * length;
        }

        public override float ReportFixture(b2RayCastCallback context, b2Fixture fixture, b2Vec2 point, b2Vec2 normal, float fraction) {
            FixtureB2D fix = FixtureB2D.GetUserData(fixture);
            // Only land fixtures count, and fixtures carrying a PieceCombine component are passed
            // through.
            if (fix.PhysicsObject.CategoryBits == PhysicsObject.CollisionFilterType.LAND) {
                if(fix.GetComponent<PieceCombine>() == null) {
    				hitCount++;
    				Vector2 p = rootPos - UtilB2D.ToVector2(point);
    				float sqrLength = p.sqrMagnitude;
    				if (sqrLength < sqrMinLength) {
    					sqrMinLength = sqrLength;
    					minLength = p.magnitude;
    					isContact = true;

						this.normal = UtilB2D.ToVector2(normal);
    				}
                }
            }
            // Returning 1 keeps the full ray, so Box2D reports every fixture along it in any
            // order, and the nearest one is kept above.
            return 1;
        }

        public bool GetLength(IBox2DManager manager, out float length,out bool isHit,out Vector2 normal) {
            b2Vec2 p1 = new b2Vec2(rootPos.x, rootPos.y);
            b2Vec2 p2 = new b2Vec2(rootPos.x + dir.x, rootPos.y + dir.y);
            // Seeds the nearest distance with the full range squared (50 squared is 2500), so only
            // hits strictly inside the range are taken.
            sqrMinLength = dir.sqrMagnitude;
            manager.RayCast(this, p1, p2);
            length = minLength;
            isHit = isContact;
			normal = this.normal;
            return isContact;
        }
	}


    //ビームの向き
    private Vector2 GetBeamDir() {
        // Rotates local up by the cannon's rotation; at 90 degrees, (0,1) becomes (-1,0).
        Vector2 val = new Vector2(0,1);
        val = cannonRoot.transform.rotation * val;
        return val;
    }

	public void Recall() {
		if( recallWaitTime <= 0 ) {
			Soot();
		}
	}

    //発射操作
    private void Soot() {
        // Fires only from Wait, so a recall during rotation or while a beam is out does nothing.
        if (status == Status.Wait) {
            shootTime = MaxShootTime;
            stretchTime = MaxStretchTime;
            status = Status.Shoot;
            idleEffectObject.gameObject.SetActive(true);
            idleEffectObject.Play("ge_beam_on",0,0);
			recallWaitTime = RecallWaitMax;
        }
    }

    //ビームの長さをセット
	public void SetBeamLength(float length) {
		// Does nothing until the fixture exists. Otherwise the box spans from the cannon origin to
		// length along local y; for example, length 10 gives a half-height of 5 centred at (0,5).
		if (beamFixture.Fixture != null) {
			b2PolygonShape shape = b2PolygonShape.GetShape(beamFixture.Fixture.GetShape());
			if (shape != null) {
				b2Vec2 pos = new b2Vec2(0, length / 2);
				shape.SetAsBox(beamWidth / 2, length / 2, pos, 0);
				beamFixture.Size = new Vector2(beamWidth, length);
				beamFixture.Center = UtilB2D.ToVector2(pos);
				// The Yscale child's y scale equals the length, so the beam effect stretches with
				// the collider.
				scaleRoot.transform.localScale = new Vector3(1, length, 0);
			}
		}
	}

    /// <summary>
    /// Every contact the attacker reports gets large damage with no attacker set, pushed along the
    /// unit beam direction.
    /// </summary>
    private void OnAttackEvent(b2Contact contact, IDamageResponder responder) {
        Damage damage = new Damage();
        damage.Contact = contact;
        damage.Attacker = null;
        damage.AttackPower = Damage.Power.L;
        damage.Size = Stock.Size.L;
        Vector2 dir = GetBeamDir();
        damage.LinearVelocity = UtilB2D.ToB2Vec2(dir.normalized);
        Damage.Response response;
        responder.SetDamage(damage, out response);
    }

    private enum Status {
        Wait,
        Rot,
        Shoot,
        EndStart,
        EndWait,
    }
}
