/*
 * Guard reaction: the enemy is pushed back at 0.8 times the normal knockback and returns to
 * waiting when the guard animation ends. A knockback request during the state resets the speed
 * each time.
 */
using UnityEngine;
using Box2D;

public class EnemyStateGuard : EnemyStateBase
{
    public EnemyStateGuard(EnemyBase enemy) : base(enemy) { }

    protected override void EventCheck()
    {
        if(Enemy.anime.IsEndNowStateAnime(Enemy, 0)) {
            SetWaitState();
        }
    }

    public override void Update()
    {
        SetKnockBack();
        // force applies the knockback even while motion drives movement.
        UpdateKnockBack(Enemy.KnockBackDecRate, true);
    }

    public override void InState()
    {
        SetTurn();

        knockBackSpd = Enemy.PlayerInfo.IsPlayerLeft() ? Enemy.KnockBackSpd : -Enemy.KnockBackSpd;
        knockBackSpd *= 0.8f;
        Enemy.CrashObjectSafe();
        Enemy.ActionGuard();
    }

    public override void OutState()
    {
        // Leaving resets AttackInterval to 0 and clears the guard and knockback flags.
        Enemy.AttackInterval = 0;
        Enemy.IsGuarded = false;
        Enemy.IsKnockBack = false;

    }
}
