/*
 * Wind-up before a dash: when the count set to 45 reaches 0 the state passes to EnemyStateDash,
 * unless a crash request sends the enemy back to waiting first.
 */
using UnityEngine;
using Box2D;

public class EnemyStateSpin : EnemyStateBase
{
    Frame waitTimer = new Frame(0);

    public EnemyStateSpin(EnemyBase enemy) : base(enemy) { }


    protected override void EventCheck()
    {
        if(Enemy.IsCrashRequest) {
            SetWaitState();
            Enemy.IsGuarded = false;
        }
        else if(waitTimer <= 0) {
            SetNextState<EnemyStateDash>();
        }
    }

    public override void Update()
    {
        waitTimer--;
    }

    public override void InState()
    {
        SetTurn();

        waitTimer.Set(45);
        Enemy.ActionSpin();
    }
}
