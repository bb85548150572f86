/*
 * Pause between hops: after the landing animation ends it goes back to EnemyStateJumping, or to
 * waiting if damage comes first.
 */
using UnityEngine;

public class EnemyStateLanding : EnemyStateBase
{
    public EnemyStateLanding(EnemyBase enemy) : base(enemy) { }

    protected override void EventCheck()
    {
        if(Enemy.IsNowDamageAction) {
            SetWaitState();
        }
        else if(Enemy.anime.IsEndNowStateAnime(Enemy, 0)) {
            SetNextState<EnemyStateJumping>();
        }
    }

    public override void Update()
    {
    }

    public override void InState()
    {
        Enemy.ActionLanding();

        if(!Enemy.PlayerInfo.IsPlayerFront()) {
            SetTurn();
        }
    }
}
