/*
 * Appear and idle state: entering runs the boss's appear action, and when the current animation
 * ends, the state moves to jump start on the first appearance and to the next chosen action
 * otherwise.
 */
using UnityEngine;

//出現＆待機ステート
public class Boss01StateAppear : Boss01StateBase
{
	public Boss01StateAppear( Boss01 enemy ) : base( enemy )
	{
	}
	
	protected override void EventCheck() {
		//出現終了後、次アクションに移行する
		if ( Enemy.anime.IsEndNowStateAnime( Enemy, 0 ) ) {
			//初回
			if ( boss01.IsAppear ) {
				SetNextState<Boss01StateJumpStart>();
			}
			//以降
			else {
				GetNextAction();
			}
		}
	}
	
	public override void Update() {
	}
	
	public override void InState() {
		boss01.ActionAppear();
	}
}
