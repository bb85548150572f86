/*
 * Runs the boss death event on entry and stays until an event motion is requested.
 */
using UnityEngine;

public class Boss01StateDead : Boss01StateBase {

	public Boss01StateDead(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() {

		if(boss01.EventMotionRequest){
			GetNextAction();
		}
	}
	
	public override void Update(){
	}

	public override void InState()
	{
		boss01.BossDeadEvent();
	}
}
