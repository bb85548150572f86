/*
 * Landing: the sword hitbox returns unless a dash follows. When the animation ends, the boss
 * starts the planned dash or sword swing, or picks the next action.
 */
using UnityEngine;

public class Boss01StateLanding : Boss01StateBase {
	
	public Boss01StateLanding(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() {
		if(Enemy.anime.IsEndNowStateAnime(Enemy)){
			if( boss01.IsSwordBreak == false && boss01.NowAttackType == Boss01.AttackType.Dash )
			{
				SetNextState<Boss01StateDashStart>();
				SetTurn();
			}
			else if( boss01.NowAttackType == Boss01.AttackType.SwordSwing )
			{
				SetNextState<Boss01StateSwordSwing>();
			}
			else
			{
				GetNextAction();
			}

			// Cleared here, so a sword break suppresses only the one dash after this landing.
			boss01.IsSwordBreak = false;
		}
		base.EventCheck();
	}
	
	public override void Update(){

	}

	public override void InState()
	{
		if( boss01.NowAttackType != Boss01.AttackType.Dash )
		{
			boss01.AppearSwordFixture();
		}
		Enemy.ActionLanding();
	}
}
