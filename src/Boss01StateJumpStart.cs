/*
 * Jump wind-up: turns, hides the sword hitbox, and moves to the rising state when the animation
 * ends.
 */
using UnityEngine;

public class Boss01StateJumpStart : Boss01StateBase {
	
	public Boss01StateJumpStart(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() {
		if(Enemy.anime.IsEndNowStateAnime(Enemy)){
			SetNextState<Boss01StateJumpUp>();
		}
		base.EventCheck();
	}
	
	public override void Update(){

	}
	
	public override void InState()
	{
		SetTurn();
		boss01.HideSwordFixture();
	}
}
