/*
 * Upward stock attack on the ground. It replaces only the sub-motion and the effect of the forward
 * stock attack.
 */
using UnityEngine;

/// <summary>
/// 上攻撃アクションステート
/// </summary>
public class PlayerStateAttackStockLandUp : PlayerStateAttackStockLandFront
{

    public PlayerStateAttackStockLandUp(Player player, Vector2 attackDir) : base(player, attackDir) { }

   
    protected override void CallSubMotion()
    {
        Player.subAnimator.Play("stock_attack01", 0, 0f);
    }

    protected override void CreateEffect()
    {
        Player.effect.InstantiateChrDir("pl_attack_land_up_o", Player.EffectRoot.transform);
    }




}
