using System;
using UnityEngine;

/// <summary>
/// Destroys its effect once the particle system has finished, and then reports through Call.
/// </summary>
public class ParticleAutoDestroy : MonoBehaviour
{
	public Action Call { get; set; }

	void Update()
	{
		if (!GetComponent<ParticleSystem>().IsAlive(true))
		{
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		Call();
	}
}
