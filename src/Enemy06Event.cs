/*
 * Passes the Attack01_Shoot callback on to the Enemy06 stored by SetEnemy.
 */
using UnityEngine;

public class Enemy06Event : EnemyEventBase
{
	public Enemy06 Enemy
	{
		get { return enemyBase as Enemy06; }
	}

	public void SetEnemy(Enemy06 enemy)
	{
		enemyBase = enemy;
	}

	void Attack01_Shoot()
	{
		Enemy.Attack01_Shoot();
	}
}
