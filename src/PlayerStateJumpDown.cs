/*
 * Falling phase of a jump. Each frame it applies full side force and updates facing, and it hands
 * over to Wait once the landing flag is set. On exit it finalises the jump and plays the landing
 * sound and effect, but only if the player has actually landed.
 */
using UnityEngine;

public class PlayerStateJumpDown : PlayerStateJumpBase
{
    public PlayerStateJumpDown( Player player )
        : base( player )
    {
    }

    public override bool IsContinueCondision
    {
        get
        {
            // The phase continues until the landing flag appears; then the base EventCheck moves
            // to Wait, unless damage takes priority.
            return !this.Player.statusFlag[ Character.StatusFlag.IsLanding ];
        }
    }

    #region implemented abstract members of PlayerEventCheckBase

    protected override void EventCheck()
    {
        this.EventCheck( typeof( PlayerStateWait ) );
    }

    #endregion

    #region implemented abstract members of CharacterState

    public override void Update()
    {
        this.Player.jumpManager.AddJumpSideForce( this.Player.MainBody, 1f );
        this.Player.UpdateFrontDir();
    }

    public override void OutState()
    {
        base.OutState();
        this.Player.jumpManager.FinalizeJump();

        // Exit can also happen through damage, attack or special action while airborne; the
        // landing feedback is skipped in those cases.
        if ( this.Player.statusFlag[ Character.StatusFlag.IsLanding ] )
        {
            // The landing sound's speed parameter is fed the jump's maximum fall speed, and the
            // footing material selects the sound switch.
            SoundManager.SetRTPCValue( AK.GAME_PARAMETERS.SPEED, this.Player.jumpManager.fallSpeedMaxY );
            SoundManager.SetSwitch( this.Player.footingManager.FootingMaterialType, this.Player.MainBody.gameObject );
            SoundManager.PosEvent( AK.EVENTS.PLAY_SE_PLAYER_JUMP_LANDING, this.Player.MainBody.gameObject );
            this.Player.effect.InstantiateChrDir( "pl_landing_o", this.Player.EffectRoot.transform );
        }
    }

    #endregion
}
