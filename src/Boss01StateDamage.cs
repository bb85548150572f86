/*
 * Hit reaction: on entry the boss turns, plays the guard-break action and is knocked away from the
 * player. When the animation ends it goes to the EMP state, or to the death state if the boss is
 * dead.
 */
using UnityEngine;

public class Boss01StateDamage : Boss01StateBase {

	public Boss01StateDamage(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck(){
		if(boss01.IsDead)
		{
			SetNextState<Boss01StateDeadStart>();
		}
		else if(Enemy.anime.IsEndNowStateAnime(Enemy)){
			SetNextState<Boss01StateEMP>();
			boss01.AttackReset();
		}
	}
	
	public override void Update(){
		UpdateKnockBack(Enemy.KnockBackDecRate, false);
		
		PhysicsObject physicsObject = Enemy.GetComponent<PhysicsObject>();
		BoxFixtureB2D boxFixture = Enemy.GetComponent<BoxFixtureB2D>();
		// In the air, horizontal speed keeps 80% and fall speed grows by 0.25 each frame, with
		// friction off. On the ground, vertical speed is zeroed and friction is restored.
		if(Enemy.statusFlag[Character.StatusFlag.IsLanding]==false){
			physicsObject.LinearVelocity = new Box2D.b2Vec2(physicsObject.LinearVelocity.x *0.8f,physicsObject.LinearVelocity.y -0.25f );
			boxFixture.Friction = 0;
		}
		else
		{
			physicsObject.LinearVelocity = new Box2D.b2Vec2(physicsObject.LinearVelocity.x,0);
			boxFixture.Friction = 1;
		}
	}
	
	public override void InState()
	{
		SetTurn();
		boss01.ActionGuardBreak();
		knockBackSpd = Enemy.PlayerInfo.IsPlayerLeft()?Enemy.KnockBackSpd:-Enemy.KnockBackSpd;
	}
	
	public override void OutState()
	{
		// An airborne Update may have left friction at 0, so it is restored here.
		BoxFixtureB2D boxFixture = Enemy.GetComponent<BoxFixtureB2D>();
		boxFixture.Friction = 1;
	}
}
