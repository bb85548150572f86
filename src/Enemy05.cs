/// <summary>
/// Defines an enemy with two breakable weapon parts: a guard arm tied to EnemyStateAttack and an
/// option tail tied to EnemyStateAttack2, each with its own attack collider attached to a bone.
/// CreateCharacterProcess registers the states and hands the enemy to the child Enemy05Event, which
/// passes animation callbacks on to the public Attack and FootStep methods. InitializeCharacter
/// maps states to animation clips, fills AttackStateList and binds the colliders to their bones
/// before the base setup runs. AttackStateList records which parts still exist: the break handlers
/// remove its entries, and the idle, move, guard and footstep hooks check it to decide which extra
/// sounds and effects still apply.
/// </summary>
public class Enemy05 : EnemyBase
{
	private UnityEngine.GameObject rootBoneObject;
	private UnityEngine.GameObject sawBoneObject;
	private UnityEngine.GameObject guardBoneObject;
	private UnityEngine.GameObject optionBoneObject;
	private UnityEngine.GameObject attack01Object;
	private UnityEngine.GameObject attack02Object;

	public AttackerObject AttackerGuardObject
	{
		get;
		private set;
	}

	public AttackerObject AttackerOptionObject
	{
		get;
		private set;
	}

	protected override void CreateCharacterProcess(ref CharacterFactory factory)
	{
		IsExistMoveStopEvent = true;
		factory.AddState(new EnemyStateWait(this))
		.AddState(new EnemyStateMove(this))
		.AddState(new EnemyStateAttack(this))
		.AddState(new EnemyStateAttack2(this))
		.AddState(new EnemyStateGuard(this))
		.AddState(new EnemyStateDamage(this))
		.AddState(new EnemyStateOptionDamage(this))
		.AddState(new EnemyStateDead(this))
		.SetCurrentState<EnemyStateWait>();
		
		// The relay is looked up on a child object and must receive this instance before any
		// animation callback reaches it.
		Enemy05Event enemyEvent = transform.GetComponentInChildren<Enemy05Event>();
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
		anime.AddStatePairAnime(typeof(EnemyStateAttack), "Attack01");
		anime.AddStatePairAnime(typeof(EnemyStateAttack2), "Attack02");
		anime.AddStatePairAnime(typeof(EnemyStateGuard), "Guard");
		anime.AddStatePairAnime(typeof(EnemyStateDamage), "GuardBreak");
		anime.AddStatePairAnime(typeof(EnemyStateOptionDamage), "OptionBreak");
		anime.AddStatePairAnime(typeof(EnemyStateDead), "Dead");
		// Each entry marks an attack part that is still intact, and the break handlers below
		// remove them one at a time.
		AttackStateList.Add(typeof(EnemyStateAttack2));
		AttackStateList.Add(typeof(EnemyStateAttack));

		AttackerGuardObject = transform.FindChild("AttackCollider/Guard").GetComponent<AttackerObject>();
		AttackerGuardObject.OnAttackEvent += EnemyOnAttackEvent;
		AttackerOptionObject = transform.FindChild("AttackCollider/Option").GetComponent<AttackerObject>();
		AttackerOptionObject.OnAttackEvent += EnemyOnAttackEvent;
		guardBoneObject = FindGameObjectInChildren(transform, "Attack01");
		// Passing false keeps the collider's local position and rotation, so the collider now
		// follows the Attack01 bone as the arm animates.
		AttackerGuardObject.transform.SetParent(guardBoneObject.transform, false);
		// Only guardPartsInfo[0] is read, so that array needs at least one entry.
		SetGuardPartsEffect(guardBoneObject, guardPartsInfo[0].size);
		optionBoneObject = FindGameObjectInChildren(transform, "Attack02");
		AttackerOptionObject.transform.SetParent(optionBoneObject.transform, false);
		rootBoneObject = FindGameObjectInChildren(transform, "root");
		sawBoneObject = FindGameObjectInChildren(transform, "saw_2");

		base.InitializeCharacter();
		return true;
	}

	/// <summary>
	/// Sets both distances to 1 once every attack part is gone. While any part is left, it changes
	/// nothing.
	/// </summary>
	void SetNoAttackDist()
	{
		if (AttackStateList.Count == 0)
		{
			MoveDistance = 1;
			AttackDistance = 1;
		}
	}

	public override void ActionAttack01()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY05_ATTACK01, MainBody.gameObject);
	}

	public override void ActionAttack02()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY05_ATTACK02, MainBody.gameObject);
	}

	public override void ActionGuardBreak()
	{
		// The Contains test turns a second guard break into a no-op, so the collider, sounds and
		// effects are torn down only once.
		if (AttackStateList.Contains(typeof(EnemyStateAttack)))
		{
			AttackStateList.Remove(typeof(EnemyStateAttack));
			DestroyAttackCollider(AttackerGuardObject);
			SetNoAttackDist();
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY05_GUARDBREAK, MainBody.gameObject);
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY05_ATTACK01_EXPLODE, MainBody.gameObject);
			SetGuardBreakEffect();
			ResetGuardPartsEffect();
			SetEnemyEffect("en_05_guardbreak_foot_o", rootBoneObject);
			// Removes the saw effect that Attack01_EffectStart stored, along with the arm.
			Destroy(attack01Object);
		}
	}

	public override void ActionOptionBreak()
	{
		if (AttackStateList.Contains(typeof(EnemyStateAttack2)))
		{
			AttackStateList.Remove(typeof(EnemyStateAttack2));
			DestroyAttackCollider(AttackerOptionObject);
			SetNoAttackDist();
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY05_ATTACK02_BREAK, MainBody.gameObject);
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY05_ATTACK02_EXPLODE, MainBody.gameObject);
			// Runs after SetNoAttackDist. If the guard is already broken, the distances have just
			// been set to 1 and this leaves AttackDistance at 0. Otherwise it lowers the current
			// value by one.
			AttackDistance--;
			SetOptionBreakEffect();
			Destroy(attack02Object);
		}
	}

	public override void SetGuardEffect()
	{
		base.SetGuardEffect();

		SetEnemyEffect("en_05_guard_foot_o", rootBoneObject, true);
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY05_GUARD, MainBody.gameObject);
	}

	public override void ActionDead()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY05_DEAD, MainBody.gameObject);
		SetDeadEffect("2", "core");
	}

	public override void ActionDeadEnd()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY05_DEAD_EXPLODE, MainBody.gameObject);
		SetDeadExplosionEffect("2");
	}

	public override void ActionGuard()
	{
		if (AttackStateList.Contains(typeof(EnemyStateAttack2)))
		{
			// The tail guard effect appears only while the option part is intact.
			SetEnemyEffect("en_05_guard_tail_o", optionBoneObject, true);
		}
	}

	public override void ActionIdle()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY05_IDLE, MainBody.gameObject);
		if (AttackStateList.Contains(typeof(EnemyStateAttack)))
		{
			// The arm idle sound plays only while the guard arm still exists.
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY05_IDLE_ARM, MainBody.gameObject);
		}
	}

	public override void ActionMove()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY05_MOVE, MainBody.gameObject);
		if (AttackStateList.Contains(typeof(EnemyStateAttack)))
		{
			// The arm move sound is likewise limited to an intact guard arm.
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY05_MOVE_ARM, MainBody.gameObject);
		}
	}

	public override void ActionLanding()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY05_LANDING, MainBody.gameObject);
	}

	public void Attack01_Start()
	{

	}

	public void Attack01_End()
	{

	}

	public void Attack02_Start()
	{
		// OptionId is 0 between Attack02_Start and Attack02_End, and 99 after that.
		OptionId = 0;
	}

	public void Attack02_End()
	{
		OptionId = 99;
	}

	public void Attack01_EffectStart()
	{
		// The effect is stored so that ActionGuardBreak can destroy it. A later call replaces the
		// reference.
		attack01Object = SetEnemyEffect("en_05_attack01_saw_o", guardBoneObject);
	}

	public void Attack02_EffectStart()
	{
		attack02Object = SetEnemyEffect("en_05_attack02_tail_o", optionBoneObject);
	}

	public void FootStep01()
	{
		if (AttackStateList.Contains(typeof(EnemyStateAttack)))
		{
			// The saw effect on a footstep appears only while the arm survives, at the bone's
			// current world position.
			SetEnemyEffect("en_05_move_saw_o", sawBoneObject.transform.position);
		}
	}

	public void FootStep02()
	{
		SetEnemyEffect("en_05_move_foot_o", rootBoneObject.transform.position, true);
	}

}
