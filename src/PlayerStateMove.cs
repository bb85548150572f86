/*
 * Ground walking state. On entry it faces the pressed direction and remembers that direction's
 * input. Each frame it applies full move force and lets the footstep timer play a footstep sound
 * and effect. Event checks run from damage to attack, special action, release of the walking
 * direction, jump and falling. On exit high friction is switched back on. The animation name uses
 * a turn clip when the previous Wait flagged a quick reversal.
 */
using UnityEngine;

public class PlayerStateMove : PlayerStateMoveBase
{
    /// <summary>
    /// This is the only direction input that keeps the state alive. If the player releases it and
    /// presses the opposite way, the state still goes to Wait.
    /// </summary>
    private Character.Input inputDir;
    /// <summary>
    /// Frame counter used only for footstep timing; Set(0) on each entry restarts the count.
    /// </summary>
    private Frame footStepTimes = new Frame( 10 );

    public PlayerStateMove( Player player )
        : base( player )
    {
        this.attackEventCheck = new AttackEventCheck();
        this.specialActionEventCheck = new SpecialActionEventCheck();
    }

    #region implemented abstract members of CharacterState

    public override void InState()
    {
        base.InState();
        this.footStepTimes.Set( 0 );
        // Left wins when both directions are held, and if neither is held the player faces right.
        // The tracked input is then made to match that facing.
        this.Player.SetFrontDir( this.Player.input[ Character.Input.MoveLeft ] ? CharacterBase.Dir.Left : CharacterBase.Dir.Right );
        if ( this.Player.FrontDir == CharacterBase.Dir.Left )
        {
            this.Setup( Character.Input.MoveLeft );
        }
        else
        {
            this.Setup( Character.Input.MoveRight );
        }
    }

    public override void OutState()
    {
        base.OutState();
        this.Player.SetHiFriction( true );
    }

    #endregion

    #region implemented abstract members of PlayerEventCheckBase

    private void Setup( Character.Input inputDir )
    {
        this.inputDir = inputDir;
    }

    /// <summary>
    /// The priority is damage, attack, special action, release of the walking direction, a jump
    /// while grounded or in the leave-floor window, and then falling. Both checks run every frame
    /// whatever branch is taken.
    /// </summary>
    protected override void EventCheck()
    {
        var attackState          = this.attackEventCheck.GetNextState( this.Player );
        var specialActionHandler = this.specialActionEventCheck.GetNextState( this.Player );

        if ( this.Player.statusFlag[ Player.StatusFlag.IsDamaged ] )
        {
            this.SetNextState<PlayerStateDamaged>();
        }
        else if ( null != attackState )
        {
            this.SetNextState( attackState );
        }
        else if ( null != specialActionHandler )
        {
            this.SetNextState( specialActionHandler );
        }
        else if ( !this.Player.input[ this.inputDir ] )
        {
            this.SetNextState<PlayerStateWait>();
        }
        else if ( this.Player.statusFlag[ Character.StatusFlag.IsLanding ] || this.Player.footingManager.IsImmediatelyLeaveFloor )
        {
            if ( this.Player.input[ Character.Input.Jump ] )
            {
                this.SetNextState<PlayerStateJumpStart>();
            }
        }
        else if ( !this.Player.statusFlag[ Character.StatusFlag.IsLanding ] )
        {
            this.SetNextState<PlayerStateJumpDown>();
        }
    }

    #endregion

    #region implemented abstract members of PlayerStateMoveBase

    /// <summary>
    /// This replaces PlayerStateMoveBase.Update entirely, so the move force here is always full
    /// scale 1 rather than the base's 0.8 or air side force.
    /// </summary>
    public override void Update()
    {
        this.Player.moveManager.SetMoveForce( 1f );
        // The callback sets the object-type switch (piece or normal footing) and the land-material
        // switch before posting the footstep event, so each step sounds like the current footing.
        this.footStepTimes.Times( 15, () =>
        {
            uint wwiseMaterial = MaterialParam.GetWwiseMaterialID( this.Player.footingManager.FootingMaterialType );
            if ( this.Player.footingManager.IsFootingPiece )
            {
                SoundManager.SetSwitch( AK.SWITCHES.OBJECTTYPE.GROUP, AK.SWITCHES.OBJECTTYPE.SWITCH.PIECE, this.Player.MainBody.gameObject );
            }
            else
            {
                SoundManager.SetSwitch( AK.SWITCHES.OBJECTTYPE.GROUP, AK.SWITCHES.OBJECTTYPE.SWITCH.NORMAL, this.Player.MainBody.gameObject );
            }
            SoundManager.SetSwitch( AK.SWITCHES.LANDMATERIAL.GROUP, wwiseMaterial, this.Player.MainBody.gameObject );
            SoundManager.PosEvent( AK.EVENTS.PLAY_SE_PLAYER_FOOTSTEP, this.Player.MainBody.gameObject );

            // The footstep effect is turned 180 degrees around Y when facing left, so it is
            // mirrored to match the facing.
            Quaternion dirRotation = Quaternion.Euler( 0f, this.Player.FrontDir == CharacterBase.Dir.Right ? 0 : 180, 0f );
            GameObject footstepEffect = this.Player.effect.Instantiate( "pl_footstep_o", this.Player.EffectRoot.transform.position, dirRotation );
        } );
    }

    #endregion

    public virtual string GetStateAnimeName()
    {
        var animeManager = this.Player.anime as PlayerAnimeManager;
        // A turn clip is used only when the previous state was Wait and that Wait flagged
        // IsTurnEnd on exit, meaning Move, then a short Wait, then Move with the input reversed.
        // Otherwise the move-start clip for the current facing is used.
        if ( this.LastState is PlayerStateWait )
        {
            PlayerStateWait	waitState = this.LastState as PlayerStateWait;
            if ( waitState.IsTurnEnd )
            {
                return "Turn" + PlayerAnimeManager.GetDirSuffix( this.Player.FrontDir );
            }
        }

        return animeManager.ConvertLRAnimeName( "MoveStart" );
    }
}
