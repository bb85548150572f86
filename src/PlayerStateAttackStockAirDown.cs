/*
 * Downward stock attack in the air. It derives from the land down stock attack but overrides its
 * minimum time, sub-motion and effect. Its exit rules send it to JumpDown only after both
 * animators have finished.
 */
using UnityEngine;


/// <summary>
/// 空中での下攻撃アクションステート
/// </summary>
public class PlayerStateAttackStockAirDown : PlayerStateAttackStockLandDown
{

    public PlayerStateAttackStockAirDown(Player player, Vector2 attackDir) : base(player, attackDir) { }


    protected override void EventCheck()
    {
        // Damage first, then a recall with an empty ball, then JumpDown; the last exit waits for
        // both the main animation and the sub-animator, so neither motion is cut off.
        if (Player.statusFlag[Player.StatusFlag.IsDamaged])
        {
            SetNextState<PlayerStateDamaged>();
        }
        else if (Player.input[Player.Input.Recall] && Player.skillManager.IsEnableRecall && stockBall.StockSize == Stock.Size.None)
        {
            SetNextState<PlayerStateRecallAir>();
        }
        else if (Player.anime.IsEndNowStateAnime(Player, 0) && Player.subAnimator.IsEndCurrentAnimatorState(0))
        {
            SetNextState<PlayerStateJumpDown>();
        }
    }

    protected override int MinAttackTime
    {
        get
        {
            // Overrides the inherited 40 with 30, so the air version can end its attack sooner
            // than the land version.
            return 30;
        }
    }

    protected override void CallSubMotion()
    {
        Player.subAnimator.Play("stock_attack03", 0, 0f);
    }

    protected override void CreateEffect()
    {
        Player.effect.InstantiateChrDir("pl_attack_air_down_o", Player.EffectRoot.transform);
    }

}
