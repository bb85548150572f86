/*
 * Behaves exactly like EnemyStateMove but is its own Type, so it can have its own animation name.
 */
using UnityEngine;

public class EnemyStateMove4 : EnemyStateMove
{
    // Constructor.
    public EnemyStateMove4(EnemyBase enemy) : base(enemy) { }
}
