/*
 * Stores the Enemy09 through SetEnemy; Enemy casts it back from enemyBase.
 */
using UnityEngine;

public class Enemy09Event : EnemyEventBase
{
	public Enemy09 Enemy
	{
		get { return enemyBase as Enemy09; }
	}

	public void SetEnemy(Enemy09 enemy)
	{
		enemyBase = enemy;
	}
}
