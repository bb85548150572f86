/*
 * Defines an enemy with wait, move, attack and dead states, each bound to an animation clip, which
 * tracks the player through shared modules and plays sounds and effects from state and animation
 * callbacks. Setup registers the states and hands itself to the child Enemy00Event so that
 * animation events can reach it. It then builds the player-check and AI modules and hangs two
 * attack colliders on skeleton bones before the base initialization runs.
 */
using UnityEngine;

/// <summary>
/// 敵００
/// </summary>
public class Enemy00 : EnemyBase
{
    private GameObject attackBoneObject;

    public AttackerObject AttackerObject { get; private set; }

    /// <summary>
    /// Starts the enemy in the wait state, then links the child animation-event relay back to this
    /// enemy so clip events reach Attack01_Hit and the other handlers.
    /// </summary>
    protected override void CreateCharacterProcess(ref CharacterFactory factory)
    {
        factory
            .AddState(new EnemyStateWait(this))
            .AddState(new EnemyStateMove(this))
            .AddState(new EnemyStateAttack(this))
            .AddState(new EnemyStateDead(this))
            .SetCurrentState<EnemyStateWait>();

        var evt = transform.GetComponentInChildren<Enemy00Event>();
        evt.SetEnemy(this);
    }

    protected override void CreateModule()
    {
        base.CreateModule();

        // PlayerInfo is built first because both AI modules take it in their constructors, so all
        // three modules share one player-check instance.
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
        anime.AddStatePairAnime(typeof(EnemyStateDead), "Dead");
        AttackStateList.Add(typeof(EnemyStateAttack));

        // Each collider is reparented with worldPositionStays false, so it keeps its local offset
        // and follows the bone as it animates. The second block repeats this for Attack2, which
        // leaves AttackerObject on Attack2 and attackBoneObject on thigh_AL_3.
        AttackerObject = transform.FindChild("AttackCollider/Attack").GetComponent<AttackerObject>();
        AttackerObject.OnAttackEvent += EnemyOnAttackEvent;
        attackBoneObject = FindGameObjectInChildren(transform, "Attack01");
        AttackerObject.transform.SetParent(attackBoneObject.transform, false);
        AttackerObject = transform.FindChild("AttackCollider/Attack2").GetComponent<AttackerObject>();
        AttackerObject.OnAttackEvent += EnemyOnAttackEvent;
        attackBoneObject = FindGameObjectInChildren(transform, "thigh_AL_3");
        AttackerObject.transform.SetParent(attackBoneObject.transform, false);

        base.InitializeCharacter();
        return true;
    }

    #region サウンド再生処理
    /// <summary>
    /// 待機
    /// </summary>
    public override void ActionIdle()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY00_IDLE, MainBody.gameObject);
    }

    /// <summary>
    /// 移動
    /// </summary>
    public override void ActionMove()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY00_MOVE, MainBody.gameObject);
    }

    /// <summary>
    /// 攻撃１
    /// </summary>
    public override void ActionAttack01()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY00_ATTACK01, MainBody.gameObject);
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public override void ActionDead()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY00_DEAD, MainBody.gameObject);
        SetDeadEffect("1", "core");
    }

    /// <summary>
    /// 死亡（終了）
    /// </summary>
    public override void ActionDeadEnd()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY00_DEAD_EXPLODE, MainBody.gameObject);
        SetDeadExplosionEffect("1");
    }

    /// <summary>
	/// 着地
	/// </summary>
	public override void ActionLanding()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY00_LANDING, MainBody.gameObject);
	}
	#endregion

	#region アニメーションイベント
	public void Attack01_Hit()
    {
        // The hit effect spawns on attackBoneObject, which after initialization is the thigh_AL_3
        // bone rather than the Attack01 bone.
        SetEnemyEffect("en_00_attack01_leg_o", attackBoneObject, true, true);
    }

    public void Attack01_Start()
    {
    }

    public void Attack01_End()
    {
    }
    #endregion
}
