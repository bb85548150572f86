/*
 * Forward plain attack on the ground. It is the stock forward attack with only the sub-motion
 * replaced, so the effect and the 20-frame minimum come from the base class.
 */
using UnityEngine;


/// <summary>
/// 前攻撃アクションステート
/// </summary>
public class PlayerStateAttackLandFront : PlayerStateAttackStockLandFront
{



    public PlayerStateAttackLandFront(Player player, Vector2 attackDir) : base(player, attackDir) { }

    protected override void CallSubMotion()
    {
        Player.subAnimator.Play("empty_attack00", 0, 0f);
    }

}
