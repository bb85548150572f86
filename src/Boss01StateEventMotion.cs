/*
 * Plays a named event animation, "Idle" by default. The request is cleared once the animator shows
 * another state, or once a non-looping clip has played through, and then the next action is
 * picked.
 */
using UnityEngine;

public class Boss01StateEventMotion : Boss01StateBase {

	public Boss01StateEventMotion(Boss01 enemy)
		: base(enemy)
	{
		MotinoName = "Idle";
	}
	
	public string MotinoName{
		get;set;
	}

	protected override void EventCheck() {
		AnimatorStateInfo animInfo = Enemy.anime.GetCurrentAnimatorStateInfo(0);
		// 対象のアニメではないこと、未ループかつ再生時間が終了した場合
		if( animInfo.IsName( MotinoName ) == false	||	
			( animInfo.loop == false && 1f <= animInfo.normalizedTime ) )
		{
			boss01.EventMotionRequest = false;
			GetNextAction();
		}
	}

	public override void Update(){
	}

	public string GetStateAnimeName() {
		return MotinoName;
	}
}
