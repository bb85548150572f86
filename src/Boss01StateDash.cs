/*
 * Dash attack: each frame the body is driven at DashSpeed toward the side it faces, and the dash
 * hitbox shows only while this state lasts. A hit breaks the sword, passing the arena edge ends
 * the dash, and a finished animation restarts the dash.
 */
using UnityEngine;

public class Boss01StateDash : Boss01StateBase {

	public Boss01StateDash(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() {
		if(boss01.IsNowDamageAction){
			SetNextState<Boss01StateSwordBreak>();
			boss01.IsSwordBreak = true;
		}else if(WallTouch()){	// 壁に突っ込んだ
			SetNextState<Boss01StateDashEnd>();
		}
		else if(Enemy.anime.IsEndNowStateAnime(Enemy)){
			SetNextState<Boss01StateDash>();
		}
		base.EventCheck();
	}

	private bool WallTouch()
	{
		// The edge counts only in the facing direction: x below -3 when facing left, or above 3
		// when facing right.
		if	(
				(boss01.FrontDir == CharacterBase.Dir.Left && boss01.transform.position.x < -3) ||
				(boss01.FrontDir == CharacterBase.Dir.Right && boss01.transform.position.x > 3)
			)
		{
			return true;
		}
		return false;
	}
	
	public override void Update(){
		Box2D.b2Vec2 speed = new Box2D.b2Vec2(Enemy.FrontDir==CharacterBase.Dir.Left?-boss01.DashSpeed:boss01.DashSpeed,0);
		Enemy.MainBody.body.Body.SetLinearVelocity(speed);
	}

	public override void InState()
	{
		Enemy.ActionMove();
		Enemy.IsNowMoveStop = Enemy.IsExistMoveStopEvent;
		boss01.AppearDashFixture();
		boss01.AttackReset();

		boss01.ActionDash();
	}
	
	public override void OutState()
	{
		boss01.HideDashFixture();
	}
}
