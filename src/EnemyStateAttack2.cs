/*
 * Like EnemyStateAttack, but plays the second attack and sets attack number 2.
 */
using UnityEngine;

public class EnemyStateAttack2 : EnemyStateAttack{
	public EnemyStateAttack2(EnemyBase enemy)
		:	base(enemy)
	{
	}
	
	public override void InState()
	{
		SetTurn();
		Enemy.AttackInterval = Enemy.AttackIntFrame;
		Enemy.ActionAttack02();
		Enemy.SetAttackNumber(2);
	}
}
