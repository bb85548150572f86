using System;
using System.Collections.Generic;

/// <summary>
/// Drop-down over a GUICustumDropdown. An asset with item names starts with them as its items, and
/// the change command gets the picked index and text.
/// </summary>
public class GUIDropDown : GUIElementEntity<GUIDropDown>, IGUICommandDropDown<string>
{
	public GUIDropDown()
	{
		initializeAction += data => {
			var names = data.asset.itemNames;
			if (names == null)
			{
				return;
			}
			var items = new List<string>();
			foreach (var name in names)
			{
				items.Add(ConvertString(name));
			}
			SetItems(items);
		};
	}

	GUICustumDropdown dropdown
	{
		get { return selfItem.GetComponent<GUICustumDropdown>(); }
	}

	public int value
	{
		get { return dropdown.value; }
		set { dropdown.value = value; }
	}

	public string captionText
	{
		set { dropdown.captionText.text = value; }
	}

	public bool isOn
	{
		set { dropdown.interactable = value; }
	}

	/// <summary>
	/// Replaces the items; the value goes back to 0.
	/// </summary>
	public void SetItems(IEnumerable<string> items)
	{
		dropdown.ClearOptions();
		dropdown.AddOptions(new List<string>(items));
	}

	public void AddChangeCommand(Action<int, string> command)
	{
		dropdown.AddListener(command);
	}
}
