/*
 * Drives the player's jump on the Box2D main body. InitializeJump sets the take-off velocity from
 * the current motion and the footing's motion, and lowers friction. During the rise, each
 * AddJumpForce call adds one frame of upward impulse plus air steering, and counts frames so
 * callers can end the rise. UpdateModule caps upward speed every frame and records the peak
 * vertical speed. FinalizeJump restores high friction, so it is meant to pair with InitializeJump.
 * CalcSideMoveVelocity and CutWallHitVelocity shape horizontal speed, and the final clamp depends
 * on the start velocity captured at take-off.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;

using UnityEngine;

using Box2D;

public class PlayerJumpManager : PlayerModuleBase
{
    private IFootingManager footingManager;
    private ICharacterInputInterface input;
    /// <summary>
    /// Counts AddJumpForce calls since the last InitializeJump; the two IsEnd properties read it.
    /// </summary>
    private int jumpContinueFrame;

    private static readonly int JumpMaxFrame = 7;
    private static readonly float JumpHeight = 3.0f;
    /// <summary>
    /// Static initializers run in textual order, so JumpMaxFrame and JumpHeight must stay above
    /// this line. Otherwise CalcJumpUpForce would see zeros and divide by zero.
    /// </summary>
    private static readonly float JumpUpForce = CalcJumpUpForce();
    private static readonly float FallStartVelocityY = 0.5f;
    private static readonly int JumpUpForceFrameMin = 4;

    private static readonly float InitVelocity = 1.5f;
    private static readonly float MaxMoveVelocity = 6.27f;

    private static readonly int JumpSideKeyInputFrame = 20;
    /// <summary>
    /// (6.27 - 1.5) / 20 = 0.2385 per call, so about 20 held frames take air speed from 1.5 to the
    /// cap.
    /// </summary>
    private static readonly float JumpAddVelocity = (MaxMoveVelocity - InitVelocity) / JumpSideKeyInputFrame;

    /// <summary>
    /// Worth five frames of jump impulse. The move manager also reads it to decide whether the body
    /// is still rising from a jump.
    /// </summary>
    public static float JumpUpForceThreshold = JumpUpForce / Frame.FPS * 5;

    private Vector2 jumpStartPos = new Vector2();
    private Vector2 jumpStartVelocity = new Vector2();
    private Vector2 jumpStartFootingVelocity = new Vector2();
    /// <summary>
    /// The largest absolute vertical speed seen since InitializeJump reset it to zero.
    /// </summary>
    public float fallSpeedMaxY { get; private set; }
    public bool IsEndJumpUpFrame { get { return jumpContinueFrame >= JumpMaxFrame; } }
    /// <summary>
    /// Becomes true on the fifth AddJumpForce call, while IsEndJumpUpFrame needs seven.
    /// </summary>
    public bool IsEndMinimumJumpUpFrame { get { return jumpContinueFrame > JumpUpForceFrameMin; } }

    public PlayerJumpManager(Player player, ICharacterInputInterface input, IFootingManager footingManager)
        : base(player)
    {
        this.input = input;
        this.footingManager = footingManager;
    }

    public override void UpdateModule()
    {
        b2Vec2 velocity = Player.MainBody.LinearVelocity;
        // Only upward speed is capped at 25; falling speed is left unchanged here.
        velocity.y = Mathf.Min(velocity.y, 25f);
        fallSpeedMaxY = Mathf.Max(fallSpeedMaxY, Mathf.Abs(velocity.y));
        Player.MainBody.LinearVelocity = velocity;
    }

    public void AddJumpForce(PhysicsObject body)
    {
        b2Vec2 velocity = body.LinearVelocity;
        // One frame's share of JumpUpForce, so roughly 131 / FPS per call.
        velocity.y += JumpUpForce / Frame.FPS;
        body.LinearVelocity = velocity;
        AddJumpSideForce(body);
        jumpContinueFrame++;
    }

    public void AddJumpSideForce(PhysicsObject body, float velocityScale = 1.0f)
    {
        b2Vec2 velocity = body.LinearVelocity;
        CalcSideMoveVelocity(velocity, velocityScale);
        CutWallHitVelocity(ref velocity);

        // The cap is the larger of walk speed and take-off speed. A jump started at 8 can keep 8,
        // while one started at 2 is held to 6.27.
        float MaxVelocity = Mathf.Max(MaxMoveVelocity, Mathf.Abs(jumpStartVelocity.x));
        velocity.x = Mathf.Clamp(velocity.x, -MaxVelocity, MaxVelocity);
        body.LinearVelocity = velocity;
    }

    void CalcSideMoveVelocity(b2Vec2 velocity, float velocityScale)
    {
        // velocityScale is applied here and again when the speed is added, so a scale of 0.5 gives
        // a quarter step.
        float addVel = JumpAddVelocity * velocityScale;

        if (input[Character.Input.MoveRight] || input[Character.Input.MoveLeft])
        {
            // While below 1.5 in the pressed direction the step is multiplied by 8, giving 1.908
            // at scale 1 for a quick start.
            if (input[Character.Input.MoveRight] && velocity.x < InitVelocity) { addVel *= 8f; }
            if (input[Character.Input.MoveLeft] && velocity.x > -InitVelocity) { addVel *= 8f; }

            // When both directions are held, left takes priority.
            if (input[Character.Input.MoveLeft])
            {
                if (velocity.x > -MaxMoveVelocity)
                {
                    velocity.x += -addVel * velocityScale;
                }
            }
            else if (input[Character.Input.MoveRight])
            {
                if (velocity.x < MaxMoveVelocity)
                {
                    velocity.x += addVel * velocityScale;
                }
            }
        }
        // 移動中にAir行動に移行したとき、移行時の移動を継続する（補正あり）
        else if (Mathf.Abs(jumpStartFootingVelocity.x) < Mathf.Abs(velocity.x))
        {
            // Below 0.05 the speed snaps to the footing's speed; otherwise it decays by 0.05 per
            // call toward zero.
            if (Mathf.Abs(velocity.x) < 0.05f)
            {
                velocity.x = jumpStartFootingVelocity.x;
            }
            else
            {
                if (0 < velocity.x)
                {
                    velocity.x -= 0.05f;
                }
                else
                {
                    velocity.x += 0.05f;
                }
            }
        }
    }

    void CutWallHitVelocity(ref b2Vec2 velocity)
    {
        // Speed into a touching wall is removed so the body does not push against it.
        if (this.footingManager.ExistRightWall && 0 < velocity.x)
        {
            velocity.x = 0f;
        }
        if (this.footingManager.ExistLeftWall && velocity.x < 0)
        {
            velocity.x = 0f;
        }
    }

    public void InitializeJump(bool isSetStartForce)
    {
        if (isSetStartForce)
        {
            b2Vec2 velocity = this.Player.MainBody.LinearVelocity;
            // Ground speed is limited to ±1.5 before the footing's velocity is added, so a moving
            // platform adds its own speed to the jump.
            velocity.x = Mathf.Clamp(velocity.x, -InitVelocity, InitVelocity);
            this.jumpStartFootingVelocity = footingManager.FootingObjectVelocity;
            velocity.x += this.jumpStartFootingVelocity.x;
            velocity.y += this.jumpStartFootingVelocity.y;

            // A body already rising faster than the threshold keeps its current velocity
            // unchanged; otherwise vertical speed starts from zero.
            if (JumpUpForceThreshold <= this.Player.MainBody.LinearVelocity.y)
            {
                velocity.x = this.Player.MainBody.LinearVelocity.x;
                velocity.y = this.Player.MainBody.LinearVelocity.y;
            }
            else
            {
                velocity.y = 0;
            }

            this.Player.MainBody.LinearVelocity = velocity;
        }
        else
        {
            // With no footing velocity recorded, the no-input decay in CalcSideMoveVelocity heads
            // toward zero.
            this.jumpStartFootingVelocity = Vector2.zero;
        }

        // Captured after the adjustments above, because AddJumpSideForce uses it for the
        // horizontal cap.
        this.jumpStartVelocity = Box2D.UtilB2D.ToVector2(this.Player.MainBody.LinearVelocity);
        this.jumpContinueFrame = 0;
        // Friction stays low until FinalizeJump sets it high again.
        Player.SetHiFriction(false);
        jumpStartPos = Box2D.UtilB2D.ToVector2(this.Player.MainBody.Position);
        fallSpeedMaxY = 0f;
    }

    public void FinalizeJump()
    {
        Player.SetHiFriction(true);
    }

    /// <summary>
    /// Calls to this method are compiled out unless the DISP_INFO symbol is defined.
    /// </summary>
    [Conditional("DISP_INFO")]
    void DispInfo()
    {
        Debug.Log("length:" + (this.Player.MainBody.Position.x - jumpStartPos.x));
    }

    /// <summary>
    /// ジャンプして上昇してる状態。
    /// </summary>
    public bool IsRise(PhysicsObject body, IFootingManager footing)
    {
        if (footing.IsLanding)
        {
            return false;
        }

        b2Vec2 velocity = body.LinearVelocity;

        // Small upward speeds up to 0.5 already count as not rising, so the fall starts slightly
        // before the apex.
        if (velocity.y > FallStartVelocityY) { return true; };

        return false;
    }


    /// <summary>
    /// Returns the positive root of F² − 30F − 60H/x1² = 0. With 7 frames (x1 ≈ 0.1167) and H = 3,
    /// c ≈ −13224.5 and the root ≈ (30 + 231.9) / 2 ≈ 131.
    /// </summary>
    public static float CalcJumpUpForce()
    {
        float x1 = JumpMaxFrame / 60.0f;
        float a = 1.0f;
        float b = -30.0f;
        float c = -60.0f * JumpHeight / (x1 * x1);
        return (-b + Mathf.Sqrt(b * b - 4f * a * c)) / 2f;
    }
}
