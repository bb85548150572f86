/*
 * Upward plain attack on the ground. It changes only the sub-motion and effect of the plain
 * forward attack; timing and exit rules are inherited.
 */
using UnityEngine;

/// <summary>
/// 上攻撃アクションステート
/// </summary>
public class PlayerStateAttackLandUp : PlayerStateAttackLandFront
{

    public PlayerStateAttackLandUp(Player player, Vector2 attackDir) : base(player, attackDir) { }


    protected override void CallSubMotion()
    {
        Player.subAnimator.Play("empty_attack01", 0, 0f);
    }

    protected override void CreateEffect()
    {
        Player.effect.InstantiateChrDir("pl_attack_land_up_o", Player.EffectRoot.transform);
    }




}
