using UnityEngine;

/// <summary>
/// カメラオフセット
/// </summary>
public class CameraOffset : MonoBehaviour {
	/// <summary>
	/// 位置オフセット
	/// </summary>
	public Vector3 posOffset = new Vector3();

	/// <summary>
	/// アニメーター
	/// </summary>
	private AnimatorObject animator;

	/// <summary>
	/// 最後に更新したフレーム
	/// </summary>
	private int lastUpdateFrame = -1;

	public static bool dd;
	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Initialize() {
		// Needs an AnimatorObject and an Animator on the same object.
		animator = GetComponent<AnimatorObject>();
		animator.Initialize(GetComponent<Animator>());
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public void Update() {
		// Unity and CameraManager both call this: advance at most once per frame.
		if (lastUpdateFrame == Time.frameCount) {
			return;
		}
		lastUpdateFrame = Time.frameCount;
		// The debug flag freezes the offset animation.
		if (!DebugParam.IsDisableAnimatorObjectUpdate) {
			animator.UpdateAnimation();
		}
	}

	/// <summary>
	/// アニメーション再生
	/// </summary>
	/// <param name="animeName">アニメ名</param>
	public void Play(string animeName) {
		// Always restarts from time 0 on layer 0.
		animator.Play(animeName, 0, 0);
	}
}
