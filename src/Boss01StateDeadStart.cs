/*
 * Death animation that inherits the damage state's knock-back physics without its guard-break
 * action, then settles into the dead state.
 */
using UnityEngine;

public class Boss01StateDeadStart : Boss01StateDamage {

	public Boss01StateDeadStart(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck()
	{
		if(Enemy.anime.IsEndNowStateAnime(Enemy))
		{
			SetNextState<Boss01StateDead>();
		}
	}

	public override void InState() {
		SetTurn();
		knockBackSpd = Enemy.PlayerInfo.IsPlayerLeft()?Enemy.KnockBackSpd:-Enemy.KnockBackSpd;
	}
}
