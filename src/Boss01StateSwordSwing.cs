/*
 * Sword swing with the body made static, then restored to dynamic on exit; once the animation ends
 * the sword is drawn, unless it breaks first.
 */
using UnityEngine;

public class Boss01StateSwordSwing : Boss01StateBase {

	public Boss01StateSwordSwing(Boss01 enemy)
		:	base(enemy)
	{

	}
	
	protected override void EventCheck() {
		bool isHit = boss01.IsNowDamageAction;
		// A hit counts only while IsCanSwordBreak is set, and HitLock survives only while
		// IsCanSwordBreakLock is set; all three are cleared on entry.
		if(boss01.IsCanSwordBreak == false ) isHit = false;
		if(boss01.IsCanSwordBreakLock==false) boss01.HitLock = false;
		if(boss01.HitLock || isHit){
			SetNextState<Boss01StateSwordBreak>();
		}else if(Enemy.anime.IsEndNowStateAnime(Enemy)){
			SetNextState<Boss01StateSwordDraw>();
		}
		

		base.EventCheck();
	}
	
	public override void Update(){
		
	}
	
	public override void InState()
	{
		boss01.HitLock = false;
		SetTurn();
		boss01.AppearSwordFixture();
		boss01.IsCanSwordBreak=false;
		boss01.IsCanSwordBreakLock=false;
		boss01.SwordSwing();

		BodyB2D bodyB2D = Enemy.GetComponent<BodyB2D>();
		bodyB2D.BodyType = Box2D.b2BodyType.b2_staticBody;
	}
	
	public override void OutState()
	{
		BodyB2D bodyB2D = Enemy.GetComponent<BodyB2D>();
		bodyB2D.BodyType = Box2D.b2BodyType.b2_dynamicBody;
	}
}
