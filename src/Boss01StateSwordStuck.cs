/*
 * Sword stuck: for 120 frames OptionId is 0 and a hit breaks the sword. When time runs out the
 * boss draws it, and OptionId becomes 99 on exit.
 */
using UnityEngine;

public class Boss01StateSwordStuck : Boss01StateBase {

	Frame waitTimer = new Frame();
	
	public Boss01StateSwordStuck(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() {

		if(Enemy.IsNowDamageAction){
			SetNextState<Boss01StateSwordBreak>();
		}else if(waitTimer<=0){
			SetNextState<Boss01StateSwordDraw>();
		}
		base.EventCheck();
	}
	
	public override void Update(){
		waitTimer--;
	}

	public override void InState()
	{
		Enemy.OptionId = 0;
		waitTimer.Set(120);
	}

	public override void OutState()
	{
		Enemy.OptionId = 99;
	}
}
