/*
 * Defines a multi-part enemy with three attacks, each tied to its own collider on the Attack01,
 * Attack02 and Attack03 bones, plus four wait and move variants kept in ordered lists. Breaking
 * parts tears it down in stages. The first guard break removes Attack01, its collider and the
 * first guard state, and enables the option collider. An option break removes Attack02. A later
 * guard break removes Attack03 and the punch collider and flags the box fixture. Each stage drops
 * the front wait and move entries. Animation events arrive through the child Enemy02Event and
 * spawn trail, hit and footstep effects.
 */
using UnityEngine;

/// <summary>
/// 敵０２
/// </summary>
public class Enemy02 : EnemyBase
{
    private GameObject rootBoneObject;
    private GameObject bodyBoneObject;
    private GameObject footLBoneObject;
    private GameObject footRBoneObject;
    private GameObject guardBoneObject;
    private GameObject optionBoneObject;
    private GameObject punchBoneObject;
    private GameObject attack01Object;
    private GameObject attack02Object;

    public AttackerObject AttackerGuardObject { get; private set; }
    public AttackerObject AttackerOptionObject { get; private set; }
    public AttackerObject AttackerPunchObject { get; private set; }

    protected override void CreateCharacterProcess(ref CharacterFactory factory)
    {
        // TurnMotionExist is cleared again when the second guard break removes the punch attack.
        IsExistMoveStopEvent = true;
        TurnMotionExist = true;

        factory
			.AddState(new EnemyStateWait(this))
            .AddState(new EnemyStateWait2(this))
            .AddState(new EnemyStateWait3(this))
            .AddState(new EnemyStateWait4(this))
            .AddState(new EnemyStateMove(this))
            .AddState(new EnemyStateMove2(this))
            .AddState(new EnemyStateMove3(this))
            .AddState(new EnemyStateMove4(this))
            .AddState(new EnemyStateTurn(this))
            .AddState(new EnemyStateAttack(this))
            .AddState(new EnemyStateAttack2(this))
            .AddState(new EnemyStateAttack3(this))
            .AddState(new EnemyStateGuard(this))
            .AddState(new EnemyStateGuard2(this))
            .AddState(new EnemyStateDamage(this))
            .AddState(new EnemyStateDamage2(this))
            .AddState(new EnemyStateOptionDamage(this))
            .AddState(new EnemyStateDead(this))
            .SetCurrentState<EnemyStateWait>();

        var evt = transform.GetComponentInChildren<Enemy02Event>();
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
        anime.AddStatePairAnime(typeof(EnemyStateWait), "Idle01");
        anime.AddStatePairAnime(typeof(EnemyStateWait2), "Idle02");
        anime.AddStatePairAnime(typeof(EnemyStateWait3), "Idle03");
        anime.AddStatePairAnime(typeof(EnemyStateWait4), "Idle04");
        anime.AddStatePairAnime(typeof(EnemyStateMove), "Move01");
        anime.AddStatePairAnime(typeof(EnemyStateMove2), "Move02");
        anime.AddStatePairAnime(typeof(EnemyStateMove3), "Move03");
        anime.AddStatePairAnime(typeof(EnemyStateMove4), "Move04");
        anime.AddStatePairAnime(typeof(EnemyStateTurn), "Turn");
        anime.AddStatePairAnime(typeof(EnemyStateAttack), "Attack01");
        anime.AddStatePairAnime(typeof(EnemyStateAttack2), "Attack02");
        anime.AddStatePairAnime(typeof(EnemyStateAttack3), "Attack03");
        anime.AddStatePairAnime(typeof(EnemyStateGuard), "Guard01");
        anime.AddStatePairAnime(typeof(EnemyStateGuard2), "Guard02");
        anime.AddStatePairAnime(typeof(EnemyStateDamage), "GuardBreak01");
        anime.AddStatePairAnime(typeof(EnemyStateDamage2), "GuardBreak02");
        anime.AddStatePairAnime(typeof(EnemyStateOptionDamage), "OptionBreak");
        anime.AddStatePairAnime(typeof(EnemyStateDead), "Dead");
        // Order matters in these lists, because the break handlers remove entries at index 0. Each
        // list must therefore start with the state meant to go first, for example Wait before
        // Wait2 and Guard before Guard2.
        AttackStateList.Add(typeof(EnemyStateAttack));
        AttackStateList.Add(typeof(EnemyStateAttack2));
        AttackStateList.Add(typeof(EnemyStateAttack3));
        WaitStateList.Add(typeof(EnemyStateWait));
        WaitStateList.Add(typeof(EnemyStateWait2));
        WaitStateList.Add(typeof(EnemyStateWait3));
        WaitStateList.Add(typeof(EnemyStateWait4));
        MoveStateList.Add(typeof(EnemyStateMove));
        MoveStateList.Add(typeof(EnemyStateMove2));
        MoveStateList.Add(typeof(EnemyStateMove3));
        MoveStateList.Add(typeof(EnemyStateMove4));
        DamageStateList.Add(typeof(EnemyStateDamage));
        DamageStateList.Add(typeof(EnemyStateDamage2));
        GuardStateList.Add(typeof(EnemyStateGuard));
        GuardStateList.Add(typeof(EnemyStateGuard2));

        AttackerGuardObject = transform.FindChild("AttackCollider/Guard").GetComponent<AttackerObject>();
        AttackerGuardObject.OnAttackEvent += EnemyOnAttackEvent;
        AttackerOptionObject = transform.FindChild("AttackCollider/Option").GetComponent<AttackerObject>();
        AttackerOptionObject.OnAttackEvent += EnemyOnAttackEvent;
        AttackerPunchObject = transform.FindChild("AttackCollider/Punch").GetComponent<AttackerObject>();
        AttackerPunchObject.OnAttackEvent += EnemyOnAttackEvent;

        guardBoneObject = FindGameObjectInChildren(transform, "Attack01");
        AttackerGuardObject.transform.SetParent(guardBoneObject.transform, false);
        optionBoneObject = FindGameObjectInChildren(transform, "Attack02");
        AttackerOptionObject.transform.SetParent(optionBoneObject.transform, false);
        // The option collider starts disabled, and only the first guard break enables it.
        AttackerOptionObject.IsDisable = true;
        punchBoneObject = FindGameObjectInChildren(transform, "Attack03");
        AttackerPunchObject.transform.SetParent(punchBoneObject.transform, false);

        bodyBoneObject = FindGameObjectInChildren(transform, "hip");
        rootBoneObject = FindGameObjectInChildren(transform, "root");
        footLBoneObject = FindGameObjectInChildren(transform, "foot_L");
        footRBoneObject = FindGameObjectInChildren(transform, "foot_R");
        // The guard parts effect starts on the guard bone using the second guardPartsInfo entry.
        // The first guard break moves it to the hip bone with the first entry's size.
        SetGuardPartsEffect(guardBoneObject, guardPartsInfo[1].size);

        base.InitializeCharacter();
        return true;
    }

    /// <summary>
    /// Sets both distances to 1.0 only once all three attack states are gone; while any attack is
    /// left it changes nothing.
    /// </summary>
    void SetNoAttackDist()
    {
        if (AttackStateList.Count == 0)
        {
            MoveDistance = 1.0f;
            AttackDistance = 1.0f;
        }
    }

    /// <summary>
    /// Drops the front wait and move states, so each call advances to the next variant. Starting
    /// from Wait to Wait4, a guard break leaves Wait2 to Wait4, an option break leaves Wait3 and
    /// Wait4, and the second guard break leaves Wait4. The same three removals happen whichever
    /// order the option break and the second guard break take.
    /// </summary>
    void MoveMotionChange()
    {
        WaitStateList.RemoveAt(0);
        MoveStateList.RemoveAt(0);
    }

    #region パーツ破壊イベント
    public override void ActionGuardBreak()
    {
        // The first break is chosen while Attack01 remains. The else branch is reached only after
        // that, so the second break works on the punch attack.
        if (AttackStateList.Contains(typeof(EnemyStateAttack)))
        {
            AttackStateList.Remove(typeof(EnemyStateAttack));
            GuardStateList.RemoveAt(0);
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY02_GUARDBREAK, MainBody.gameObject);
            MoveMotionChange();
            DestroyAttackCollider(AttackerGuardObject);
            SetGuardBreakEffect();
            ResetGuardPartsEffect();
            SetGuardPartsEffect(bodyBoneObject, guardPartsInfo[0].size);
            // Clears the IsDisable flag set on the option collider during initialization, once the
            // guard part is down.
            AttackerOptionObject.IsDisable = false;
        }
        else if (AttackStateList.Contains(typeof(EnemyStateAttack3)))
        {
            // Runs the option break first, while Attack03 is still listed, so its SetNoAttackDist
            // does nothing and only AttackDistance-- applies. The SetNoAttackDist at the end then
            // sets both distances to 1.0 once Attack03 is removed. If the option was broken
            // earlier, this call does nothing.
            ActionOptionBreak();
            AttackStateList.Remove(typeof(EnemyStateAttack3));
            DamageStateList.RemoveAt(0);
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY02_GUARDBREAK, MainBody.gameObject);
            MoveMotionChange();
            DestroyAttackCollider(AttackerPunchObject);
            SetGuardBreakEffect();
            ResetGuardPartsEffect();
            // Flags the box fixture for destruction, then clears TurnMotionExist and OptionId as
            // the last stage of the teardown.
            GetComponent<BoxFixtureB2D>().DestroyReq = true;
            TurnMotionExist = false;
            OptionId = 0;
        }
        SetNoAttackDist();
    }

    public override void ActionOptionBreak()
    {
        // The Contains check limits the option break to one run. When it runs on its own with
        // other attacks still listed, SetNoAttackDist does nothing and AttackDistance drops by
        // one, for example from 3.0 to 2.0.
        if (AttackStateList.Contains(typeof(EnemyStateAttack2)))
        {
            AttackStateList.Remove(typeof(EnemyStateAttack2));
            MoveMotionChange();
            DestroyAttackCollider(AttackerOptionObject);
            SetNoAttackDist();
            AttackDistance--;
            SetOptionBreakEffect();
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY02_ATTACK02_EXPLODE, MainBody.gameObject);
        }

    }
    #endregion

    #region パーツ部分エフェクト再生
    public override void SetGuardEffect()
    {
        base.SetGuardEffect();

        // 足の部分でガードエフェクト
        SetEnemyEffect("en_02_guard_foot_o", footLBoneObject, true);
        SetEnemyEffect("en_02_guard_foot_o", footRBoneObject, true);
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY02_GUARD, MainBody.gameObject);
    }
    #endregion

    #region サウンド再生処理
    /// <summary>
    /// 死亡
    /// </summary>
    public override void ActionDead()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY02_DEAD, MainBody.gameObject);
        SetDeadEffect("2", "hip");
    }

    /// <summary>
    /// 死亡（終了）
    /// </summary>
    public override void ActionDeadEnd()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY02_DEAD_EXPLODE, MainBody.gameObject);
        SetDeadExplosionEffect("2");
    }

    /// <summary>
    /// 反転
    /// </summary>
    public override void ActionTurn()
    {
        // Hides the guard bone, and with it the guard collider parented to it, for the turn. The
        // Unity bool check skips a null or destroyed object.
        if (guardBoneObject)
        {
            guardBoneObject.SetActive(false);
        }
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY02_TURN, MainBody.gameObject);
    }

    public override void ActionTurnEnd()
    {
        // The guard bone is shown again only while Attack01 is listed, so after the first guard
        // break it stays hidden after any turn.
        if (AttackStateList.Contains(typeof(EnemyStateAttack)))
        {
            if (guardBoneObject)
            {
                guardBoneObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 攻撃１
    /// </summary>
    public override void ActionAttack01()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY02_ATTACK01, MainBody.gameObject);
    }

    /// <summary>
    /// 攻撃２
    /// </summary>
    public override void ActionAttack02()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY02_ATTACK02, MainBody.gameObject);
    }

    /// <summary>
    /// 攻撃３
    /// </summary>
    public override void ActionAttack03()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY02_ATTACK03, MainBody.gameObject);
    }

    /// <summary>
    /// 移動
    /// </summary>
    public override void ActionMove()
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY02_MOVE, MainBody.gameObject);
    }
    #endregion

    #region アニメーションイベント
    public void Foot_L()
    {
        // Takes x and z from the foot but y from the root bone, so the dust effect sits at root
        // height; the Vector2 cast then drops z. For a foot at (1.5, 0.3, 0) and a root y of 0,
        // the effect spawns at (1.5, 0).
        Vector3 efPos = new Vector3(footLBoneObject.transform.position.x, rootBoneObject.transform.position.y, footLBoneObject.transform.position.z);
        SetEnemyEffect("en_02_move_foot_o", (Vector2)efPos, false, false);
    }

    public void Foot_R()
    {
        Vector3 efPos = new Vector3(footRBoneObject.transform.position.x, rootBoneObject.transform.position.y, footRBoneObject.transform.position.z);
        SetEnemyEffect("en_02_move_foot_o", (Vector2)efPos, false, false);
    }

    public void Attack01_Start()
    {
        SetEnemyEffect("en_02_attack01_trail_o", guardBoneObject);
    }

    public void Attack01_End()
    {
    }

    public void Attack02_Start()
    {
        // OptionId is 0 from the start of attack 2 until Attack02_End sets it to 99. The second
        // guard break also sets it to 0.
        OptionId = 0;
        SetEnemyEffect("en_02_attack02_trail_o", optionBoneObject);
    }

    public void Attack02_End()
    {
        OptionId = 99;
    }

    public void Attack03_Start()
    {
        SetEnemyEffect("en_02_attack03_trail_o", rootBoneObject);
    }

    public void Attack03_Hit()
    {
        SetEnemyEffect("en_02_attack03_hit_o", rootBoneObject);
    }

    public void Attack03_End()
    {
    }
    #endregion
}
