/*
 * A confirmation dialog built from GetDefaultPresetAsset, with a title, OK and cancel buttons and
 * a message panel. The EntityID values equal the children's positions in that preset, so the
 * childEntity indexes line up. SetMessage picks a message label by index and starts at 0 on
 * initialization.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIYesNoWindow :
    GUITitleWindow<GUIYesNoWindow>,
    IGUIButtonWindow,
    IGUIMessageWindow
{
    public enum EntityID
    {
        Button_Ok = 1,
        Button_Cancel = 2,
        MessagePanel = 3
    }

    public GUIYesNoWindow()
    {
        initializeAction += (data) => 
        {
            SetMessage(0);
        };
    }

    /// <summary>
    /// Listeners added at buttonID start at the OK button; cancel has the next ID.
    /// </summary>
    public int buttonID 
    { 
        get { return (int)EntityID.Button_Ok; } 
    }

    public IGUILabelPanel labelPanel
    {
        get { return childEntity[(int)EntityID.MessagePanel] as IGUILabelPanel; }
    }

    /// <summary>
    /// id indexes the message panel's three labelNames, 0 to 2, in preset order.
    /// </summary>
    public virtual void SetMessage(int id)
    {
        labelPanel.ChangeLabel(id);
    }

    /// <summary>
    /// The child order here defines the childEntity indexes that EntityID relies on.
    /// </summary>
    public static GUIAsset GetDefaultPresetAsset()
    {
        return new GUIAsset("Prefabs/Application/UI/panel")
        {                
            className = "GUIYesNoWindow",
            width = new Vector3(1080, 420),
            child = new GUIAsset[] {  
                new GUIAsset("Prefabs/Application/UI/barlabel")
                { className = "GUITitlePanel", labelNames = new [] { "ME_CAUTION_TITLE" } },
                new GUIAsset("Prefabs/Application/UI/button") 
                { className = "GUIButton", offsetType = GUIAsset.OffsetTypes.None, offset = new Vector3(-165, -150,0), space = new Vector3(30,0,0), labelNames = new [] { "DIALOG_DECIDE" } },
                new GUIAsset("Prefabs/Application/UI/button") 
                { className = "GUIButton", offset = new Vector3(-165, -150,0), space = new Vector3(30,0,0), labelNames = new [] { "DIALOG_CANCEL" } },
                new GUIAsset("Prefabs/Application/UI/messagelabel")
                { className = "GUIMessagePanel", labelNames = new [] { "ME_STGDLT_CAUTION", "ME_ARADLT_CAUTION", "ME_PUBLISH_CAUTION", }, 
                  offsetType = GUIAsset.OffsetTypes.None,
                  width = new Vector3(1020, 240),
                  textX = 40,
                }
            }
        };
    }
}
