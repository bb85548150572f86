/*
 * Stock attack made while running. It differs from the forward stock attack only in the running
 * effect.
 */
using UnityEngine;


/// <summary>
/// 走りながらの攻撃アクションステート
/// </summary>
public class PlayerStateAttackStockLandMove : PlayerStateAttackStockLandFront
{

    public PlayerStateAttackStockLandMove(Player player, Vector2 attackDir) : base(player, attackDir) { }


    protected override void CreateEffect()
    {
        Player.effect.InstantiateChrDir("pl_attack_move_o", Player.EffectRoot.transform);
    }
}
