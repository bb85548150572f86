using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MoonSharp.Interpreter.Loaders;
using Box2D;

public abstract class EnemyBase : CharacterBase, IEnemyAction, IDamageResponder, IInitializableObject
{
    [System.Serializable]
    public struct DamagePartsInfo
    {
        public Stock.Size size;
        public List<HidePartsInfo> hidePartsList;        // 消去パーツリスト
        public List<CrashPartsInfo> crashPartsList;      // 排出パーツリスト
    }
    [System.Serializable]
    public struct CrashPartsInfo
    {
        public string prefabName;
        public string boneName;
        public bool nanoOn;
    }
    [System.Serializable]
    public struct HidePartsInfo
    {
        public string boneName;
    }

    public enum Input
    {
        Attack,
    }

    // エネミーが攻撃しているときのOption追従の停止
    public const int NoOptionAttack = 99;

    private int attackInterval = 0;            // モーション関係なく間隔を空ける
    [SerializeField]
    private float deadBackSpdY;                // 死亡時に上に跳ね上げる力
    [SerializeField]
    public Vector2 searchRange = new Vector2(10.0f, 5.0f);

    [SerializeField]
    private float attackDistance = 2.0f;       // 攻撃を行う範囲
    [SerializeField]
    private float moveDistance = 1.5f;         // 移動を行う範囲
    [SerializeField]
    private float moveSpeed = 2.0f;
    [SerializeField]
    private float jumpPowerX = 3.0f;
    [SerializeField]
    private float jumpPowerY = 20.0f;
    [SerializeField]
    private int attackIntFrame = 120;
    [SerializeField]
    private float knockBackSpd = 20.0f;        // エネミーが攻撃ヒットしたときの初速度
    [SerializeField]
    private float knockBackDecRate = 0.85f;    // ノックバック時の減衰
    [SerializeField]
    private float deadBackRate = 2.0f;         // 死亡時に吹っ飛ぶ量
    [SerializeField]
    private int extraPieceNum = 0;             // 装飾パーツ生成数
    [SerializeField]
    private int extraPieceTimes = 0;           // 装飾パーツ生成可能回数
    [SerializeField]
    private int extraPieceNano = 0;            // ナノ装飾パーツ生成数
    
    [SerializeField]
    public List<DamagePartsInfo> guardPartsInfo = new List<DamagePartsInfo>();
    [SerializeField]
    public List<DamagePartsInfo> optionPartsInfo = new List<DamagePartsInfo>();
    [SerializeField]
    public List<CrashPartsInfo> deadPartsInfo = new List<CrashPartsInfo>();
    [SerializeField]
    private string extraPieceBone = "";         // 装飾パーツ生成位置
    private bool turnMotionExist = false;       // 振り向きモーションがあるか(ない場合は瞬時に向きを変えるため)
    [SerializeField]
    private int skillChipNum = 5;               // 付与スキルチップ数
    private int optionId = NoOptionAttack;

    private List<BoxFixtureB2D> boxFixtureList = new List<BoxFixtureB2D>();

    private GameObject guardSwitchEffect = null;
    private GameObject coreObj = null;
    private GameObject deadEffectObj = null;

    private List<int> guardPartsBroken = new List<int>();
    private List<int> optionPartsBroken = new List<int>();
    private GameObjectManager gameObjectManager;

    private int nowAttackNumber;

    protected List<GuardPartsEffectInfo> guardPartsEffectInfo = new List<GuardPartsEffectInfo>();
    public struct GuardPartsEffectInfo
    {
        public GameObject bone;
        public GameObject win;
        public GameObject lose;
        public Stock.Size size;
    }
    /// <summary>
    /// Each guard starts with the red light on. Entries are appended, so their index follows call
    /// order.
    /// </summary>
    protected void SetGuardPartsEffect(GameObject bone, Stock.Size size)
    {
        GuardPartsEffectInfo info = new GuardPartsEffectInfo();
        info.bone = bone;
        string letter = GetSizeLetter(size);
        info.win = SetEnemyEffect("en_size" + letter + "_guardlight_red_o", bone);
        info.lose = SetEnemyEffect("en_size" + letter + "_guardlight_blue_o", bone);
        info.size = size;
        info.win.SetActive(true);
        info.lose.SetActive(false);
        guardPartsEffectInfo.Add(info);
    }
    /// <summary>
    /// Removing by index shifts every later entry down. Ids held for later entries become one
    /// lower.
    /// </summary>
    protected void ResetGuardPartsEffect(int id = 0)
    {
        var effectInfo = guardPartsEffectInfo[id];
        effectInfo.win.SetActive(false);
        effectInfo.lose.SetActive(false);
        guardPartsEffectInfo.RemoveAt(id);
    }
    /// <summary>
    /// Anything other than L, M or SS, including None, maps to "S". isSmall gives lower case, for
    /// example M becomes "m".
    /// </summary>
    private string GetSizeLetter(Stock.Size size, bool isSmall = false)
    {
        string letter = isSmall ? "s" : "S";
        switch (size)
        {
            case Stock.Size.L:
                letter = isSmall ? "l" : "L";
                break;
            case Stock.Size.M:
                letter = isSmall ? "m" : "M";
                break;
            case Stock.Size.SS:
                letter = isSmall ? "ss" : "SS";
                break;
        };
        return letter;
    }
    protected void SwitchGuardPartsEffect(GuardPartsEffectInfo info)
    {
        // When the guard's bone is inactive, any running switch effect is removed and the lights
        // flip without a transition effect.
        if (!info.bone.activeSelf)
        {
            if (guardSwitchEffect)
            {
                UnityEngine.Object.Destroy(guardSwitchEffect);
            }
        }
        // This compares the player's stock size to the guard size by enum order. The red "win"
        // light shows while the player is smaller, and the blue "lose" light shows otherwise.
        var isPlayerSmaller = (int)(PlayerInfo.GetPlayerStockSize()) < (int)(info.size);
        var isWinActive = info.win.activeSelf;
        if (isPlayerSmaller != isWinActive)
        {
            if (info.bone.activeSelf)
            {
                string beforeAfter = isPlayerSmaller ? "_big_to_small_" : "_small_to_big_";
                string letter = GetSizeLetter(info.size, true);
                // Only one switch effect exists at a time for all guard parts. Starting a new one
                // destroys the previous one.
                if (guardSwitchEffect)
                {
                    UnityEngine.Object.Destroy(guardSwitchEffect);
                }
                // win was parented to the guard bone by SetGuardPartsEffect, so its parent is that
                // bone.
                guardSwitchEffect = SetEnemyEffect("en_size" + beforeAfter + letter, info.win.transform.parent.gameObject);
            }
            info.win.SetActive(isPlayerSmaller);
            info.lose.SetActive(!isPlayerSmaller);
        }
    }
    public int OptionId
    {
        get
        {
            return this.optionId;
        }
        set
        {
            optionId = value;
        }
    }

    public List<BoxFixtureB2D> BoxFixtureList
    {
        get
        {
            return this.boxFixtureList;
        }
    }

    public List<int> GuardPartsBroken
    {
        get
        {
            return this.guardPartsBroken;
        }
    }

    public List<int> OptionPartsBroken
    {
        get
        {
            return this.optionPartsBroken;
        }
    }

    public int ExtraPieceTimes
    {
        get
        {
            return this.extraPieceTimes;
        }
        set
        {
            extraPieceTimes = value;
        }
    }

    // ガード設置
    public virtual void SetGuardEffect()
    {
        SetEnemyEffect("en_guard_front_m_o", HitPosition, true);
        if (fieldProcess != null)
        {
            fieldProcess.GameControlEffectManager.SetEffect(GameControlEffectManager.EffectID.EnemyGuard, false);
        }
    }
    public void SetGuardBreakEffect(int id = 0)
    {
        var effectInfo = guardPartsEffectInfo[id];
        string letter = GetSizeLetter(effectInfo.size, true);
        SetEnemyEffect("en_explosion_" + letter + "_o", effectInfo.bone.transform.position);
        if (fieldProcess != null)
        {
            var effect = Stock.SelectFromSize<GameControlEffectManager.EffectID>(
                effectInfo.size,
                GameControlEffectManager.EffectID.EnemyGuardBreakS,
                GameControlEffectManager.EffectID.EnemyGuardBreakM,
                GameControlEffectManager.EffectID.EnemyGuardBreakL,
                GameControlEffectManager.EffectID.EnemyGuardBreakS);
            fieldProcess.GameControlEffectManager.SetEffect(effect, false);
        }
    }
    public void SetOptionBreakEffect(int id = 0)
    {
        DamagePartsInfo info = optionPartsInfo[id];
        // Needs at least one hide part whose bone exists under this object. The explosion plays at
        // the first one.
        GameObject boneObj = FindGameObjectInChildren(this.transform, info.hidePartsList[0].boneName);
        SetEnemyEffect("en_explosion_ss_o", boneObj.transform.position);
        if (fieldProcess != null)
        {
            fieldProcess.GameControlEffectManager.SetEffect(GameControlEffectManager.EffectID.EnemyOptionBreak, false);
        }
    }
    // 死亡設置
    public void SetDeadEffect(string size = "2", string coreName = "core")
    {
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_ENEMY_DAMAGE_COREPART, gameObject);
        coreObj = FindGameObjectInChildren(this.transform, coreName);
        deadEffectObj = SetEnemyEffect("en_dead_r" + size + "_o", coreObj);
    }
    /// <summary>
    /// Any size other than "L" or "M" uses the S shake. M has the same intensity as S but lasts
    /// longer. With vibration off, the shake is still sent, with zero intensity and time.
    /// </summary>
    public void SetCameraShake(string size = "S", bool isVibrationOn = true)
    {
        string effectID = "Shake_S";
        float intensity = 0.1f;
        float shakeTime = 0.4f;
        switch (size)
        {
            case "L":
                effectID = "Shake_L";
                intensity = 0.2f;
                shakeTime = 0.6f;
                break;
            case "M":
                effectID = "Shake_M";
                intensity = 0.1f;
                shakeTime = 0.5f;
                break;
        }
        if (!isVibrationOn)
        {
            intensity = 0;
            shakeTime = 0;
        }
        fieldProcess.GameControlEffectManager.SetEffect(effectID, intensity, shakeTime);
    }
    /// <summary>
    /// Needs SetDeadEffect first for coreObj. Sizes "1", "2" and "3" also trigger the S, M and L
    /// control effects, and other sizes play only the prefab.
    /// </summary>
    public void SetDeadExplosionEffect(string size = "2")
    {
        Destroy(deadEffectObj);
        SetEnemyEffect("en_dead_explosion_r" + size + "_o", coreObj.transform.position);
        switch (size)
        {
            case "1":
                fieldProcess.GameControlEffectManager.SetEffect(GameControlEffectManager.EffectID.EnemyDeadExplosionS, false);
                break;
            case "2":
                fieldProcess.GameControlEffectManager.SetEffect(GameControlEffectManager.EffectID.EnemyDeadExplosionM, false);
                break;
            case "3":
                fieldProcess.GameControlEffectManager.SetEffect(GameControlEffectManager.EffectID.EnemyDeadExplosionL, false);
                break;
            default:
                break;
        }
    }
    private Quaternion GetPlayerAngle()
    {
        return Quaternion.Euler(0, PlayerInfo.IsPlayerLeft() ? 180 : 0, 0);
    }
    private Quaternion GetMyAngle()
    {
        return Quaternion.Euler(0, FrontDir == Dir.Left ? 180 : 0, 0);
    }
    // EnemyEffect設置
    public GameObject SetEnemyEffect(string prefabName, Vector2 position, bool isFlip = false, bool isMyAngle = false)
    {
        // Without isFlip, the effect spawns unrotated. With it, the effect turns 180 degrees about
        // Y to face left, following the player or this enemy.
        Quaternion quaternion = !isFlip ? Quaternion.identity : (isMyAngle ? GetMyAngle() : GetPlayerAngle());
        GameObject go = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Enemy/" + prefabName, position, quaternion);
        return go;
    }
    public GameObject SetEnemyEffect(string prefabName, GameObject boneObject, bool isFixRot = false, bool isMyAngle = false)
    {
        // It spawns at zero and is parented without keeping world position, so it sits on the
        // bone's origin.
        GameObject go = SetEnemyEffect(prefabName, Vector2.zero);
        go.transform.SetParent(boneObject.transform, false);
        if (isFixRot)
        {
            go.transform.rotation = isMyAngle ? GetMyAngle() : GetPlayerAngle();
        }
        return go;
    }
    public override void Process()
    {
        base.Process();

        foreach (var info in guardPartsEffectInfo)
        {
            SwitchGuardPartsEffect(info);
        }
    }

    /// <summary>エネミー情報の取得</summary>
    public float KnockBackSpd { get { return knockBackSpd; } }      // エネミーが攻撃ヒットしたときの初速度
    public float DeadBackSpdY { get { return deadBackSpdY; } }      // 死亡時に上に跳ね上げる力
    public float DeadBackRate { get { return deadBackRate; } }      // 死亡時に吹っ飛ぶ量
    public float KnockBackDecRate { get { return knockBackDecRate; } }    // ノックバック時の減衰
    public Vector2 SearchRange { get { return searchRange; } }         // 索敵範囲
    public float AttackDistance
    {
        get { return attackDistance; }
        set { attackDistance = value; }
    }      // 攻撃距離
    public float MoveSpeed { get { return moveSpeed; } }                // 移動速度
    public float JumpPowerX { get { return jumpPowerX; } }              // ジャンプの力(X)
    public float JumpPowerY { get { return jumpPowerY; } }              // ジャンプの力(Y)
    public float MoveDistance
    {
        get { return moveDistance; }
        set { moveDistance = value; }
    }         // 移動を実行する距離

    /// <summary>攻撃情報の取得</summary>
    public int AttackIntFrame { get { return attackIntFrame; } }        // 攻撃時のインターバル
    public int AttackInterval
    {
        get { return attackInterval; }
        set { attackInterval = value; }
    }          // モーション関係なく間隔を空ける

    // エネミーの動作関数
    public virtual void ActionAttack01() { }
    public virtual void ActionAttack02() { }
    public virtual void ActionAttack03() { }
    public virtual void ActionAttackEnd() { }
    public virtual void ActionAttackLoop() { }
    public virtual void ActionAttackSticks() { }
    public virtual void ActionGuardBreak() { }
    public virtual void ActionOptionBreak() { }
    public virtual void ActionDead() { }
    public virtual void ActionDeadEnd() { }
    public virtual void ActionGuard() { }
    public virtual void ActionIdle() { }
    public virtual void ActionLanding() { }
    public virtual void ActionJumping() { }
    public virtual void ActionMove() { }
    public virtual void ActionTurn() { }
    public virtual void ActionTurnEnd() { }
    public virtual void ActionNoMove() { }
    public virtual void ActionSpin() { }
    public virtual void ActionDash() { }
    public virtual void ActionImpact() { }

    /// <summary>ゲームロジック関連</summary>
    public CheckPlayerInfo PlayerInfo { get; protected set; }
    public EnemyAttackAI AttackAI { get; protected set; }
    public EnemyMoveAI MoveAI { get; protected set; }

    /// <summary>プロパティ</summary>
    public bool IsNoMove { get; set; }                      // 移動しない状態か
    public bool IsJumpMove { get; set; }                    // ジャンプが必要な状態か
    public bool IsDashMove { get; set; }                    // 突進が必要か
    public bool IsFlyingMove { get; set; }                  // 移動が位置判断から行うか
    /// <summary>
    /// True from the hit until the crash request is consumed, and while the crash or guard result
    /// flags stay set.
    /// </summary>
    public bool IsNowDamageAction
    {
        get { return IsCrashed | IsGuarded | IsCrashRequest; }
    }   // 衝突処理中か
    public Stock.Size DamageSize { get; set; }              // ダメージサイズ
    public bool IsCrashed { get; set; }                     // 衝突していたか
    public bool IsKnockBack { get; set; }                   // エネミーがノックバックするか
    public Vector2 HitPosition { get; set; }                // エネミーと攻撃がヒットした場所
    public bool IsOptionCrashed { get; set; }               // オプションが攻撃されたか
    public bool IsGuarded { get; set; }                     // ガードされたか
    public bool IsDead { get; set; }                        // 死亡したか
    public bool IsCrashRequest { get; set; }                // エネミーの破壊要求
    public bool IsDamaged { get; set; }                     // ダメージを受けた
    public bool IsMotionMove { get; set; }                  // モーションによって移動が必要か
    public bool IsNowMoveStop { get; set; }                 // 移動を停止しているか
    public bool IsExistMoveStopEvent { get; set; }          // エネミーの待ち時間を含む移動停止イベントか

    // 振り向きモーションがあるか
    public bool TurnMotionExist { get { return this.turnMotionExist; } set { this.turnMotionExist = value; } }

    /// <summary>ボス用</summary>
    public bool IsBoss { get; set; }                        // ボスタイプか
    public float PutY { get; private set; }

    /// <summary>エネミー状態管理リスト</summary>
    public List<System.Type> AttackStateList
    {
        get { return this.attackStateList; }
        set { this.attackStateList = value; }
    }
    public List<System.Type> WaitStateList
    {
        get { return this.waitStateList; }
        set { this.waitStateList = value; }
    }
    public List<System.Type> MoveStateList
    {
        get { return this.moveStateList; }
        set { this.moveStateList = value; }
    }
    public List<System.Type> DamageStateList
    {
        get { return this.damageStateList; }
        set { this.damageStateList = value; }
    }
    public List<System.Type> GuardStateList
    {
        get { return this.guardStateList; }
        set { this.guardStateList = value; }
    }

    private List<System.Type> attackStateList = new List<System.Type>();
    private List<System.Type> waitStateList = new List<System.Type>();
    private List<System.Type> moveStateList = new List<System.Type>();
    private List<System.Type> damageStateList = new List<System.Type>();
    private List<System.Type> guardStateList = new List<System.Type>();

    public AttackerObject AttackerBodyObject { get; private set; }

    private List<EnemyDamageObject> damageObjectList = new List<EnemyDamageObject>();
    private Damage deadDamage;
    private Vector2 hitPosition;
    public GameObjectManager GameObjectManager
    {
        get
        {
            return gameObjectManager;
        }
    }
    private FieldProcess fieldProcess;
    public FieldProcess FieldProcess
    {
        get
        {
            return fieldProcess;
        }
    }

    public System.Collections.IEnumerator[] SequenceUpdater { get; set; }

    /// <summary>
    /// らくらくセットアップ
    /// </summary>
    public void InitializeParam(ObjectInitializeManager manager)
    {
        this.fieldProcess = manager.FieldProcess;
        this.gameObjectManager = manager.FieldProcess.GameObjectManager;
    }
    public IEnumerator InitializeProcess()
    {
        yield return null;
    }
    public bool IsEndInitialize { get; set; }
    protected override bool InitializeCharacter()
    {
        AttackerBodyObject = GetComponent<AttackerObject>();
        AttackerBodyObject.OnAttackEvent += EnemyOnAttackEvent;

        // 中身の入った(破壊不可能)パーツを消す
        SetCrashAction();

        // boxFixture設定
        SetBoxFixtureList(this.transform);
        // The spawn height is recorded once, at initialization.
        PutY = transform.position.y;

        return true;
    }

    // 与ダメ外の判定処理
    protected void EnemyOnAttackEvent(Box2D.b2Contact contact, IDamageResponder responder)
    {
        if (IsDead) return;
        var cont = ContactListenerB2D.GetContactFixtureAB(contact);
        if (cont[0].GetComponent<PhysicsObject>().CategoryBits == PhysicsObject.CollisionFilterType.PLAYER
        || cont[1].GetComponent<PhysicsObject>().CategoryBits == PhysicsObject.CollisionFilterType.PLAYER)
        {
            Damage.Power power = AttackerBodyObject.attackPower;
            foreach (FixtureB2D fixture in cont)
            {
                if ((fixture.transform.parent && fixture.transform.parent.name == "Attack0" + nowAttackNumber)
                || fixture.name == "Body")
                {
                    power = fixture.GetComponent<AttackerObject>().attackPower;
                    break;
                }
            }
            var dmg = new Damage();
            dmg.Contact = contact;
            dmg.Attacker = this;
            // Contact damage to the player always uses size SS, whatever the enemy's own size.
            dmg.Size = Stock.Size.SS;
            dmg.AttackPower = power;

            Damage.Response resp;
            responder.SetDamage(dmg, out resp);
        }
    }
    public void SetAttackNumber(int num)
    {
        this.nowAttackNumber = num;
    }
    protected void DestroyAttackCollider(AttackerObject col)
    {
        col.OnAttackEvent -= EnemyOnAttackEvent;
        var po = col.GetComponent<PhysicsObject>();
        po.DestroyPhysicsObject();
    }
    /// <summary>
    /// Consumes a pending crash request. On death, option parts drop as pieces only when none broke
    /// earlier. The dead parts always drop, the renderer is hidden, and nanomachines and skill
    /// chips are spread.
    /// </summary>
    public void CrashObject()
    {
        if (IsCrashRequest)
        {
            if (IsDead)
            {
                var hitColObj = gameObject.GetComponent<FixtureB2D>();
                if (hitColObj)
                {
                    hitColObj.enabled = false;
                }
                if (optionPartsBroken.Count == 0)
                {
                    foreach (var opInfo in optionPartsInfo)
                    {
                        SetCrashParts(deadDamage, opInfo.crashPartsList, opInfo.hidePartsList);
                    }
                }
                SetCrashParts(deadDamage, deadPartsInfo);
                var renderer = FindGameObjectInChildren(transform, "Renderer");
                if (renderer)
                {
                    renderer.gameObject.SetActive(false);
                }
                physicsObjectManager.SprashNanoMachine(transform.position, 3.0f);
                // coreObj is set only by SetDeadEffect, so that must have run before the crash is
                // consumed.
                DropPieceObject.SetSkillChipEffect(coreObj, skillChipNum);
            }

            IsCrashRequest = false;
        }
    }
    /// <summary>
    /// After a non-fatal crash, the Animator is rebound so its bound values are reset for the
    /// changed parts.
    /// </summary>
    public void CrashObjectSafe()
    {
        CrashObject();
        if (IsCrashed && !IsDead)
        {
            var animator = gameObject.GetComponentInChildren<Animator>();
            animator.Rebind();
        }
    }
    /// <summary>
    /// Hits are ignored while a crash request is pending or the enemy is dead. AddExtraPiece must
    /// run after CheckCrash because it reads the IsGuarded value this hit just set.
    /// </summary>
    public Stock.Size CrashObjectRequest(Damage damage)
    {
        Stock.Size guardSize = Stock.Size.None;

        if (!IsCrashRequest && !IsDead)
        {
            guardSize = CheckCrash(damage);
            AddExtraPiece(damage);
            // The request stays set until CrashObject consumes it, so a second hit in between gets
            // the None size.
            IsCrashRequest = IsCrashed;
        }

        return guardSize;
    }
    /// <summary>
    /// Parts already recorded as broken are hidden again and their action changes reapplied, so the
    /// skeleton matches the broken lists at initialization.
    /// </summary>
    public void SetCrashAction()
    {
        // 追加した行動の切り替え
        foreach (var id in optionPartsBroken)
        {
            DamagePartsInfo info = optionPartsInfo[id];
            HideParts(info.hidePartsList);        // パーツ削除
            ActionOptionBreak();
        }
        foreach (var id in guardPartsBroken)
        {
            DamagePartsInfo info = guardPartsInfo[id];
            HideParts(info.hidePartsList);        // パーツ削除
            ActionGuardBreak();
        }
    }

    // 再帰でgetcomponent
    private void SetBoxFixtureList(Transform t)
    {
        // Colliderのセットアップ
        boxFixtureList.AddRange(t.GetComponents<BoxFixtureB2D>());

        foreach (Transform child in t)
        {
            SetBoxFixtureList(child);
        }

    }

    // 再帰でgameObject.Find
    protected GameObject FindGameObjectInChildren(Transform t, string name)
    {
        GameObject obj = null;
        foreach (Transform child in t)
        {
            if (child.name == name)
            {
                obj = child.gameObject;
                break;
            }
            if (child.childCount > 0)
            {
                obj = FindGameObjectInChildren(child, name);
                if (obj)
                {
                    break;
                }
            }
        }
        return obj;
    }

    private void SetCrashParts(Damage damage, List<CrashPartsInfo> dropList, List<HidePartsInfo> hideList = null)
    {
        var header = GetComponent<ObjResourceHeader>();
        foreach (CrashPartsInfo info in dropList)
        {
            var bone = FindGameObjectInChildren(transform, info.boneName);
            // Pieces whose bone is missing spawn at the enemy's own position.
            var pos = bone ? bone.transform.position : transform.position;
            var damageObject = GetCrashPiece("Prefabs/Character/" + header.prefabName + "Piece/" + info.prefabName, pos, info.nanoOn, damage, false);
            damageObjectList.Add(damageObject);
        }
        if (hideList != null)
        {
            HideParts(hideList);  // パーツ削除
        }
    }

    // パーツ削除
    private void HideParts(List<HidePartsInfo> hideList)
    {
        var skeletonUtility = gameObject.GetComponentInChildren<Spine.Unity.SkeletonUtility>();
        if (skeletonUtility)
        {
            var skeletonRenderer = skeletonUtility.GetComponent<Spine.Unity.SkeletonRenderer>();
            var skeleton = skeletonRenderer.skeleton;
            List<string> boneList = new List<string>();
            foreach (var hide in hideList)
            {
                var bone = skeleton.FindBone(hide.boneName);
                if (bone != null)
                {
                    boneList.AddRange(GetBoneChild(bone));
                }
            }
            foreach (var slot in skeleton.slots.Items)
            {
                var name = slot.Bone.data.name;
                if (boneList.Contains(name))
                {
                    slot.attachment = null;
                }
            }
        }
    }

    /// <summary>
    /// 指定したボーン配下の全てのボーンをして全てのスロット見えなくする
    /// </summary>
    /// <param name="boneName"></param>
    public List<Spine.Attachment> HideParts(string boneName)
    {
        List<Spine.Attachment> attachList = new List<Spine.Attachment>();
        var skeletonUtility = gameObject.GetComponentInChildren<Spine.Unity.SkeletonUtility>();
        if (skeletonUtility)
        {
            var skeletonRenderer = skeletonUtility.GetComponent<Spine.Unity.SkeletonRenderer>();
            var skeleton = skeletonRenderer.skeleton;
            List<string> boneList = new List<string>();
            var bone = skeleton.FindBone(boneName);
            if (bone != null)
            {
                boneList.AddRange(GetBoneChild(bone));
            }

            // スロット配下のスプライトの描写を消す
            foreach (var slot in skeleton.slots.Items)
            {
                var name = slot.Bone.data.name;
                if (boneList.Contains(name))
                {
                    attachList.Add(slot.attachment); // OFFになっているスロット
                    slot.attachment = null;
                }
            }
        }
        return attachList;
    }
    /// <summary>
    /// 指定したボーン配下の(appearListから)すべてのボーンの描写をする(on)
    /// </summary>
    /// <param name="boneName"></param>
    /// <param name="hideList"></param>
    public void AppearParts(string boneName, List<Spine.Attachment> hideList)
    {
        var skeletonUtility = gameObject.GetComponentInChildren<Spine.Unity.SkeletonUtility>();
        if (skeletonUtility)
        {
            var skeletonRenderer = skeletonUtility.GetComponent<Spine.Unity.SkeletonRenderer>();
            var skeleton = skeletonRenderer.skeleton;
            List<string> boneList = new List<string>();
            var bone = skeleton.FindBone(boneName);
            if (bone != null)
            {
                boneList.AddRange(GetBoneChild(bone));
            }
            int i = 0;
            foreach (var slot in skeleton.slots.Items)
            {
                var name = slot.Bone.data.name;
                if (boneList.Contains(name))
                {
                    slot.attachment = hideList[i++];
                }
            }
        }
    }

    /// <summary>ボーン配下に繋がっているボーンをリストで返す</summary>
    /// <param name="bone">スタート地点ボーン</param>
    /// <returns>繋がれているボーンの名前</returns>
    private List<string> GetBoneChild(Spine.Bone bone)
    {
        List<string> boneList = new List<string>();
        boneList.Add(bone.data.name);

        foreach (var child in bone.children)
        {
            boneList.AddRange(GetBoneChild(child));
        }

        return boneList;
    }

    /// <summary>
    /// Resolves one hit against option and guard parts. It returns the size reported back to the
    /// attacker: None when nothing broke, SS for an option part, the broken guard's size, or M on
    /// death.
    /// </summary>
    private Stock.Size CheckCrash(Damage damage)
    {
        Stock.Size guardSize = Stock.Size.None;
        damageObjectList.Clear();
        IsOptionCrashed = false;

        // Death is checked before this hit's guard breaks. Breaking the last guard part therefore
        // leaves the enemy alive until the next accepted hit.
        IsDead = CheckDead();

        if (!IsDead)
        {
            // Ⅹランクの攻撃力なら問答無用で死亡処理にもっていく
            if (damage.AttackPower == Damage.Power.X)
            {
                IsDead = true;
            }

            // オプションを消せるか
            if (optionPartsInfo.Count > optionId && !optionPartsBroken.Contains(optionId))
            {
                SetOptionBreak(damage, optionId);
                IsOptionCrashed = true;
                guardSize = Stock.Size.SS;
            }

            // カオ的なパーツかガードが消せるか
            for (int i = (guardPartsInfo.Count - 1); i >= 0; --i)
            {
                DamagePartsInfo info = guardPartsInfo[i];
                if (!guardPartsBroken.Contains(i))
                {
                    // This compares Stock.Size by enum order. A guard breaks only when the damage
                    // size is at or above its own size.
                    if (IsDead || info.size <= damage.Size)
                    {
                        SetCrashParts(damage, info.crashPartsList, info.hidePartsList);
                        guardSize = info.size;
                        guardPartsBroken.Add(i);
                        ActionGuardBreak();     // 行動サイズの変更
                        
                        // カオガードを消したのでオプションは判定から除外
                        IsOptionCrashed = false;
                        if (!IsDead) break;
                    }
                }
            }
        }

        if (IsDead)
        {
            // どの位置に攻撃をしても死ぬように
            deadDamage = damage;
            guardSize = Stock.Size.M;
        }

        // damageObjectList was cleared at the start, so this counts only pieces spawned by this
        // hit. A hit that broke nothing and did not kill counts as guarded.
        IsCrashed = damageObjectList.Count > 0 || IsDead;
        IsGuarded = !IsCrashed;
        IsDamaged = true;
        DamageSize = damage.Size;

        // ヒット状態の保存
        SetHitInfo(damage);

        return guardSize;
    }
    private void SetOptionBreak(Damage damage, int id)
    {
        SetCrashParts(damage, optionPartsInfo[id].crashPartsList, optionPartsInfo[id].hidePartsList);
        optionPartsBroken.Add(id);
        ActionOptionBreak();            // 行動サイズの変更
    }
    private void SetHitInfo(Damage damage)
    {
        IsKnockBack = true;
        // 攻撃範囲
        b2Fixture fixtureA = damage.Contact.GetFixtureA();
        b2Fixture fixtureB = damage.Contact.GetFixtureB();

        var aCenter = new Vector2(fixtureA.GetBody().GetWorldCenter().x, fixtureA.GetBody().GetWorldCenter().y);
        var bCenter = new Vector2(fixtureB.GetBody().GetWorldCenter().x, fixtureB.GetBody().GetWorldCenter().y);
        this.HitPosition = (aCenter + bCenter) * 0.5f;
    }

    private bool CheckDead()
    {
        // Bosses never die through this check. A non-boss with an empty guardPartsInfo list counts
        // as dead on its first hit (0 == 0).
        return !IsBoss && guardPartsInfo.Count == guardPartsBroken.Count;
    }
    /// <summary>
    /// Pieces are parented to the scene root, so they outlive the enemy's hierarchy. Their launch
    /// speed comes from the damage impact.
    /// </summary>
    private EnemyDamageObject GetCrashPiece(string prefabName, Vector3 pos, bool nanoOn, Damage damage, bool isExtra = true)
    {
        var piece = UnityEngine.Object.Instantiate(Resources.Load(prefabName), pos, Quaternion.identity) as GameObject;
        gameObjectManager.AddGameObjectHeader(piece, SaveType.BreakPiece);
        var physicsObject = piece.GetComponent<PhysicsObject>();
        var damageObject = piece.GetComponent<EnemyDamageObject>();
        physicsObject.transform.parent = transform.root;
        physicsObject.OnInitialized += ExtraPiecePhysicsObjectOnInitialized;

        var material = piece.GetComponent<MeshRenderer>();
        if (isExtra)
        {
            // The integer Random.Range excludes its upper bound, so the texture index is 0 to 6.
            material.materials[0].SetTexture("_MainTex", Resources.Load<Texture>("Sprites/ExtraPiece/ExtraPiece0" + Random.Range(0, 7)));
        }
        if (nanoOn)
        {
            physicsObject.dropPieceParam.isNanomachine = true;
            // Nano pieces need a second material on the renderer to take the decal.
            material.materials[1].SetTexture("_DecalTex", CombineBase.GetNanoPartsSprite("S"));
        }
        physicsObjectManager.AddPhysicsObject(physicsObject);
        damageObject.InpactLinearVelocity = damage.GetImpactVelocity(1f);
        ContactSoundEffect.AddContactSE(piece);
        return damageObject;
    }
    /// <summary>
    /// Runs only on guarded hits, and at most extraPieceTimes times in total. For example,
    /// extraPieceNum 4 with extraPieceNano 1 spawns one nano piece and three plain pieces per hit.
    /// </summary>
    private void AddExtraPiece(Damage damage)
    {
        if (IsGuarded && extraPieceTimes > 0)
        {
            var bone = FindGameObjectInChildren(transform, extraPieceBone);
            // Without the configured bone, pieces start 3 units above the enemy.
            Vector3 pos = bone ? bone.transform.position : new Vector3(transform.position.x, transform.position.y + 3, transform.position.z);
            for (int i = 0; i < extraPieceNum; ++i)
            {
                GetCrashPiece("Prefabs/Character/ExtraPiece00", pos, i < extraPieceNano, damage);
            }
            --extraPieceTimes;
        }
    }

    private float GetRandom(int min, int max, bool isLeft)
    {
        // The integer overload excludes max, so GetRandom(10, 20, ...) gives 10 to 19 before the
        // sign.
        float ret = Random.Range(min, max);
        if (isLeft)
        {
            ret *= -1;
        }
        return ret;
    }

    // ごみ布オブジェクトの初期化前
    private void ExtraPiecePhysicsObjectOnInitialized(PhysicsObject obj)
    {
        obj.OnInitialized -= ExtraPiecePhysicsObjectOnInitialized;
        EnemyDamageObject damageObj = obj.GetComponent<EnemyDamageObject>();
        DropForce force = new DropForce();
        force.LinearVelocity = new b2Vec2(damageObj.InpactLinearVelocity.x * -1, damageObj.InpactLinearVelocity.y);

        if (IsDead)
        {
            force.LinearVelocity.x *= -deadBackRate;
            force.LinearVelocity.y *= deadBackRate;
        }
        force.AngularVelocity = GetRandom(10, 20, Random.Range(0, 1) == 0);

        // 破片モードONで落とす
        DropPieceObject.DropPiece(obj.gameObject, force, 0);
    }

    /// <summary>共通処理</summary>
    public void SetDamage(Damage damage, out Damage.Response response)
    {
        CreateDamageResponse(out response, CrashObjectRequest(damage));
    }
    /// <summary>
    /// The attacker is blocked while the enemy is still alive.
    /// </summary>
    public void CreateDamageResponse(out Damage.Response response, Stock.Size Size)
    {
        response = new Damage.Response();
        response.IsTrialStrength = true;
        response.IsBlock = !IsDead;
        response.CrashSize = Size;
    }

    /// <summary>
    /// The box shapes are rebuilt mirrored when facing left. For example, a box of size (2, 1) with
    /// center (0.5, 0) becomes half-extents (1, 0.5) at (-0.5, 0).
    /// </summary>
    public void SetTurnDir(CharacterBase.Dir frontDir)
    {
        SetFrontDir(frontDir);
        foreach (var boxFixture in this.BoxFixtureList)
        {
            if (boxFixture.Fixture != null)
            {
                {
                    var shape = b2PolygonShape.GetShape(boxFixture.Fixture.GetShape());
                    if (shape != null)
                    {
                        var center = new b2Vec2((frontDir == CharacterBase.Dir.Left) ? -boxFixture.Center.x : boxFixture.Center.x, boxFixture.Center.y);
                        shape.SetAsBox(boxFixture.Size.x / 2, boxFixture.Size.y / 2, center, 0);
                    }
                }
            }
        }
    }

    protected override ICharacterInputInterface CreateInputInterface(IInput padInput)
    {
        return new EnemyInputInterFace(this);
    }
    protected override ICharacterAnimeManager CreateAnimeManager()
    {
        return new CharacterAnimeManager(transform.FindChild("Renderer").GetComponent<AnimatorObject>());
    }

}
