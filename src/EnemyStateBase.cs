/*
 * Shared base for the enemy states: each subclass overrides EventCheck, Update, InState and
 * OutState and uses these helpers to choose the next state and move the body. The next-state
 * helpers take the first entry of the enemy's list for that kind of state and, except for attacks,
 * fall back to a default class when the list is empty. Knockback is held in two fields that
 * InState sets and UpdateKnockBack decays each frame.
 */
using UnityEngine;
using Box2D;

public abstract class EnemyStateBase : CharacterState
{
    private EnemyBase enemy;
    /// <summary>
    /// Horizontal knockback velocity; it is multiplied by the given rate on every applied update.
    /// </summary>
    protected float knockBackSpd = 0;
    protected float deadBackSpdY = 0;

    public EnemyStateBase(EnemyBase enemy)
    {
        Enemy = enemy;
    }

    public EnemyBase Enemy { get => enemy; set => enemy = value; }

    public override void InState()
    {
    }

    public override void OutState()
    {
    }

    protected void SetWaitState()
    {
        // An enemy with a turn animation goes through EnemyStateTurn when the player is not in
        // front; otherwise the first custom wait state or EnemyStateWait is used.
        if(Enemy.TurnMotionExist && !Enemy.PlayerInfo.IsPlayerFront()) {
            SetNextState<EnemyStateTurn>();
        }
        else {
            if(Enemy.WaitStateList.Count > 0) {
                SetNextState(Enemy.WaitStateList[0]);
            }
            else {
                SetNextState<EnemyStateWait>();
            }
        }
    }

    protected void SetMoveState()
    {
        if(Enemy.MoveStateList.Count > 0) {
            SetNextState(Enemy.MoveStateList[0]);
        }
        else {
            SetNextState<EnemyStateMove>();
        }
    }

    protected void SetAttackState()
    {
        // No fallback here: with an empty AttackStateList no transition is requested.
        if(Enemy.AttackStateList.Count > 0) {
            SetNextState(Enemy.AttackStateList[0]);
        }
    }

    protected void SetDamageState()
    {
        if(Enemy.DamageStateList.Count > 0) {
            SetNextState(Enemy.DamageStateList[0]);
        }
        else {
            SetNextState<EnemyStateDamage>();
        }
    }

    protected void SetGuardState()
    {
        if(Enemy.GuardStateList.Count > 0) {
            SetNextState(Enemy.GuardStateList[0]);
        }
        else {
            SetNextState<EnemyStateGuard>();
        }
    }

    protected bool CheckMove()
    {
        return (Enemy.statusFlag[Character.StatusFlag.IsLanding] || Enemy.IsFlyingMove)
            && (Enemy.input[Character.Input.MoveLeft] || Enemy.input[Character.Input.MoveRight])
            && !ExistFrontWall();
    }

    protected bool ExistFrontWall()
    {
        if(Enemy.footingManager.ExistLeftWall && Enemy.FrontDir == EnemyBase.Dir.Left) {
            // A wall on the facing side blocks only if its filter is not FALL_OBJ; a wall on the
            // other side is ignored.
            return Enemy.footingManager.LeftFootingFilterType != PhysicsObject.CollisionFilterType.FALL_OBJ;
        }
        else if(Enemy.footingManager.ExistRightWall && Enemy.FrontDir == EnemyBase.Dir.Right) {
            return Enemy.footingManager.RightFootingFilterType != PhysicsObject.CollisionFilterType.FALL_OBJ;
        }
        return false;
    }

    protected void UpdateKnockBack(float rate, bool force = false)
    {
        // Skipped while IsMotionMove is set, unless force is true.
        if(force || !Enemy.IsMotionMove) {
            var pb = Enemy.GetComponent<PhysicsObject>();

            // Y keeps the body's current speed unless the enemy is dead and its configured
            // DeadBackSpdY is positive. The local deadBackSpdY drops by one per call, so from 3
            // the applied y runs 3, 2, 1, 0, -1. With rate 0.5, a knockBackSpd of 4 gives x speeds
            // of 4, 2 and 1 over three calls.
            pb.LinearVelocity
                = new b2Vec2(knockBackSpd, Enemy.IsDead && Enemy.DeadBackSpdY > 0 ? deadBackSpdY : pb.LinearVelocity.y);
            knockBackSpd *= rate;
            deadBackSpdY--;
        }
    }

    protected void SetKnockBack()
    {
        if(Enemy.IsKnockBack) {
            Enemy.SetGuardEffect();

            // Consumes the knockback request once, giving a positive speed when the player is on
            // the left.
            knockBackSpd = Enemy.PlayerInfo.IsPlayerLeft() ? Enemy.KnockBackSpd : -Enemy.KnockBackSpd;
            Enemy.IsKnockBack = false;
        }
    }

    public void SetTurn()
    {
        // Enemies with a turn animation are not flipped here, because SetWaitState sends them
        // through EnemyStateTurn instead.
        if(Enemy.PlayerInfo.IsPlayerFront() || Enemy.TurnMotionExist) {
            return;
        }

        SetTurnDir();
    }

    public void SetTurnDir()
    {
        // Compared as integers because FrontDir is an EnemyBase.Dir while the constants are
        // CharacterBase.Dir.
        Enemy.SetTurnDir((int)Enemy.FrontDir == (int)CharacterBase.Dir.Left ? CharacterBase.Dir.Right : CharacterBase.Dir.Left);
    }
}
