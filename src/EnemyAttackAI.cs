/*
 * Default attack trigger, plus the cooldown that UpdateModule lowers by one per call until it
 * reaches zero.
 */
using UnityEngine;

public class EnemyAttackAI : EnemyModuleBase
{
	public EnemyAttackAI(EnemyBase enemy, CheckPlayerInfo playerInfo) : base( enemy )
	{
		this.playerInfo = playerInfo;
	}

	protected CheckPlayerInfo playerInfo;

	public override void UpdateModule()
	{
		// クールタイム中、攻撃の間隔を回復する
		if ( Enemy.AttackInterval > 0 ) {
			Enemy.AttackInterval--;
		}
	}

	public virtual bool IsAttack()
	{
		// Flying enemies must also be within 0.1 of their PutY height.
		return playerInfo.InSearchRange() && playerInfo.GetPlayerDistanceX() < Enemy.AttackDistance && Enemy.AttackInterval == 0 && ( !Enemy.IsFlyingMove || Mathf.Abs( Enemy.PutY - Enemy.transform.position.y ) < 0.1f );
	}
}
