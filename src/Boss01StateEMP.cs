/*
 * EMP: on entry every piece is blocked, the attack order restarts at PillarSlash and IsNoBlock is
 * set. The block objects are removed on exit.
 */
using UnityEngine;

public class Boss01StateEMP : Boss01StateBase {

	public Boss01StateEMP(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() 
	{
		if(Enemy.anime.IsEndNowStateAnime(Enemy))
		{
			boss01.ResetEmpCycle();
			boss01.AppearSwordFixture();
			// The first EMP after powering up plays the appear sequence once instead of choosing
			// an attack.
			if( boss01.IsPlayPowerUpAction == false && boss01.IsPowerUp == true )
			{
				SetNextState<Boss01StateAppear>();
				boss01.IsPlayPowerUpAction = true;
			}
			else
			{
				GetNextAction();
			}
		}
		// This state skips the base damage check, so hits here are only guarded.
		if( Enemy.IsNowDamageAction )
		{
			Enemy.ActionGuard();
			boss01.AttackReset();
		}
	}
	
	public override void Update(){
		
	}

	public override void InState()
	{
		boss01.AllEachPieceBlock();
		boss01.NextAttackType = Boss01.AttackType.PillarSlash;
		boss01.IsNoBlock = true;
	}
	
	public override void OutState()
	{
		boss01.RemoveBlockObjects();
	}
}
