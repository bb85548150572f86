/*
 * Behaves exactly like EnemyStateWait but is its own Type, so it can have its own animation name.
 */
using UnityEngine;

public class EnemyStateWait3 : EnemyStateWait
{
    // Constructor.
    public EnemyStateWait3(EnemyBase enemy)
        : base(enemy) { }

}
