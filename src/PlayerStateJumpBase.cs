/*
 * Shared base for the three jump phases. Each frame a subclass calls EventCheck with the state to
 * enter when its IsContinueCondision turns false, and the base picks the transition by priority.
 * The attack and special-action checks are built once per state instance. On entry the jump data
 * is initialised, unless the player came from another rising phase.
 */
using System;
using UnityEngine;

public abstract class PlayerStateJumpBase : PlayerStateBase
{
    public abstract bool IsContinueCondision { get; }

    public PlayerStateJumpBase( Player player )
        : base( player )
    {
        this.attackEventCheck = new AttackEventCheck();
        this.specialActionEventCheck = new SpecialActionEventCheck();
    }

    /// <summary>
    /// The priority is damage, then the end of the phase, then attack, then special action. Both
    /// checks are queried every frame even when an earlier branch wins, so the special-action
    /// check's repeat counter keeps advancing.
    /// </summary>
    protected void EventCheck( Type nextState )
    {
        var attackState          = this.attackEventCheck.GetNextState( this.Player );
        var specialActionHandler = this.specialActionEventCheck.GetNextState( this.Player );

        if ( this.Player.statusFlag[ Player.StatusFlag.IsDamaged ] )
        {
            this.SetNextState<PlayerStateDamaged>();
        }
        else if ( !this.IsContinueCondision )
        {
            this.SetNextState( nextState );
        }
        else if ( null != attackState )
        {
            this.SetNextState( attackState );
        }
        else if ( null != specialActionHandler )
        {
            this.SetNextState( specialActionHandler );
        }
    }

    #region implemented abstract members of CharacterState

    public override void InState()
    {
        base.InState();
        // Coming from JumpStart or JumpUp keeps the jump in progress. InitializeJump(false) runs
        // only when a phase is entered from elsewhere, for example Move or Wait switching to
        // JumpDown when the player is no longer landed.
        if ( !( this.LastState is PlayerStateJumpUp ) && !( this.LastState is PlayerStateJumpStart ) )
        {
            this.Player.jumpManager.InitializeJump( false );
        }
    }

    public override void OutState()
    {
        base.OutState();
    }

    #endregion
}
