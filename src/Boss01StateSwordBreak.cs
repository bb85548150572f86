/*
 * Knocks the boss away from the player and throws the sword off through SwordThrow(true); the next
 * action follows when the animation ends.
 */
using UnityEngine;

public class Boss01StateSwordBreak : Boss01StateBase {

	public Boss01StateSwordBreak(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() {
		if(Enemy.anime.IsEndNowStateAnime(Enemy)){
			GetNextAction();
		}
		base.EventCheck();
	}
	
	public override void Update(){
		UpdateKnockBack(Enemy.KnockBackDecRate, false);
	}

	public override void InState()
	{
		knockBackSpd = Enemy.PlayerInfo.IsPlayerLeft()?Enemy.KnockBackSpd:-Enemy.KnockBackSpd;
		boss01.SwordThrow(true);
	}
}
