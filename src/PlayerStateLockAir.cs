/*
 * Lock skill used in the air. Entry creates a lock from the stock with a fixed launch force and
 * spin, each event check lets the stock-skill check pick the next state, and Update applies
 * nothing.
 */
using UnityEngine;

public class PlayerStateLockAir : PlayerStateBase
{

    /// <summary>
    /// These are the launch values passed to CreateLock: linear (5, 2) and angular -5. The land and
    /// move lock states use the same numbers.
    /// </summary>
    static readonly Vector2	shootLinearPower = new Vector2( 5f, 2f );
    static readonly float	shootAnglePower  = -5f;


    public PlayerStateLockAir( Player player )
        : base( player )
    {
        this.stockSkillEventCheck = new StockSkillEventCheck( PLDef.lockResrveTime, false, false );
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

    /// <summary>
    /// This empty override keeps Update from applying any per-frame behaviour while locking in the
    /// air.
    /// </summary>
    public override void Update()
    {
    }

    #endregion
}
