/*
 * Lock skill used on the ground. Entry creates the lock, Update is empty, and a stock-skill check
 * built with true as its second argument picks the next state.
 */
using UnityEngine;

public class PlayerStateLockLand : PlayerStateBase
{

    static readonly Vector2	shootLinearPower = new Vector2( 5f, 2f );
    static readonly float	shootAnglePower  = -5f;


    public PlayerStateLockLand( Player player )
        : base( player )
    {
        this.stockSkillEventCheck = new StockSkillEventCheck( PLDef.lockResrveTime, true, false );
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

        // Only when the duck-lock skill is enabled and the previous state was Duck is the lock
        // created with zero force and zero spin. Every other entry uses the (5, 2) and -5 launch
        // values.
        if ( ( this.Player.skillManager.IsEnableDuckLock ) && ( this.LastState is PlayerStateDuck ) )
        {
            this.Player.stockManager.CreateLock( Vector2.zero, 0f );
        }
        else
        {
            this.Player.stockManager.CreateLock( shootLinearPower, shootAnglePower );
        }
    }

    public override void Update()
    {
    }

    #endregion
}
