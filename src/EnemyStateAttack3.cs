/*
 * Like EnemyStateAttack, but plays the third attack and sets attack number 3.
 */
using UnityEngine;

public class EnemyStateAttack3 : EnemyStateAttack{
	public EnemyStateAttack3(EnemyBase enemy)
		:	base(enemy)
	{
	}
	
	public override void InState()
	{
		SetTurn();
		Enemy.AttackInterval = Enemy.AttackIntFrame;
		Enemy.ActionAttack03();
		Enemy.SetAttackNumber(3);
	}
}
