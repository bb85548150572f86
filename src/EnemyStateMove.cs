/*
 * Walking: each Update sets the body velocity to MoveSpeed in the facing direction, turned to
 * match the slope underfoot. EventCheck stops the enemy and hands it to the wait states on damage,
 * on an attack request or when the player is behind. Otherwise, when the move animation ends, the
 * enemy walks again or waits.
 */
using UnityEngine;
using Box2D;

public class EnemyStateMove : EnemyStateBase
{
    // Constructor.
    public EnemyStateMove(EnemyBase enemy) : base(enemy) { }

    // Event check.
    protected override void EventCheck()
    {
        if(Enemy.IsNowDamageAction || Enemy.input[EnemyBase.Input.Attack] || !Enemy.PlayerInfo.IsPlayerFront()) {
            // Only x is cleared, so a fall in progress keeps its vertical speed.
            b2Vec2 velocity = Enemy.MainBody.body.Body.GetLinearVelocity();
            Enemy.MainBody.body.Body.SetLinearVelocity(new b2Vec2(0, velocity.y));
            SetWaitState();
        }
        else if(Enemy.anime.IsEndNowStateAnime(Enemy, 0)) {
            if(CheckMove()) {
                SetMoveState();
            }
            else {
                SetWaitState();
            }
        }
    }

    float GetFootingAngle()
    {
        // Uses the angle of the footing on the input side unless a wall is there; the else branch
        // covers both right input and no input.
        float angle = Enemy.footingManager.FootingAngle;
        if(Enemy.input[Character.Input.MoveLeft]) {
            if(!Enemy.footingManager.ExistLeftWall) {
                angle = Enemy.footingManager.LeftFootingAngle;
            }
        }
        else {
            if(!Enemy.footingManager.ExistRightWall) {
                angle = Enemy.footingManager.RightFootingAngle;
            }
        }

        return angle;
    }

    // Frame Update.
    public override void Update()
    {
        if(!Enemy.IsMotionMove && !Enemy.IsNowMoveStop) {
            b2Vec2 velocity = new b2Vec2(Enemy.FrontDir == EnemyBase.Dir.Left ? -Enemy.MoveSpeed : Enemy.MoveSpeed, 0);
            // Rotates the horizontal speed by the slope angle: a speed of 4 on a 30 degree footing
            // becomes about (3.46, 2).
            velocity = Box2D.Box2D.b2Mul(new b2Rot(GetFootingAngle() * Mathf.Deg2Rad), velocity);
            if(!Enemy.statusFlag[Character.StatusFlag.IsLandingTouch]) {
                velocity.y -= Enemy.MoveSpeed;
            }
            Enemy.MainBody.body.Body.SetLinearVelocity(velocity);
        }
    }

    // In state.
    public override void InState()
    {
        SetTurn();
        Enemy.ActionMove();
        // While IsNowMoveStop is set, Update leaves the velocity alone.
        Enemy.IsNowMoveStop = Enemy.IsExistMoveStopEvent;
    }
}
