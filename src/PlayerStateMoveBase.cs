/*
 * Base for skill states used while moving. Each frame, when grounded, it drives the player at 0.8
 * scale only while the held direction matches facing, and otherwise stops horizontal motion. In
 * the air it adds side force at 0.3 scale. Leaving switches high friction on.
 */
using UnityEngine;

public abstract class PlayerStateMoveBase : PlayerStateBase
{
    static readonly float MoveSideMoveScale = 0.8f;
    static readonly float JumpSideMoveScale = 0.3f;

    public PlayerStateMoveBase( Player player )
        : base( player )
    {
    }

    #region implemented abstract members of CharacterState

    public override void Update()
    {
        UpdateAttackMove( this.Player );
    }

    private static void UpdateAttackMove( Player player )
    {
        if ( player.statusFlag[ Character.StatusFlag.IsLanding ] )
        {
            // Pressing against the facing does not turn the player; it clears X velocity, so the
            // player stops rather than backing up.
            if ( player.input[ Character.Input.MoveRight ] && player.FrontDir == CharacterBase.Dir.Right ||
			   player.input[ Character.Input.MoveLeft ] && player.FrontDir == CharacterBase.Dir.Left )
            {
                player.moveManager.SetMoveForce( MoveSideMoveScale );
            }
            else
            {
                player.moveManager.ClearXVelocity();
            }
        }
        else
        {
            player.jumpManager.AddJumpSideForce( player.MainBody, JumpSideMoveScale );
        }
    }

    public override void OutState()
    {
        // This override sets friction without calling base.OutState.
        this.Player.SetHiFriction( true );
    }

    #endregion

    public bool IsInputPlayerMove()
    {
        // It delegates to the stock-skill check's static helper, so the move states and that check
        // use the same test for move input.
        return StockSkillEventCheck.IsInputPlayerMove( this.Player );
    }
}
