/*
 * Behaves exactly like EnemyStateGuard but is its own Type, so it can have its own animation name.
 */
using UnityEngine;

public class EnemyStateGuard2 : EnemyStateGuard
{
    // Constructor.
    public EnemyStateGuard2(EnemyBase enemy) : base(enemy) { }
}
