/*
 * Behaves exactly like EnemyStateMove but is its own Type, so it can have its own animation name.
 */
using UnityEngine;

public class EnemyStateMove2 : EnemyStateMove
{
    // Constructor.
    public EnemyStateMove2(EnemyBase enemy) : base(enemy) { }
}
