using System;
using UnityEngine;

/// <summary>
/// On a button's animator: when the Pressed state is left the exit call runs, so the action follows
/// the press animation. The call stays set for later presses.
/// </summary>
public class GUIPressedButtonBehaviour : StateMachineBehaviour
{
	Action exitCall;

	public void SetExitCall(Action call)
	{
		exitCall = call;
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (stateInfo.IsName("Pressed"))
		{
			exitCall();
		}
	}
}
