/*
 * Charge movement: for a counted number of frames the body moves at MoveSpeed in the facing
 * direction. When the count runs out or a wall is ahead, it stops and passes to EnemyStateImpact.
 */
using UnityEngine;
using Box2D;

public class EnemyStateDash : EnemyStateBase
{
    Frame waitTimer = new Frame(0);

    // Constructor.
    public EnemyStateDash(EnemyBase enemy) : base(enemy) { }


    // Event check.
    protected override void EventCheck()
    {
        if(Enemy.IsCrashRequest) {
            SetWaitState();
            Enemy.IsGuarded = false;
        }
        else if(waitTimer <= 0 || ExistFrontWall()) {
            SetNextState<EnemyStateImpact>();
            Enemy.MainBody.body.Body.SetLinearVelocity(new b2Vec2(0, 0));
        }
    }

    // Frame Update.
    public override void Update()
    {
        waitTimer--;

        // Starting from 60, the dash action fires when the count is 56, 48 and so on down to 0.
        if(waitTimer % 8 == 0) {
            Enemy.ActionDash();
        }

        b2Vec2 velocity = new b2Vec2(Enemy.FrontDir == EnemyBase.Dir.Left ? -Enemy.MoveSpeed : Enemy.MoveSpeed, 0);
        // While not touching the ground, a downward speed equal to MoveSpeed is added.
        if(!Enemy.statusFlag[Character.StatusFlag.IsLandingTouch]) {
            velocity.y -= Enemy.MoveSpeed;
        }

        Enemy.MainBody.body.Body.SetLinearVelocity(velocity);
    }

    // In state.
    public override void InState()
    {
        waitTimer.Set(60);
    }
}
