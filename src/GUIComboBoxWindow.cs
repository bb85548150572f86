/*
 * A dialog window with a title, OK and Cancel buttons, and a button combo box. Callers fill the
 * combo box with SetItems and later read back the chosen items or index. Child entity indices
 * follow the order of the child assets in the preset, with the title at index 0.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GUIComboBoxWindow : GUITitleWindow<GUIComboBoxWindow>, IGUIButtonWindow, IGUIRequestData
{
    public enum EntityID
    {
        /// <summary>
        /// Starts at 1 because child 0 is the title panel in the preset asset.
        /// </summary>
        Button_Ok = 1,
        Button_Cancel,
        ComboBox,
    }
    
    public int buttonID {
        // Always 1, which is the EntityID value of the OK button.
        get { return 1; }
    }
    
    public IGUIComboBox<string, UnityEngine.Events.UnityAction> comboBox {
        get { return childEntity[(int)EntityID.ComboBox] as IGUIComboBox<string, UnityEngine.Events.UnityAction>; }
    }
    
    public void SetItems(IEnumerable<string> items)
    {
        comboBox.SetItems(items);
    }
    
    public IEnumerable GetRequestData()
    {
        // Returns whatever the combo box holds as selectedItems. GetID returns the selected index
        // instead.
        return comboBox.selectedItems;
    }
    
    public int GetID()
    {
        return comboBox.selectedID;
    }
    
    public void SetTitle(int id)
    {
        // The id is passed unchanged to ChangeLabel. The title asset lists four label keys.
        ChangeLabel(id);
    }
    
    public static GUIAsset GetDefaultPresetAsset()
    {
        return new GUIAsset("Prefabs/Application/UI/panel"){
            className = "GUIComboBoxWindow",
            offset = new Vector3(0.0f, -30.0f),
            width = new Vector3(750.0f, 810.0f),
            child = new GUIAsset[]{
                // タイトル
                new GUIAsset("Prefabs/Application/UI/barlabel"){
                    className = "GUITitlePanel",
                    labelNames = new string[]{
                        "ME_LOAD_TITLE",
                        "ME_STGDLT_TITLE",
                        "ME_ARADLT_TITLE",
                        "ME_ARASFT_TITLE",
                    },
                },
                // ボタン
                new GUIAsset("Prefabs/Application/UI/button"){
                    className = "GUIButton",
                    offsetType = GUIAsset.OffsetTypes.None,
                    offset = new Vector3(-180.0f, -360.0f),
                    labelNames = new string[]{
                        "DIALOG_DECIDE",
                    },
                },
                new GUIAsset("Prefabs/Application/UI/button"){
                    className = "GUIButton",
                    offsetType = GUIAsset.OffsetTypes.None,
                    offset = new Vector3(150.0f, -360.0f),
                    labelNames = new string[]{
                        "DIALOG_CANCEL",
                    },
                },
                // コンボボックス
                new GUIAsset("Prefabs/Application/UI/scrollview"){
                    className = "GUIButtonComboBox",
                    offsetType = GUIAsset.OffsetTypes.None,
                    width = new Vector3(660.0f, 660.0f),
                    element = new GUIAsset[]{
                        new GUIAsset("Prefabs/Application/UI/itembutton"){
                            // GUIComboBox.InitializeAction treats any direction other than Right
                            // as vertical scrolling.
                            className = "GUIComboElementButton",
                            directionType = GUIAsset.DirectionTypes.Down,
                        },
                    },
                },
            },
        };
    }
}
