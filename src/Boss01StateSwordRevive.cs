/*
 * Stops the boss and brings the sword back. When the animation ends, a Dash attack continues with
 * a new jump; otherwise the next action is chosen. The sword hitbox returns on exit.
 */
using Box2D;
using UnityEngine;

public class Boss01StateSwordRevive : Boss01StateBase {

	public Boss01StateSwordRevive(Boss01 enemy)
		:	base(enemy)
	{

	}
	
	protected override void EventCheck() {
		if(Enemy.anime.IsEndNowStateAnime(Enemy)){
			if( boss01.NowAttackType == Boss01.AttackType.Dash )
			{
				SetNextState<Boss01StateJumpStart>();
			}
			else
			{
				GetNextAction();
			}
		}
		base.EventCheck();
	}
	
	public override void Update(){
	}

	public override void InState()
	{
		PhysicsObject physicsObject = Enemy.GetComponent<PhysicsObject>();
		physicsObject.LinearVelocity = new b2Vec2(0,0);
		boss01.AppearSword();
	}
	
	public override void OutState()
	{
		boss01.AppearSwordFixture();
	}
}
