using System;
using UnityEngine;

/// <summary>
/// Plays one animator state and reports when it has played through; the hooks run at its start,
/// on each update while it plays and at its end.
/// </summary>
public class GUIAnimatorAnimationObject : MonoBehaviour, IGUIAnimatorAnimation
{
	Animator animator;
	EnumerateUpdate updater;
	Action endCall;

	public void Initialize(Animator animator, string stateName, Action endCall)
	{
		this.animator = animator;
		this.endCall = endCall;
		StartAnimator(stateName);
	}

	public void StartAnimator(string stateName)
	{
		animator.Play(stateName);
		updater = new WaitAnime(animator, stateName);
		OnStartAnimation();
	}

	/// <summary>
	/// True once the state has ended, after OnEndAnimation has run.
	/// </summary>
	public bool UpdateAnimator()
	{
		if (updater.MoveNext())
		{
			OnUpdateAnimation();
			return false;
		}
		OnEndAnimation();
		return true;
	}

	public virtual void OnStartAnimation()
	{
	}

	public virtual void OnUpdateAnimation()
	{
	}

	public virtual void OnEndAnimation()
	{
		if (endCall != null)
		{
			endCall();
		}
	}

	public void Dispose()
	{
		Destroy(this);
	}
}
