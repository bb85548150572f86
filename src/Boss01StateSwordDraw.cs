/*
 * Draws the sword again and picks the next action when the animation ends.
 */
using UnityEngine;

public class Boss01StateSwordDraw : Boss01StateBase {

	public Boss01StateSwordDraw(Boss01 enemy)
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
		
	}
}
