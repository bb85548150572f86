/*
 * Dive: the enemy accelerates along its body angle. It ends in the end state after moving more
 * than 8 from PutY, in the stuck state on landing, or back in waiting on a crash.
 */
using Box2D;
using UnityEngine;

public class EnemyStateAttackLoop : EnemyStateBase{
	
	float ySpd = 0;
	
	public EnemyStateAttackLoop(EnemyBase enemy)
		:	base(enemy)
	{
		
	}
	
	protected override void EventCheck() {
		if(Enemy.IsCrashRequest)
		{
			SetWaitState();
			Enemy.IsGuarded = false;
			Enemy.SetAttackNumber(0);
			b2Vec2 speed = new b2Vec2(0,0);
			Enemy.MainBody.body.Body.SetLinearVelocity(speed);
		}
		else if(Mathf.Abs(Enemy.PutY - Enemy.transform.position.y)>8){
			SetNextState<EnemyStateAttackEnd>();
		}
		else if(Enemy.statusFlag[Character.StatusFlag.IsLanding]){
			SetNextState<EnemyStateAttackSticks>();
		}
	}
	
	public override void Update(){
		b2Vec2 speed = new b2Vec2(0,ySpd);
		float angle = Enemy.GetComponent<PhysicsObject>().Angle;
		// Rotates the vector (0, ySpd) by the body angle, so the dive follows the tilt reached in
		// the start state.
		float x = speed.x * Mathf.Cos(angle) - speed.y * Mathf.Sin(angle);
		float y = speed.x * Mathf.Sin(angle) + speed.y * Mathf.Cos(angle);
		speed = new b2Vec2(x,y);

		Enemy.MainBody.body.Body.SetLinearVelocity(speed);

		// Speed starts at -20 and grows by 4 per frame, reaching the -60 cap after ten steps.
		if(ySpd>-60f)
			ySpd -= 4;
	}
	
	public override void InState()
	{
		ySpd = -20;
		Enemy.ActionAttackLoop();
	}
}
