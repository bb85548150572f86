/*
 * Damage reaction: turns the enemy, slides it back with decaying knockback, and leaves when the
 * damage animation ends or a crash is requested.
 */
using UnityEngine;
using Box2D;

public class EnemyStateDamage : EnemyStateBase
{
    // Constructor.
    public EnemyStateDamage(EnemyBase enemy) : base(enemy) { }


    // Event check.
    protected override void EventCheck()
    {
        if(Enemy.anime.IsEndNowStateAnime(Enemy, 0) || Enemy.IsCrashRequest) {
            // Enemies flagged IsNoMove return to EnemyStateNoMove rather than to the wait states.
            if(Enemy.IsNoMove) {
                SetNextState<EnemyStateNoMove>();
            }
            else {
                SetWaitState();
            }
        }
    }

    // Frame Update.
    public override void Update()
    {
        UpdateKnockBack(Enemy.KnockBackDecRate);
    }

    // In state.
    public override void InState()
    {
        SetTurn();
        knockBackSpd = Enemy.PlayerInfo.IsPlayerLeft() ? Enemy.KnockBackSpd : -Enemy.KnockBackSpd;
    }

    // Out State.
    public override void OutState()
    {
        // Every exit clears the knockback, crash and guard flags.
        Enemy.IsKnockBack = false;
        Enemy.IsCrashed = false;
        Enemy.IsGuarded = false;
    }
}
