/*
 * Feeds title-screen input to the UI event system through a swappable handler. The any-key mode
 * makes any key submit the selected object. The main mode turns mapped down and up into move
 * events and OK into a submit, all sent to the selected object. OnInputUpdate does nothing until a
 * mode is set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class TitleInputModule : ApplicationInputModuleBase
{
    private Action mainAction;
    
    public void SetAnyKeyInputMode()
    {
        if (Application.isEditor)
            this.mainAction = this.FirstInputModePC;
        else
            this.mainAction = this.FirstInputModePC;
    }

    public void SetMainInputMode()
    {
        // Calls SkipNextTrigger on the input before switching to the main mode.
        this.input.SkipNextTrigger();

        this.mainAction = this.MainInputMode;
    }

    public override void OnInputUpdate()
    {
        if (this.mainAction != null)
        {
            this.mainAction();
        }
    }

    private void FirstInputModePC()
    {
        if (Input.anyKeyDown)
        {
            // A key press here always sets the pad index to 0.
            VolatilityData.PadIndex = 0;
            this.SubmitCurrentButton();
        }
    }

    private void SubmitCurrentButton()
    {
        ExecuteEvents.Execute<ISubmitHandler>(EventSystem.current.currentSelectedGameObject, new BaseEventData(this.eventSystem), ExecuteEvents.submitHandler);
    }

    /// <summary>
    /// In a single frame, down takes precedence over up, and moves take precedence over OK. Moves
    /// repeat while held, while OK fires once per press.
    /// </summary>
    private void MainInputMode()
    {
        if (this.input.GetButtonRepeat(BUTTON.DOWN))
        {
            AxisEventData axis = new AxisEventData(this.eventSystem);
            axis.moveDir = MoveDirection.Down;
            ExecuteEvents.Execute<IMoveHandler>(EventSystem.current.currentSelectedGameObject, axis, ExecuteEvents.moveHandler);
        }
        else if (this.input.GetButtonRepeat(BUTTON.UP))
        {
            AxisEventData axis = new AxisEventData(this.eventSystem);
            axis.moveDir = MoveDirection.Up;
            ExecuteEvents.Execute<IMoveHandler>(EventSystem.current.currentSelectedGameObject, axis, ExecuteEvents.moveHandler);
        }
        else if (this.input.GetButtonTrigger(BUTTON.OK))
        {
            ExecuteEvents.Execute<ISubmitHandler>(EventSystem.current.currentSelectedGameObject, new BaseEventData(this.eventSystem), ExecuteEvents.submitHandler);
        }
    }
}
