/*
 * Getting up after a down: once the animation ends, it picks the next action and restores the
 * sword hitbox.
 */
using UnityEngine;

public class Boss01StateDownEnd : Boss01StateBase {

	public Boss01StateDownEnd(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() {
		if(Enemy.anime.IsEndNowStateAnime(Enemy)){
			GetNextAction();
			boss01.AppearSwordFixture();
		}
	}
	
	public override void Update(){
		
	}
}
