/*
 * Hovering: the body rises at a fixed upward velocity of 0.5 until WaitAI turns false, and then
 * the jump-down state follows. On exit the velocity is zeroed and SetTurn runs.
 */
using UnityEngine;

public class Boss01StateFlying : Boss01StateBase {

	public Boss01StateFlying(Boss01 enemy) : base(enemy) {
	}

	protected override void EventCheck() {

		if( boss01.WaitAI == false )
		{
			SetNextState<Boss01StateJumpDown>();
		}

		base.EventCheck();
	}
	
	public override void Update() {
		PhysicsObject physicsObject = Enemy.GetComponent<PhysicsObject>();
		physicsObject.LinearVelocity = new Box2D.b2Vec2(0,0.5f);
	}

	public override void OutState()
	{
		PhysicsObject physicsObject = Enemy.GetComponent<PhysicsObject>();
		physicsObject.LinearVelocity = new Box2D.b2Vec2(0,0);
		SetTurn();
	}

}
