/*
 * Controls a sword thrown by Boss01. The constructor spawns the sword prefab, aims it and
 * registers it with the physics manager. A per-frame coroutine then drives its velocity and life
 * steps for as long as its physics object exists. A thrown sword speeds up along its angle until
 * it hits land, then cools for 600 frames and breaks. When the player hits it,
 * Boss01SwordDamageObject raises an event that HitDamage handles: a first hit before cooling
 * knocks the sword up above the player, where it hovers and then drops straight down, and a later
 * hit shatters it into pieces.
 */
using System.Collections;
using UnityEngine;
using static UnityEngine.Object;
using Box2D;

/// <summary>
/// Sits on the sword prefab; every damage it receives is answered as an unblocked hit and forwarded
/// through OnAttackHitEvent, which Boss01SwordThrow subscribes to.
/// </summary>
public class Boss01SwordDamageObject : MonoBehaviour, IDamageResponder
{
	// 攻撃ヒット時の
	public delegate void AttackHitEventHandler();
	public event AttackHitEventHandler OnAttackHitEvent;

	public void SetDamage(Damage damage, out Damage.Response response)
	{
		response = new Damage.Response();
		response.IsTrialStrength = true;
		response.IsBlock = false;
		response.CrashSize = Stock.Size.SS;

		OnAttackHitEvent();
	}
}

public class Boss01SwordThrow : FieldObject, IBeginContactB2D
{
	/// <summary>
	/// Start covers both the upward flight and the fall, and Wait is the hover at the top; Land,
	/// Cool and Destroy follow in order via ++, and End has no case.
	/// </summary>
	private enum SequenceStep
	{
		Start, // 開始の初期化
		Wait, // 開始待ち
		Land, // 着弾地点
		Cool, // クールダウン
		Destroy,
		End,
	};

	private SequenceStep sequenceStep = SequenceStep.Start;
	private Boss01 enemy = null;

	private GameObject swordObject = null;
	private PhysicsObject physicsObject = null;

	private Damage.Power attackPower;
	private Animator animator;


	// 落ちてくるオブジェクトの位置
	private float flyingYpos = 10f;
	// 跳ね返りのスピード
	private float flyingYspd = 20f;

	// 跳ね返りの停止時間
	private int flyingWaitTime = 60;
	// 上昇中
	private bool isFlying = false;
	// 壊れ中
	private bool isBreak = false;

	float flyingAngle = 0;
	CharacterBase.Dir flyingDir;

	// 折れた剣の破片数
	private int breakPieceCount = 3;
	private int breakPieceNanoCount = 1; // 一つはナノ草を散らせる

	GameObject swordFireEffect;
	/// <summary>
	/// Signed speed along the sword's rotated down axis: -1 at the start of a fall, changed by
	/// downYspd each frame, and set to +20 for the upward flight.
	/// </summary>
	float downY = -1f;
	float downYspd = 1f;



	private Frame timer = new Frame(0);

	public Boss01SwordThrow(Boss01 shooter, bool isFlying = false, bool isHorizon = false)
	{
		shooter.characterManager.Player.fieldObjectManager.Add(this);
		this.enemy = shooter;

		this.isFlying = isFlying;
		// Starting in flight also marks the sword as broken, so HitDamage will shatter it instead
		// of knocking it up again.
		isBreak = isFlying;

		Vector3 pos = enemy.AttackerObject2.transform.position;

		if ( isHorizon )
		{
			pos.y = shooter.transform.position.y + 1.2f;
		}


		SetSwordResource( pos );

		physicsObject = swordObject.GetComponent<PhysicsObject>();

		Boss01SwordDamageObject damageSword = swordObject.GetComponent<Boss01SwordDamageObject>();
		damageSword.OnAttackHitEvent += HitDamage;

		// The handler is attached before the object is handed to the physics manager, so it is not
		// missed if initialization happens during the add.
		physicsObject.OnInitialized += OnInitializedPhysicsObject;
		shooter.physicsObjectManager.AddPhysicsObject(physicsObject);

		animator = swordObject.GetComponent<Animator>();

		if (isFlying)
		{
			SetFlyingStart();
			animator.Play("Crack");

			MainGamePersistData.Field.FieldEffectManager.GetEffect(
				"Prefabs/Effect/Enemy/boss_01_sword_reflect_o"
				, physicsObject.transform.position
				, physicsObject.transform.rotation);

			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_SWORD_REPULSE, physicsObject.gameObject);

			enemy.SetCameraShake( "M", true );

		}
		else if (isHorizon)
		{
			physicsObject.Angle = (shooter.FrontDir == CharacterBase.Dir.Left
				? -90
				: +90
				) * Mathf.Deg2Rad;
		}
		else
		{
			// 放出オブジェクトの初期化
			Vector2 plPos = enemy.PlayerInfo.GetPlayerPosition();
			plPos.y += 0.5f;

			float aim = GetAim(swordObject.transform.position, plPos);

			// An aim that would point behind the boss is flattened to angle 0, which with the
			// falling velocity means straight down.
			if( ( shooter.FrontDir == CharacterBase.Dir.Left && aim > 0 )
				|| ( shooter.FrontDir == CharacterBase.Dir.Right && aim < 0 ) )
			{
				aim = 0f;
			}

			physicsObject.Angle = aim;
		}

		// Both effects are parented to the sword, but only the second is kept in swordFireEffect,
		// which Land later stops with SetEmission.
		swordFireEffect = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Enemy/boss_01_sword_throw_o");
		swordFireEffect.transform.SetParent( physicsObject.transform, false );

		swordFireEffect = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Enemy/boss_01_flyingsword_fire_o");
		swordFireEffect.transform.SetParent( physicsObject.transform, false );

	}

	private void SetSwordResource(Vector3 pos)
	{
		swordObject = Instantiate(Resources.Load("Prefabs/Character/Boss01FlyingSword"), pos, Quaternion.identity) as GameObject;

		if (enemy.FrontDir == CharacterBase.Dir.Left)
		{
			// Facing left mirrors the sword with a negative X scale, and the box fixture's centre
			// is mirrored by hand to match.
			swordObject.transform.localScale = new Vector3(-1f, 1f, 1f);
			BoxFixtureB2D col = swordObject.GetComponent<BoxFixtureB2D>();
			col.Center = new Vector2(-col.Center.x, col.Center.y);
		}
	}

	private void SetFlyingStart()
	{
		// In flight, downY is the positive speed 20 and is never reduced, so the sword moves at
		// constant speed toward the point at flyingYpos (10) above the player's x.
		downY = flyingYspd;
		// 先頭(角度調整なし)
		float targetPos = enemy.PlayerInfo.GetPlayerPosition().x;
		flyingAngle = GetAim(physicsObject.transform.position, new Vector2(targetPos, flyingYpos), true);

		flyingDir = enemy.FrontDir;

		// 剣本体の判定を重ならないように
		BoxFixtureB2D col = swordObject.GetComponent<BoxFixtureB2D>();
		// While it is a sensor the sword passes through other bodies, and OnAttackEvent checks
		// this same flag to skip damage.
		col.IsSensor = true;
	}

	/// <summary>
	/// Returns the atan2 angle from p1 to p2 shifted by +90 degrees, or by -90 when isUp, so that
	/// rotating the local (0, downY) velocity by it points at p2. Falling (negative downY) uses +90
	/// and flying (positive downY) uses -90. For a target straight to the right, 0 becomes 90
	/// degrees, and (0,-1) rotated by 90 degrees is (1,0).
	/// </summary>
	private float GetAim(Vector2 p1, Vector2 p2, bool isUp = false)
	{
		float pos_x = p2.x - p1.x;
		float pos_y = p2.y - p1.y;

		float aim = Mathf.Atan2(pos_y, pos_x);

		return aim + (isUp ? -90 : +90) * Mathf.Deg2Rad;
	}

	private void OnInitializedPhysicsObject(PhysicsObject obj)
	{
		// Runs once the physics object is set up: it takes the attack power, hooks OnAttackEvent,
		// and only then registers for begin-contact callbacks.
		AttackerObject attacker = physicsObject.GetComponent<AttackerObject>();
		attackPower = attacker.attackPower;
		attacker.OnAttackEvent += OnAttackEvent;
		attacker.Initialize();

		physicsObject.AddBeginContact(this);
		enemy.characterManager.Player.fieldObjectManager.Add(this);
	}

	private void OnAttackEvent(Box2D.b2Contact contact, IDamageResponder responder)
	{
		if( swordObject.GetComponent<BoxFixtureB2D>().IsSensor )
		{
			// 上空時はダメージ判定はいらない
			return;
		}

		FixtureB2D fixtureB2d = physicsObject.GetOtherFixture(contact);
		// Only player-category fixtures take damage, and the Damage carries the sword's current
		// velocity.
		if (fixtureB2d.GetComponent<PhysicsObject>().CategoryBits == PhysicsObject.CollisionFilterType.PLAYER)
		{
			Damage damage = new Damage();
			damage.Contact = contact;
			damage.LinearVelocity = physicsObject.LinearVelocity;
			damage.Size = Stock.Size.S;
			damage.AttackType = Damage.Type.Gun;
			damage.Attacker = enemy;
			damage.AttackPower = attackPower;

			Damage.Response response;
			responder.SetDamage(damage, out response);
		}
	}

	public void BeginContact(Box2D.b2Contact contact)
	{
		FixtureB2D fixtureB2d = physicsObject.GetOtherFixture( contact );

		// 着弾時
		if (sequenceStep == SequenceStep.Start)
		{
			// Landing needs a falling sword (downY below zero rules out the upward flight), a
			// height under 5 and a LAND fixture; the sword is stopped and Land begins with a
			// 10-frame timer.
			if( physicsObject.transform.position.y < 5
				&& downY < 0
				&& fixtureB2d.GetComponent<PhysicsObject>().CategoryBits == PhysicsObject.CollisionFilterType.LAND
				)
			{
				timer.Set(10);
				physicsObject.LinearVelocity = new b2Vec2(0, 0);
				physicsObject.AngularVelocity = 0;

				MainGamePersistData.Field.FieldEffectManager.GetEffect(
					"Prefabs/Effect/Enemy/boss_01_flyingsword_land_o"
					, physicsObject.transform.position
					, physicsObject.transform.rotation);

				SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_SWORD_STING, physicsObject.gameObject);

				enemy.SetCameraShake( "S", false );

				sequenceStep = SequenceStep.Land;
			}
		}
	}

	public void HitDamage()
	{
		// 上空時はダメージ判定はいらない
		if (isFlying)
		{
			return;
		}

		// A first hit before Cool knocks the sword upward and returns it to Start, where the
		// flying branch carries it up.
		if( !isBreak && sequenceStep < SequenceStep.Cool )
		{
			SetFlyingStart();

			isFlying = true;
			isBreak = true;

			animator.Play("Crack");

			MainGamePersistData.Field.FieldEffectManager.GetEffect(
				"Prefabs/Effect/Enemy/boss_01_sword_reflect_o"
				, physicsObject.transform.position
				, physicsObject.transform.rotation);

			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_SWORD_REPULSE, physicsObject.gameObject);

			enemy.SetCameraShake( "M", true );

					sequenceStep = SequenceStep.Start;

		}
		else
		{
			// 破壊

			// ナノ飛沫
			if( isBreak )
			{
				// A broken sword passes 6 to SprashNanoMachine and plays the orange effect, while
				// an unbroken one plays the grey effect and a different sound.
				enemy.physicsObjectManager.SprashNanoMachine( physicsObject.transform.position, 6 );
				MainGamePersistData.Field.FieldEffectManager.GetEffect(
					"Prefabs/Effect/Enemy/boss_01_sword_pl_break_org_o"
					, physicsObject.transform.position
					, physicsObject.transform.rotation
				);

				SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_SWORD_BREAK_SPLASH, physicsObject.gameObject);

				enemy.SetCameraShake( "M", true );
			}
			else
			{
				MainGamePersistData.Field.FieldEffectManager.GetEffect(
					"Prefabs/Effect/Enemy/boss_01_sword_pl_break_gry_o"
					, physicsObject.transform.position
					, physicsObject.transform.rotation
				);

				SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_SWORD_BREAK_IMPUCT, physicsObject.gameObject);
			}

			for( int i = 0; i < breakPieceCount; i++ )
			{
				// Only the first breakPieceNanoCount pieces (one of three) carry nano, and only
				// when the sword was broken.
				GetCrashPiece("Prefabs/Character/ExtraPiece00", physicsObject.transform.position, isBreak && i < breakPieceNanoCount, i);
			}

			sequenceStep = SequenceStep.Destroy;

		}
	}

	private EnemyDamageObject GetCrashPiece(string prefabName, Vector3 pos, bool nanoOn, int id)
	{
		GameObject breakPiece = Instantiate(Resources.Load( prefabName ), pos, Quaternion.identity) as GameObject;

		enemy.GameObjectManager.AddGameObjectHeader(breakPiece, SaveType.BreakPiece);

		PhysicsObject breakPhysicsObject = breakPiece.GetComponent<PhysicsObject>();

		EnemyDamageObject enemyDamageObject = breakPiece.GetComponent<EnemyDamageObject>();

		// 破片だからすり抜けさせる
		breakPhysicsObject.transform.parent = breakPhysicsObject.transform.root;
		breakPhysicsObject.OnInitialized += ExtraPiecePhysicsObjectOnInitialized;

		MeshRenderer mesh = breakPiece.GetComponent<MeshRenderer>();
		// Piece 0 uses texture Boss_Sword_Piece_01 and the others use Boss_Sword_Piece_00.
		mesh.materials[0].SetTexture("_MainTex", Resources.Load<Texture>("Sprites/Enemy/Boss_Sword_Piece_0" + (id == 0 ? "1" : "0")));

		if( nanoOn )
		{
			breakPhysicsObject.dropPieceParam.isNanomachine = true;
			mesh.materials[1].SetTexture( "_DecalTex", CombineBase.GetNanoPartsSprite ( "S" ) ) ;
		}

		enemy.physicsObjectManager.AddPhysicsObject(breakPhysicsObject);

		ContactSoundEffect.AddContactSE(breakPiece);

		return enemyDamageObject;
	}

	private void ExtraPiecePhysicsObjectOnInitialized(PhysicsObject obj)
	{
		// Unsubscribing first means this handler runs only once for each piece.
		obj.OnInitialized -= ExtraPiecePhysicsObjectOnInitialized;

		DropForce dropForce = new DropForce();
		DropPieceObject.DropPiece(obj.gameObject, dropForce);

		// After the drop force is applied, the piece's filter is switched to FALL_OBJ_GRP with the
		// FALL_OBJ, LAND, PLAYER_ATK and PLAYER_BULLET flags.
		obj.SetCollisionFilterType(PhysicsObject.CollisionFilterType.FALL_OBJ_GRP, PhysicsObject.CollisionFilterType.FALL_OBJ | PhysicsObject.CollisionFilterType.LAND | PhysicsObject.CollisionFilterType.PLAYER_ATK | PhysicsObject.CollisionFilterType.PLAYER_BULLET);
	}

	protected override IEnumerator Update()
	{
		// Unity's object test becomes false once the physics object is destroyed, which ends the
		// coroutine after Destroy.
		while (physicsObject)
		{
			switch( sequenceStep )
			{
				// 開始
				case SequenceStep.Start:
					b2Vec2 vec = new b2Vec2(0, downY);
					// 上空時の処理
					if( isFlying )
					{
						// The sword spins 0.2 radians per frame in a direction set by the boss's
						// facing, captured in SetFlyingStart, while its velocity follows
						// flyingAngle and not its own angle.
						physicsObject.Angle += ( flyingDir == CharacterBase.Dir.Left ? 0.2f : -0.2f );

						vec = Box2D.Box2D.b2Mul( new b2Rot( flyingAngle ), vec );
					}
					else
					{
						vec = Box2D.Box2D.b2Mul( new b2Rot( physicsObject.Angle ), vec );
						// The fall speed grows by 1 each frame, so a throw moves at 1, 2, 3 and so
						// on along its angle until it lands.
						downY -= downYspd;
					}

					physicsObject.LinearVelocity = vec;


					if( isFlying )
					{
						Vector3 pos = physicsObject.transform.position;
						if( pos.y > flyingYpos )
						{
							timer.Set( flyingWaitTime );

							sequenceStep = SequenceStep.Wait;
						}
					}
					break;

				// 開始待ち
				case SequenceStep.Wait:
					flyingAngle = 0;
					// Of the 60 hover frames, the sword spins while the timer is above 30 and is
					// held upright at angle 0 for the rest.
					if( isFlying && timer > flyingWaitTime / 2 )
					{
						physicsObject.Angle += ( flyingDir == CharacterBase.Dir.Left ? 0.2f : -0.2f );
					}
					else
					{
						physicsObject.Angle = 0;
					}
					
					physicsObject.LinearVelocity = new b2Vec2( 0, 0 );

					if (--timer <= 0)
					{
						// Resetting downY to -1 with angle 0 makes the next Start step drop the
						// sword straight down, no longer a sensor and breakable by the next hit.
						downY = -1f;
						isFlying = false;

						// 当たり判定を更新する
						BoxFixtureB2D col = swordObject.GetComponent<BoxFixtureB2D>();
						col.IsSensor = false;
						sequenceStep = SequenceStep.Start;
					}
					break;
				case SequenceStep.Land:
					if( --timer <= 0 )
					{

						if( !isBreak )
						{
							// 当たり判定を更新する
							BoxFixtureB2D col = swordObject.GetComponent<BoxFixtureB2D>();
							col.IsSensor = false;
							// A sword that landed unbroken stops being a sensor, stops dealing
							// damage and starts cooling; a broken one skips this but still waits
							// the 600 frames.
							physicsObject.GetComponent<AttackerObject>().IsDisable = true;

							animator.Play("Cool");

							SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_SWORD_COOLDOWN, physicsObject.gameObject);

							GameObject fireEnd = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Enemy/boss_01_flyingsword_fireend_o");
							fireEnd.transform.SetParent( physicsObject.transform, false );

							enemy.SetEmission(swordFireEffect, false);
						}

						timer.Set(600);
						sequenceStep++;
					}
					break;
				case SequenceStep.Cool:
					if( --timer <= 0 )
					{
						// Broken swords end with the orange break effect and others with the grey
						// one, before Destroy removes the physics object.
						if( isBreak )
						{
							MainGamePersistData.Field.FieldEffectManager.GetEffect(
								"Prefabs/Effect/Enemy/boss_01_sword_break_org_o"
								, physicsObject.transform.position
								, physicsObject.transform.rotation
							);
						}
						else
						{
							MainGamePersistData.Field.FieldEffectManager.GetEffect(
								"Prefabs/Effect/Enemy/boss_01_sword_break_gry_o"
								, physicsObject.transform.position
								, physicsObject.transform.rotation
							);
						}

						SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_SWORD_CORRUPT, physicsObject.gameObject);

						sequenceStep++;
					}
					break;
				case SequenceStep.Destroy:
					physicsObject.DestroyPhysicsObject();
					sequenceStep++;
					break;
			}
			yield return null;

		}
	}
}
