/// <summary>
/// Defines a single-weapon enemy that turns, guards and fires missiles, with one breakable part
/// tied to EnemyStateAttack. CreateCharacterProcess registers the states, including EnemyStateTurn,
/// and hands the enemy to the child Enemy06Event, which passes on the Attack01_Shoot animation
/// callback. InitializeCharacter maps states to clips and places the guard part effect on the
/// Attack01 bone, which Attack01_Shoot also uses as the shot position. Breaking the guard removes
/// the only attack state and sets TurnMotionExist to false.
/// </summary>
public class Enemy06 : EnemyBase
{
	private UnityEngine.GameObject rootBoneObject;
	private UnityEngine.GameObject guardBoneObject;

	public AttackerObject AttackerGuardObject
	{
		get;
		private set;
	}

	protected override void CreateCharacterProcess(ref CharacterFactory factory)
	{
		// Starts true here and stays true only until ActionGuardBreak clears it.
		TurnMotionExist = true;
		factory.AddState(new EnemyStateWait(this))
		.AddState(new EnemyStateMove(this))
		.AddState(new EnemyStateTurn(this))
		.AddState(new EnemyStateAttack(this))
		.AddState(new EnemyStateGuard(this))
		.AddState(new EnemyStateDamage(this))
		.AddState(new EnemyStateDead(this))
		.SetCurrentState<EnemyStateWait>();
		
		Enemy06Event enemyEvent = transform.GetComponentInChildren<Enemy06Event>();
		enemyEvent.SetEnemy(this);
	}

	protected override void CreateModule()
	{
		base.CreateModule();

		PlayerInfo = new CheckPlayerInfo(this);
		AttackAI = new EnemyAttackAI(this, PlayerInfo);
		MoveAI = new EnemyMoveAI(this, PlayerInfo);

		AddModule(PlayerInfo);
		AddModule(AttackAI);
		AddModule(MoveAI);
	}

	protected override bool InitializeCharacter()
	{
		anime.AddStatePairAnime(typeof(EnemyStateWait), "Idle");
		anime.AddStatePairAnime(typeof(EnemyStateMove), "Move");
		anime.AddStatePairAnime(typeof(EnemyStateTurn), "Turn");
		anime.AddStatePairAnime(typeof(EnemyStateAttack), "Attack01");
		anime.AddStatePairAnime(typeof(EnemyStateGuard), "Guard");
		anime.AddStatePairAnime(typeof(EnemyStateDamage), "GuardBreak");
		anime.AddStatePairAnime(typeof(EnemyStateDead), "Dead");
		AttackStateList.Add(typeof(EnemyStateAttack));

		guardBoneObject = FindGameObjectInChildren(transform, "Attack01");
		SetGuardPartsEffect(guardBoneObject, guardPartsInfo[0].size);
		rootBoneObject = FindGameObjectInChildren(transform, "root");

		base.InitializeCharacter();
		return true;
	}

	void SetNoAttackDist()
	{
		// With only one attack state, the first guard break always empties the list, so both
		// distances become 1.
		if (AttackStateList.Count == 0)
		{
			MoveDistance = 1;
			AttackDistance = 1;
		}
	}

	public override void ActionGuardBreak()
	{
		// Prevents repeat breaks: once the state has been removed, the method does nothing.
		if (AttackStateList.Contains(typeof(EnemyStateAttack)))
		{
			AttackStateList.Remove(typeof(EnemyStateAttack));
			SetNoAttackDist();
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY06_GUARDBREAK, MainBody.gameObject);
			SetGuardBreakEffect();
			ResetGuardPartsEffect();
			SetEnemyEffect("en_01_guardbreak_body_o", rootBoneObject, true);
			// This object must carry a BoxFixtureB2D, or GetComponent returns null and the
			// property write throws.
			GetComponent<BoxFixtureB2D>().DestroyReq = true;
			TurnMotionExist = false;
		}
	}

	public override void SetGuardEffect()
	{
		base.SetGuardEffect();
		// The body guard effect is skipped while KnockBackSpd is positive, but the guard sound
		// still plays.
		if (KnockBackSpd <= 0)
			SetEnemyEffect("en_01_guard_body_o", rootBoneObject, true);
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY06_GUARD, MainBody.gameObject);
	}

	public override void ActionIdle()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY06_IDLE, MainBody.gameObject);
	}

	public override void ActionMove()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY06_MOVE, MainBody.gameObject);
	}

	public override void ActionAttack01()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY06_SHOOT, MainBody.gameObject);
	}

	public override void ActionDead()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY06_DEAD, MainBody.gameObject);
		SetDeadEffect("1", "waist");
	}

	public override void ActionDeadEnd()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY06_DEAD_EXPLODE, MainBody.gameObject);
		SetDeadExplosionEffect("1");
	}

	public override void ActionLanding()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY06_LANDING, MainBody.gameObject);
	}

	public override void ActionTurn()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY06_TURN, MainBody.gameObject);
	}

	public void Move_Start()
	{
		SetEnemyEffect("en_01_move_body_o", rootBoneObject, true);
	}

	public void Attack01_Shoot()
	{
		SetEnemyEffect("en_06_attack01_shot_o", guardBoneObject, true);
		// The missile is built from this enemy and not stored here.
		new EnemyMissile(this);
	}

}
