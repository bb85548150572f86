/*
 * Slows the boss after a dash, chooses the next attack when the animation ends, and restores the
 * sword hitbox on exit.
 */
using Box2D;
using UnityEngine;

public class Boss01StateDashEnd : Boss01StateBase {

	b2Vec2 speed = new b2Vec2();

	public Boss01StateDashEnd(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() {
		if(Enemy.anime.IsEndNowStateAnime(Enemy)){
			SetBoss01AttackState();
		}
		base.EventCheck();
	}
	
	public override void Update(){
		PhysicsObject physicsObject = Enemy.GetComponent<PhysicsObject>();
		physicsObject.LinearVelocity = speed;
		// Speed starts at MoveSpeed and keeps 90% each frame, e.g. 10, 9, 8.1.
		speed.x *= 0.9f;
	}
	
	public override void InState()
	{
		speed = new b2Vec2(Enemy.FrontDir==CharacterBase.Dir.Left?-Enemy.MoveSpeed:Enemy.MoveSpeed,0);
	}
	
	public override void OutState()
	{
		boss01.AppearSwordFixture();
	}
}
