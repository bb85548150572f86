/*
 * Forward stock attack in the air. It keeps the land forward attack's ball handling and timing and
 * replaces the exit rules and the effect.
 */
using UnityEngine;

/// <summary>
/// 空中での前攻撃アクションステート
/// </summary>
public class PlayerStateAttackStockAirFront : PlayerStateAttackStockLandFront
{
    public PlayerStateAttackStockAirFront(Player player, Vector2 attackDir) : base(player, attackDir) { }


    /// <summary>
    /// Order matters: damage, then a recall, then a jump, then falling; the recall and the jump are
    /// both allowed only while the ball's StockSize is None.
    /// </summary>
    protected override void EventCheck()
    {
        if (Player.statusFlag[Player.StatusFlag.IsDamaged])
        {
            SetNextState<PlayerStateDamaged>();
        }
        else if (Player.input[Player.Input.Recall] && Player.skillManager.IsEnableRecall && stockBall.StockSize == Stock.Size.None)
        {
            SetNextState<PlayerStateRecallAir>();
        }
        else if (Player.input[Character.Input.Jump] && stockBall.StockSize == Stock.Size.None)
        {
            // Jump input here starts a fresh JumpStart instead of falling.
            SetNextState<PlayerStateJumpStart>();
        }
        else if (Player.anime.IsEndNowStateAnime(Player, 0) && Player.subAnimator.IsEndCurrentAnimatorState(0))
        {
            SetNextState<PlayerStateJumpDown>();
        }
    }

    protected override void CreateEffect()
    {
        Player.effect.InstantiateChrDir("pl_attack_air_o", Player.EffectRoot.transform);
    }
}
