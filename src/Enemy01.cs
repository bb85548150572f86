/*
 * Defines an enemy whose attacking part is also a breakable guard, with wait, move, attack, guard,
 * damage and dead states bound to clips. A single guard collider hangs on the Attack01 bone and
 * serves as both guard and hitbox. When the guard breaks, the attack state is removed, its
 * collider is destroyed and the move and attack distances are reset, so the enemy no longer has an
 * attack state. Animation events arrive through the child Enemy01Event and drive trail and body
 * effects on the guard and root bones.
 */
using UnityEngine;

/// <summary>
/// 敵０１
/// </summary>
public class Enemy01 : EnemyBase
{
    /// <summary>
    /// Root bone used as the anchor for body effects on guard, guard break and movement.
    /// </summary>
    private GameObject rootBoneObject;
    private GameObject guardBoneObject;

    public AttackerObject AttackerGuardObject { get; private set; }

    protected override void CreateCharacterProcess(ref CharacterFactory factory)
    {
        factory
			.AddState(new EnemyStateWait(this))
            .AddState(new EnemyStateMove(this))
            .AddState(new EnemyStateAttack(this))
            .AddState(new EnemyStateGuard(this))
            .AddState(new EnemyStateDamage(this))
            .AddState(new EnemyStateDead(this))
            .SetCurrentState<EnemyStateWait>();

        var evt = transform.GetComponentInChildren<Enemy01Event>();
        evt.SetEnemy(this);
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
        anime.AddStatePairAnime(typeof(EnemyStateGuard), "Guard");
        // The damage state plays the GuardBreak clip, so the damage reaction is the guard-break
        // animation.
        anime.AddStatePairAnime(typeof(EnemyStateDamage), "GuardBreak");
        anime.AddStatePairAnime(typeof(EnemyStateDead), "Dead");
        AttackStateList.Add(typeof(EnemyStateAttack));

        // The collider is attached to the Attack01 bone with its local offset kept. The guard
        // parts effect, sized from the first guardPartsInfo entry, is set on the same bone.
        AttackerGuardObject = transform.FindChild("AttackCollider/Guard").GetComponent<AttackerObject>();
        AttackerGuardObject.OnAttackEvent += EnemyOnAttackEvent;
        guardBoneObject = FindGameObjectInChildren(transform, "Attack01");
        AttackerGuardObject.transform.SetParent(guardBoneObject.transform, false);

        SetGuardPartsEffect(guardBoneObject, guardPartsInfo[0].size);

        rootBoneObject = FindGameObjectInChildren(transform, "root");

        base.InitializeCharacter();
        return true;
    }

    /// <summary>
    /// Runs after the attack state is removed. With the list empty it sets both distances to 1.0,
    /// and while any attack state remains it does nothing.
    /// </summary>
    void SetNoAttackDist()
    {
        if(AttackStateList.Count == 0)
        {
            MoveDistance = 1.0f;
            AttackDistance = 1.0f;
        }
    }

    #region パーツ破壊イベント
    public override void ActionGuardBreak()
    {
        // The Contains check makes the break run once: a second call finds the attack state
        // already removed and does nothing.
        if(AttackStateList.Contains(typeof(EnemyStateAttack)))
        {
            AttackStateList.Remove(typeof(EnemyStateAttack));
            DestroyAttackCollider(AttackerGuardObject);
            SetNoAttackDist();
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY01_GUARDBREAK, MainBody.gameObject);
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY01_ATTACK01_EXPLODE, MainBody.gameObject);
            SetGuardBreakEffect();
            ResetGuardPartsEffect();
            SetEnemyEffect("en_01_guardbreak_body_o", rootBoneObject, true);
        }
    }
    #endregion

    #region パーツ部分エフェクト再生
    public override void SetGuardEffect()
    {
        base.SetGuardEffect();
        // The body guard effect plays only when KnockBackSpd is zero or negative, while the base
        // effect and guard sound play on every guard.
        if(KnockBackSpd <= 0.0f)
        {
            SetEnemyEffect("en_01_guard_body_o", rootBoneObject, true);
        }
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY01_GUARD, MainBody.gameObject);
    }
    #endregion

    #region サウンド再生処理
    /// <summary>
    /// 待機
    /// </summary>
    public override void ActionIdle()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY01_IDLE, MainBody.gameObject);
    }

    /// <summary>
    /// 移動
    /// </summary>
    public override void ActionMove()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY01_MOVE, MainBody.gameObject);
    }

    /// <summary>
    /// 攻撃１
    /// </summary>
    public override void ActionAttack01()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY01_ATTACK01, MainBody.gameObject);
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public override void ActionDead()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY01_DEAD, MainBody.gameObject);
        SetDeadEffect("1", "core");
    }

    /// <summary>
    /// 死亡（終了）
    /// </summary>
    public override void ActionDeadEnd()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY01_DEAD_EXPLODE, MainBody.gameObject);
        SetDeadExplosionEffect("1");
    }

    /// <summary>
    /// 着地
    /// </summary>
    public override void ActionLanding()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY01_LANDING, MainBody.gameObject);
    }
    #endregion

    #region アニメーションイベント
    public void Move_Start()
    {
        SetEnemyEffect("en_01_move_body_o", rootBoneObject, true);
    }

    public void Attack01_Start()
    {
    }

    public void Attack01_Hit()
    {
        SetEnemyEffect("en_01_attack_head_o", guardBoneObject);
        SetEnemyEffect("en_01_attack01_trail_o", guardBoneObject, true, true);
    }

    public void Attack01_End()
    {
    }
    #endregion
}
