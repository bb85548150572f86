/*
 * Text component that, on Start, replaces its text with the message for its TextLabel's Label.
 * This is skipped when IsUseLabel is false, which the constructor sets to true by default, or when
 * no TextLabel is attached.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUICustumText : Text
{
    GUICustumText()
    {
        IsUseLabel = true;
    }

    string label
    {
        get
        {
            var textLabel = gameObject.GetComponent<TextLabel>();
            return textLabel != null ? Message.Get(textLabel.Label, SystemLanguage.Unknown) : null;
        }
    }

    public bool IsUseLabel
    {
        get;
        set;
    }

    protected override void Start()
    {
        base.Start();
        if (label == null || !IsUseLabel)
        {
            return;
        }
        text = label;
    }
}
