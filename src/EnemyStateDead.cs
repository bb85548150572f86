/*
 * Death sequence: the enemy is knocked back by a speed scaled by DeadBackRate and a vertical speed
 * taken from DeadBackSpdY, and the object is removed once the death animation ends.
 */
using UnityEngine;

public class EnemyStateDead : EnemyStateBase
{
    // Constructor.
    public EnemyStateDead(EnemyBase enemy) : base(enemy) { }


    protected override void EventCheck()
    {
        if(Enemy.anime.IsEndNowStateAnime(Enemy, 0)) {
            Enemy.CrashObjectSafe();
            Enemy.ActionDeadEnd();
        }
    }

    public override void Update()
    {
        UpdateKnockBack(Enemy.KnockBackDecRate);
    }

    public override void InState()
    {
        SetTurn();
        knockBackSpd = Enemy.PlayerInfo.IsPlayerLeft() ? Enemy.KnockBackSpd : -Enemy.KnockBackSpd;
        // Example: KnockBackSpd 6, with the player on the left and DeadBackRate 0.5, gives a speed
        // of 3.
        knockBackSpd *= Enemy.DeadBackRate;
        deadBackSpdY = Enemy.DeadBackSpdY;

        Enemy.ActionDead();
    }

    public override void OutState()
    {
    }
}
