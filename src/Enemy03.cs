/*
 * Defines a hopping enemy with no attack state. It starts in the jumping state with IsJumpMove
 * set, and its wait and jumping states share the Move clip. A guard break sets IsNoMove, flags the
 * circle fixture for destruction and starts the tail idle effect. From then on the landing handler
 * plays a drop sound instead of the bounce sound and effect. Animation events from the child
 * Enemy03Event only play shell open and close sounds.
 */
using UnityEngine;

/// <summary>
/// 敵０３
/// </summary>
public class Enemy03 : EnemyBase
{
    private GameObject rootBoneObject;
    private GameObject tailBoneObject;

    protected override void CreateCharacterProcess(ref CharacterFactory factory)
    {
        // Unlike the other enemies it begins in EnemyStateJumping, and no state is added to
        // AttackStateList.
        factory
            .AddState(new EnemyStateWait(this))
            .AddState(new EnemyStateJumping(this))
            .AddState(new EnemyStateNoMove(this))
            .AddState(new EnemyStateLanding(this))
            .AddState(new EnemyStateGuard(this))
            .AddState(new EnemyStateDamage(this))
            .AddState(new EnemyStateDead(this))
            .SetCurrentState<EnemyStateJumping>();

        var evt = transform.GetComponentInChildren<Enemy03Event>();
        evt.SetEnemy(this);

        IsJumpMove = true;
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
        anime.AddStatePairAnime(typeof(EnemyStateJumping), "Move");
        anime.AddStatePairAnime(typeof(EnemyStateNoMove), "Idle");
        anime.AddStatePairAnime(typeof(EnemyStateLanding), "Landing");
        anime.AddStatePairAnime(typeof(EnemyStateGuard), "Guard");
        anime.AddStatePairAnime(typeof(EnemyStateDamage), "GuardBreak");
        anime.AddStatePairAnime(typeof(EnemyStateDead), "Dead");

        rootBoneObject = FindGameObjectInChildren(transform, "root");
        // The root bone carries the guard parts effect, sized from the first guardPartsInfo entry,
        // and the body effects for guard, break and landing.
        SetGuardPartsEffect(rootBoneObject, guardPartsInfo[0].size);

        // Tail bone used only for the idle tail effect started on guard break.
        tailBoneObject = FindGameObjectInChildren(transform, "tail_B_10");

        base.InitializeCharacter();
        return true;
    }

    #region パーツ破壊イベント
    public override void ActionGuardBreak()
    {
        // IsNoMove makes the break run once; after it the enemy stays immobile, and later breaks
        // do nothing.
        if (!IsNoMove)
        {
            // 動かなくする
            GetComponent<CircleFixtureB2D>().DestroyReq = true;
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY03_GUARDBREAK, MainBody.gameObject);

            SetGuardBreakEffect();
            ResetGuardPartsEffect();
            SetEnemyEffect("en_03_guardbreak_body_o", rootBoneObject, true);
            SetEnemyEffect("en_03_idle_tail_o", tailBoneObject, true);
            IsNoMove = true;
        }
    }
    #endregion

    #region パーツ部分エフェクト再生
    public override void SetGuardEffect()
    {
        base.SetGuardEffect();

        // Unlike Enemy01, the body guard effect here plays on every guard regardless of knockback
        // speed.
        SetEnemyEffect("en_03_guard_body_o", rootBoneObject, true);
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY03_GUARD, MainBody.gameObject);
    }
    #endregion

    #region サウンド再生処理
    /// <summary>
    /// ジャンプ
    /// </summary>
    public override void ActionJumping()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY03_JUMP, MainBody.gameObject);
    }

    /// <summary>
    /// 着地
    /// </summary>
    public override void ActionLanding()
    {
        // IsNoMove, set by the guard break, selects the drop sound with no effect. Before the
        // break, each landing plays the bounce sound and the body effect.
        if (IsNoMove)
        {
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY03_DROP, MainBody.gameObject);
        }
        else
        {
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY03_BOUNCE, MainBody.gameObject);
            SetEnemyEffect("en_03_landing_body_o", rootBoneObject, true);
        }
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public override void ActionDead()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY03_DEAD, MainBody.gameObject);
        SetDeadEffect("1", "all_core");
    }

    /// <summary>
    /// 死亡（終了）
    /// </summary>
    public override void ActionDeadEnd()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY03_DEAD_EXPLODE, MainBody.gameObject);
        SetDeadExplosionEffect("2");
    }

    /// <summary>
    /// 動けない
    /// </summary>
    public override void ActionNoMove()
    {
        // Sound for the no-move state that follows the guard break.
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY03_DYING, MainBody.gameObject);
    }
    #endregion

    #region アニメーションイベント
    public void Shell_Open()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY03_SHELLOPEN, MainBody.gameObject);
    }

    public void Shell_Close()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY03_SHELLCLOSE, MainBody.gameObject);
    }
    #endregion
}
