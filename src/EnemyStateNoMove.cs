/*
 * Stationary state for IsNoMove enemies: the landing action plays once after the enemy first
 * touches ground, and the no-move animation replays each time it ends. The only way out is death.
 */
using UnityEngine;

public class EnemyStateNoMove : EnemyStateBase
{
    /// <summary>
    /// Set on the first landing; nothing in this class clears it.
    /// </summary>
    bool isLanding;
    // Constructor.
    public EnemyStateNoMove(EnemyBase enemy)
        : base(enemy) { }


    // Event check.
    protected override void EventCheck()
    {
        if(Enemy.IsDead) {
            SetNextState<EnemyStateDead>();
        }
        else if(Enemy.statusFlag[Character.StatusFlag.IsLanding] && !isLanding) {
            Enemy.ActionLanding();
            isLanding = true;
        }
        else if(Enemy.anime.IsEndNowStateAnime(Enemy, 0)) {
            SetNextState<EnemyStateNoMove>();
        }
    }

    // Frame Update.
    public override void Update()
    {
    }

    // In state.
    public override void InState()
    {
        Enemy.ActionNoMove();
    }
}
