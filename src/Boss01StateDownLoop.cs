/*
 * Keeps the boss down for 120 frames, counted down in Update; a hit sends it to the damage state
 * first, otherwise it gets up.
 */
using UnityEngine;

public class Boss01StateDownLoop : Boss01StateBase {
	
	Frame waitTimer = new Frame();
	
	public Boss01StateDownLoop(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() {

		if(Enemy.IsNowDamageAction){
			SetNextState<Boss01StateDamage>();
		}else if(waitTimer<=0){
			SetNextState<Boss01StateDownEnd>();
		}
	}
	
	public override void Update(){
		waitTimer--;
	}

	public override void InState()
	{
		waitTimer.Set(120);
	}
}
