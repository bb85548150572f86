/*
 * Declares the animator calls: play a state by name on a layer from a start time, read the current
 * state or check whether it has ended, and set float parameters by id or name, with optional
 * damping.
 */
using UnityEngine;

/// <summary>
/// An animator the character's animation manager plays through.
/// </summary>
public interface IAnimatorObject
{
	float Speed { get; set; }

	void Play(string stateName, int layer = 0, float time = 0);
	AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex);
	bool IsEndCurrentAnimatorState(int layerIndex = 0);
	void SetFloat(int id, float value);
	void SetFloat(string name, float value);
	void SetFloat(int id, float value, float dampTime, float deltaTime);
	void SetFloat(string name, float value, float dampTime, float deltaTime);
}
