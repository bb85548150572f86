/*
 * Opening rise of a jump. Entry plays the start sound and effect and initialises the jump with
 * true, and each frame adds jump force. The state holds while the minimum rise time is running, or
 * while jump is held before the rise end frame, and then it passes to JumpUp.
 */
using UnityEngine;

public class PlayerStateJumpStart : PlayerStateJumpBase
{
    public PlayerStateJumpStart( Player player )
        : base( player )
    {
    }


    public override void InState()
    {
        base.InState();
        SoundManager.PosEvent( AK.EVENTS.PLAY_SE_PLAYER_JUMP_START, this.Player.MainBody.gameObject );
        this.Player.effect.InstantiateChrDir( "pl_jump_o", this.Player.EffectRoot.transform );
        // This is called after base.InState, so the initialisation with true is the one in effect
        // from this state onward.
        this.Player.jumpManager.InitializeJump( true );
    }

    public override bool IsContinueCondision
    {
        get
        {
            // For example, releasing jump at once still keeps the state until the minimum frame
            // ends, while holding jump extends the rise up to the end frame.
            return this.InMinimumJumpTime || this.IsReachJumpUpEndFrame;
        }
    }


    bool IsReachJumpUpEndFrame
    {
        get
        {
            // Both conditions are needed: releasing the button ends the extension early, and
            // reaching the end frame ends it even if the button is still held.
            return this.Player.input[ Player.Input.JumpHold ] && ( !this.Player.jumpManager.IsEndJumpUpFrame );
        }
    }

    bool InMinimumJumpTime
    {
        get
        {
            return ( !this.Player.jumpManager.IsEndMinimumJumpUpFrame );
        }
    }

    #region implemented abstract members of PlayerEventCheckBase

    protected override void EventCheck()
    {
        this.EventCheck( typeof( PlayerStateJumpUp ) );
    }

    #endregion

    #region implemented abstract members of CharacterState

    public override void Update()
    {
        this.Player.jumpManager.AddJumpForce( this.Player.MainBody );
        this.Player.UpdateFrontDir();
    }

    #endregion
}
