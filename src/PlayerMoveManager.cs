/*
 * Sets the player's ground walking velocity. UpdateModule counts how many consecutive frames a
 * horizontal input has been held. SetMoveForce turns that count into a speed that ramps to the
 * maximum over six frames. It points the speed along the slope under the player's facing side and
 * adds the footing's motion. The move is applied only when the player is landed, has no wall ahead
 * and, unless told otherwise, has horizontal input. The module also offers helpers to zero
 * horizontal speed and to apply a fixed knockback.
 */
using UnityEngine;

using Box2D;

public class PlayerMoveManager : PlayerModuleBase
{
    float MoveSpeedMax = 10.0f;
    /// <summary>
    /// Number of frames the speed ramp takes to reach MoveSpeedMax.
    /// </summary>
    const int becomMaximumSpeedFrame = 6;
    int moveContinueFrame;


    IFootingManager footingManager;

    public PlayerMoveManager(Player player, ICharacterInputInterface input, IFootingManager footingManager)
        :base(player)
    {
        this.footingManager = footingManager;
    }

    public override void UpdateModule()
    {
        UpdateMoveContinueFrame();
    }

    void UpdateMoveContinueFrame()
    {
        // The non-short-circuit | reads both inputs; either one held keeps the count growing.
        if (Player.input[Character.Input.MoveLeft] | Player.input[Character.Input.MoveRight])
        {
            this.moveContinueFrame++;
        }
        else
        {
            this.moveContinueFrame = 0;
        }
    }

    public void SetMoveForce(float speedScale, bool needInput = true)
    {
        if (!CanSetPlayerMoveForce(needInput))
        {
            return;
        }

        b2Vec2 velocity = CalcMoveSpeedVelocity(speedScale);
        // When the footing manager reports no landing, vertical speed from gravity or a jump is
        // kept instead of the slope-derived value.
        if (!footingManager.IsLanding) { velocity.y = Player.MainBody.LinearVelocity.y; }

        Player.MainBody.LinearVelocity = velocity;
        Player.SetHiFriction(false);
    }

    b2Vec2 CalcMoveSpeedVelocity(float speedScale)
    {
        Vector3 velocity = footingManager.FootingObjectVelocity;


        int frameCount = GetMoveContinueFrame();
        // The ramp factor comes from GetMoveContinueFrame. Factors 1, 3 and 6 give about 1.67, 5
        // and 10 at scale 1.
        float speed = MoveSpeedMax * (frameCount / (float)becomMaximumSpeedFrame) * speedScale;
        b2Vec2 dir = CalcMoveDir();
        dir = UtilB2D.Mul(dir, speed);
        dir.x += velocity.x;
        // While the body is still rising faster than the jump threshold, its vertical speed is
        // kept so walking does not cut the jump short.
        if (PlayerJumpManager.JumpUpForceThreshold <= this.Player.MainBody.LinearVelocity.y)
        {
            dir.y = this.Player.MainBody.LinearVelocity.y;
        }
        else
        {
            // Only upward footing motion is added, so a descending platform does not pull the
            // player down through this path.
            if (0f < velocity.y)
            {
                dir.y += velocity.y;
            }
        }


        return dir;
    }


    b2Vec2 CalcMoveDir()
    {
        // 角度からベクトルを算出する
        b2Vec2 ret = new b2Vec2(1, 0);
        if (Player.FrontDir == CharacterBase.Dir.Left)
        {
            b2Vec2 v = new b2Vec2(-1, 0);
            // The angle is in degrees. On a 30° slope facing right the direction is about (0.866,
            // 0.5); facing left, (-1, 0) is rotated by the left-side angle.
            ret = Box2D.Box2D.b2Mul(new b2Rot(footingManager.LeftFootingAngle * Mathf.Deg2Rad), v);
        }
        else
        {
            b2Vec2 v = new b2Vec2(1, 0);
            ret = Box2D.Box2D.b2Mul(new b2Rot(footingManager.RightFootingAngle * Mathf.Deg2Rad), v);
        }
        return ret;
    }

    int GetMoveContinueFrame()
    {
        if (this.moveContinueFrame >= becomMaximumSpeedFrame)
        {
            return becomMaximumSpeedFrame;
        }

        // The count is offset by one so even the first frame moves, and it is capped at 6.
        return this.moveContinueFrame + 1;
    }


    /// <summary>
    /// 所定の条件を満たしている場合のみプレイヤーの移動速度を設定する
    /// </summary>
    /// <param name="needInput"></param>
    /// <returns></returns>
    bool CanSetPlayerMoveForce(bool needInput)
    {
        if (!this.Player.statusFlag[Character.StatusFlag.IsLanding])
        {
            return false;
        }

        // 進行方向に壁がある場合加速はしない
        if (ExistFrontWall())
        {
            return false;
        }

        // IsInputSide is true when neither horizontal input is held, so with needInput set the
        // move is skipped without input.
        if (IsInputSide() && needInput)
        {
            return false;
        }

        return true;
    }

    bool IsInputSide()
    {
        return !(Player.input[Character.Input.MoveLeft] | Player.input[Character.Input.MoveRight]);
    }

    /// <summary>
    /// 進行方向に壁があるか。
    /// </summary>
    /// <returns></returns>
    bool ExistFrontWall()
    {
        // 右方向でかつ、右壁あり
        if (Player.FrontDir == CharacterBase.Dir.Right && footingManager.ExistRightWall)
        {
            return true;
        }

        // 左方向でかつ、左壁あり
        if (Player.FrontDir == CharacterBase.Dir.Left && footingManager.ExistLeftWall)
        {
            return true;
        }

        return false;
    }

    public void ClearXVelocity()
    {
        b2Vec2 velocity = this.Player.MainBody.LinearVelocity;
        velocity.x = 0;
        this.Player.MainBody.LinearVelocity = velocity;
    }

    public void AddKnockBack(float xDir)
    {
        // Replaces the whole velocity with (10, 10), mirrored in x for a negative xDir. Zero
        // pushes to the right.
        b2Vec2 velocity = new b2Vec2(10, 10);
        if (0 > xDir)
        {
            velocity.x *= -1;
        }

        this.Player.MainBody.LinearVelocity = velocity;
    }
}
