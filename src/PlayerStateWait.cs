/*
 * Standing idle state and the hub of the player's ground transitions. Each event check handles
 * damage, then the landing choices, then a jump within the leave-floor window, and otherwise
 * falling. While idle outside events, a random countdown of 300 to 1199 frames occasionally plays
 * a special idle motion. On exit it records whether the player reversed direction quickly, and
 * Move reads that to pick a turn clip.
 */
using UnityEngine;
using System;

public class PlayerStateWait : PlayerStateBase
{
    /// <summary>
    /// A stop-and-reverse counts as a turn only while continueCount is below this value of 15.
    /// </summary>
    static readonly uint 		PlayerTurnFrame 			= 15;
    /// <summary>
    /// This is the facing at entry, which is compared with the held input on exit to detect a
    /// reversal.
    /// </summary>
    protected CharacterBase.Dir inDir;
    private Frame specialAnimeCheckFrame = new Frame( 10 );

    public PlayerStateWait( Player player )
        : base( player )
    {
        this.attackEventCheck = new AttackEventCheck();
        this.specialActionEventCheck = new SpecialActionEventCheck();
        // The timer is also reset on every entry, so this first setting matters only before the
        // state is first entered.
        this.SetSpecialAnimeWaitFrame();
    }

    /// <summary>
    /// This is written only in OutState, and Move reads it through its LastState.
    /// </summary>
    public bool IsTurnEnd
    {
        get;
        private set;
    }

    protected override void EventCheck()
    {
        var attackState          = this.attackEventCheck.GetNextState( this.Player );
        var specialActionHandler = this.specialActionEventCheck.GetNextState( this.Player );

        if ( this.Player.statusFlag[ Player.StatusFlag.IsDamaged ] )
        {
            this.SetNextState<PlayerStateDamaged>();
        }
        else if ( this.Player.statusFlag[ Character.StatusFlag.IsLanding ] )
        {
            this.CheckLandingState( attackState, specialActionHandler );
        }
        else if ( this.Player.footingManager.IsImmediatelyLeaveFloor )
        {
            if ( this.Player.input[ Character.Input.Jump ] )
            {
                this.SetNextState<PlayerStateJumpStart>();
            }
        }
        else
        {
            this.SetNextState<PlayerStateJumpDown>();
        }
    }

    /// <summary>
    /// This is virtual so look states can drop the duck and look-up branches. The order sets
    /// priority when several inputs are held; for example, jump plus right gives JumpStart.
    /// </summary>
    protected virtual void CheckLandingState( System.Type attackState, System.Type specialAction )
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
        else if ( this.Player.input[ Player.Input.Duck ] )
        {
            this.SetNextState<PlayerStateDuck>();
        }
        else if ( this.Player.input[ Player.Input.LookUp ] && !this.Player.IsInEvent )
        {
            this.SetNextState<PlayerStateLookUp>();
        }
    }

    public override void Update()
    {
        // Special idles are suppressed during events, and the countdown is not advanced then
        // either.
        if ( !this.Player.IsInEvent )
        {
            this.UpdateSpecialIdle();
        }
    }

    private void UpdateSpecialIdle()
    {
		this.specialAnimeCheckFrame--;
		// When the countdown runs out it is rearmed whether or not a motion played, so a non-idle
		// clip only delays the next try by a new random period.
		if ( !this.specialAnimeCheckFrame.IsPositive )
        {
            var animeManager = this.Player.anime as PlayerAnimeManager;
            // A special motion plays only over the plain idle clip for either facing, so landing
            // and other clips are not cut off.
            if ( animeManager.GetCurrentAnimatorStateInfo( 0 ).IsName( "Idle_L" ) ||
                 animeManager.GetCurrentAnimatorStateInfo( 0 ).IsName( "Idle_R" ) )
            {
                this.PlaySpecialIdleMotion( animeManager );
            }
            this.SetSpecialAnimeWaitFrame();
        }
    }

    private void PlaySpecialIdleMotion( PlayerAnimeManager animeManager )
    {
        var count = this.Player.skillManager.specialIdleList.Count;
        // An empty list plays nothing. Otherwise one entry is picked uniformly, since the int
        // overload of Range excludes its upper bound.
        if ( 0 < count )
        {
            var anime = this.Player.skillManager.specialIdleList[ UnityEngine.Random.Range( 0, count ) ];
            animeManager.PlayAnime( anime );
        }
    }

    public override void OutState()
    {
        // This runs on exit, when nextStateType is already known.
        this.IsTurnEnd = this.CheckIsTurnEnd();
    }

    private bool CheckIsTurnEnd()
    {
        // Only a Move, Wait, Move sequence can count as a turn. For example, walking right,
        // stopping, and pressing left while continueCount is 10 gives true; the same press at 20,
        // or pressing right again, gives false.
        if ( this.IsMoveState( this.nextStateType ) && this.IsMoveState( this.LastState.GetType() ) )
        {
            bool inputSideReverse = ( ( ( this.inDir == CharacterBase.Dir.Right ) && this.Player.input[ Character.Input.MoveLeft ] )
                                     || ( ( this.inDir == CharacterBase.Dir.Left ) && this.Player.input[ Character.Input.MoveRight ] ) );
            if ( ( this.continueCount < PlayerStateWait.PlayerTurnFrame ) && inputSideReverse )
            {
                return true;
            }
        }

        return false;
    }

    private bool IsMoveState( System.Type state )
    {
        return ( state == typeof( PlayerStateMove ) );
    }

    #region implemented abstract members of CharacterState

    public override void InState()
    {
        base.InState();
        // CheckIsTurnEnd compares input against this stored entry facing, not against the current
        // facing.
        this.inDir	= this.Player.FrontDir;
		this.SetSpecialAnimeWaitFrame();
        // This restarts the sub animator's idle clip from its beginning on each entry.
        this.Player.subAnimator.Play("idle", 0, 0.0f);
    }

    void SetSpecialAnimeWaitFrame()
    {
        // The upper bound is exclusive, so the delay is 300 to 1199 frames.
        this.specialAnimeCheckFrame.Set( UnityEngine.Random.Range( 300, 1200 ) );
    }

    #endregion

    public virtual string GetStateAnimeName()
    {
        var animeManager = this.Player.anime as PlayerAnimeManager;
        // After a fall, the landing clip for the current facing is used; otherwise the idle name
        // is converted to the current facing.
        if ( this.LastState is PlayerStateJumpDown )
        {
            return "Landing" + PlayerAnimeManager.GetDirSuffix( this.Player.FrontDir );
        }

        return animeManager.ConvertLRAnimeName( "Idle" );
    }
}
