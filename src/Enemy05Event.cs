/*
 * Passes Enemy05 animation callbacks on: each handler calls the Enemy05 method of the same name on
 * the enemy stored by SetEnemy, which Enemy05.CreateCharacterProcess calls first.
 */
using UnityEngine;

public class Enemy05Event : EnemyEventBase
{
	public Enemy05 Enemy
	{
		// The as cast yields null if enemyBase holds another type.
		get { return enemyBase as Enemy05; }
	}

	public void SetEnemy(Enemy05 enemy)
	{
		enemyBase = enemy;
	}

	void Attack01_Start()
	{
		Enemy.Attack01_Start();
	}

	void Attack01_End()
	{
		Enemy.Attack01_End();
	}

	void Attack02_Start()
	{
		Enemy.Attack02_Start();
	}

	void Attack02_End()
	{
		Enemy.Attack02_End();
	}

	public void Attack01_EffectStart()
	{
		Enemy.Attack01_EffectStart();
	}

	public void Attack02_EffectStart()
	{
		Enemy.Attack02_EffectStart();
	}

	public void FootStep01()
	{
		Enemy.FootStep01();
	}

	public void FootStep02()
	{
		Enemy.FootStep02();
	}
}
