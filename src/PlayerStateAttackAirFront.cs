/*
 * Forward plain attack in the air. It reuses the land forward attack's stock-ball handling and
 * only replaces the exit rules and the effect, leaving the air state by falling into JumpDown when
 * the main animation ends.
 */
using UnityEngine;

/// <summary>
/// 空中での前攻撃アクションステート
/// </summary>
public class PlayerStateAttackAirFront : PlayerStateAttackLandFront
{
    public PlayerStateAttackAirFront(Player player, Vector2 attackDir) : base(player, attackDir) { }


    /// <summary>
    /// Priority order: damage, then a recall while the ball holds nothing, then landing in JumpDown
    /// once the main animation ends; there is no jump cancel and no wait for the sub-animator.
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
        else if (Player.anime.IsEndNowStateAnime(Player, 0))
        {
            SetNextState<PlayerStateJumpDown>();
        }
    }

    protected override void CreateEffect()
    {
        Player.effect.InstantiateChrDir("pl_attack_air_o", Player.EffectRoot.transform);
    }
}
