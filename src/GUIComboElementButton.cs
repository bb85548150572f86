/*
 * Wraps a custom combo-box button as a string-valued combo element. The constructor hooks
 * initialization so that the first label name, passed through ConvertString, becomes the caption.
 * The caption lives in the Text component of the child named Text. Select state is mirrored into
 * both the button's visual state and the selected flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIComboElementButton : GUIComboElement<GUIComboBoxCustumButton, GUIComboElementButton, string, UnityEngine.Events.UnityAction>, IGUIItemElement<string>
{
	public GUIComboElementButton()
	{
		initializeAction += (data) =>
		{
			var asset = data.asset;
			// Captioning is skipped when there are no label names or the first one is null, so the
			// prefab's own text stays.
			if(asset.labelNames == null || asset.labelNames.Length < 1 || asset.labelNames[0] == null)
			{
				return;
			}
			title = ConvertString(asset.labelNames[0]);
		};
	}

	public override string elementItem
	{
		get { return title; }
		set { title = value; }
	}

	string title
	{
		get
		{
			var items = selfItem.transform.Find("Text");
			var text = items.GetComponent<Text>();
			return text.text;
		}
		set
		{
			var items = selfItem.transform.Find("Text");
			var text = items.GetComponent<Text>();
			text.text = value;
		}
	}

	public override void Setup(GUIComboElementButton original, Transform parent)
	{
		BuildEntity(original, parent);
	}

	public override void Reset()
	{
		element.DoStateDeselect();
		selected = false;
	}

	public override void Select()
	{
		element.DoStateSelect();
		selected = true;
	}

	public override void AddListener(UnityEngine.Events.UnityAction call)
	{
		element.onClick.AddListener(call);
	}
}
