/*
 * Turn animation state: pending knockback keeps being applied, and when the animation ends or
 * damage comes, the facing is flipped, the enemy returns to waiting and the turn-end action runs.
 */
using UnityEngine;
using Box2D;

public class EnemyStateTurn : EnemyStateBase
{
    public EnemyStateTurn(EnemyBase enemy) : base(enemy) { }

    protected override void EventCheck()
    {
        if(Enemy.IsNowDamageAction || Enemy.anime.IsEndNowStateAnime(Enemy, 0)) {
            SetTurnDir();

            SetWaitState();

            Enemy.ActionTurnEnd();
        }
    }

    public override void Update()
    {
        SetKnockBack();
        UpdateKnockBack(Enemy.KnockBackDecRate, true);
    }

    public override void InState()
    {
        Enemy.ActionTurn();
    }
}
