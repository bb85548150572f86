/*
 * Base for look poses entered from Wait. While the subclass's input is held the state stays; once
 * released, it plays the end animation for the base name and returns to Wait when that clip
 * finishes. Subclasses supply only the animation base name and the input. Damage, attack, jump and
 * move transitions still come from Wait's checks, with a narrower landing list.
 */
using UnityEngine;

public abstract class PlayerStateLookBase : PlayerStateWait
{
    /// <summary>
    /// This is set once the end animation has started and is reset on entry, so each look begins
    /// without an end pending.
    /// </summary>
    private bool isLookEndStart;


    #region implemented abstract members of PlayerStateLookBase

    protected abstract string			GetAnimeBaseName();
    protected abstract Player.Input	GetStateInput();

    #endregion


    public PlayerStateLookBase( Player player )
        : base( player )
    {
    }

    #region implemented abstract members of CharacterState

    public override void InState()
    {
        base.InState();
        this.isLookEndStart = false;
    }

    #endregion


    #region implemented abstract members of PlayerEventCheckBase

    protected override void EventCheck()
    {
        base.EventCheck();

        // This is checked only when base.EventCheck has not already chosen a state, so damage or
        // input transitions win over the end animation.
        if ( ( !this.isChangeState ) && this.isLookEndStart )
        {
            var	stateInfo	= this.Player.anime.GetCurrentAnimatorStateInfo( 0 );

            // The end clip may be playing for either facing, so both the _L and _R names are
            // accepted.
            if ( stateInfo.IsName( this.GetAnimeBaseName() + "End_L" ) || stateInfo.IsName( this.GetAnimeBaseName() + "End_R" ) )
            {
                // A normalizedTime above 1 means the clip has played through at least once, and
                // only then does the state return to Wait.
                if ( 1f < stateInfo.normalizedTime )
                {
                    this.SetNextState<PlayerStateWait>();
                }
            }
        }
    }

    /// <summary>
    /// This overrides Wait's landing choices without the duck and look-up branches, so a held
    /// LookUp cannot re-enter a look state from here.
    /// </summary>
    protected override void CheckLandingState( System.Type attackState, System.Type specialAction )
    {
        if ( null != attackState )
        {
            this.SetNextState( attackState );
        }
        else if ( null != specialAction )
        {
            this.SetNextState( specialAction );
        }
        else if ( this.Player.input[ Character.Input.Jump ] )
        {
            this.SetNextState<PlayerStateJumpStart>();
        }
        else if ( this.Player.input[ Character.Input.MoveLeft ] || this.Player.input[ Character.Input.MoveRight ] )
        {
            this.SetNextState<PlayerStateMove>();
        }
    }

    #endregion


    public override void Update()
    {
        base.Update();

        // The flag starts the end animation only once, on the first frame the input is no longer
        // held. Pressing the input again afterwards does not cancel the return to Wait.
        if ( ( !this.Player.input[ this.GetStateInput() ] ) && ( !this.isLookEndStart ) )
        {
            this.isLookEndStart = true;

            var	animeManager	= this.Player.anime as PlayerAnimeManager;
            animeManager.PlayAnimeLR( this.GetAnimeBaseName() + "End" );
        }
    }
}
