/*
 * Extends a scaling selectable button so it also answers UI cancel events. On cancel, when the
 * button is active and interactable, it fires the serialized onCancel event and then plays the
 * cancel sound. Each selection is also passed on to OnSelectAction subscribers. Awake caches the
 * first child Text so subclasses can relabel the button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;
using static AK;
using System;

public class CancelButtonBase : SelectScaleButton, ICancelHandler
{
    [Serializable]
    public class ButtonCanceledEvent : UnityEvent { }

    protected Text buttonText;
    [FormerlySerializedAsAttribute("onCancel")]
    [SerializeField]
    protected ButtonCanceledEvent m_OnCancel = new ButtonCanceledEvent();

    /// <summary>
    /// Sound event posted by OnCancel; being protected, subclasses can replace it.
    /// </summary>
    protected uint onCancelSe = AK.EVENTS.PLAY_SE_CANCEL_BUTTON;

    public event Action<BaseEventData> OnSelectAction;

    protected override void Awake()
    {
        base.Awake();

        buttonText = GetComponentInChildren<Text>();
    }


    public ButtonCanceledEvent onCancel
    {
        get { return m_OnCancel; }
        set { m_OnCancel = value; }
    }

    public void OnCancel(BaseEventData eventData)
    {
        // Inactive or non-interactable buttons ignore cancel completely, with neither the event
        // nor the sound.
        if (!IsActive() || !IsInteractable())
            return;

        m_OnCancel.Invoke();
        SoundManager.PosEvent(onCancelSe, null);
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if (OnSelectAction != null)
            OnSelectAction(eventData);
    }
}
