/*
 * Guard broken: the sword hitbox is hidden and the boss is knocked away from the player, then it
 * goes down when the animation ends.
 */
using UnityEngine;

public class Boss01StateGuardBreak : Boss01StateBase {

	public Boss01StateGuardBreak(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() {
		if(Enemy.anime.IsEndNowStateAnime(Enemy)){
			SetNextState<Boss01StateDownLoop>();
		}
	}
	
	public override void Update(){
		UpdateKnockBack(Enemy.KnockBackDecRate, false);
	}
	
	public override void InState()
	{
		SetTurn();
		boss01.HideSwordFixture();
		knockBackSpd = Enemy.PlayerInfo.IsPlayerLeft()?Enemy.KnockBackSpd:-Enemy.KnockBackSpd;
	}
}
