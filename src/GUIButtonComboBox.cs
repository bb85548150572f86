/*
 * A combo box of button elements. Each click clears every button's selection, marks the clicked
 * one, then collects the selected items into selectedItems.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Linq;

public class GUIButtonComboBox: GUIComboBox<GUIButtonComboBox, GUIComboElementButton, string, UnityAction>
{
	public GUIButtonComboBox() : base() {
  }

	public override int selectedID {
		get;
		set;
	}

	public override void AddListener()
	{
		foreach (IGUIElement element in childElement) {
			GUIComboElementButton child = element as GUIComboElementButton;
			child.AddListener (new UnityAction[] {
				() => {
					foreach(IGUIElement c in childElement) {
						IGUIItemElement<string> item = c as IGUIItemElement<string>;
						item.Reset();
					}
				},
				() => child.Select(),
				() => {
					List<string> items = new List<string>();
					for(int j=0;j<childElement.Length;j++) {
						IGUIItemElement<string> c = childElement[j] as IGUIItemElement<string>;
						if(!c.selected) {
							continue;
						}
						items.Add(c.elementItem);
						// selectedID ends as the last selected index; with none selected,
						// selectedItems keeps its old value.
						selectedID = j;
					}
					if(items.Count < 1) {
						return;
					}
					selectedItems = items.ToArray();
				}
			});
		}
    if (actions != null) {
      AddListener (actions, true);
    }
	}
}
