/*
 * Component that moves its GameObject with iTween and forwards iTween's start, update and complete
 * messages to optional callbacks indexed by CommandID. MoveToAnimationStart stores the callbacks
 * and starts the tween, and iTween then calls the On* handlers on this object by name. Each
 * handler does nothing when the array is null, too short for its slot, or holds null there.
 */
using UnityEngine;
using System;

public class GUIiTweenAnimation : MonoBehaviour, IGUIAnimation, IGUIiTweenAnimation  {
	public enum CommandID {
		Start = 0,
		Update,
		End,

		Max
	}
	
	private Action[] calls;

	public virtual void OnStartAnimation() {
		if(calls == null || CommandID.Start >= (CommandID)calls.Length) {
			return;
		}
		var call = calls[(int)CommandID.Start];
		if(call == null) {
			return;
		}

		call();
	}

	public virtual void OnUpdateAnimation() {
		if(calls == null || CommandID.Update >= (CommandID)calls.Length) {
			return;
		}
		var call = calls[(int)CommandID.Update];
		if(call == null) {
			return;
		}
		
		call();
	}
	
	public virtual void OnEndAnimation() {
		if(calls == null || CommandID.End >= (CommandID)calls.Length) {
			return;
		}
		var call = calls[(int)CommandID.End];
		if(call == null) {
			return;
		}
		
		call();
	}

    /// <summary>
    /// calls is replaced on each start, so a running tween's later messages reach the newest
    /// callbacks. The handler name strings must match the On* methods.
    /// </summary>
    public void MoveToAnimationStart(
        Vector2 position,
        float time,
        Action[] calls = null,
        iTween.EaseType easeType = iTween.EaseType.linear,
        bool isLocal = true)
    {
        this.calls = calls;

        iTween.MoveTo(gameObject, iTween.Hash(
            "easeType", easeType,
            "islocal", isLocal,
            "x", position.x,
            "y", position.y,
            "time", time,
            "onstart", "OnStartAnimation",
            "onstarttarget", gameObject,
            "onupdate", "OnUpdateAnimation",
            "onupdatetarget", gameObject,
            "oncomplete", "OnEndAnimation",
            "oncompletetarget", gameObject
        ));
    }
}
