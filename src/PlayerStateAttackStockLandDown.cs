/*
 * Downward stock attack on the ground. It uses a 40-frame minimum attack time, its own sub-motion
 * and the land down effect, and inherits everything else from the forward stock attack.
 */
using UnityEngine;


/// <summary>
/// 下攻撃アクションステート
/// </summary>
public class PlayerStateAttackStockLandDown : PlayerStateAttackStockLandFront
{

    public PlayerStateAttackStockLandDown(Player player, Vector2 attackDir) : base(player, attackDir) { }

    protected override int MinAttackTime
    {
        get
        {
            return 40;
        }
    }

    protected override void CallSubMotion()
    {
        Player.subAnimator.Play("stock_attack02", 0, 0f);
    }

    protected override void CreateEffect()
    {
        Player.effect.InstantiateChrDir("pl_attack_land_down_o", Player.EffectRoot.transform);
    }

}
