/*
 * Behaves exactly like EnemyStateMove but is its own Type, so it can have its own animation name.
 */
using UnityEngine;

public class EnemyStateMove3 : EnemyStateMove
{
    // Constructor.
    public EnemyStateMove3(EnemyBase enemy) : base(enemy) { }
}
