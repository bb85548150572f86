/*
 * Sword throw in mid-air: the boss turns, clears JumpX and is held at zero velocity, then falls
 * when the animation ends.
 */
using Box2D;
using UnityEngine;

public class Boss01StateSwordThrow : Boss01StateBase {

	public Boss01StateSwordThrow(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() {
		if(Enemy.anime.IsEndNowStateAnime(Enemy)){
			SetNextState<Boss01StateJumpDown>();
		}
		base.EventCheck();
	}
	
	public override void Update(){
		PhysicsObject physicsObject = Enemy.GetComponent<PhysicsObject>();
		physicsObject.LinearVelocity = new b2Vec2(0,0);
	}
	
	public override void InState()
	{
		SetTurn();
		boss01.JumpX = 0;
	}
}
