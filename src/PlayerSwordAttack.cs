/*
 * One sword swing shared by the sword states. Start creates the sword from the stock, plays the
 * swing animation, sound and control effect, and spawns a blade effect chosen by air flag and
 * size. Update counts the timer down and applies the sword's damage once. End returns the stock to
 * a ball form and runs the player's command. Start must come before Update, because the sword is
 * assigned only there.
 */
using UnityEngine;

public class PlayerSwordAttack
{
    /// <summary>
    /// This is the damage delay: the counter is decremented on each Update, and damage is applied
    /// the first time its int value is 0 or less.
    /// </summary>
    static readonly int damageFrame = 5;

    /// <summary>
    /// This flag keeps damage from being applied again while the counter stays at or below zero.
    /// </summary>
    private bool isEndAttack;
    private StockSword sword;
    /// <summary>
    /// This flag selects between the air and ground blade effect names and is fixed at
    /// construction.
    /// </summary>
    private bool isInAir;
    /// <summary>
    /// This initial value is overwritten by Start on every swing.
    /// </summary>
    private Frame attackEndFrame = new Frame( damageFrame );
    
    public PlayerSwordAttack( Player player, bool isInAir )
    {
        this.Player = player;
        this.isInAir = isInAir;
    }

    private Player Player
    {
        get;
        set;
    }

    public void Update()
    {
        this.attackEndFrame--;
        if ( ( ( int ) this.attackEndFrame <= 0 ) && !this.isEndAttack )
        {
            this.sword.ApplyDamage();
            this.isEndAttack = true;
        }
    }

    public void Start()
    {
        this.Player.skillInputModule.Sword.SetAction();
        this.isEndAttack = false;
        this.attackEndFrame.Set( damageFrame );

        // The sword must exist before the sound switch and CreateEffect run, since both read its
        // stock size.
        this.sword = this.Player.stockManager.CreateSword();
        this.Player.subAnimator.Play( "sword_attack00", 0, 0.0f );
        SoundManager.SetSwitch( this.sword.StockSize, this.Player.MainBody.gameObject );
        SoundManager.PosEvent( AK.EVENTS.PLAY_SE_PLAYER_BLADESWING, this.Player.MainBody.gameObject );

        MainGamePersistData.GameControlEffect.SetEffect( GameControlEffectManager.EffectID.BladeSwing, false );

        this.CreateEffect();
    }

    protected virtual void CreateEffect()
    {
        if ( this.isInAir )
        {
            // With the size skill enabled, the effect follows stock size S, M or L, and any other
            // size spawns no effect. Without the skill, the "_ss" effect is always used.
            if ( this.Player.skillManager.IsEnableSwordSizeAttack )
            {
                switch ( this.sword.StockSize )
                {
                    case Stock.Size.S:
                        this.Player.effect.InstantiateInChildDir( "pl_blade_air_s", this.Player.EffectRoot.transform );
                        break;

                    case Stock.Size.M:
                        this.Player.effect.InstantiateInChildDir( "pl_blade_air_m", this.Player.EffectRoot.transform );
                        break;

                    case Stock.Size.L:
                        this.Player.effect.InstantiateInChildDir( "pl_blade_air_l", this.Player.EffectRoot.transform );
                        break;
                }
            }
            else
            {
                this.Player.effect.InstantiateInChildDir( "pl_blade_air_ss", this.Player.EffectRoot.transform );
            }
        }
        else
        {	// LAND_ANIME
            // This makes the same choice as the air branch, using the ground effect names.
            if ( this.Player.skillManager.IsEnableSwordSizeAttack )
            {
                switch ( this.sword.StockSize )
                {
                    case Stock.Size.S:
                        this.Player.effect.InstantiateInChildDir( "pl_blade_s", this.Player.EffectRoot.transform );
                        break;

                    case Stock.Size.M:
                        this.Player.effect.InstantiateInChildDir( "pl_blade_m", this.Player.EffectRoot.transform );
                        break;

                    case Stock.Size.L:
                        this.Player.effect.InstantiateInChildDir( "pl_blade_l", this.Player.EffectRoot.transform );
                        break;
                }
            }
            else
            {
                this.Player.effect.InstantiateInChildDir( "pl_blade_ss", this.Player.EffectRoot.transform );
            }
        }
    }

    public void End()
    {
        // An empty mold gets a new stock ball added; otherwise CreateBall is used on the current
        // mold.
        if ( this.Player.stockManager.CurrentMold.IsEmpty )
        {
            this.Player.stockManager.AddNewStockBall();
        }
        else
        {
            this.Player.stockManager.CreateBall();
        }
        // The command runs last, after the stock has been updated.
        this.Player.command.ExecCommand();
    }
}
