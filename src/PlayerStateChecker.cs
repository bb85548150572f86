/*
 * Classifies the player's current state by its exact type so the attack checks can choose between
 * land, move and air variants.
 */
using UnityEngine;


/// <summary>
/// とりあえずなステートからのチェック用ヘルパークラス
/// </summary>
public static class PlayerStateChecker
{
    public static bool IsInAirState(Player player)
    {
        // Only JumpUp and JumpDown count as airborne; an attack state started in the air is not
        // matched, since the type must be equal.
        return player.CurrentState == typeof(PlayerStateJumpUp) || player.CurrentState == typeof(PlayerStateJumpDown);
    }

    public static bool IsMoveState(Player player)
    {
        // Exact match on PlayerStateMove only; derived or other movement states return false.
        return player.CurrentState == typeof(PlayerStateMove);
    }
}
