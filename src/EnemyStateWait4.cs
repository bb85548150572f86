/*
 * Behaves exactly like EnemyStateWait but is its own Type, so it can have its own animation name.
 */
using UnityEngine;

public class EnemyStateWait4 : EnemyStateWait
{
    // Constructor.
    public EnemyStateWait4(EnemyBase enemy)
        : base(enemy) { }

}
