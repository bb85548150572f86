/*
 * Falling half of a jump: it keeps driving the body with the shared JumpX and JumpY until landing.
 * On exit it stops the body and clears IsAppear.
 */
using Box2D;
using UnityEngine;

public class Boss01StateJumpDown : Boss01StateBase {

	public Boss01StateJumpDown(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() 
	{
		if(Enemy.statusFlag[Character.StatusFlag.IsLanding])
		{
			SetNextState<Boss01StateLanding>();
		}
		base.EventCheck();
	}

	public override void Update()
	{
		PhysicsObject physicsObject = Enemy.GetComponent<PhysicsObject>();
		float motion = 1f;
		// When powered up, HiJumpSpeed scales both the velocity and the per-frame drop. For
		// example, with 2, a JumpY of -1 gives a velocity of -2, and JumpY then becomes -3.
		if( boss01.IsPowerUp )
		{
			motion = boss01.HiJumpSpeed;
		}
		else
		{
			motion = 1f;
		}
		physicsObject.LinearVelocity = new b2Vec2( boss01.JumpX*motion, boss01.JumpY*motion );
		boss01.JumpY -= 1f*motion;
	}
	
	public override void OutState()
	{
		PhysicsObject physicsObject = Enemy.GetComponent<PhysicsObject>();
		physicsObject.LinearVelocity = new b2Vec2( 0,0 );
		boss01.IsAppear = false;
	}
}
