/*
 * Rising half of a jump: InState sets the shared JumpX and JumpY from the appearance or the
 * current attack, and Update drives the body while JumpY drops. At the apex, EventCheck hands over
 * to the attack's air state or to the fall. The body hitbox is hidden for the whole rise.
 */
using Box2D;
using UnityEngine;

public class Boss01StateJumpUp : Boss01StateBase {

	public Boss01StateJumpUp(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() 
	{
		// At the apex, PillarSlash and SwordThrow start in the air; any other attack just falls.
		if( boss01.JumpY <= 0 )
		{
			if( boss01.IsAppear )
			{	// 出現中だったら落ちていくだけ
				SetNextState<Boss01StateJumpDown>();
			}
			else
			{
				switch( boss01.NowAttackType )
				{
				case Boss01.AttackType.PillarSlash:		SetNextState<Boss01StatePillarSlash>();	break;
				case Boss01.AttackType.SwordThrow:		SetNextState<Boss01StateSwordThrow>();	break;
				default:								SetNextState<Boss01StateJumpDown>();	break;
				}
			}		
		}
		base.EventCheck();
	}
	
	public override void Update()
	{

		if(boss01.JumpY > 0){
			PhysicsObject physicsObject = Enemy.GetComponent<PhysicsObject>();
			float motion = 1f;
			if( boss01.IsPowerUp )
			{
				motion = boss01.HiJumpSpeed;
			}
			else
			{
				motion = 1f;
			}
			physicsObject.LinearVelocity = new b2Vec2(boss01.JumpX*motion,boss01.JumpY*motion);
			boss01.JumpY -= 1f*motion;
		}
	}

	public override void InState()
	{
		if( boss01.IsAppear )
		{
			boss01.JumpY = boss01.HiJumpPowerY;
			// JumpX is the distance to x = -9 when the boss is right of centre, otherwise to x =
			// 9; from x = 4 it is -13.
			boss01.JumpX = (boss01.transform.position.x>0?-9:9) - boss01.transform.position.x;
		}
		else
		{
			float powerY = boss01.HiJumpPowerY;
			switch( boss01.NowAttackType )
			{
			case Boss01.AttackType.PillarSlash:		boss01.JumpX = (boss01.transform.position.x>0?1:-1) - boss01.transform.position.x;	break;
			case Boss01.AttackType.SwordThrow:
																		powerY = boss01.LowJumpPowerY;
																		// SwordThrow heads for the side away from the
																		// player, and that distance is doubled.
																		boss01.JumpX = (Enemy.PlayerInfo.GetPlayerPosition().x>0? (-9): 9) - boss01.transform.position.x;
																		boss01.JumpX *= 2;
																		break;
			case Boss01.AttackType.Dash:				boss01.JumpX = (boss01.transform.position.x>0?(-9): 9) - boss01.transform.position.x;	break;
			case Boss01.AttackType.SwordSwing:			powerY = boss01.LowJumpPowerY;
														boss01.JumpX = -boss01.transform.position.x;	
														break;
			default:
														boss01.JumpX = -boss01.transform.position.x;	
														break;
			}
			boss01.JumpY = powerY;
			// A lower jump rises for fewer frames, so JumpX is scaled by HiJumpPowerY / powerY;
			// with a low power half the high one, JumpX doubles.
			boss01.JumpX = boss01.JumpX * (boss01.HiJumpPowerY / powerY);
			// SwordThrow keeps its facing; other jumps face the way they travel.
			if( boss01.NowAttackType != Boss01.AttackType.SwordThrow )
			{
				Enemy.SetFrontDir( boss01.JumpX > 0 ? CharacterBase.Dir.Right: CharacterBase.Dir.Left );
			}
		}
		Enemy.ActionJumping();
		boss01.HideBodyFixture();
	}
	
	public override void OutState()
	{
		boss01.AppearBodyFixture();
	}
}
