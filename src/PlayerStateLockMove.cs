/*
 * Lock skill used while moving. Movement comes from PlayerStateMoveBase.Update, which is not
 * overridden here, and entry creates a lock with the (5, 2) and -5 launch values.
 */
using UnityEngine;

public class PlayerStateLockMove : PlayerStateMoveBase
{
    static readonly Vector2	shootLinearPower = new Vector2( 5f, 2f );
    static readonly float	shootAnglePower  = -5f;


    public PlayerStateLockMove( Player player )
        : base( player )
    {
        // Unlike the land and air lock states, this stock-skill check has both boolean arguments
        // set to true.
        this.stockSkillEventCheck = new StockSkillEventCheck( PLDef.lockResrveTime, true, true );
    }

    #region implemented abstract members of PlayerEventCheckBase

    protected override void EventCheck()
    {
        var	nextState	= this.stockSkillEventCheck.GetNextState( this.Player );
        if ( null != nextState )
        {
            this.SetNextState( nextState );
        }
    }

    #endregion

    #region implemented abstract members of CharacterState

    public override void InState()
    {
        base.InState();
        this.Player.stockManager.CreateLock( shootLinearPower, shootAnglePower );
    }

    #endregion
}
