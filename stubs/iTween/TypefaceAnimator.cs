// Stand-in for the TypefaceAnimator text animation component: no drawing; Play types the text in by
// moving progress from 0 to 1 over a second, and it keeps counting as playing until Stop.
using UnityEngine;

public class TypefaceAnimator : MonoBehaviour
{
	public float progress;
	public bool isPlaying { get; private set; }
	const float duration = 1f;

	public void Play() { progress = 0; isPlaying = true; }
	public void Stop() { isPlaying = false; }
	void Update() { if (isPlaying) progress = Mathf.Min(1, progress + Time.deltaTime / duration); }
}
