/*
 * Downward plain attack on the ground. It reuses the forward attack's stock-ball handling, with a
 * longer minimum attack time, its own sub-motion and the land down effect.
 */
using UnityEngine;

/// <summary>
/// 下攻撃アクションステート
/// </summary>
public class PlayerStateAttackLandDown : PlayerStateAttackLandFront
{

    public PlayerStateAttackLandDown(Player player, Vector2 attackDir) : base(player, attackDir) { }

    protected override int MinAttackTime
    {
        get
        {
            // The ball's attack cannot end before 40 counted frames, against 20 for the forward
            // attack.
            return 40;
        }
    }

    protected override void CallSubMotion()
    {
        Player.subAnimator.Play("empty_attack02", 0, 0f);
    }

    protected override void CreateEffect()
    {
        Player.effect.InstantiateChrDir("pl_attack_land_down_o", Player.EffectRoot.transform);
    }



}
