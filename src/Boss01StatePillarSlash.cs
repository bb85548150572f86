/*
 * Pillar slash: the boss holds still for 25 frames, then moves at 50 toward the far side until it
 * passes x = ±3, and starts flying once the animation ends.
 */
using Box2D;
using UnityEngine;

public class Boss01StatePillarSlash : Boss01StateBase {
	
	bool moveToLeft = false;
	
	Frame timer = new Frame();
	
	public Boss01StatePillarSlash(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() 
	{
		if( Enemy.anime.IsEndNowStateAnime(Enemy) )
		{
			SetNextState<Boss01StateFlying>();
		}
		base.EventCheck();
	}

	public override void Update()
	{
		if(--timer == 0){
			boss01.JumpX = moveToLeft?-25*2:25*2;
		}else if(
			( moveToLeft && boss01.transform.position.x < -3f ) ||
			(!moveToLeft && boss01.transform.position.x > 3f )
		){
			boss01.JumpX = 0;
		}

		PhysicsObject physicsObject = Enemy.GetComponent<PhysicsObject>();
		physicsObject.LinearVelocity = new b2Vec2(boss01.JumpX,0);
	}
	
	public override void InState()
	{
		// A boss right of centre moves left, otherwise right.
		moveToLeft = boss01.transform.position.x > 0f;
		
		timer.Set(50/2);
		boss01.JumpX = 0;
		boss01.PillarSlashStart();
	}
}
