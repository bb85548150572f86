using UnityEngine;
using Spine.Unity;

/// <summary>
/// Drives the Animator by hand at a fixed 60 FPS. animator.speed stays 0 between steps so Unity's
/// own update never advances it.
/// </summary>
public class AnimatorObject : MonoBehaviour,IAnimatorObject {

	public const float FPS = 60.0f;
	public const float ONE_FRAME_TIME = 1.0f / FPS;

	private int pauseCount = 0;

	private Animator animator;
	private SkeletonAnimator skeletonAnimator;
	
	public float Speed {
		get { return speed; }
		set { speed = value; }
	}
	private float speed = 1.0f;
	public int skipFrame = 1;

	private int updateCount;

	public bool isNoPause;

	public void Initialize ( Animator animator ) {
		// 重複は削除
		AnimatorObject[] animatorObjects = GetComponents<AnimatorObject>();
		// With more than one AnimatorObject on the object, this instance keeps no animator, and
		// every method on it then does nothing.
		if (1 < animatorObjects.Length) {
			return;
		}

		this.animator = animator;

		animator.speed = 0;

		skeletonAnimator = gameObject.GetComponent<SkeletonAnimator>();
	}
	
	public void UpdateAnimation () {

		if (animator) {
			// Steps only once every skipFrame calls, then runs skipFrame frames together. With
			// skipFrame 2, every other call advances 2 × 1/60 s.
			updateCount--;
			if (updateCount <= 0) {
				// Animator.Update scales its delta by speed, so speed is 1 during the steps and
				// the playback rate comes from the delta instead.
				animator.speed = 1;
				for (int i = 0; i < skipFrame; i++) {
					animator.Update(ONE_FRAME_TIME * speed);
					if (skeletonAnimator) {
						skeletonAnimator.UpdateScript(ONE_FRAME_TIME);
					}
				}
				animator.speed = 0;
				updateCount = skipFrame;
			}
		}
	}

	public void Play (string stateName, int layer = 0, float time = 0) {
		if (animator) {
			animator.Play(stateName, layer, time);
		}
	}

	public void Pause (bool isPause = true) {
		if (animator) {
			if (isPause) {
				pauseCount++;
			} else {
				pauseCount--;
			}

			// enabled follows only the latest call; pauseCount is not consulted.
			animator.enabled = !isPause;
		}
	}

	public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex) {
		if (animator) {
			return animator.GetCurrentAnimatorStateInfo(layerIndex);

		}

		return new AnimatorStateInfo();
	}


	public bool IsEndCurrentAnimatorState (int layerIndex) {
		if (animator) {
			return (GetCurrentAnimatorStateInfo(layerIndex).normalizedTime >= 1);

		}

		// With no animator the state counts as ended.
		return true;
	}

	public void SetFloat (int id, float value) {
		if (animator) {
			animator.SetFloat(id, value);
		}
	}

	public void SetFloat(string name, float value) {
		if (animator) {
			animator.SetFloat(name, value);
		}
	}

	public void SetFloat(int id, float value, float dampTime, float deltaTime) {
		if (animator) {
			animator.SetFloat(id, value, dampTime, deltaTime);

		}
	}

	public void SetFloat(string name, float value, float dampTime, float deltaTime) {
		if (animator) {
			animator.SetFloat(name, value, dampTime, deltaTime);

		}
	}

}
