/*
 * Behaves exactly like EnemyStateWait but is its own Type, so it can have its own animation name.
 */
using UnityEngine;

public class EnemyStateWait2 : EnemyStateWait
{
    // Constructor.
    public EnemyStateWait2(EnemyBase enemy)
        : base(enemy) { }
}
