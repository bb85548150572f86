/*
 * Recovery after a diving attack: the body moves up at 2 while its angle closes 20% of the gap to
 * zero each frame. It waits again when the animation ends or a crash is requested.
 */
using Box2D;
using UnityEngine;

public class EnemyStateAttackEnd : EnemyStateBase {
	
	public EnemyStateAttackEnd(EnemyBase enemy)
		:	base(enemy)
	{
		
	}
	
	protected override void EventCheck() {
		if(Enemy.anime.IsEndNowStateAnime(Enemy)||Enemy.IsCrashRequest){
			SetWaitState();
			Enemy.IsGuarded = false;
			Enemy.SetAttackNumber(0);
		}
	}
	
	public override void Update(){
		b2Vec2 speed = new b2Vec2(0,2);
		Enemy.MainBody.body.Body.SetLinearVelocity(speed);
		float angle = Enemy.GetComponent<PhysicsObject>().Angle;
		Enemy.GetComponent<PhysicsObject>().Angle +=(0-angle)*0.2f;
	}
	
	public override void InState()
	{
		Enemy.ActionAttackEnd();
	}
}
