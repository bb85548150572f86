/*
 * Continued rise after JumpStart. Each frame it applies full side force and updates facing, stays
 * while the jump manager reports the body rising, then passes to JumpDown.
 */
using UnityEngine;

public class PlayerStateJumpUp : PlayerStateJumpBase
{
    public PlayerStateJumpUp( Player player )
        : base( player )
    {
    }


    public override bool IsContinueCondision
    {
        get
        {
            // The footing manager is passed in, so whether the player counts as rising also
            // depends on footing and not only on velocity.
            return this.Player.jumpManager.IsRise( this.Player.MainBody, this.Player.footingManager );
        }
    }

    #region implemented abstract members of PlayerEventCheckBase

    protected override void EventCheck()
    {
        this.EventCheck( typeof( PlayerStateJumpDown ) );
    }

    #endregion

    #region implemented abstract members of CharacterState

    public override void Update()
    {
        this.Player.jumpManager.AddJumpSideForce( this.Player.MainBody, 1f );
        this.Player.UpdateFrontDir();
    }


    public virtual string GetStateAnimeName()
    {
        var	animeManager	= this.Player.anime as PlayerAnimeManager;
        // After JumpStart an empty name is returned in place of the JumpUp clip; entering from any
        // other state gets the direction-converted JumpUp name.
        if ( this.LastState is PlayerStateJumpStart )
        {
            return string.Empty;
        }

        return animeManager.ConvertLRAnimeName( "JumpUp" );
    }

    #endregion
}
