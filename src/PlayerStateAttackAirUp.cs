/*
 * Upward plain attack in the air. It keeps the land up attack's sub-motion and timing, and swaps
 * in the air exit rules and the air up effect.
 */
using UnityEngine;

/// <summary>
/// 空中での上攻撃アクションステート
/// </summary>
public class PlayerStateAttackAirUp : PlayerStateAttackLandUp
{
    public PlayerStateAttackAirUp(Player player, Vector2 attackDir) : base(player, attackDir) { }


    /// <summary>
    /// Same exits as the other plain air attacks: damage first, then a recall with an empty ball,
    /// then JumpDown when the main animation ends.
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
        Player.effect.InstantiateChrDir("pl_attack_air_up_o", Player.EffectRoot.transform);
    }
}
