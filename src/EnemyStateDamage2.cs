/*
 * Behaves exactly like EnemyStateDamage but is its own Type, so it can have its own animation
 * name.
 */
using UnityEngine;


public class EnemyStateDamage2 : EnemyStateDamage
{
    // Constructor.
    public EnemyStateDamage2(EnemyBase enemy) : base(enemy) { }
}
