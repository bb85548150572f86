/*
 * Stuck after a dive lands: the body stops, and after 60 frames counted down in EventCheck the end
 * state follows. A crash request returns it to waiting at once.
 */
using UnityEngine;

public class EnemyStateAttackSticks : EnemyStateBase{
	
	Frame timer = new Frame();
	
	public EnemyStateAttackSticks(EnemyBase enemy)
		:	base(enemy)
	{
		
	}
	
	protected override void EventCheck() {
		if(Enemy.IsCrashRequest)
		{
			SetWaitState();
			Enemy.IsGuarded = false;
			Enemy.SetAttackNumber(0);
		}
		else if(--timer<=0)
			SetNextState<EnemyStateAttackEnd>();
	}
	
	public override void Update(){
		
	}
	
	public override void InState()
	{
		timer.Set(60);
		
		var speed = new Box2D.b2Vec2(0,0);
		Enemy.MainBody.body.Body.SetLinearVelocity(speed);
		
		Enemy.ActionAttackSticks();
	}
}
