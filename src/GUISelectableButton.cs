/*
 * Button with a stored selected flag: setting isSelected runs DoStateSelect or DoStateDeselect and
 * then records the value. OnDeselect is empty, so losing focus leaves the state as it is. A submit
 * whose data is CancelSubmitData, with IsSubmitHide set, activates the "Cancel" child before the
 * normal submit.
 */
using UnityEngine;
using UnityEngine.UI;
using static GameSystem;

public class GUISelectableButton : GUICustumButton
{
	public bool isSelected
	{
		get
		{
			return selected;
		}
		set
		{
			if (value)
			{
				DoStateSelect();				
			}
			else
			{
				DoStateDeselect();
			}

			selected = value;
		}
	}

	public bool IsSubmitHide
	{
		get;
		set;
	}

	bool selected = false;

	public override void OnDeselect(UnityEngine.EventSystems.BaseEventData eventData)
	{
	}

	public override void OnSubmit(UnityEngine.EventSystems.BaseEventData eventData)
	{
		if (IsSubmitHide && eventData is CancelSubmitData)
		{
			var cancelTransform = transform.Find("Cancel");
			cancelTransform.gameObject.SetActive(true);
		}
		base.OnSubmit(eventData);
	}

	/// <summary>
	/// Only its runtime type matters, as OnSubmit checks it.
	/// </summary>
	public class CancelSubmitData : UnityEngine.EventSystems.BaseEventData
	{
		public CancelSubmitData(UnityEngine.EventSystems.EventSystem eventSystem) : base(eventSystem)
		{

		}
	}

}
