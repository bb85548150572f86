/*
 * Base for the boss's states: it keeps the Boss01 reference, runs the damage check that most
 * subclasses call after queuing their own transition, and provides the helpers that choose what
 * comes next. GetNextAction handles event motions, appearance, a paused player and a missing
 * sword, and otherwise hands off to SetBoss01AttackState. That method steps NextAttackType through
 * the attack order and can insert the EMP state.
 */
using UnityEngine;

public abstract class Boss01StateBase : EnemyStateBase {

	protected Boss01 boss01;

	public Boss01StateBase(Boss01 enemy)
		:	base(enemy)
	{
		boss01 = enemy;
	}

	protected override void EventCheck()
	{
		// While a sword break is queued, hits are left to that state.
		if( nextStateType != typeof(Boss01StateSwordBreak) )
		{
			if( Enemy.IsNowDamageAction )
			{
				// A hit at or above GuardPowerSize replaces whatever the subclass queued with the
				// damage state; a weaker hit is only guarded.
				if( Enemy.DamageSize >= boss01.GuardPowerSize )
				{
					ClearNextState();
					SetNextState<Boss01StateDamage>();
					boss01.HideSwordFixture();
				}
				else
				{
					Enemy.ActionGuard();
				}
			}
		}
		boss01.AttackReset();
	}

	///	次の行動を求める
	protected void SetBoss01AttackState()
	{
		// エンプ処理
		if( (int)boss01.NowAttackType+1 == 5 )
		{
			// Reached only when the current attack's integer value is 4. The EMP counter decides
			// whether EMP runs now, and the attack after it restarts at PillarSlash.
			if( boss01.DecEmpCycleCounter() == true )
			{
				SetNextState<Boss01StateEMP>();
				boss01.NowAttackType = Boss01.AttackType.PillarSlash;
				return ;
			}
		}
		// デバッグ処理
		if( boss01.attackDebug != Boss01.AttackType.Max )
		{
			boss01.NowAttackType = boss01.attackDebug;
		}
		else
		{
			boss01.NowAttackType = boss01.NextAttackType;
		}
		if( boss01.NowAttackType == Boss01.AttackType.SwordThrow2 )
		{
			SetNextState<Boss01StateSwordThrow>();
		}
		else
		{
			SetNextState<Boss01StateJumpStart>();
		}
		// Advances the order, wrapping from Max to PillarSlash, and skips SwordThrow2 unless the
		// boss is powered up.
		Boss01.AttackType attack = ++boss01.NextAttackType;
		if(attack == Boss01.AttackType.Max)
		{
			boss01.NextAttackType = Boss01.AttackType.PillarSlash;
		}
		if( boss01.NextAttackType == Boss01.AttackType.SwordThrow2 && boss01.IsPowerUp == false )
		{
			++boss01.NextAttackType;
		}
	}

	//	次の挙動を決める
	protected void GetNextAction(){
		if(boss01.EventMotionRequest){
			SetNextState<Boss01StateEventMotion>();
			return;
		}
		if (boss01.IsAppear){
			SetNextState<Boss01StateAppear>();
			return;
		}
		// While the player is paused, the boss only falls or idles.
		if(boss01.PlayerInfo.IsPause()){
			if(Enemy.statusFlag[Character.StatusFlag.IsLanding]==false)
				SetNextState<Boss01StateJumpDown>();
			else
				SetNextState<Boss01StateIdle>();
			return;
		}
		if(boss01.HasSword==false){
			SetNextState<Boss01StateSwordRevive>();
		}else{
			SetBoss01AttackState();
		}
		boss01.AttackReset();
	}

}
