/*
 * Wraps a Unity UI Toggle as a combo element whose label text is the item value and whose
 * selection is the toggle's isOn flag. Children are found by their ItemID position, so the
 * prefab's child order must match that enum.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIComboElementToggle : GUIComboElement<Toggle, GUIComboElementToggle, string, UnityEngine.Events.UnityAction<bool>>, IGUIItemElement<string>
{
	public override bool selected
	{
		set { toggle.isOn = value; }
		get { return toggle.isOn; }
	}

	public override string elementItem
	{
		get
		{
			// Index 1 (ItemID_Text) must hold a Text component; it is looked up again on every get
			// and set, with nothing cached.
			var text = childItem[(int)ItemID.ItemID_Text].GetComponent<Text>();
			return text.text;
		}
		set
		{
			var text = childItem[(int)ItemID.ItemID_Text].GetComponent<Text>();
			text.text = value;
		}
	}

	public ToggleGroup toggleGroup
	{
		get { return content.GetComponent<ToggleGroup>(); }
	}

	public Toggle toggle
	{
		get { return selfItem.GetComponent<Toggle>(); }
	}

	public GameObject panel
	{
		get { return childItem[(int)ItemID.ItemID_Image]; }
	}

	public RectTransform panelTransform
	{
		get { return this.panel.transform as RectTransform; }
	}

	public RectTransform markTransform
	{
		// The check mark is expected to be the panel's first child.
		get { return panelTransform.GetChild(0) as RectTransform; }
	}

	public override void Setup(GUIComboElementToggle original, Transform parent)
	{
		// Joins the group once the entity is built, so toggles in the same content stay mutually
		// exclusive.
		BuildEntity(original, parent);
		toggle.group = toggleGroup;
	}

	public override void Reset()
	{
	}

	public override void Select()
	{
		element.Select();
	}

	public override void AddListener(UnityEngine.Events.UnityAction<bool> call)
	{
		element.onValueChanged.AddListener(call);
	}

	enum ItemID
	{
		ItemID_Image,
		ItemID_Text,
	}

	public override void SetSizeWithCurrentAnchors(RectTransform.Axis axis, float size)
	{
		base.SetSizeWithCurrentAnchors(axis, size);
		// The panel and mark get the same size on the same axis as the element itself, so all
		// three stay matched in that dimension.
		panelTransform.SetSizeWithCurrentAnchors(axis, size);
		markTransform.SetSizeWithCurrentAnchors(axis, size);
	}
}
