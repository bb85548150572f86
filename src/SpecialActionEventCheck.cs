/*
 * Chooses special-action states for the idle, move and jump states. An event-motion request wins
 * outright. A recall press lets SelectState choose a land, move or air recall type once and holds
 * it, and time warp is returned next when allowed. The held recall is returned only after a repeat
 * delay has gone negative. Reset clears the held recall and starts that delay only when the
 * previous state was a recall.
 */
using System;
using UnityEngine;

public class SpecialActionEventCheck : PlayerEventCheckBase
{
    /// <summary>
    /// This delay counter is decremented on each call that gets past the event-motion and time-warp
    /// returns.
    /// </summary>
    Frame recallRepeateFrame  = new Frame( PLDef.recallRepeateFrame );
    public Type RecallLand
    {
        get;
        set;
    }

    public Type RecallMove
    {
        get;
        set;
    }

    public Type RecallAir
    {
        get;
        set;
    }

    public Type TimeWarp
    {
        get;
        set;
    }

    /// <summary>
    /// This holds the recall type chosen on a press; it stays set until Reset, so later presses do
    /// not choose again. It starts as null.
    /// </summary>
    public Type Recall
    {
        get;
        set;
    }

    public Type EventMotion
    {
        get;
        set;
    }

    public SpecialActionEventCheck()
    {
        this.RecallLand = typeof( PlayerStateRecallLand );
        this.RecallMove = typeof( PlayerStateRecallMove );
        this.RecallAir = typeof( PlayerStateRecallAir );
        this.TimeWarp = typeof( PlayerStateTimeWarp );
        this.EventMotion = typeof( PlayerStateEventMotion );
    }

    public override Type GetNextState( Player player )
    {
        // This returns before the recall and delay logic, so the delay counter does not advance on
        // these calls.
        if ( player.EventMotionRequest )
        {
            return this.EventMotion;
        }

        // A recall chosen here is still held back until the delay has passed, and time warp can
        // take precedence on the same call.
        if ( player.skillManager.IsEnableRecall && ( null == this.Recall ) && this.CheckCanRecall( player ) )
        {
            this.Recall = SelectState( player, this.RecallLand, this.RecallMove, this.RecallAir );
        }

        // This also returns before the decrement, so the delay pauses on calls that return time
        // warp.
        if ( this.CheckCanTimeWarp( player ) )
        {
            return this.TimeWarp;
        }
		this.recallRepeateFrame--;
		// For example, a counter set to 0 becomes negative on the first decrement, so a pending
		// recall fires on that call; after Reset from a recall state it must first count down from
		// PLDef.recallRepeateFrame.
		if ( this.recallRepeateFrame.IsNegative && ( null != this.Recall ) )
        {
            return this.Recall;
        }

        return null;
    }

    private bool CheckCanRecall( Player player )
    {
        return player.input[ Player.Input.Recall ];
    }

    private bool CheckCanTimeWarp( Player player )
    {
        return player.input[ Player.Input.TimeWarp ] && player.skillManager.IsEnableTimeWarp && player.IsCanCallEvent; 
    }

    /// <summary>
    /// Passing null for lastState is treated like any non-recall previous state.
    /// </summary>
    internal void Reset( CharacterState lastState )
    {
        this.Recall = null;
        if ( null != lastState )
        {
            // Only leaving one of the three recall states starts the repeat delay, which keeps a
            // held recall button from retriggering at once.
            if ( ( lastState is PlayerStateRecallLand ) ||
                 ( lastState is PlayerStateRecallMove ) ||
                 ( lastState is PlayerStateRecallAir ) )
            {
                this.recallRepeateFrame.Set( PLDef.recallRepeateFrame );
                return;
            }
        }

        // Zero lets a pending recall through on the first call after the reset.
        this.recallRepeateFrame.Set( 0 );

    }
}
