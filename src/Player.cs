/*
 * Defines the player character: it registers the state machine's states, builds its modules, binds
 * clip names to states, and on each Process call updates ducking, blinking, the sword animator,
 * auto-heal and invincibility. Setup runs in stages through base-class overrides.
 * CreateCharacterProcess registers the states and captures the field process, CreateModule builds
 * the managers that need it, and InitializeCharacter binds animations, colliders and the sword.
 * Physics callbacks disable contacts with enemies, enemy attacks and floating objects, while
 * SetDamage records where a hit came from. HP is read from MainGamePersistData.PlayerData rather
 * than held by this object.
 */
using UnityEngine;
using Box2D;
using MoonSharp.Interpreter;

/// <summary>
/// MoonSharpUserData exposes this class's public members to Lua scripts run through MoonSharp.
/// </summary>
[MoonSharpUserData]
public class Player : CharacterBase, IBeginContactB2D, IPostSolveB2D, IPreSolveB2D, IDamageResponder
{
    public PlayerJumpManager jumpManager { get; private set; }
    public PlayerMoveManager moveManager { get; private set; }
    public PlayerStockManager stockManager { get; private set; }
    public PlayerSkillManager skillManager { get; private set; }
    public RecallModule recallModule { get; private set; }

    public PlayerEffectManager effect { get; private set; }

    public AttackerObject AttackerObject { get; private set; }
    public PhysicsObject AttackerPhysicsObject { get; private set; }

    /// <summary>
    /// Created in InitializeCharacter from the renderer's MeshRenderer, so it is null until then.
    /// </summary>
    public PlayerBlink blink;
    public PlayerSkillInputModule skillInputModule { get; private set; }

    public GameObject StockObjectRoot { get; private set; }
    public GameObject StockHeightObjectRoot { get; private set; }
    public GameObject SwordAttackObject { get; private set; }

    /// <summary>
    /// Set by CreateInputInterface; it is the same object the base receives as its input interface.
    /// </summary>
    public PlayerInputInterFace command { get; private set; }

    public AnimatorObject subAnimator { get; private set; }

    /// <summary>
    /// Created by CreateSword under MainBody. SetFrontDir rotates it, so facing changes must come
    /// after CreateSword has run.
    /// </summary>
    GameObject swordRoot { get; set; }
    public AnimatorObject swordAnimator { get; private set; }
    public GameObject EffectRoot { get; private set; }

    public bool IsInEvent;

    /// <summary>
    /// Captured from the factory at the end of CreateCharacterProcess. CreateModule and
    /// IsCanCallEvent read it, so they need that step to have run first.
    /// </summary>
    private FieldProcess fieldProcess;

    public FieldProcess FieldProcess
    {
        get
        {
            return fieldProcess;
        }
    }

    /// <summary>
    /// Drives the timed invincibility window. Its start and end callbacks are hooked in
    /// InitializeCharacter, and Process steps it once per call.
    /// </summary>
    public PlayerDamageState damageState = new PlayerDamageState();

    /// <summary>
    /// Countdown refreshed by UpdateDuckFrame; IsDuck reports whether it is still positive.
    /// </summary>
    public Frame DuckFrame = new Frame(0);

    public System.Action<StockBox> CreateLockAction;


    /// <summary>
    /// HP that the persisted HpManager is initialized with on creation and on Reset.
    /// </summary>
    public static readonly int DefaultHP = 5;
    /// <summary>
    /// State kept outside the Player; the HpManager property reads the instance held in
    /// MainGamePersistData.PlayerData.
    /// </summary>
    public class PersistData
    {
        public HpManager hpManager = new HpManager();

        public PersistData()
        {
            Reset();
        }

        /// <summary>
        /// Reinitializes HP from DefaultHP. The constructor calls it, so a new instance starts at
        /// that value.
        /// </summary>
        public void Reset()
        {
            hpManager.Initialize(DefaultHP);
        }

    }

    /// <summary>
    /// Player-specific input keys. Each one is bound to a button predicate in
    /// PlayerInputInterFace.SetupInterface and read through the input indexer, as UpdateDuckFrame
    /// does.
    /// </summary>
    public enum Input
    {
        Attack,
        AttackUp,
        AttackDown,
        AttackHold,
        SwordAttack,
        JavelinAttack,
        GunAttack,
        GunAttackHold,
        Recall,
        RecallHold,
        Up,
        Down,
        Duck,
        LookUp,
        Lock,
        JumpHold,
        TimeWarp,
        DebugUp,
        DebugDown,
        DebugLeft,
        DebugRight,
    }

    /// <summary>
    /// Returns the persisted manager, so this property and Heal act on the same object.
    /// </summary>
    public HpManager HpManager
    {
        get
        {
            return MainGamePersistData.PlayerData.hpManager;
        }
    }

    /// <summary>
    /// Filled in by SetDamage for the most recent hit it accepts.
    /// </summary>
    public struct LastDamageInfo
    {
        public Vector3 attackPos;
        public Vector3 damageRecivePos;
        public int damagePoint;
    }

    public LastDamageInfo LastDamage;

    /// <summary>
    /// Categories the player passes through: ENEMY, ENEMY_ATK and FLOAT_OBJ combined.
    /// ThroughDamageObject disables contacts with these, and the same bits are removed from and
    /// restored to the body's mask around invincibility.
    /// </summary>
    private PhysicsObject.CollisionFilterType PlayerDamageMask
    {
        get
        {
            PhysicsObject.CollisionFilterType mask = PhysicsObject.CollisionFilterType.ENEMY;
            mask |= PhysicsObject.CollisionFilterType.ENEMY_ATK;
            mask |= PhysicsObject.CollisionFilterType.FLOAT_OBJ;
            return mask;
        }
    }

    /// <summary>
    /// Kept after registration so SetEventMotionRequest can set its motion name directly.
    /// </summary>
    PlayerStateEventMotion EventMotion;

    /// <summary>
    /// When true, SetDamage returns at once and records nothing. This is separate from the timed
    /// damageState window.
    /// </summary>
    public bool IsInvincibly = false;

    #region ステータスフラグ
    public enum StatusFlag
    {
        IsDamaged = 0x01,   //ダメージを受けた
    }
    #endregion


    /// <summary>
    /// False while either the field's or the main process's event manager holds an event, while HP
    /// is dead, or while the current state is time warp or damaged. It is also false when a switch
    /// to time warp or damaged is already queued in nextStateType.
    /// </summary>
    internal bool IsCanCallEvent
    {
        get
        {
            if (fieldProcess.EventManager.HaveEvent)
            {
                return false;
            }

            if (fieldProcess.MainProcess.EventManager.HaveEvent)
            {
                return false;
            }

            if (HpManager.IsDead)
            {
                return false;
            }

            if (CurrentCharacterState is PlayerStateTimeWarp)
            {
                return false;
            }

            if (CurrentCharacterState.nextStateType == typeof(PlayerStateTimeWarp))
            {
                return false;
            }

            if (CurrentCharacterState is PlayerStateDamaged)
            {
                return false;
            }

            if (CurrentCharacterState.nextStateType == typeof(PlayerStateDamaged))
            {
                return false;
            }


            return true;
        }
    }

    public bool EventMotionRequest = false;
    public bool EventMotionEndRequest = false;
    public bool IsDuck
    {
        get
        {
            return DuckFrame.IsPositive;
        }
    }
    /// <summary>
    /// Rotation of the renderer object, not of the physics body.
    /// </summary>
    public Quaternion Rotaion
    {
        get
        {
            return RendererObject.transform.rotation;
        }
    }

    #region 生成
    /// <summary>
    /// Stores the interface in command so player code can reach Player-specific inputs, then hands
    /// it to the base.
    /// </summary>
    protected override ICharacterInputInterface CreateInputInterface(IInput padInput)
    {
        command = new PlayerInputInterFace(padInput, this);
        return command;
    }

    protected override ICharacterAnimeManager CreateAnimeManager()
    {
        // Built on the renderer's AnimatorObject. InitializeCharacter casts anime back to this
        // type.
        return new PlayerAnimeManager(RendererObject.GetComponent<AnimatorObject>(), this);
    }

    /// <summary>
    /// Registers every player state and starts in PlayerStateWait. Each attack state gets a
    /// direction vector: (1,0) for front or move, (0,1) for up and (0,-1) for down.
    /// </summary>
    protected override void CreateCharacterProcess(ref CharacterFactory factory)
    {
        EventMotion = new PlayerStateEventMotion(this);

        // Registers StatusFlag so that SetDamage can set IsDamaged.
        statusFlag.AddFlagGroup<StatusFlag>();

        factory.AddState(new PlayerStateWait(this))
            .AddState(new PlayerStateMove(this))
            .AddState(new PlayerStateJumpStart(this))
            .AddState(new PlayerStateJumpUp(this))
            .AddState(new PlayerStateJumpDown(this))
            .AddState(new PlayerStateAttackLandFront(this, new Vector2(1, 0)))
            .AddState(new PlayerStateAttackLandUp(this, new Vector2(0, 1)))
            .AddState(new PlayerStateAttackLandDown(this, new Vector2(0, -1)))
            .AddState(new PlayerStateAttackLandMove(this, new Vector2(1, 0)))
            .AddState(new PlayerStateAttackAirFront(this, new Vector2(1, 0)))
            .AddState(new PlayerStateAttackAirUp(this, new Vector2(0, 1)))
            .AddState(new PlayerStateAttackAirDown(this, new Vector2(0, -1)))
            .AddState(new PlayerStateAttackStockLandFront(this, new Vector2(1, 0)))
            .AddState(new PlayerStateAttackStockLandMove(this, new Vector2(1, 0)))
            .AddState(new PlayerStateAttackStockLandUp(this, new Vector2(0, 1)))
            .AddState(new PlayerStateAttackStockLandDown(this, new Vector2(0, -1)))
            .AddState(new PlayerStateAttackStockAirFront(this, new Vector2(1, 0)))
            .AddState(new PlayerStateAttackStockAirUp(this, new Vector2(0, 1)))
            .AddState(new PlayerStateAttackStockAirDown(this, new Vector2(0, -1)))
            .AddState(new PlayerStateRecallLand(this))
            .AddState(new PlayerStateRecallMove(this))
            .AddState(new PlayerStateRecallAir(this))
            .AddState(new PlayerStateLockLand(this))
            .AddState(new PlayerStateLockAir(this))
            .AddState(new PlayerStateLockMove(this))
            .AddState(new PlayerStateSwordAttackLand(this))
            .AddState(new PlayerStateSwordAttackAir(this))
            .AddState(new PlayerStateSwordAttackMove(this))
            .AddState(new PlayerStateJavelinAttackLand(this))
            .AddState(new PlayerStateJavelinAttackAir(this))
            .AddState(new PlayerStateShootDrillLand(this))
            .AddState(new PlayerStateShootDrillAir(this))
            .AddState(new PlayerStateDamaged(this))
            .AddState(new PlayerStateDuck(this))
            .AddState(new PlayerStateLookUp(this))
            .AddState(new PlayerStateTimeWarp(this))
            .AddState(EventMotion)
            .SetCurrentState<PlayerStateWait>();

        fieldProcess = factory.fieldProcess;
    }

    /// <summary>
    /// Must run after CreateCharacterProcess, because the effect manager reads FieldProcess.
    /// CollectNodeObject runs before any manager is constructed.
    /// </summary>
    protected override void CreateModule()
    {
        base.CreateModule();

        CollectNodeObject();

        // The jump and move managers share input and the footing manager. recallModule takes the
        // stockManager created just before it, so that order matters.
        jumpManager = new PlayerJumpManager(this, input, footingManager);
        moveManager = new PlayerMoveManager(this, input, footingManager);
        stockManager = new PlayerStockManager(this, physicsObjectManager);
        recallModule = new RecallModule(this, box2DManager, stockManager);
        skillManager = new PlayerSkillManager(this);
        skillInputModule = new PlayerSkillInputModule(this);
        effect = new PlayerEffectManager(this, FieldProcess.FieldEffectManager);
        AddModule(effect);
        AddModule(jumpManager);
        AddModule(moveManager);
        AddModule(stockManager);
        AddModule(recallModule);
        AddModule(skillManager);
        AddModule(skillInputModule);
    }

    /// <summary>
    /// 必要なオブジェクトを捕捉
    /// </summary>
    void CollectNodeObject()
    {
        // Transform.FindChild returns null for a missing path, so a missing "StockObjectHeight" or
        // "AttackCollider/Sword" child throws here. The stock root is the first child of the
        // height object.
        var stockHeightObj = transform.FindChild("StockObjectHeight");
        StockHeightObjectRoot = stockHeightObj.gameObject;
        var stockObj = stockHeightObj.GetChild(0);
        StockObjectRoot = stockObj.gameObject;

        var attackObj = transform.FindChild("AttackCollider/Sword");
        SwordAttackObject = attackObj.gameObject;
    }

    //初期化
    protected override bool InitializeCharacter()
    {
        // anime was built by CreateAnimeManager as a PlayerAnimeManager, so this cast yields it.
        PlayerAnimeManager pa = anime as PlayerAnimeManager;

        // Each state gets a base clip name that is suffixed by facing. Wait, Move, JumpUp, Damaged
        // and EventMotion also get a selector from their state object, and PlayStateAnime uses
        // that selector instead of this name.
        pa.AddStatePairAnimeLR(typeof(PlayerStateWait), "Idle");
        pa.SetStateAnimeSelector(typeof(PlayerStateWait), (stateManager.GetState<PlayerStateWait>().GetStateAnimeName));
        pa.AddStatePairAnimeLR(typeof(PlayerStateMove), "MoveStart");
        pa.SetStateAnimeSelector(typeof(PlayerStateMove), (stateManager.GetState<PlayerStateMove>().GetStateAnimeName));
        pa.AddStatePairAnimeLR(typeof(PlayerStateJumpStart), "JumpStart");
        pa.AddStatePairAnimeLR(typeof(PlayerStateJumpUp), "JumpUp");
        pa.SetStateAnimeSelector(typeof(PlayerStateJumpUp), (stateManager.GetState<PlayerStateJumpUp>().GetStateAnimeName));
        pa.AddStatePairAnimeLR(typeof(PlayerStateJumpDown), "JumpPeak");
        pa.AddStatePairAnimeLR(typeof(PlayerStateAttackLandFront), "AttackLand");
        pa.AddStatePairAnimeLR(typeof(PlayerStateAttackLandUp), "AttackLandUp");
        pa.AddStatePairAnimeLR(typeof(PlayerStateAttackLandDown), "AttackLandDown");
        pa.AddStatePairAnimeLR(typeof(PlayerStateAttackLandMove), "AttackMove");
        pa.AddStatePairAnimeLR(typeof(PlayerStateAttackAirFront), "AttackAir");
        pa.AddStatePairAnimeLR(typeof(PlayerStateAttackAirUp), "AttackAirUp");
        pa.AddStatePairAnimeLR(typeof(PlayerStateAttackAirDown), "AttackAirDown");
        // Stock attacks reuse the clips of the matching plain attacks.
        pa.AddStatePairAnimeLR(typeof(PlayerStateAttackStockLandFront), "AttackLand");
        pa.AddStatePairAnimeLR(typeof(PlayerStateAttackStockLandMove), "AttackMove");
        pa.AddStatePairAnimeLR(typeof(PlayerStateAttackStockLandUp), "AttackLandUp");
        pa.AddStatePairAnimeLR(typeof(PlayerStateAttackStockLandDown), "AttackLandDown");
        pa.AddStatePairAnimeLR(typeof(PlayerStateAttackStockAirFront), "AttackAir");
        pa.AddStatePairAnimeLR(typeof(PlayerStateAttackStockAirUp), "AttackAirUp");
        pa.AddStatePairAnimeLR(typeof(PlayerStateAttackStockAirDown), "AttackAirDown");
        pa.AddStatePairAnimeLR(typeof(PlayerStateRecallLand), "RecallLand");
        pa.AddStatePairAnimeLR(typeof(PlayerStateRecallMove), "RecallMove");
        pa.AddStatePairAnimeLR(typeof(PlayerStateRecallAir), "RecallAir");
        pa.AddStatePairAnimeLR(typeof(PlayerStateLockLand), "LockLand");
        // Lock while moving plays the same clip as lock on land.
        pa.AddStatePairAnimeLR(typeof(PlayerStateLockMove), "LockLand");
        pa.AddStatePairAnimeLR(typeof(PlayerStateLockAir), "LockAir");
        pa.AddStatePairAnimeLR(typeof(PlayerStateSwordAttackLand), "BladeLand");
        pa.AddStatePairAnimeLR(typeof(PlayerStateSwordAttackMove), "BladeMove");
        pa.AddStatePairAnimeLR(typeof(PlayerStateSwordAttackAir), "BladeAir");
        pa.AddStatePairAnimeLR(typeof(PlayerStateJavelinAttackLand), "JavelinLand");
        pa.AddStatePairAnimeLR(typeof(PlayerStateJavelinAttackAir), "JavelinAir");
        pa.AddStatePairAnimeLR(typeof(PlayerStateShootDrillLand), "DrillLand");
        pa.AddStatePairAnimeLR(typeof(PlayerStateShootDrillAir), "DrillAir");
        pa.AddStatePairAnimeLR(typeof(PlayerStateDamaged), "Damage");
        pa.SetStateAnimeSelector(typeof(PlayerStateDamaged), (stateManager.GetState<PlayerStateDamaged>().GetStateAnimeName));
        pa.AddStatePairAnimeLR(typeof(PlayerStateDuck), "DuckStart");
        pa.AddStatePairAnimeLR(typeof(PlayerStateLookUp), "LookUpStart");
        pa.AddStatePairAnimeLR(typeof(PlayerStateTimeWarp), "TimeWarp");

        pa.AddStatePairAnimeLR(typeof(PlayerStateEventMotion), "Idle");
        pa.SetStateAnimeSelector(typeof(PlayerStateEventMotion), stateManager.GetState<PlayerStateEventMotion>().GetStateAnimeName);

        // The normal attack collider reports its hits to PlayerOnAttackEvent and its BeginContact
        // to this Player. MainBody reports PreSolve.
        AttackerObject = transform.FindChild("AttackCollider/Offset/Normal").GetComponent<AttackerObject>();
        AttackerObject.OnAttackEvent += PlayerOnAttackEvent;
        AttackerPhysicsObject = AttackerObject.GetComponent<PhysicsObject>();

        AttackerPhysicsObject.AddBeginContact(this);

        MainBody.AddPreSolve(this);

        damageState.OnStartInvincible += OnStartInvincible;
        damageState.OnEndInvincible += OnEndInvincible;


        blink = new PlayerBlink(RendererObject.GetComponent<MeshRenderer>());

        subAnimator = GetComponent<AnimatorObject>();

        EffectRoot = transform.FindChild("Effect").gameObject;

        // ApplySkill relies on the skillManager created in CreateModule.
        CreateSword();
        ApplySkill();
        return true;
    }


    /// <summary>
    /// Loads the sword render prefab and places it under a new SwordRoot child of MainBody at the
    /// local origin. It then initializes the prefab's animator and hides the sword. Process calls
    /// UpdateAnimation on it every frame, whether it is shown or not.
    /// </summary>
    void CreateSword()
    {
        var load = Resources.Load("Prefabs/Busou/SwordRender");

        swordRoot = new GameObject("SwordRoot");
        swordRoot.transform.SetParent(MainBody.transform, false);

        var obj = Instantiate(load, MainBody.transform.position, Quaternion.identity) as GameObject;
        obj.transform.SetParent(swordRoot.transform, false);
        obj.transform.localPosition = Vector3.zero;

        swordAnimator = obj.GetComponent<AnimatorObject>();

        var animator = swordAnimator.GetComponent<Animator>();

        swordAnimator.Initialize(animator);


        swordAnimator.gameObject.SetActive(false);

    }
    #endregion

    /// <summary>
    /// Builds a size-SS Damage from this player and passes it to the hit object; the response is
    /// discarded. The direction is how far the attack collider moved since the last Process. For
    /// example, a collider at (2,1) with lastAttackerPos at (1,1) gives (1,0), which is normalized
    /// and converted to a Box2D vector.
    /// </summary>
    void PlayerOnAttackEvent(b2Contact contact, IDamageResponder responder)
    {
        Damage damage = new Damage();
        damage.Contact = contact;
        damage.Attacker = this;
        damage.Size = Stock.Size.SS;

        //前回からの位置のベクトルを求める
        var v = new Vector2(AttackerObject.transform.position.x, AttackerObject.transform.position.y) - lastAttackerPos;
        damage.LinearVelocity = UtilB2D.ToB2Vec2(v.normalized);

        Damage.Response res;

        responder.SetDamage(damage, out res);
    }

    /// <summary>
    /// In Box2D, disabling a contact here only lasts for the current step, so the check repeats
    /// every step. Each contact's friction and restitution are then forced to the values of the
    /// body's first fixture, replacing the usual mixing.
    /// </summary>
    public void PreSolve(b2Contact contact, b2Manifold oldManifold)
    {
        ThroughDamageObject(contact);

        contact.SetFriction(MainBody.fixtures[0].Friction);
        contact.SetRestitution(MainBody.fixtures[0].Restitution);
    }

    /// <summary>
    /// Disables the contact when the other body's category bits share any bit with
    /// PlayerDamageMask. Contacts with other categories are left untouched.
    /// </summary>
    void ThroughDamageObject(b2Contact contact)
    {
        PhysicsObject other = MainBody.GetOther(contact);
        if ((other.CategoryBits & PlayerDamageMask) != 0)
        {
            contact.SetEnabled(false);
        }
    }

    public void PostSolve(b2Contact contact, b2ContactImpulse impulse)
    {
        ThroughDamageObject(contact);
    }

    #region 当たり判定
    /// <summary>
    /// Registered on the attack collider in InitializeCharacter. It runs the same pass-through
    /// check when a contact begins.
    /// </summary>
    public void BeginContact(b2Contact contact)
    {
        ThroughDamageObject(contact);
    }

    /// <summary>
    /// ダメージを設定する
    /// </summary>
    /// <param name="damage"></param>
    /// <param name="response">設定したダメージ情報に対する反応</param>
    public void SetDamage(Damage damage, out Damage.Response response)
    {
        response = new Damage.Response();

        if (IsInvincibly)
        {
            return;
        }

        //イベント中なら無視
        if (FieldProcess.IsNowEvent())
        {
            return;
        }

        statusFlag.SetFlag(Player.StatusFlag.IsDamaged);

        damage.Contact.SetEnabled(false);

        if (damage.Attacker)
        {
            LastDamage.attackPos = damage.Attacker.transform.position;
        }
        else
        {
            //吹っ飛ばされないやつや環境ダメージはここに入る
            var other = MainBody.GetOther(damage.Contact);

            LastDamage.attackPos = other.transform.position;
        }

        LastDamage.damageRecivePos = MainBody.transform.position;

        LastDamage.damagePoint = HpManager.SizeToDamagePoint(damage.AttackPower);
    }
    #endregion   

    /// <summary>
    /// Sets the first fixture's friction to 10 when high and 0 otherwise. PreSolve copies this
    /// value onto each contact.
    /// </summary>
    public void SetHiFriction(bool isHigh)
    {
        MainBody.fixtures[0].Friction = isHigh ? 10 : 0;
    }


    /// <summary>
    /// UpdateDuckFrame runs before base.Process so the footing manager drops through platforms
    /// based on this frame's duck state. lastAttackerPos is stored last, so a later hit event
    /// measures movement from here.
    /// </summary>
    public override void Process()
    {
        UpdateDuckFrame();
        footingManager.IsForceThroughPlatform = IsDuck;

        base.Process();

        blink.Update();

        swordAnimator.UpdateAnimation();

        if (skillManager.IsEnableAutoHeal)
        {
            HpManager.UpdateAutoHeal(skillManager.LefeHealSpeed);
        }

        damageState.UpdateState();

        lastAttackerPos = AttackerObject.transform.position;
    }

    /// <summary>
    /// Holding Down with jump held resets the counter to 3. Otherwise it drops by one per call and
    /// is clamped at 0, so after release it reads 2, 1, then 0, and ducking lingers briefly.
    /// </summary>
    void UpdateDuckFrame()
    {
        if (input[Input.Down] && input[Input.JumpHold])
        {
            DuckFrame.Set(3);
        }
        else
        {
            DuckFrame -= 1;
            if (DuckFrame < 0)
            {
                DuckFrame.Set(0);
            }
        }
    }

    #region 見た目制御
    /// <summary>
    /// キャラクタの向きの設定。
    /// </summary>
    /// <param name="dir">Direction.</param>
    public override void SetFrontDir(Dir dir)
    {
        base.SetFrontDir(dir);

        // Left gives the sword a Y rotation of 0 degrees and Right gives it 180.
        swordRoot.transform.rotation = Quaternion.Euler(0f, dir == Dir.Left ? 0 : 180, 0f);
    }

    /// <summary>
    /// Replays the current state's animation right away so that a clip chosen by facing can switch.
    /// </summary>
    public void SetFrontDirForce(Dir dir)
    {
        SetFrontDir(dir);
        anime.PlayAnime(CurrentState);
    }

    /// <summary>
    /// Left wins when both move buttons are held. With neither held, facing is unchanged.
    /// </summary>
    public void UpdateFrontDir()
    {
        if (input[Character.Input.MoveLeft])
        {
            SetFrontDir(Dir.Left);
        }
        else if (input[Character.Input.MoveRight])
        {
            SetFrontDir(Dir.Right);
        }
    }
    #endregion

    /// <summary>
    /// XOR toggles the damage categories in the body's mask; when they are set, this removes them,
    /// so enemies and their attacks stop colliding during invincibility. OnEndInvincible ORs them
    /// back in.
    /// </summary>
    public void OnStartInvincible()
    {
        blink.SetBlink(true);

        var bits = MainBody.MaskBits;
        bits ^= PlayerDamageMask;
        MainBody.SetCollisionFilterMaskBit(bits);
    }

    public void OnEndInvincible()
    {
        blink.SetBlink(false);

        var bits = MainBody.MaskBits;
        bits |= PlayerDamageMask;
        MainBody.SetCollisionFilterMaskBit(bits);
    }

    protected override void UpdateRendererScale(Dir dir)
    {
        base.UpdateRendererScale(dir);
    }

    /// <summary>
    /// Also turns the stock root to face dir.
    /// </summary>
    protected override void UpdateAttackColliderScale(Dir dir)
    {
        base.UpdateAttackColliderScale(dir);

        SetYRotByDir(StockObjectRoot, dir);
    }

    /// <summary>
    /// Copies the name into EventMotion and raises the request, clearing any end request left by an
    /// earlier motion.
    /// </summary>
    public void SetEventMotionRequest(string MotionName)
    {
        EventMotion.MotinoName = string.Copy(MotionName);
        EventMotionRequest = true;
        EventMotionEndRequest = false;
    }

    //イベントモーション中
    public bool IsInEventMotion()
    {
        return !EventMotionRequest;
    }

    public void SetEventMotionEnd()
    {
        EventMotionEndRequest = true;
    }

    /// <summary>
    /// Position of the attack collider at the end of the last Process. It starts at the origin, so
    /// a hit before the first Process measures from (0,0).
    /// </summary>
    Vector2 lastAttackerPos = Vector2.zero;

    internal void ApplySkill()
    {
        skillManager.ApplySkill();
    }

    /// <summary>
    /// Heals the same persisted HpManager that the HpManager property returns.
    /// </summary>
    internal void Heal()
    {
        MainGamePersistData.PlayerData.hpManager.HealFull();
    }

    /// <summary>
    /// In Box2D a static body is not moved by forces or velocity; switching back to dynamic lets it
    /// move again.
    /// </summary>
    public void SetMoveLock(bool isLock)
    {
        if (isLock)
        {
            MainBody.body.BodyType = b2BodyType.b2_staticBody;
        }
        else
        {
            MainBody.body.BodyType = b2BodyType.b2_dynamicBody;
        }
    }

    public void DestroyStock()
    {
        stockManager.DestroyAllStock();
    }

    public void SetVanish(bool isVanish)
    {
        blink.SetVanish(isVanish);
    }

    public enum TutorialMode
    {
        None,
        Sword,
        Javelin,
        Drill,
        Lock,
    };

    public AttackRecallPower recallPower = new AttackRecallPower(1);
}
