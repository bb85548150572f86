/*
 * Upward stock attack in the air. It keeps the land up stock attack's motion and timing with the
 * air up effect and a reduced set of exits.
 */
using UnityEngine;

/// <summary>
/// 空中での上攻撃アクションステート
/// </summary>
public class PlayerStateAttackStockAirUp : PlayerStateAttackStockLandUp
{

    public PlayerStateAttackStockAirUp(Player player, Vector2 attackDir) : base(player, attackDir) { }


    /// <summary>
    /// Only damage or the end of both animations leaves this state; recall and jump input are not
    /// checked here.
    /// </summary>
    protected override void EventCheck()
    {
        if (Player.statusFlag[Player.StatusFlag.IsDamaged])
        {
            SetNextState<PlayerStateDamaged>();
        }
        else if (Player.anime.IsEndNowStateAnime(Player, 0) && Player.subAnimator.IsEndCurrentAnimatorState(0))
        {
            SetNextState<PlayerStateJumpDown>();
        }
    }

    protected override void CreateEffect()
    {
        Player.effect.InstantiateChrDir("pl_attack_air_up_o", Player.EffectRoot.transform);
    }

}
