/*
 * Drives a boss enemy. It registers the boss's states and their animation names, wires its sword,
 * body and dash colliders, and plays the effects and sounds that its states and animation events
 * ask for. Hit points start at hpMax and fall by one on each ActionGuardBreak. The powerUpHp and
 * lastPowerUpHp thresholds switch the guard size, dash speed and EMP cycle length. The EMP runs in
 * a fixed order: AllEachPieceBlock collects blocks with per-block countdowns,
 * GoAwayPieceBlockObjects arms the launch, each Process call then steps MoveStartBlockEMP, and
 * RemoveBlockObjects destroys the blocks and ends it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class Boss01 : EnemyBase
{
    /// <summary>
    /// Starting hit points, copied into hp in CreateCharacterProcess.
    /// </summary>
    public int hpMax = 8;
    /// <summary>
    /// With the defaults 8, 4 and 1, IsPowerUp turns true after four guard breaks (hp 4) and
    /// IsLastPowerUp after seven (hp 1).
    /// </summary>
    public int powerUpHp = 4;
    public int lastPowerUpHp = 1;
    /// <summary>
    /// Number of DecEmpCycleCounter calls per true result; empCyclePowerUp replaces it once
    /// IsLastPowerUp holds.
    /// </summary>
    public int empCycle = 3;
    public int empCyclePowerUp = 2;

    public float moveSpeedPowerUp = 50f;

    /// <summary>
    /// Current hit points; only ActionGuardBreak lowers it, and SetWeakMode may overwrite it.
    /// </summary>
    private int hp = 0;

    private BossHpBar hpBar = null;

    private int empCycleCounter = 0;

    private GameObject winEffect = null;
    private GameObject loseEffect = null;
    /// <summary>
    /// Transient effect spawned when the win/lose state flips; the previous one is destroyed before
    /// a new one is made, so at most one exists.
    /// </summary>
    private GameObject SwitchwinLoseEffect = null;
    private GameObject dashEffect = null;

    private GameObject towerWound = null;
    private GameObject towerWoundEffect = null;

    /// <summary>
    /// Last win/lose result, kept so WinLoseEffectUpdate only acts when the result changes.
    /// </summary>
    private bool nowLose = false;

    /// <summary>
    /// Raised by SetEventMotionRequest together with the motion name written into EventMotion.
    /// </summary>
    public bool EventMotionRequest;
    /// <summary>
    /// Kept as a field as well as registered as a state, so SetEventMotionRequest can write the
    /// motion name into it.
    /// </summary>
    private Boss01StateEventMotion EventMotion;

    private GameObject swordEffect1;
    private GameObject swordEffect2;
    /// <summary>
    /// Attachments returned by HideParts in HideSword and handed back to AppearParts in
    /// AppearSword.
    /// </summary>
    private List<Spine.Attachment> swordList;
    private List<Spine.Attachment> swordList2;
    private GameObject rootBoneObject;
    private GameObject attackBoneObject;
    private GameObject haloBoneObject;
    private GameObject barrierBoneObject;
    /// <summary>
    /// Both nowStateEMP and startEMP must be true for MoveStartBlockEMP to launch blocks.
    /// </summary>
    private bool nowStateEMP;
    private bool startEMP;

    public AttackerObject AttackerObject { get; private set; }
    public AttackerObject AttackerObject2 { get; private set; }
    public AttackerObject AttackerDashObject { get; private set; }

    public enum AttackType
    {
        PillarSlash,
        SwordThrow,
        SwordThrow2,
        SwordSwing,
        Dash,
        Max
    }

    /// <summary>
    /// Calls are compiled away unless DEBUG_ON is defined. It leaves 1 hp when no debug attack is
    /// chosen and 100 otherwise, and weak mode makes GuardPowerSize SS.
    /// </summary>
    [Conditional("DEBUG_ON")]
    internal void SetWeakMode()
    {
        hp = this.attackDebug == AttackType.Max ? 1 : 100;
        this.IsWeakMode = true;
    }

    public Boss01()
    {
    }

    public bool HasSword { get; set; }
    public bool OpenSword { get; set; }

    /// <summary>
    /// Max means no debug attack is chosen; PillarSlash also passes whether this equals
    /// PillarSlash.
    /// </summary>
    public AttackType attackDebug = AttackType.Max;

    public float HiJumpPowerY = 27f;
    public float LowJumpPowerY = 18f;
    public float HiJumpSpeed = 1.5f;

    /// <summary>
    /// Maps each block collected by AllEachPieceBlock to the number of MoveStartBlockEMP calls left
    /// before it is launched.
    /// </summary>
    private Dictionary<PhysicsObject, int> allBlockObjects = new Dictionary<PhysicsObject, int>();
    /// <summary>
    /// Counts down once per Process call; ActionGuard plays only at zero or below and then sets 30,
    /// so guard effects are at most one per 30 calls.
    /// </summary>
    private Frame guardEffectWaitTimer = new Frame(0);

    /// <summary>
    /// ジャンプ使用するか
    /// </summary>
    public bool JumpMove
    {
        get;
        set;
    }

    /// <summary>
    /// ジャンプX値（相対値）
    /// </summary>
    public float JumpX
    {
        get;
        set;
    }

    /// <summary>
    /// ジャンプY値（絶対値）
    /// </summary>
    public float JumpY
    {
        get;
        set;
    }

    public AttackType NowAttackType
    {
        get;
        set;
    }

    public AttackType NextAttackType
    {
        get;
        set;
    }

    /// <summary>
    /// ステート外でのAI休止
    /// </summary>
    public bool WaitAI
    {
        get;
        set;
    }

    public bool HitLock
    {
        get;
        set;
    }

    /// <summary>
    /// 攻撃でブロックを破壊しない。ホーミング開始ステートになったら解除
    /// </summary>
    public bool IsNoBlock
    {
        get;
        set;
    }

    /// <summary>
    /// 剣破壊可能か（歩き攻撃攻撃２中はtrue)
    /// </summary>
    public bool IsCanSwordBreak
    {
        get;
        set;
    }

    public bool IsCanSwordBreakLock
    {
        get;
        set;
    }

    /// <summary>
    /// 剣が破壊されたか
    /// </summary>
    public bool IsSwordBreak
    {
        get;
        set;
    }

    /// <summary>
    /// 強化演出中かどうか
    /// </summary>
    public bool IsPlayPowerUpAction
    {
        get;
        set;
    }
    /// <summary>
    /// 登場イベント完了フラグ
    /// </summary>
    public bool IsAppear
    {
        get;
        set;
    }

    /// <summary>
    /// 非表示されているか
    /// </summary>
    public bool IsHide
    {
        get;
        set;
    }

    /// <summary>
    /// 攻撃が当たっても敵が勝てる状態か（おまけモード）
    /// </summary>
    private bool IsWeakMode
    {
        get;
        set;
    }

    /// <summary>
    /// 強化フラグ
    /// </summary>
    public bool IsPowerUp
    {
        get
        {
            return this.hp <= this.powerUpHp;
        }
    }

    public bool IsLastPowerUp
    {
        get
        {
            return this.hp <= this.lastPowerUpHp;
        }
    }

    /// <summary>
    /// Compared by enum order with the player's stock size in WinLoseEffectUpdate: SS in weak mode,
    /// L after power-up, otherwise M.
    /// </summary>
    public Stock.Size GuardPowerSize {
        get
        {
            if(this.IsWeakMode)
            {
                return Stock.Size.SS;
            }
            return this.IsPowerUp ? Stock.Size.L : Stock.Size.M;
        }
    }
    /// <summary>
    /// 突撃速度
    /// </summary>
    public float DashSpeed
    {
        get
        {
            return this.IsPowerUp ? this.moveSpeedPowerUp : this.MoveSpeed;
        }
    }

    /// <summary>
    /// With the defaults, 3 normally and 2 once hp is at or below lastPowerUpHp.
    /// </summary>
    public int EmpCycleCount
    {
        get
        {
            return this.IsLastPowerUp ? this.empCyclePowerUp : this.empCycle;
        }
    }

    /// <summary>
    /// Reads EmpCycleCount at call time, so a new power-up stage changes the cycle length only from
    /// the next reset.
    /// </summary>
    public void ResetEmpCycle()
    {
        this.empCycleCounter = this.EmpCycleCount;
    }

    /// <summary>
    /// Pre-decrements and returns true on the call that reaches zero, then reloads. With a count of
    /// 3 the calls return false, false, true. The count must be at least 1: a counter at zero or
    /// below only goes further negative and never returns true.
    /// </summary>
    public bool DecEmpCycleCounter()
    {
        if (--this.empCycleCounter == 0)
        {
            ResetEmpCycle();
            return true;
        }

        return false;
    }

    /// <summary>
    /// 攻撃受けた判定のリセット
    /// </summary>
    public void AttackReset()
    {
        this.IsGuarded = false;
        this.IsCrashed = false;
    }

    protected override void CreateCharacterProcess(ref CharacterFactory factory)
    {
        // Sets flags, hp and the HP bar, registers every state starting in Idle, then links the
        // child animation-event receiver to this boss.
        this.IsBoss = true;
        this.HasSword = true;

        // Stays true until the first PillarSlash, which passes it on and clears it, so only the
        // first pillar slash gets true.
        this.IsNoBlock = true;   // ブロックを破壊しないフラグ

        this.hp = this.hpMax;
        this.hpBar = MainGamePersistData.MainGameProcess.HudManager.BossHpBar;
        this.hpBar.SetHp(this.hp);
        // Sets the EMP countdown directly from EmpCycleCount, the same value ResetEmpCycle would
        // load.
        this.empCycleCounter = this.EmpCycleCount;

        this.EventMotion = new Boss01StateEventMotion(this);

        factory.AddState(new Boss01StateIdle(this))
            .AddState(new Boss01StateAppear(this))
            .AddState(new Boss01StateDashStart(this))
            .AddState(new Boss01StateDash(this))
            .AddState(new Boss01StateDashEnd(this))
            .AddState(new Boss01StateJumpStart(this))
            .AddState(new Boss01StateJumpUp(this))
            .AddState(new Boss01StateJumpDown(this))
            .AddState(new Boss01StateLanding(this))
            .AddState(new Boss01StateSwordSwing(this))
            .AddState(new Boss01StateSwordDraw(this))
            .AddState(new Boss01StateSwordBreak(this))
            .AddState(new Boss01StateSwordThrow(this))
            .AddState(new Boss01StatePillarSlash(this))
            .AddState(new Boss01StateFlying(this))
            .AddState(new Boss01StateEMP(this))
            .AddState(new Boss01StateDamage(this))
            .AddState(new Boss01StateDeadStart(this))
            .AddState(new Boss01StateDead(this))
            .AddState(new Boss01StateSwordRevive(this))
            .AddState(EventMotion)
            .SetCurrentState<Boss01StateIdle>();

        // boss_01_eventアニメーションのトリガに反応させる
        var evt = this.transform.GetComponentInChildren<Boss01Event>();
        // Lets animation events on the child object reach this boss's methods through Boss01Event.
        evt.SetEnemy(this);
    }

    protected override void CreateModule()
    {
        base.CreateModule();

        // character_module
        PlayerInfo = new CheckPlayerInfo(this);
        AttackAI = new Boss01AttackAI(this, PlayerInfo);
        MoveAI = new Boss01MoveAI(this, PlayerInfo);

        AddModule(PlayerInfo);
        AddModule(AttackAI);
        AddModule(MoveAI);
    }

    protected override ICharacterAnimeManager CreateAnimeManager()
    {
        return new PlayerAnimeManager(this.RendererObject.GetComponent<AnimatorObject>(), this);
    }

    /// <summary>
    /// Maps each state type to a fixed animation name. The event-motion state instead gets a
    /// selector that picks its name at run time, which needs that state already registered with the
    /// state manager.
    /// </summary>
    protected override bool InitializeCharacter()
    {
        this.anime.AddStatePairAnime(typeof(Boss01StateIdle), "Idle");
        this.anime.AddStatePairAnime(typeof(Boss01StateAppear), "Appeal");
        this.anime.AddStatePairAnime(typeof(Boss01StateDashStart), "MoveStart");
        this.anime.AddStatePairAnime(typeof(Boss01StateDash), "Move");
        this.anime.AddStatePairAnime(typeof(Boss01StateDashEnd), "MoveEnd");
        this.anime.AddStatePairAnime(typeof(Boss01StateJumpStart), "JumpStart");
        this.anime.AddStatePairAnime(typeof(Boss01StateJumpUp), "JumpUp");
        this.anime.AddStatePairAnime(typeof(Boss01StateJumpDown), "JumpDown");
        this.anime.AddStatePairAnime(typeof(Boss01StateLanding), "Landing");
        this.anime.AddStatePairAnime(typeof(Boss01StateSwordSwing), "SwordSwing");
        this.anime.AddStatePairAnime(typeof(Boss01StateSwordDraw), "SwordDraw");
        this.anime.AddStatePairAnime(typeof(Boss01StateSwordBreak), "SwordBreak");
        this.anime.AddStatePairAnime(typeof(Boss01StateSwordThrow), "SwordThrow");
        this.anime.AddStatePairAnime(typeof(Boss01StatePillarSlash), "PillarSlash");
        this.anime.AddStatePairAnime(typeof(Boss01StateFlying), "Flying");
        this.anime.AddStatePairAnime(typeof(Boss01StateEMP), "EMP");
        this.anime.AddStatePairAnime(typeof(Boss01StateDamage), "Damage");
        this.anime.AddStatePairAnime(typeof(Boss01StateDeadStart), "DownStart");
        this.anime.AddStatePairAnime(typeof(Boss01StateDead), "DownLoop");
        this.anime.AddStatePairAnime(typeof(Boss01StateSwordRevive), "SwordRevive");
        var eventAnime = this.anime as PlayerAnimeManager;
        eventAnime.SetStateAnimeSelector(typeof(Boss01StateEventMotion), this.stateManager.GetState<Boss01StateEventMotion>().GetStateAnimeName);

        this.AttackerObject = this.transform.FindChild("AttackCollider/Attack").GetComponent<AttackerObject>();
        this.AttackerObject.OnContactEvent += Boss01OnContactEvent;
        // Box2D bullet mode turns on continuous collision for the fast-moving sword collider.
        this.AttackerObject.GetComponent<PhysicsObject>().body.Body.SetBullet(true);

        this.AttackerObject2 = this.transform.FindChild("AttackCollider/Attack2").GetComponent<AttackerObject>();
        this.AttackerObject2.OnContactEvent += Boss01OnContactEvent;
        this.AttackerObject2.GetComponent<PhysicsObject>().body.Body.SetBullet(true);

        this.AttackerDashObject = this.transform.FindChild("AttackCollider/Body").GetComponent<AttackerObject>();
        // The dash collider raises both the shared enemy attack event and the body-contact handler
        // that destroys stock boxes and javelins.
        this.AttackerDashObject.OnAttackEvent += EnemyOnAttackEvent;
        this.AttackerDashObject.OnContactEvent += Boss01OnContactBodyEvent;
        // The boss's own root collider also clears stock boxes and javelins on contact.
        GetComponent<AttackerObject>().OnContactEvent += Boss01OnContactBodyEvent;
        // ボス本体もブロックを壊すため攻撃判定付与（触ると即時死亡もついてもかまわない。ゴリ押しで死んでも良いが...のこりhpの関係から触るだけで死亡してはゲーム遊べないので応相談）

        // 剣系
        this.attackBoneObject = FindGameObjectInChildren(this.transform, "sword_root_left");
        // Passing false keeps the collider's local offsets, so it follows the sword bone as it
        // animates.
        this.AttackerObject.transform.SetParent(this.attackBoneObject.transform, false);

        this.swordEffect1 = SetEnemyEffect("boss_01_sword_fire_short_o", this.attackBoneObject, false);
        this.swordEffect2 = SetEnemyEffect("boss_01_sword_fire_long_o", this.attackBoneObject, false);
        // The long flame stays off until Sword_Open or an opened AppearSword shows it.
        this.swordEffect2.SetActive(false);

        // attackBoneObject is reassigned here; from now on HideSword uses the blade bone's
        // position for its nano splash.
        this.attackBoneObject = FindGameObjectInChildren(this.transform, "blade_R_left");
        this.AttackerObject2.transform.SetParent(this.attackBoneObject.transform, false);

        // EMP系 よみこみ
        this.rootBoneObject = FindGameObjectInChildren(this.transform, "root");

        this.haloBoneObject = FindGameObjectInChildren(this.transform, "halo");

        this.barrierBoneObject = FindGameObjectInChildren(this.transform, "spine01");

        // body root
        this.AttackerDashObject.transform.SetParent(this.rootBoneObject.transform, false);

        // 登場時の光柱
        this.winEffect = SetEnemyEffect("boss_01_guardlight_red_o", this.haloBoneObject);
        // The red light shows first and the blue one is hidden; WinLoseEffectUpdate swaps them.
        this.loseEffect = SetEnemyEffect("boss_01_guardlight_blue_o", this.haloBoneObject);
        this.loseEffect.SetActive(false);

        // The loaded prefab is replaced by its instance, which stays inactive until PillarSlash
        // activates it.
        this.towerWound = Resources.Load("Prefabs/Character/Boss01TowerWound") as GameObject;
        this.towerWound = UnityEngine.Object.Instantiate(this.towerWound) as GameObject;
        this.towerWound.SetActive(false);

        this.towerWoundEffect = SetEnemyEffect("boss_01_lava_tower_smoke_o", this.towerWound);
        // Smoke stays off until PillarSlash turns it on; LavaSpoutEnd turns it off again.
        SetEmission(this.towerWoundEffect, false);
        // マグマの塔音用
        this.towerWound.AddComponent<AkGameObj>().isEnvironmentAware = false;

        // ダッシュ系
        this.dashEffect = SetEnemyEffect("boss_01_move_o", this.rootBoneObject);
        SetEmission(this.dashEffect, false);

        // Starts with the dash collider off and the root body collider on, and stops any dash
        // sound and particles.
        HideDashFixture();

        base.InitializeCharacter();

        return true;
    }

    /// <summary>
    /// Sets HitLock when the fixture on this boss's side of a sword contact is in the LOCK_OBJ
    /// category; nothing here clears it.
    /// </summary>
    protected void Boss01OnContactEvent(Box2D.b2Contact contact)
    {
        FixtureB2D selfFixture = GetComponent<PhysicsObject>().GetSelfFixture(contact);

        if(selfFixture.GetComponent<PhysicsObject>().CategoryBits == PhysicsObject.CollisionFilterType.LOCK_OBJ)
        {
            this.HitLock = true;
        }
    }

    protected void Boss01OnContactBodyEvent(Box2D.b2Contact contact)
    {
        // Both sides of the contact are checked, so the handler works whichever fixture the stock
        // object is.
        var checkList = new List<FixtureB2D>();
        checkList.Add(GetComponent<PhysicsObject>().GetSelfFixture(contact));
        checkList.Add(GetComponent<PhysicsObject>().GetOtherFixture(contact));

        var playerStock = MainGamePersistData.Field.CharacterManager.Player.stockManager;
        foreach(var c in checkList)
        {
            var physi = c.GetComponent<PhysicsObject>();
            if (physi.stock != null)
            {
                // A box is flagged to break with an explosion before it is destroyed; javelins are
                // destroyed without the flag.
                if (physi.stock is StockBox)
                {
                    var box = physi.stock as StockBox;
                    box.IsExplotionBreak = true;
                }

                if(physi.stock is StockBox || physi.stock is StockJavelin)
                {
                    playerStock.DestroyStock(physi.stock);
                }
            }
        }
    }

    /// <summary>
    /// Runs the base logic first, then the win/lose effect check, one EMP step and the guard-effect
    /// timer.
    /// </summary>
    public override void Process()
    {
        base.Process();

        WinLoseEffectUpdate();
        MoveStartBlockEMP();

        if(this.guardEffectWaitTimer > 0)
        {
            --this.guardEffectWaitTimer;
        }
    }

    /// <summary>
    /// 耐久/勝てるエフェクトの更新
    /// </summary>
    private void WinLoseEffectUpdate()
    {
        // True when the player's stock size is at least GuardPowerSize in enum order. After
        // power-up, a player holding M no longer reaches L, so the value turns false, the red
        // light returns and the big-to-small effect plays.
        bool prevLose = ((int)this.PlayerInfo.GetPlayerStockSize() >= (int)this.GuardPowerSize);
        if (nowLose != prevLose)
        {
            loseEffect.SetActive(prevLose);
            winEffect.SetActive(!prevLose);

            // 変更イベントあり
            if (this.SwitchwinLoseEffect)
            {
                GameObject.DestroyImmediate(this.SwitchwinLoseEffect);
            }
            if (prevLose)
            {
                this.SwitchwinLoseEffect = SetEnemyEffect("boss_01_size_small_to_big", this.haloBoneObject);
            }
            else
            {
                this.SwitchwinLoseEffect = SetEnemyEffect("boss_01_size_big_to_small_o", this.haloBoneObject);
            }

            nowLose = prevLose;
        }
    }

    /// <summary>
    /// ボディのあたり判定消去
    /// </summary>
    public void HideBodyFixture()
    {
        // Only the root body's attacker is disabled; the dash and sword colliders are untouched.
        GetComponent<AttackerObject>().IsDisable = true;
    }

    /// <summary>
    /// ボディのあたり判定再生成
    /// </summary>
    public void AppearBodyFixture()
    {
        GetComponent<AttackerObject>().IsDisable = false;
    }

    /// <summary>
    /// 剣を消し去る
    /// </summary>
    /// <param name="isSprashNano">消し去るときにナノマシン大爆発演出を出す？</param>
    public void HideSword(bool isSprashNano = false)
    {
        // Stores the hidden attachments so AppearSword can restore them.
        this.swordList = HideParts("sword_root");
        this.swordList2 = HideParts("sword_root_left");

        this.HasSword = false;
        HideSwordFixture();
        if (isSprashNano)
        {
            Vector2 nanoPos = this.attackBoneObject.transform.position;
            // The splash is placed at the blade bone's x with y forced to 0.
            nanoPos.y = 0;
            physicsObjectManager.SprashNanoMachine(nanoPos, 3);
            MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Enemy/en_dead_explosion_r1_o", this.attackBoneObject.transform.position, Quaternion.identity);
        }

        this.swordEffect1.SetActive(false);
        this.swordEffect2.SetActive(false);
    }

    public void SetEmission(GameObject obj, bool eneble)
    {
        // Switches emission on every ParticleSystem in obj and its children; particles already
        // emitted keep playing.
        var partArray = obj.GetComponentsInChildren<ParticleSystem>();
        var searchCount = 0;
        foreach (var particle in partArray)
        {
            particle.enableEmission = eneble;
            searchCount ++;
        }
    }

    /// <summary>
    /// ダッシュのあたり判定消去
    /// </summary>
    public void HideDashFixture()
    {
        // Disables the dash attacker, its damage receiver and its physics body, and re-enables the
        // root body's attacker, so the two never hit at once. It also stops the dash loop sound
        // and particles that ActionDash started.
        this.AttackerDashObject.IsDisable = true;
        this.AttackerDashObject.GetComponent<EnemyDamageObject>().IsDisable = true;
        this.AttackerDashObject.GetComponent<BodyB2D>().enabled = false;

        GetComponent<AttackerObject>().IsDisable = false;

        SoundManager.PosEvent(AK.EVENTS.STOP_SE_BOSS01_MOVE_DASH, this.MainBody.gameObject);
        SetEmission(this.dashEffect, false);
    }

    /// <summary>
    /// ダッシュのあたり判定生成
    /// </summary>
    public void AppearDashFixture()
    {
        // The reverse of HideDashFixture, except that effects and sound start separately in
        // ActionDash.
        this.AttackerDashObject.IsDisable = false;
        this.AttackerDashObject.GetComponent<EnemyDamageObject>().IsDisable = false;
        this.AttackerDashObject.GetComponent<BodyB2D>().enabled = true;

        GetComponent<AttackerObject>().IsDisable = true;
    }

    /// <summary>
    /// 剣のあたり判定消去
    /// </summary>
    public void HideSwordFixture()
    {
        this.AttackerObject.IsDisable = true;
        this.AttackerObject.GetComponent<EnemyDamageObject>().IsDisable = true;

        this.AttackerObject2.IsDisable = true;
        this.AttackerObject2.GetComponent<EnemyDamageObject>().IsDisable = true;
    }

    /// <summary>
    /// 剣を出現させる
    /// </summary>
    public void AppearSword()
    {
        // Restores what HideSword removed; the long flame returns only if the sword is currently
        // open.
        AppearParts("sword_root", this.swordList);
        AppearParts("sword_root_left", this.swordList2);
        this.swordEffect1.SetActive(true);
        if (this.OpenSword)
        {
            this.swordEffect2.SetActive(true);
        }

        this.HasSword = true;

        //新規エフェクトは復活の「ターン」
        SetEnemyEffect("boss_01_sword_reborn_o", this.rootBoneObject, false);

        //サウンド
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_SWORD_REVIVE, this.MainBody.gameObject);
    }

    /// <summary>
    /// 剣のあたり判定生成
    /// </summary>
    public void AppearSwordFixture()
    {
        // Does nothing without a sword. Otherwise it wakes both sword bodies so Box2D simulates
        // them at once, then enables the attackers and damage receivers.
        if (this.HasSword)
        {
            this.AttackerObject.GetComponent<BodyB2D>().Body.SetAwake(true);
            this.AttackerObject2.GetComponent<BodyB2D>().Body.SetAwake(true);
            this.AttackerObject.IsDisable = false;
            this.AttackerObject.GetComponent<EnemyDamageObject>().IsDisable = false;
            this.AttackerObject2.IsDisable = false;
            this.AttackerObject2.GetComponent<EnemyDamageObject>().IsDisable = false;
        }
    }

    /// <summary>
    /// 全てのブロックをバラバラにより飛ばす
    /// </summary>
    public void AllEachPieceBlock()
    {
        // Destroys the player's held stock, then collects every Block or BreakPiece that has a
        // PhysicsObject.
        this.FieldProcess.CharacterManager.Player.DestroyStock();

        //新規エフェクトは波紋大きく広がるエフェクト
        SetEnemyEffect("boss_01_EMP_o", this.rootBoneObject, false);

        //新規SEはブロックが波打つSE 0170_02_メカボス_バトル_EMPブロック波打つ.wav
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_EMP, this.MainBody.gameObject);

        // A new dictionary is made on each call, so only blocks from the latest call are launched
        // and removed.
        this.allBlockObjects = new Dictionary<PhysicsObject, int>();
        var gameObjects = FindObjectsOfType<GameObjectHeader>();
        foreach (GameObjectHeader headerObj in gameObjects)
        {
            if(headerObj.type == SaveType.Block || headerObj.type == SaveType.BreakPiece)
            {
                PhysicsObject physicObject = headerObj.GetComponent<PhysicsObject>();
                if (physicObject)
                {
                    physicObject.stockParam.isDisableRecall = true;
                    // The delay grows with distance: a block 3.7 units away gives (int)3.7 = 3,
                    // times 2 plus 1, so 7, and it launches on the 7th step. The minimum is 1, so
                    // a block directly below launches on the first step.
                    allBlockObjects.Add(physicObject, (int)Mathf.Abs(headerObj.transform.position.x - this.transform.position.x) * 2 + 1);
                    physicObject.SetCollisionFilterType(physicObject.CategoryBits, PhysicsObject.CollisionFilterType.LAND);
                }
            }
        }

        this.nowStateEMP = true;
    }

    public void GoAwayPieceBlockObjects()
    {
        SetCameraShake("L", true);

        // Launching begins on the next Process call, and only if AllEachPieceBlock has already set
        // nowStateEMP.
        this.startEMP = true;
    }

    private void MoveStartBlockEMP()
    {
        if (!this.startEMP || !this.nowStateEMP)
        {
            return;
        }

        // Keys are copied first because changing dictionary values while enumerating its keys
        // throws.
        var list = new List<PhysicsObject>(allBlockObjects.Keys);
        foreach(var p in list)
        {
            this.allBlockObjects[p]--;
            // Counters keep falling below zero after launch, so each block is launched exactly
            // once.
            if (this.allBlockObjects[p] == 0)
            {
                var fixture = p.GetComponent<FixtureB2D>();
                if (fixture)
                {
                    fixture.IsSensor = true;
                }
                // The horizontal speed scales with distance from the boss, with a fixed upward
                // speed of 30. A block 2 units to the right gets (10, 30), and the sensor flag
                // lets it pass through everything while flying.
                p.LinearVelocity = new Box2D.b2Vec2((p.transform.position.x - this.transform.position.x) * 5, 30);
            }
        }
    }

    public void RemoveBlockObjects()
    {
        // Stops launching and destroys every collected block, launched or not.
        this.startEMP = false;

        foreach (PhysicsObject po in this.allBlockObjects.Keys)
        {
            po.DestroyPhysicsObject();
        }

        this.nowStateEMP = false;
    }

    /// <summary>
    /// 登場演出開始
    /// </summary>
    public void ActionAppear()
    {
        SetEnemyEffect("boss_01_stronger_o", this.transform.position);

        //0170_01_熱風.wav
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_POWER_UP, this.MainBody.gameObject);
    }

    /// <summary>
    /// ガード時の演出
    /// </summary>
    public override void ActionGuard()
    {
        if (this.guardEffectWaitTimer <= 0)
        {
            if(this.IsPowerUp)
            {
                //新規エフェクト決定。このターンのバリアよりサイズが大きく、色が違うだけ
                SetEnemyEffect("boss_01_barrier_L_o", this.barrierBoneObject, false);

                //0170_メカボス八咫烏_攻防_バリア展開.wav
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_MOVE_GUARD_LARGE, this.MainBody.gameObject);
            }
            else
            {
                //新規エフェクト決定。バリア限定
                SetEnemyEffect("boss_01_barrier_M_o", this.barrierBoneObject, false);

                //0170_メカボス八咫烏_攻防_バリア展開_中.wav
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_MOVE_GUARD_MIDDLE, this.MainBody.gameObject);

            }

            this.guardEffectWaitTimer.Set(30);
            SetCameraShake("S", true);
        }
    }

    /// <summary>
    /// ガード破壊時の演出
    /// </summary>
    public override void ActionGuardBreak()
    {
        // Plays the barrier-break effects sized by IsPowerUp, then removes one hit point from the
        // bar and from hp.
        if(this.IsPowerUp)
        {
            //バリアブレイクエフェクト（大）のエフェクトで確定
            SetEnemyEffect("boss_01_barrierbreak_L_o", this.barrierBoneObject, false);

            //新規ダメージエフェクト モーションパターン
            SetEnemyEffect("boss_01_damage_o", this.barrierBoneObject, false);

            //0170_メカボス八咫烏_攻防_バリア破壊_大.wav
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_DAMAGE, this.MainBody.gameObject);
        }
        else
        {
            //バリアブレイクエフェクト（小）のエフェクトで確定
            SetEnemyEffect("boss_01_barrierbreak_M_o", this.barrierBoneObject, false);

            //新規ダメージエフェクト モーションパターン
            SetEnemyEffect("boss_01_damage_o", this.barrierBoneObject, false);

            //0170_メカボス八咫烏_攻防_バリア破壊_中.wav
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_DAMAGE, this.MainBody.gameObject);
        }


        SetCameraShake("L", true);

        this.hpBar.SubHp();
        // IsDead is set only when hp reaches exactly zero; with hpMax 8 that is the eighth guard
        // break.
        if (--this.hp == 0)
        {
            IsDead = true;
        }
    }

    public void ActionDashStart()
    {
        //新規SE 0170_01_ｱｸｼｮﾝ_開始準備.wav
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_MOVE_START, this.MainBody.gameObject);
    }

    /// <summary>
    /// 突撃開始時の演出
    /// </summary>
    public override void ActionDash()
    {
        //新規エフェクト モーションパターン
        SetEnemyEffect("boss_01_move_start_o", this.rootBoneObject.transform.position, true, true);
        SetEmission(dashEffect, true);

        //0170_メカボス八咫烏_バトル_電流走る.wav
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_MOVE_DASH, this.MainBody.gameObject);
    }

    /// <summary>
    /// ジャンプ開始時の演出
    /// </summary>
    public override void ActionJumping()
    {
        // 新規エフェクト モーションパターン
        SetEnemyEffect("boss_01_jump_o", this.rootBoneObject.transform.position);

        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_MOVE_JUMP, this.MainBody.gameObject);
    }

    /// <summary>
    /// 着地時の演出
    /// </summary>
    public override void ActionLanding()
    {
        // Landing effects, sound and shake are skipped while the boss is hidden.
        if (!this.IsHide)
        {
            // 新規エフェクト モーションパターン
            SetEnemyEffect("boss_01_landing_o", this.rootBoneObject.transform.position);

            //0170_ガジェットカメロボ02_移動_着地.wav
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_LANDING, this.MainBody.gameObject);

            // The camera shakes only when PlayerInfo.IsPause() reports true.
            if (PlayerInfo.IsPause())
            {
                SetCameraShake("L");
            }
        }
    }

    /// <summary>
    /// アニメイベント
    /// 炎吹き上げる、の終了
    /// </summary>
    public void LavaSpoutEnd()
    {
        SetEmission(this.towerWoundEffect, false);
    }

    /// <summary>
    /// 剣を投げる
    /// </summary>
    /// <param name="isBreak">剣を必ず投げる</param>
    public void SwordThrow(bool isBreak = false)
    {
        this.HideSword();
        new Boss01SwordThrow(this, isBreak, this.NowAttackType == AttackType.SwordThrow2);

        if(isBreak)
        {
            this.guardEffectWaitTimer.Set(30);
        }
        
        //0170_メカボス八咫烏_バトル_剣二段階投擲_投げる.wav
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_SWORD_THROW, this.MainBody.gameObject);
    }

    public void SwordSwing()
    {
        //0170_メカボス八咫烏_バトル_斬り.wav
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_SWORD_SWING, this.MainBody.gameObject);
    }

    public void PillarSlashStart()
    {
        // 新規エフェクト モーションパターン
        var particle = SetEnemyEffect("boss_01_tower_cut", this.towerWound.transform.position, true, true);
        // 自動で消去してくれない・・・
        UnityEngine.Object.Destroy(particle, 3);

        //0170_メカボス八咫烏_塔切り.wav
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_SWORD_PILLAR_SLASH, this.MainBody.gameObject);
    }

    public void PillarSlash()
    {
        // IsNoBlock is true only for the first pillar slash, since it is cleared straight after.
        new Boss01PillarSlash2(this, this.IsNoBlock, attackDebug == AttackType.PillarSlash);
        this.IsNoBlock = false;
        SetCameraShake("M");

        //0170_メカボス八咫烏_塔溶解_起動.wav
        this.towerWound.SetActive(true);
        SetEmission(this.towerWoundEffect, true);

        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_SWORD_PILLAR_DAMAGE, this.towerWound);
    }

    /// <summary>
    /// Opens the window for breaking the sword; Attack03_Start closes it.
    /// </summary>
    public void Attack01_Start()
    {
        this.IsCanSwordBreak = true;
    }

    public void Attack02_Start()
    {
        // Held only between the Attack02 start and end animation events.
        this.IsCanSwordBreakLock = true;
    }

    public void Attack01_End()
    {

    }

    public void Attack02_End()
    {
        this.IsCanSwordBreakLock = false;
    }

    public void Attack03_Start()
    {
        this.IsCanSwordBreak = false;
        if (this.HasSword)
        {
            // Places the explosion 5.5 units ahead of the boss in its facing direction, and only
            // while it still has a sword.
            new EnemyExplosion(this, new Vector2(this.FrontDir == Dir.Left ? -5.5f : 5.5f, 0), Stock.Size.L, 3, true);
            //新規SE 0170_メカボス八咫烏_バトル_火柱.wav
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BOSS01_FIRE_ERUPTION, this.MainBody.gameObject);
            SetCameraShake("L", true);
        }
    }

    public void Appeal_Start()
    {
        SetCameraShake("L", true);
    }

    public void EMP_Start()
    {
        this.GoAwayPieceBlockObjects();
    }

    public void Sword_Open()
    {
        // The open state is stored even without a sword, so a later AppearSword still shows the
        // long flame.
        this.OpenSword = true;

        if (this.HasSword)
        {
            if (this.swordEffect2)
            {
                this.swordEffect2.SetActive(this.OpenSword);
            }
        }
    }

    public void Sword_Close()
    {
        this.OpenSword = false;

        if (this.HasSword)
        {
            if (this.swordEffect2)
            {
                this.swordEffect2.SetActive(this.OpenSword);
            }
        }
    }

    public void BossSetPos(float x, float y)
    {
        this.GetComponent<PhysicsObject>().Position = new Box2D.b2Vec2(x, y);
    }

    public void BossHide()
    {
        // Hides the mesh, particles and HP bar. BossAppear does not bring the bar back; BossStart
        // does.
        var bossRendererObj = FindGameObjectInChildren(this.transform, "Renderer");
        bossRendererObj.GetComponent<MeshRenderer>().enabled = false;

        this.SetEmission(this.loseEffect, false);
        this.SetEmission(this.winEffect, false);
        this.SetEmission(this.swordEffect1, false);
        
        this.hpBar.SetHpVisible(false);

        this.IsHide = true;
    }

    public void BossAppear()
    {
        var bossRendererObj = FindGameObjectInChildren(this.transform, "Renderer");
        bossRendererObj.GetComponent<MeshRenderer>().enabled = true;

        // Wakes the physics body so it moves again at once after being hidden.
        this.GetComponent<BodyB2D>().Body.SetAwake(true);

        this.SetEmission(this.loseEffect, true);
        this.SetEmission(this.winEffect, true);
        this.SetEmission(this.swordEffect1, true);
        
        this.IsHide = false;
    }

    public void BossStart()
    {
        this.hpBar.SetHpVisible(true);
        this.hpBar.FlashBar();

        this.IsAppear = true;
    }

    public void BossTurn(bool isRight)
    {
        this.SetTurnDir((isRight) ? Dir.Right : Dir.Left);
    }

    /// <summary>
    /// 演出開始（アニメイベント）
    /// </summary>
    public void SetEventMotionRequest(string MotionName)
    {
        // The state reads the stored name through the anime selector registered in
        // InitializeCharacter.
        this.EventMotion.MotinoName = String.Copy(MotionName);
        this.EventMotionRequest = true;
    }

    public void BossDeadEvent()
    {
        // Loads the area script and queues it with the event manager.
        var eventObj = new FieldScriptEvent(this.FieldProcess).LoadAreaScript("eventMain_FactoryBossWin", true);
        MainGamePersistData.Field.EventManager.EventRequest(eventObj);
    }
}
