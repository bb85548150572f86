/*
 * Plain attack made while running. It keeps the plain forward attack's sub-motion and timing and
 * only swaps in the running effect.
 */
using UnityEngine;

/// <summary>
/// 走りながらの攻撃アクションステート
/// </summary>
public class PlayerStateAttackLandMove : PlayerStateAttackLandFront
{

    public PlayerStateAttackLandMove(Player player, Vector2 attackDir) : base(player, attackDir) { }


    protected override void CreateEffect()
    {
        Player.effect.InstantiateChrDir("pl_attack_move_o", Player.EffectRoot.transform);
    }
}
