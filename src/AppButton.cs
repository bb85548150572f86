/*
 * Pairs a serialized label string with a parent-name flag for a UI text, and extends the UI button
 * so every move and submit also posts a sound event.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TextLabel : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    private bool useParentName = false;
    [UnityEngine.SerializeField]
    private string label = string.Empty;
    public Text Text
    {
        get;
        set;
    }

    public string Label
    { 
        get
        {
            return this.label;
        }
    }

    public bool IsUserParentName
    {
        get { return this.useParentName; }
    }
}

public class AppButton : Button
{
    /// <summary>
    /// Not serialized, so each instance starts with the default event id; callers may overwrite it
    /// at runtime, as the title menu does for submit.
    /// </summary>
    [NonSerialized]
    public uint onMoveSe = AK.EVENTS.PLAY_SE_CURSOR_MOVE;
    [NonSerialized]
    public uint onSubmitSe = AK.EVENTS.PLAY_SE_SELECT_BUTTON;

    public override void OnMove(AxisEventData eventData)
    {
        base.OnMove(eventData);
        SoundManager.PosEvent(onMoveSe);
    }

    public override void OnSubmit(BaseEventData eventData)
    {
        base.OnSubmit(eventData);
        SoundManager.PosEvent(onSubmitSe);
    }
}
