/*
 * Generic attack: on entry it turns, resets the attack interval, plays attack 1 and sets attack
 * number 1. When the animation ends or a crash is requested, it waits again with the guard flag
 * and attack number cleared.
 */
using UnityEngine;

public class EnemyStateAttack : EnemyStateBase{
	public EnemyStateAttack(EnemyBase enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() {
		if( Enemy.anime.IsEndNowStateAnime( Enemy ) || Enemy.IsCrashRequest )
		{
			SetWaitState();
			Enemy.IsGuarded = false;
			Enemy.SetAttackNumber(0);
		}
	}
	
	public override void Update(){
		SetKnockBack();
		UpdateKnockBack(Enemy.KnockBackDecRate, true);
	}
	
	public override void InState()
	{
		SetTurn();
		Enemy.AttackInterval = Enemy.AttackIntFrame;
		Enemy.ActionAttack01();
		Enemy.SetAttackNumber(1);
	}
}
