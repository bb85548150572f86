/// <summary>
/// Defines a flying enemy whose attack runs through start, loop, sticks and end states, with two
/// AttackerObject colliders that both raise EnemyOnAttackEvent: Attack on the Attack01 bone and
/// Body on the root bone. Wait and Flying share the Move clip, and Loop and Sticks share
/// AttackLoop. The Body collider is disabled from ActionAttack01 until ActionAttackEnd, and both
/// colliders are destroyed in ActionDeadEnd.
/// </summary>
public class Enemy10 : EnemyBase
{
	private UnityEngine.GameObject attackBoneObject;
	private UnityEngine.GameObject rootBoneObject;

	public AttackerObject AttackerObject
	{
		get;
		private set;
	}

	public AttackerObject BodyObject
	{
		get;
		private set;
	}

	protected override void CreateCharacterProcess(ref CharacterFactory factory)
	{
		factory.AddState(new EnemyStateWait(this))
		.AddState(new EnemyStateFlying(this))
		.AddState(new EnemyStateAttackStart(this))
		.AddState(new EnemyStateAttackLoop(this))
		.AddState(new EnemyStateAttackSticks(this))
		.AddState(new EnemyStateAttackEnd(this))
		.AddState(new EnemyStateDead(this))
		.SetCurrentState<EnemyStateWait>();
		
		Enemy10Event enemyEvent = transform.GetComponentInChildren<Enemy10Event>();
		enemyEvent.SetEnemy(this);
		IsFlyingMove = true;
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
		anime.AddStatePairAnime(typeof(EnemyStateWait), "Move");
		anime.AddStatePairAnime(typeof(EnemyStateFlying), "Move");
		anime.AddStatePairAnime(typeof(EnemyStateAttackStart), "Attack01");
		anime.AddStatePairAnime(typeof(EnemyStateAttackLoop), "AttackLoop");
		anime.AddStatePairAnime(typeof(EnemyStateAttackSticks), "AttackLoop");
		anime.AddStatePairAnime(typeof(EnemyStateAttackEnd), "AttackEnd");
		anime.AddStatePairAnime(typeof(EnemyStateDead), "Dead");

		AttackStateList.Add(typeof(EnemyStateAttackStart));
		
		AttackerObject = transform.FindChild("AttackCollider/Attack").GetComponent<AttackerObject>();
		AttackerObject.OnAttackEvent += EnemyOnAttackEvent;
		attackBoneObject = FindGameObjectInChildren(transform, "Attack01");
		// With the second argument false, the collider keeps its local offset and follows the
		// Attack01 bone.
		AttackerObject.transform.SetParent(attackBoneObject.transform, false);
		BodyObject = transform.FindChild("AttackCollider/Body").GetComponent<AttackerObject>();
		BodyObject.OnAttackEvent += EnemyOnAttackEvent;
		rootBoneObject = FindGameObjectInChildren(transform, "root");
		// The body collider follows the root bone in the same way.
		BodyObject.transform.SetParent(rootBoneObject.transform, false);

		base.InitializeCharacter();
		return true;
	}

	public override void ActionAttack01()
	{
		// The body collider stays off until ActionAttackEnd sets IsDisable back to false.
		BodyObject.IsDisable = true;
	}

	public override void ActionAttackLoop()
	{
		SetEnemyEffect("en_10_shot_o", rootBoneObject);
	}

	public override void ActionAttackSticks()
	{
		SetEnemyEffect("en_10_land_o", rootBoneObject, true);
	}

	public override void ActionAttackEnd()
	{
		BodyObject.IsDisable = false;
	}

	public override void ActionDead()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY00_DEAD, MainBody.gameObject);
		SetDeadEffect("1", "core");
	}

	public override void ActionDeadEnd()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY00_DEAD_EXPLODE, MainBody.gameObject);
		SetDeadExplosionEffect("1");
		// The colliders are removed only after the death explosion, not when dying starts.
		DestroyAttackCollider(AttackerObject);
		DestroyAttackCollider(BodyObject);
	}
}
