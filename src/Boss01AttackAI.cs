/*
 * Decides when the first boss attacks: once the cooldown is zero, any attack except a sword swing
 * fires at any range, while a sword swing also needs the player horizontally within attack
 * distance.
 */
using UnityEngine;

public class Boss01AttackAI : EnemyAttackAI
{
	Boss01 boss01;
	public Boss01AttackAI( EnemyBase enemy, CheckPlayerInfo playerInfo ) : base( enemy, playerInfo )
	{
		boss01		= enemy as Boss01;
	}

	public override bool IsAttack()
	{
		// クールタイム終了後、剣振り以外の攻撃か、プレイヤーと近い場合
		if ( Enemy.AttackInterval == 0 && ( boss01.NextAttackType != Boss01.AttackType.SwordSwing || playerInfo.GetPlayerDistanceX() < Enemy.AttackDistance ) ) {
			return true;
		}

		return false;
	}
}
