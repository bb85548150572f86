/*
 * Holds the four image variants of one HP dot as child objects and shows at most one of them at a
 * time. Setup must run before any Set call, because it fills the lookup array by child name.
 */
using UnityEngine;

public class HpBarDot : MonoBehaviour
{
	private enum DotType
	{
		Empty,
		Full,
		Heal1,
		Heal2,
		Max
	}

	/// <summary>
	/// Indexed by DotType. Max only gives the array length and is not a state.
	/// </summary>
	private GameObject[]  dot = new GameObject[(int)DotType.Max];

	public void Setup()
	{
		this.dot[(int)DotType.Empty] = transform.FindChild("empty").gameObject;	
		this.dot[(int)DotType.Full] = transform.FindChild("full").gameObject;
		this.dot[(int)DotType.Heal1] = transform.FindChild("heal1").gameObject;
		this.dot[(int)DotType.Heal2] = transform.FindChild("heal2").gameObject;

		this.SetHide();
	}
	
	public void SetHide()
	{
		foreach (var obj in this.dot)
		{
			obj.SetActive(false);
		}
	}

	private void SetOn(DotType type)
	{
		// Activates only the child that matches type and deactivates the other three.
		for (int i = 0; i < (int)DotType.Max; i++)
		{
			this.dot[i].SetActive((int)type == i);
		}
	}

	public void SetEmpty()
	{
		this.SetOn(DotType.Empty);
	}

	public void SetFull()
	{
		this.SetOn(DotType.Full);
	}

	public void SetHeal1()
	{
		this.SetOn(DotType.Heal1);
	}

	public void SetHeal2()
	{
		this.SetOn(DotType.Heal2);
	}
}
