/*
 * Airborne movement that heads in the facing direction while holding the enemy at height PutY. It
 * drops back to waiting on damage, on an attack request or when the player is not in front, and it
 * stops the body first.
 */
using UnityEngine;
using Box2D;

public class EnemyStateFlying : EnemyStateBase
{
    public EnemyStateFlying(EnemyBase enemy) : base(enemy) {}

    protected override void EventCheck()
    {
        if(Enemy.IsNowDamageAction || Enemy.input[EnemyBase.Input.Attack] || !Enemy.PlayerInfo.IsPlayerFront()) {
            Enemy.MainBody.body.Body.SetLinearVelocity(new b2Vec2(0, 0));
            SetWaitState();
        }
    }

    public override void Update()
    {
        if(!Enemy.IsMotionMove && !Enemy.IsNowMoveStop) {
            // Horizontal motion stops within MoveDistance of the player or when the player is out
            // of search range.
            bool bIsClose = Enemy.PlayerInfo.GetPlayerDistanceX() < Enemy.MoveDistance || !Enemy.PlayerInfo.InSearchRange();
            float x = Enemy.FrontDir == EnemyBase.Dir.Left ? -Enemy.MoveSpeed : Enemy.MoveSpeed;
            // Vertical speed is 2 toward PutY, doubled to 4 while horizontal motion is stopped,
            // and 0 within 0.1 of PutY; for example, at y 4.5 with PutY 5 the enemy climbs at 2.
            float y = Enemy.PutY < Enemy.transform.position.y ? -2 : 2;
            if(Mathf.Abs(Enemy.PutY - Enemy.transform.position.y) < 0.1f) {
                y = 0;
            }
            b2Vec2 velocity = new b2Vec2((bIsClose) ? 0 : x, y * (bIsClose ? 2 : 1));
            Enemy.MainBody.body.Body.SetLinearVelocity(velocity);
        }
    }

    public override void InState()
    {
        SetTurn();
        Enemy.ActionMove();
        Enemy.IsNowMoveStop = Enemy.IsExistMoveStopEvent;
    }
}
