/*
 * Turns, plays the guard action, and chooses the next action when the animation ends.
 */
using UnityEngine;

public class Boss01StateGuard : Boss01StateBase {

	public Boss01StateGuard(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() {
		if(Enemy.anime.IsEndNowStateAnime(Enemy)){
			GetNextAction();
		}
	}
	
	public override void Update(){

	}

	public override void InState()
	{
		SetTurn();
		Enemy.ActionGuard();
	}
}
