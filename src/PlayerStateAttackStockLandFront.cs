/*
 * Drives an attack made with the player's current stock object and is the base of every attack
 * state shown. InState links to the mold if it is a live, physics-ready AttackableStock, starts
 * its attack and subscribes to its attack, bump and break events. Each Update grows the attack
 * range while the button is held, ends the ball's attack after a minimum time, and runs a hit stop
 * that freezes the animation. Contacts can end the attack early, and a break clears isEnableAttack
 * so EventCheck falls back to Wait. OutState detaches the handlers and restores the ball and
 * animation speed.
 */
using UnityEngine;
using Box2D;

/// <summary>
/// 前攻撃アクションステート
/// </summary>
public class PlayerStateAttackStockLandFront : PlayerStateMoveBase
{
    #region Variables
    /// <summary>
    /// Current reach sent to the sub-animator; it starts at 0 on each entry and only grows.
    /// </summary>
    float attackRange = 0;
    /// <summary>
    /// Counts only the updates in which the ball reports IsAttackEnable; it is compared with
    /// MinAttackTime.
    /// </summary>
    int attackFrame = 0;
    /// <summary>
    /// Frames of hit stop still to run; while above zero the animation speed is held at 0 and the
    /// attack cannot end.
    /// </summary>
    int hitStopFrame;
    bool isEndAttack;
    /// <summary>
    /// True until the hold button is first released; it never turns back on within one entry, so
    /// releasing and holding again does not grow the range further.
    /// </summary>
    bool attackHolding;
    /// <summary>
    /// True only while a usable stock is linked and unbroken; every per-frame step and the event
    /// handlers depend on it.
    /// </summary>
    public bool isEnableAttack;



    /// <summary>
    /// Set only in InState when a usable stock is found, and set back to null in OutState.
    /// </summary>
    protected AttackableStock stockBall;

    Vector2 attackDir = new Vector2();


    readonly float attackExpandSpeed = 0.05f;
    readonly float hitStopRestoreSpeed = 1f;
    readonly float hitStopReduceSpeed = 1f;
    /// <summary>
    /// Frames of hit stop applied when a trial of strength happens.
    /// </summary>
    readonly int hitStopFrameMax = 10;
    #endregion



    /// <summary>
    /// The stored direction rotated by the player's current rotation, so bump tests use the world
    /// direction at the moment of contact.
    /// </summary>
    public Vector2 AttackDir
    {
        get { return Player.Rotaion * attackDir; }
        private set { attackDir = value; }
    }

    public PlayerStateAttackStockLandFront(Player player, Vector2 attackDir) : base(player)
    {
        AttackDir = attackDir;
    }


    /// <summary>
    /// Minimum number of counted frames before the ball's attack may end; subclasses raise or lower
    /// it.
    /// </summary>
    protected virtual int MinAttackTime
    {
        get
        {
            return 20;
        }
    }

    private void InitializeParam()
    {
        attackHolding = true;
        isEndAttack = false;
        attackRange = 0;
        attackFrame = 0;
        hitStopFrame = 0;
    }


    /// <summary>
    /// When no stock could be linked, or it broke, the second branch sends the player to Wait. A
    /// recall and a jump cancel need the ball's StockSize to be None, and the normal end waits for
    /// both the main and the sub animation.
    /// </summary>
    protected override void EventCheck()
    {
        if (Player.statusFlag[Player.StatusFlag.IsDamaged])
        {
            SetNextState<PlayerStateDamaged>();
        }
        else if (!isEnableAttack)
        {
            Debug.Log("ExitAttackState");
            SetNextState<PlayerStateWait>();
        }
        else if (Player.input[Player.Input.Recall] && Player.skillManager.IsEnableRecall && stockBall.StockSize == Stock.Size.None)
        {
            SetNextState<PlayerStateRecallAir>();
        }
        else if (Player.input[Character.Input.Jump] && stockBall.StockSize == Stock.Size.None)
        {
            SetNextState<PlayerStateJumpStart>();
        }
        else if (Player.anime.IsEndNowStateAnime(Player, 0) && Player.subAnimator.IsEndCurrentAnimatorState(0))
        {
            SetNextState<PlayerStateWait>();
        }
    }

    /// <summary>
    /// Attack counting runs before the hit stop update, so a freshly set hitStopFrame blocks the
    /// attack from ending in the same frame.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (isEnableAttack)
        {
            UpdateAttackingFlag();
            UpdateAttack();
            UpdateHitStop();
        }
    }

    void UpdateAttack()
    {
        if (isEndAttack) { return; }

        UpdateAttackRange();
    }

    /// <summary>
    /// Speed steps by 1 and is clamped to 0–1, so it simply toggles. After a hit sets hitStopFrame
    /// to 10, the next nine updates leave it at 9 to 1 with speed 0, and the tenth brings it to 0
    /// and speed back to 1.
    /// </summary>
    void UpdateHitStop()
    {
        hitStopFrame--;
        hitStopFrame = Mathf.Max(0, hitStopFrame);

        if (hitStopFrame <= 0)
        {
            Player.anime.Speed += hitStopRestoreSpeed;
        }
        else
        {
            Player.anime.Speed -= hitStopReduceSpeed;
        }
        Player.anime.Speed = Mathf.Clamp(Player.anime.Speed, 0, 1);
    }

    /// <summary>
    /// Grows by 0.05 per update while held, up to StockAttackRange: holding for 10 updates gives
    /// 0.5 if the cap is higher. Skipped once isEndAttack is set.
    /// </summary>
    void UpdateAttackRange()
    {
        if (Player.input[Player.Input.AttackHold] && attackHolding)
        {
            attackRange += attackExpandSpeed;
            attackRange = Mathf.Min(attackRange, Player.skillManager.StockAttackRange);

            Player.subAnimator.SetFloat("AttackRange", attackRange);
        }
        else
        {
            attackHolding = false;
        }
    }

    void UpdateAttackingFlag()
    {
        if (!stockBall.IsAttackEnable) { return; }


        attackFrame++;
        // The attack ends only after MinAttackTime counted frames, while the ball is not leaving
        // and no hit stop is running; any one of these conditions postpones it.
        if (attackFrame < MinAttackTime || stockBall.IsLeaving || hitStopFrame > 0)
        {
            return;
        }

        stockBall.EndAttack();
    }




    /// <summary>
    /// Parameters are reset before the stock check, so a failed entry also starts from a clean
    /// slate.
    /// </summary>
    public override void InState()
    {
        base.InState();
        InitializeParam();

        if (Player.stockManager.CurrentMold is AttackableStock)
        {
            var stock = Player.stockManager.CurrentMold as AttackableStock;

            // The stock must not be destroyed and must have an initialized physics object;
            // otherwise no handlers are attached and isEnableAttack stays false.
            if (!stock.IsDestroyed && stock.PhysicsObject && stock.PhysicsObject.IsPhysicsInitialized)
            {
                stockBall = stock;
                stockBall.OnAttackEvent += CurrentStockBallOnAttackEvent;
                stockBall.OnBumpEvent += CurrentStockBallOnBumpEvent;
                stockBall.StartAttack();
                // Set while the attack runs and cleared in OutState.
                stockBall.IsDisableStateChange = true;

                CallSubMotion();
                CreateEffect();

                Player.StockObjectRoot.transform.position = new Vector3(0, 0, 0);
                // The sound switch is set from the stock size before the attack sound is posted,
                // so the posted event uses that size's variant.
                SoundManager.SetSwitch(stockBall.StockSize, Player.MainBody.gameObject);
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PLAYER_STOCKATTACK, Player.MainBody.gameObject);

                // Subscribed on the local stock reference; the break handler unsubscribes itself.
                stock.OnBreakEvent += CurrentStockOnBreakEvent;

                isEnableAttack = true;
                return;
            }
        }



        // Reached only when no usable stock was found; EventCheck then moves the player to Wait.
        isEnableAttack = false;

    }

    /// <summary>
    /// Detaches the attack and bump handlers only if they were attached, then clears isEnableAttack
    /// so Update stops and EventCheck leaves to Wait.
    /// </summary>
    private void CurrentStockOnBreakEvent(StockMold obj)
    {
        if (isEnableAttack)
        {
            stockBall.OnAttackEvent -= CurrentStockBallOnAttackEvent;
            stockBall.OnBumpEvent -= CurrentStockBallOnBumpEvent;
        }

        obj.OnBreakEvent -= CurrentStockOnBreakEvent;

        isEnableAttack = false;
    }

    protected virtual void CallSubMotion()
    {
        Player.subAnimator.Play("stock_attack00", 0, 0f);
    }

    protected virtual void CreateEffect()
    {
        Player.effect.InstantiateChrDir("pl_attack_land_o", Player.EffectRoot.transform);
    }

    /// <summary>
    /// Ignored once the attack has ended, so only the first qualifying bump takes effect.
    /// </summary>
    private void CurrentStockBallOnBumpEvent(b2Contact contact)
    {
        if (isEndAttack) { return; }


        b2WorldManifold worldManifold = new b2WorldManifold();
        contact.GetWorldManifold(worldManifold);

        // A negative dot means the contact normal opposes the attack: with AttackDir (1,0) and
        // normal (-1,0) the dot is -1 and the attack stops, while a normal of (0,1) gives 0 and it
        // continues.
        var dot = Vector2.Dot(AttackDir, worldManifold.normal.ToVector2());

        if (dot < 0.0f)
        {
            isEndAttack = true;
            stockBall.StartClampOffset();
        }
    }

    /// <summary>
    /// Handles only trials of strength. A blocked one ends the attack and starts a hit stop; an
    /// unblocked one starts a hit stop but lets the attack go on. All other responses are ignored.
    /// </summary>
    private void CurrentStockBallOnAttackEvent(b2Contact contact, Damage damage, Damage.Response response)
    {
        if (isEndAttack || !isEnableAttack) { return; }

        if (IsLoseTrialStrength(response))
        {
            stockBall.StartClampOffset();
            isEndAttack = true;
            hitStopFrame = hitStopFrameMax;
        }
        else if (IsWinTrialStrength(response))
        {
            hitStopFrame = hitStopFrameMax;
        }
    }

    private bool IsLoseTrialStrength(Damage.Response response)
    {
        return response.IsTrialStrength && response.IsBlock;
    }

    private bool IsWinTrialStrength(Damage.Response response)
    {
        return response.IsTrialStrength && !response.IsBlock;
    }

    /// <summary>
    /// Handlers are detached and the attack is ended only if the stock was linked and unbroken;
    /// stockBall is cleared in every case.
    /// </summary>
    public override void OutState()
    {
        base.OutState();

        // Runs the player's command before the stock is released.
        Player.command.ExecCommand();

        if (isEnableAttack)
        {
            stockBall.OnAttackEvent -= CurrentStockBallOnAttackEvent;
            stockBall.OnBumpEvent -= CurrentStockBallOnBumpEvent;
            stockBall.EndAttack();
            stockBall.IsDisableStateChange = false;
        }
        isEnableAttack = false;
        stockBall = null;


        Player.subAnimator.Play("idle", 0, 0f);

        Player.StockObjectRoot.transform.position = new Vector3(0, 0, 0);
        // Forces normal speed so a hit stop still running on exit does not leave the next state's
        // animation frozen.
        Player.anime.Speed = 1;
    }
}
