using UnityEngine;

/// <summary>
/// 空中での下攻撃アクションステート
/// </summary>
public class PlayerStateAttackAirDown : PlayerStateAttackLandDown
{
    public PlayerStateAttackAirDown(Player player, Vector2 attackDir) : base(player, attackDir) { }


    /// <summary>
    /// Same order as the other air attacks: damage, recall with an empty ball, then fall when the
    /// main animation ends.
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
        Player.effect.InstantiateChrDir("pl_attack_air_down_o", Player.EffectRoot.transform);
    }
}
