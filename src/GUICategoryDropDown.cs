/*
 * Pairs a category dropdown with a combo box listing that category's items. Choosing a category
 * asks the stored GUICommand for the category's item IDs and labels, rebuilds the combo box from
 * them, and reports the first item as selected. The itemID list keeps the IDs of the shown
 * category, so GetRequestData can map the combo box selection back to an ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GUICategoryDropDown : GUIItemElementEntity<GUICategoryDropDown, string>, IGUIDropDown<string>
{
    public enum ElementID
    {
        ComboBox,
    }
    
    private GUICommand commands { get; set; }
    private GUICustumDropdown dropdown {
        get { return selfItem.GetComponent<GUICustumDropdown>(); }
    }
    public List<Dropdown.OptionData> options {
        get { return dropdown.options; }
    }
    public IGUIComboBox<string, UnityAction> comboBox {
        get { return childElement[(int)ElementID.ComboBox] as IGUIComboBox<string, UnityAction>; }
    }
    List<string> itemID;
    
    public void SetItems(IEnumerable<string> items)
    {
        options.Clear();
        int i = 0;
        foreach (var item in items)
        {
            var s = ConvertString(item);
            options.Add(new Dropdown.OptionData(s));
            // Only the first item sets the caption. With no items, the caption keeps its old text.
            if (i++ == 0)
            {
                dropdown.captionText.text = s;
            }
        }
        dropdown.value = 0;
    }
    
    public new bool isOn {
        set {
            if (value)
            {
                var getCategoryLabels = commands.GetCommand<Func<IEnumerable<string>>>(0);
                var categoryLabels = getCategoryLabels();
                SetItems(categoryLabels);
                RefreshComboBox(0);
            }
        }
    }
    
    public IEnumerable GetRequestData()
    {
        // Returns the ID, not the label, of the selected entry. The itemID list stays null until a
        // category has been loaded.
        return new string[]{itemID[comboBox.selectedID]};
    }
    
    public void AddListener(GUICommand commands)
    {
        this.commands = commands;
        dropdown.AddListener(new Action<int, string>((index, s) => {
            RefreshComboBox(index);
        }));
    }
    
    private void RefreshComboBox(int index)
    {
        // Each category must yield at least one item ID, because the last step reads itemID[0].
        var getItemIDs = commands.GetCommand<Func<int, List<string>>>(0);
        itemID = getItemIDs(index);
        var getItemLabels = commands.GetCommand<Func<IEnumerable<string>, IEnumerable<string>>>(0);
        var itemLabels = getItemLabels(itemID);
        var displayNames = new List<string>();
        foreach (var item in itemLabels)
        {
            displayNames.Add(ConvertString(item));
        }
        Instantiate<GUISelectItemComboBox>();
        comboBox.SetItems(displayNames.ToArray());
        comboBox.AddListener(commands.GetCommandArray<UnityEngine.Events.UnityAction>(), true);
        // Selects only the first label and then breaks. An empty label list leaves nothing
        // selected.
        foreach (var item in itemLabels)
        {
            comboBox.Select(0);
            comboBox.selectedID = 0;
            comboBox.selectedItems = new string[]{ConvertString(item)};
            break;
        }
        var selectItem = commands.GetCommand<Action<int, string>>(0);
        selectItem(index, itemID[0]);
    }
}
