/*
 * Maps gamepad buttons to the player's input keys. Each predicate reads IInput when it is queried,
 * and SetupInterface registers one for every Player.Input value after the base registers its own.
 * Trigger checks are true on the press, while plain checks are true while the button is held.
 * Several keys read the same button, so one press can satisfy more than one key.
 */
using UnityEngine;

public class PlayerInputInterFace : CharacterInputInterfaceBase
{
    IInput input;
    Player player;
    public PlayerInputInterFace(IInput input, Player player)
    {
        this.player = player;

        this.input = input;
    }

    public override InputDir InputDir
    {
        get
        {
            return input.GetInputDir();
        }
    }

    protected override bool InputMoveLeft()
    {
        return input.GetButton(BUTTON.LEFT);
    }

    protected override bool InputMoveRight()
    {
        return input.GetButton(BUTTON.RIGHT);
    }

    /// <summary>
    /// Pressing jump while holding Down does not count as a jump; Player.UpdateDuckFrame treats
    /// Down with jump held as ducking.
    /// </summary>
    protected override bool InputJump()
    {
        return input.GetButtonTrigger(BUTTON.R_DOWN) && !input.GetButton(BUTTON.DOWN);
    }

    protected bool InputJumpHold()
    {
        return input.GetButton(BUTTON.R_DOWN);
    }

    bool InputAttack()
    {
        return input.GetButtonTrigger(BUTTON.R_LEFT);
    }

    /// <summary>
    /// Needs the direction held plus a press of R_LEFT. The same press also satisfies InputAttack.
    /// </summary>
    bool InputAttackDown()
    {
        return input.GetButton(BUTTON.DOWN) && input.GetButtonTrigger(BUTTON.R_LEFT);
    }

    bool InputAttackUp()
    {
        return input.GetButton(BUTTON.UP) && input.GetButtonTrigger(BUTTON.R_LEFT);
    }

    bool InputAttackHold()
    {
        return input.GetButton(BUTTON.R_LEFT);
    }

    /// <summary>
    /// An R_UP press is split by the held direction: Down gives the gun and Up gives the javelin.
    /// Sword is gated only by the sword skill's IsCanInput and checks no direction, so it can be
    /// true alongside either.
    /// </summary>
    bool InputSwordAttack()
    {
        return input.GetButtonTrigger(BUTTON.R_UP) && player.skillInputModule.Sword.IsCanInput;
    }

    bool InputGunAttack()
    {
        return input.GetButtonTrigger(BUTTON.R_UP) && input.GetButton(BUTTON.DOWN);
    }

    bool InputGunAttackHold()
    {
        return input.GetButton(BUTTON.R_UP);
    }

    bool InputJavelinAttack()
    {
        return input.GetButtonTrigger(BUTTON.R_UP) && input.GetButton(BUTTON.UP);
    }

    bool InputUp()
    {
        return input.GetButton(BUTTON.UP);
    }

    bool InputDown()
    {
        return input.GetButton(BUTTON.DOWN);
    }

    bool InputRecall()
    {
        return input.GetButtonTrigger(BUTTON.R1);
    }

    bool InputRecallHold()
    {
        return input.GetButton(BUTTON.R1);
    }

    /// <summary>
    /// Bound to Player.Input.Lock.
    /// </summary>
    bool InputCreateStockBox()
    {
        return input.GetButtonTrigger(BUTTON.L1);
    }

    /// <summary>
    /// Duck and Down read the same button, as do LookUp and Up; they differ only in which key a
    /// state asks for.
    /// </summary>
    bool InputDuck()
    {
        return input.GetButton(BUTTON.DOWN);
    }

    bool InputLookUp()
    {
        return input.GetButton(BUTTON.UP);
    }

    bool InputTimeWarp()
    {
        return input.GetButton(BUTTON.SELECT);
    }

    BUTTON FrontButton { get { return player.FrontDir == CharacterBase.Dir.Left ? BUTTON.LEFT : BUTTON.RIGHT; } }

    /// <summary>
    /// base.SetupInterface registers the shared inputs first, and then every Player.Input key is
    /// bound to its predicate.
    /// </summary>
    public override void SetupInterface()
    {
        base.SetupInterface();

        AddInterface<Player.Input>(Player.Input.Attack, InputAttack);
        AddInterface<Player.Input>(Player.Input.AttackUp, InputAttackUp);
        AddInterface<Player.Input>(Player.Input.AttackDown, InputAttackDown);
        AddInterface<Player.Input>(Player.Input.AttackHold, InputAttackHold);
        AddInterface<Player.Input>(Player.Input.SwordAttack, InputSwordAttack);
        AddInterface<Player.Input>(Player.Input.GunAttack, InputGunAttack);
        AddInterface<Player.Input>(Player.Input.GunAttackHold, InputGunAttackHold);
        AddInterface<Player.Input>(Player.Input.JavelinAttack, InputJavelinAttack);
        AddInterface<Player.Input>(Player.Input.Recall, InputRecall);
        AddInterface<Player.Input>(Player.Input.RecallHold, InputRecallHold);
        AddInterface<Player.Input>(Player.Input.Up, InputUp);
        AddInterface<Player.Input>(Player.Input.Down, InputDown);
        AddInterface<Player.Input>(Player.Input.Lock, InputCreateStockBox);
        AddInterface<Player.Input>(Player.Input.JumpHold, InputJumpHold);
        AddInterface<Player.Input>(Player.Input.Duck, InputDuck);
        AddInterface<Player.Input>(Player.Input.LookUp, InputLookUp);
        AddInterface<Player.Input>(Player.Input.TimeWarp, InputTimeWarp);
        AddInterface<Player.Input>(Player.Input.DebugUp, InputDebugUp);
        AddInterface<Player.Input>(Player.Input.DebugDown, InputDebugDown);
        AddInterface<Player.Input>(Player.Input.DebugRight, InputDebugRight);
        AddInterface<Player.Input>(Player.Input.DebugLeft, InputDebugLeft);
    }

    bool InputDebugRight()
    {
        return input.GetButton(BUTTON.D_RIGHT);
    }
    bool InputDebugLeft()
    {
        return input.GetButton(BUTTON.D_LEFT);
    }

    bool InputDebugUp()
    {
        return input.GetButton(BUTTON.D_UP);
    }
    bool InputDebugDown()
    {
        return input.GetButton(BUTTON.D_DOWN);
    }

    protected override void Update()
    {

    }

    public void ExecCommand()
    {

    }

}
