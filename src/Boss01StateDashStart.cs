/*
 * Dash wind-up: it plays the dash-start action and moves to the dash state when the animation
 * ends.
 */
using UnityEngine;

public class Boss01StateDashStart : Boss01StateBase {

	public Boss01StateDashStart(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck(){
		if(Enemy.anime.IsEndNowStateAnime(Enemy)){
			SetNextState<Boss01StateDash>();
		}
		base.EventCheck();
	}
	
	public override void Update(){

	}

	public override void InState()
	{
		boss01.ActionDashStart();
	}
}
