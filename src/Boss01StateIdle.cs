using UnityEngine;

/// <summary>
/// Waiting state that picks the next action as soon as the boss is airborne or appearing, or when
/// its animation ends.
/// </summary>
public class Boss01StateIdle : Boss01StateBase {

	public Boss01StateIdle(Boss01 enemy)
		:	base(enemy)
	{
	}
	
	protected override void EventCheck() {
		// 床に着いていなかったら
		// 出現してきたら
		// ちゃんとアニメーションが終わった
		if( Enemy.statusFlag[Character.StatusFlag.IsLanding] == false ||
			boss01.IsAppear ||
			Enemy.anime.IsEndNowStateAnime(Enemy) )
		{
			GetNextAction();
		}
	}

	public override void Update(){

	}
	
	public override void InState()
	{
		SetTurn();
	}
}
