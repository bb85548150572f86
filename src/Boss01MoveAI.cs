using UnityEngine;

/// <summary>
/// Steers the boss toward whichever side the player is on.
/// </summary>
public class Boss01MoveAI : EnemyMoveAI
{
    public Boss01MoveAI(EnemyBase enemy, CheckPlayerInfo playerInfo) : base(enemy, playerInfo)
    {

    }

    public override bool IsMoveLeft()
    {
        return playerInfo.IsPlayerLeft();
    }

    public override bool IsMoveRight()
    {
        return playerInfo.IsPlayerRight();
    }
}
