/*
 * Hopping movement. jumpY is both the upward speed and a countdown. Once it reaches 0 and the
 * enemy is landed, the state passes to EnemyStateLanding, which leads back here, so the two states
 * loop.
 */
using UnityEngine;
using Box2D;

public class EnemyStateJumping : EnemyStateBase
{
    float jumpX, jumpY;

    public EnemyStateJumping(EnemyBase enemy) : base(enemy) { }

    protected override void EventCheck()
    {
        if(Enemy.IsNowDamageAction || Enemy.IsNoMove) {
            SetWaitState();
            jumpY = 0;
        }
        else if(Enemy.statusFlag[Character.StatusFlag.IsLanding] && jumpY <= 0) {
            SetNextState<EnemyStateLanding>();
        }
    }

    public override void Update()
    {
        // With JumpPowerY 10 the upward speed runs 10, 9 and so on down to 1 over ten updates;
        // after that, velocity is no longer set here.
        if(jumpY > 0) {
            var pb = Enemy.GetComponent<PhysicsObject>();

            // Horizontal speed is 0 when the player is out of search range.
            pb.LinearVelocity = new b2Vec2(Enemy.PlayerInfo.InSearchRange() ? jumpX : 0, jumpY);
            jumpY--;
        }
    }

    public override void InState()
    {
        if(!Enemy.PlayerInfo.IsPlayerFront()) {
            SetTurn();
        }
        Enemy.ActionJumping();

        jumpY = Enemy.JumpPowerY;
        jumpX = Enemy.PlayerInfo.IsPlayerLeft() ? -Enemy.JumpPowerX : Enemy.JumpPowerX;
    }

    public override void OutState()
    {
        var pb = Enemy.GetComponent<PhysicsObject>();
        pb.LinearVelocity = new b2Vec2(0, 0);
    }
}
