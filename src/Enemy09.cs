/*
 * Defines a rolling enemy with no guard or break states, whose only attack is EnemyStateSpin and
 * which moves by dashing. CreateCharacterProcess registers Wait, Spin, Dash, Impact and Dead and
 * links the child Enemy09Event. InitializeCharacter maps these states to clips and attaches a
 * trail effect to the "character" bone. The action hooks spawn spin, dash and impact effects at
 * that bone, and ActionDead removes the trail.
 */
using UnityEngine;

public class Enemy09 : EnemyBase
{
	private UnityEngine.GameObject rootBoneObject;
	private UnityEngine.GameObject rootEffectObject;

	protected override void CreateCharacterProcess(ref CharacterFactory factory)
	{
		factory.AddState(new EnemyStateWait(this))
		.AddState(new EnemyStateSpin(this))
		.AddState(new EnemyStateDash(this))
		.AddState(new EnemyStateImpact(this))
		.AddState(new EnemyStateDead(this))
		.SetCurrentState<EnemyStateWait>();
		
		Enemy09Event enemyEvent = transform.GetComponentInChildren<Enemy09Event>();
		enemyEvent.SetEnemy(this);
		IsDashMove = true;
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
		anime.AddStatePairAnime(typeof(EnemyStateSpin), "Spin");
		anime.AddStatePairAnime(typeof(EnemyStateDash), "Move");
		anime.AddStatePairAnime(typeof(EnemyStateImpact), "Impact");
		anime.AddStatePairAnime(typeof(EnemyStateDead), "Dead");
		AttackStateList.Add(typeof(EnemyStateSpin));

		rootBoneObject = FindGameObjectInChildren(transform, "character");
		// The trail is created once here and kept so that ActionDead can destroy it.
		rootEffectObject = SetEnemyEffect("en_09_trail_o", rootBoneObject);

		base.InitializeCharacter();
		return true;
	}

	public override void ActionDead()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY03_DEAD, MainBody.gameObject);
		SetDeadEffect("1", "character");
		Destroy(rootEffectObject);
	}

	public override void ActionDeadEnd()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY03_DEAD_EXPLODE, MainBody.gameObject);
		SetDeadExplosionEffect("1");
	}

	public override void ActionSpin()
	{
		SetEnemyEffect("en_09_roll_o", rootBoneObject);
		// The roll effect is attached to the bone, while the smoke is placed at the bone's current
		// world position.
		SetEnemyEffect("en_09_roll_smoke_o", rootBoneObject.transform.position, true, true);
	}

	public override void ActionDash()
	{
		SetEnemyEffect("en_09_run_o", rootBoneObject.transform.position, true, true);
	}

	public override void ActionImpact()
	{
		SetEnemyEffect("en_09_hit_o", rootBoneObject.transform.position, true);
	}
}
