using System;

/// <summary>
/// Ends a stock skill state: damage at once; once the cancel frame has passed a ground state may
/// be cut short by a jump; otherwise the state runs to the end of its animation and goes back to
/// the fall, the walk (for states used while walking, when a side is held) or the wait. A ground
/// state whose footing is gone falls at once.
/// </summary>
public class StockSkillEventCheck : PlayerEventCheckBase
{
    uint cancelFrame;
    bool isLand;
    bool isMove;

    public StockSkillEventCheck( int cancelFrame, bool isLand, bool isMove )
    {
        this.cancelFrame = (uint)cancelFrame;
        this.isLand = isLand;
        this.isMove = isMove;
    }

    public override Type GetNextState( Player player )
    {
        if ( player.statusFlag[ Player.StatusFlag.IsDamaged ] )
        {
            return typeof( PlayerStateDamaged );
        }
        if ( this.isLand && !player.statusFlag[ Character.StatusFlag.IsLanding ] )
        {
            return typeof( PlayerStateJumpDown );
        }
        if ( this.isLand && this.cancelFrame <= player.CurrentCharacterState.continueCount && player.input[ Character.Input.Jump ] )
        {
            return typeof( PlayerStateJumpStart );
        }
        if ( !player.anime.IsEndNowStateAnime( player, 0 ) )
        {
            return null;
        }
        if ( !this.isLand )
        {
            return typeof( PlayerStateJumpDown );
        }
        return this.isMove && IsInputPlayerMove( player ) ? typeof( PlayerStateMove ) : typeof( PlayerStateWait );
    }

    public static bool IsInputPlayerMove( Player player )
    {
        return player.input[ Character.Input.MoveLeft ] || player.input[ Character.Input.MoveRight ];
    }
}
