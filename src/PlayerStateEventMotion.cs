/*
 * Plays a named event motion and returns to Wait when it is over. GetStateAnimeName builds the
 * animator clip name from MotinoName and the facing suffix and stores it. EventCheck relies on
 * that stored name to tell whether the animator is still in the clip.
 */
using UnityEngine;

/// <summary>
/// ステートからのイベントモーション再生
/// </summary>
public class PlayerStateEventMotion : PlayerStateWait
{
    public PlayerStateEventMotion(Player player) : base(player)
    {
        // Defaults to "Idle" until a caller sets another motion.
        MotinoName = "Idle";
    }

    public string MotinoName { get; set; }


    public string CurrentMotinoName { get; set; }

    #region PlayerStateBase


    protected override void EventCheck()
    {
        var animeState = Player.anime.GetCurrentAnimatorStateInfo(0);
        // The player leaves the state on any of three conditions: an end request, the animator no
        // longer being in the stored clip, or a non-looping clip reaching normalizedTime 1.
        // Looping clips end only by request or a clip change.
        if (Player.EventMotionEndRequest || !animeState.IsName(CurrentMotinoName) || (!animeState.loop && 1 <= animeState.normalizedTime))
        {
            // Both request flags are cleared so a stale request does not affect the next event
            // motion.
            Player.EventMotionRequest = false;
            Player.EventMotionEndRequest = false;
            SetNextState<PlayerStateWait>();
        }
    }
    #endregion

    public override string GetStateAnimeName()
    {
        PlayerAnimeManager playerAnimeManager = Player.anime as PlayerAnimeManager;
        // For example, MotinoName "Idle" becomes "Idle" plus the current facing suffix, and
        // EventCheck matches against that full name.
        CurrentMotinoName = MotinoName + PlayerAnimeManager.GetDirSuffix(Player.FrontDir);
        return CurrentMotinoName;
    }
}
