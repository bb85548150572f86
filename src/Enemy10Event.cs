/*
 * Holds the Enemy10 passed in by Enemy10.CreateCharacterProcess, and derives from MonoBehaviour
 * rather than EnemyEventBase.
 */
using UnityEngine;

public class Enemy10Event : MonoBehaviour
{
	private Enemy10 enemy;

	public void SetEnemy(Enemy10 enemy)
	{
		this.enemy = enemy;
	}

	void Attack01_Hit()
	{
	}

	void Attack01_Start()
	{
	}

	void Attack01_End()
	{
	}
}
