/*
 * Idle state and main decision point. EventCheck checks in priority order: death, then damage
 * (guard or damage states), then, while landed or flying, attack, no-move, flying and the kinds of
 * movement, and last it restarts the wait when its animation ends. It also runs the landing action
 * on the call where the enemy first lands.
 */
using UnityEngine;

public class EnemyStateWait : EnemyStateBase
{
    /// <summary>
    /// Holds IsLanding from the previous call; it is updated at the end of every EventCheck.
    /// </summary>
    bool isLanding = false;
    // Constructor.
    public EnemyStateWait(EnemyBase enemy)
        : base(enemy) { }

    // Event check.
    protected override void EventCheck()
    {
        if(Enemy.IsDead) {
            SetNextState<EnemyStateDead>();
        }
        else if(Enemy.IsNowDamageAction) {
            // A guarded hit goes to the guard state; any other hit goes to a damage state and then
            // calls CrashObjectSafe.
            if(Enemy.IsGuarded) {
                SetGuardState();
            }
            else {
                if(Enemy.IsOptionCrashed) {
                    SetNextState<EnemyStateOptionDamage>();
                }
                else {
                    SetDamageState();
                }
                Enemy.CrashObjectSafe();
            }
        }
        else if(Enemy.statusFlag[Character.StatusFlag.IsLanding] || Enemy.IsFlyingMove) {
            if(Enemy.input[EnemyBase.Input.Attack]) {
                SetAttackState();
            }
            else if(Enemy.IsNoMove) {
                SetNextState<EnemyStateNoMove>();
            }
            else if(Enemy.IsFlyingMove) {
                SetNextState<EnemyStateFlying>();
            }
            else if(CheckMove()) {
                // Jump movers hop, dash movers start with EnemyStateSpin, and the rest walk.
                if(Enemy.IsJumpMove) {
                    SetNextState<EnemyStateJumping>();
                }
                else if(Enemy.IsDashMove) {
                    SetNextState<EnemyStateSpin>();
                }
                else {
                    SetMoveState();
                }
            }
            else if(Enemy.anime.IsEndNowStateAnime(Enemy, 0)) {
                SetWaitState();
            }

            // Runs even after a transition was requested, so the landing action plays when
            // IsLanding turns from false to true.
            if(!isLanding && Enemy.statusFlag[Character.StatusFlag.IsLanding]) {
                Enemy.ActionLanding();
            }
        }

        isLanding = Enemy.statusFlag[Character.StatusFlag.IsLanding];
    }

    // Frame Update.
    public override void Update()
    {
    }

    // In state.
    public override void InState()
    {
        Enemy.ActionIdle();
    }

    public override void OutState()
    {
        // Leaving the wait clears horizontal speed and keeps vertical speed.
        ClearXVelocity();
    }
    void ClearXVelocity()
    {
        var velocity = Enemy.MainBody.LinearVelocity;
        velocity.x = 0;
        Enemy.MainBody.LinearVelocity = velocity;
    }
}
