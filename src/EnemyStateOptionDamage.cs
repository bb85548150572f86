/*
 * Damage variant whose knockback follows the facing instead of the side the player is on: facing
 * left pushes toward +x.
 */
using UnityEngine;
using Box2D;

public class EnemyStateOptionDamage : EnemyStateDamage
{
    public EnemyStateOptionDamage(EnemyBase enemy) : base(enemy) { }

    public override void InState()
    {
        SetTurn();
        knockBackSpd = Enemy.FrontDir == EnemyBase.Dir.Left ? Enemy.KnockBackSpd : -Enemy.KnockBackSpd;
    }
}
