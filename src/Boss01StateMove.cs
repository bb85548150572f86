/*
 * Walking: the body moves at MoveSpeed toward the side it faces. When the animation ends it
 * repeats while CheckMove holds, otherwise it picks the next action; an attack input cuts it
 * short.
 */
using Box2D;
using UnityEngine;

public class Boss01StateMove : Boss01StateBase {

	public Boss01StateMove(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() {
		if(Enemy.input[EnemyBase.Input.Attack]){	
			GetNextAction();
		}else if(Enemy.anime.IsEndNowStateAnime(Enemy)){
			if(CheckMove()) SetNextState<Boss01StateMove>();
			else GetNextAction();
		}
		base.EventCheck();
	}
	
	public override void Update(){
		b2Vec2 speed = new b2Vec2(Enemy.FrontDir==CharacterBase.Dir.Left?-Enemy.MoveSpeed:Enemy.MoveSpeed,0);
		Enemy.MainBody.body.Body.SetLinearVelocity(speed);
	}
	
	public override void InState()
	{
		SetTurn();
		Enemy.ActionMove();
		Enemy.IsNowMoveStop = Enemy.IsExistMoveStopEvent;
	}
}
