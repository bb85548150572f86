/*
 * Turns button input into UI events on the selected object while IsEnable is set. Down and Up
 * repeats send moves, OK sends a submit and Cancel sends a cancel, which CancelButtonBase answers.
 * Only the first matching input, in that order, is handled each frame.
 */
using UnityEngine.EventSystems;

public class SaveInputModule : ApplicationInputModuleBase
{
    public override void OnInputUpdate()
    {
        // Stays idle until the save menu enables it after wiring its buttons.
        if (!this.IsEnable)
        {
            return;
        }

        if (this.input.GetButtonRepeat(BUTTON.DOWN))
        {
            var moveEvent = new AxisEventData(this.eventSystem);
            moveEvent.moveDir = MoveDirection.Down;
            ExecuteEvents.Execute<IMoveHandler>(EventSystem.current.currentSelectedGameObject, moveEvent, ExecuteEvents.moveHandler);
        }
        else if (this.input.GetButtonRepeat(BUTTON.UP))
        {
            var moveEvent = new AxisEventData(this.eventSystem);
            moveEvent.moveDir = MoveDirection.Up;
            ExecuteEvents.Execute<IMoveHandler>(EventSystem.current.currentSelectedGameObject, moveEvent, ExecuteEvents.moveHandler);
        }
        else if (this.input.GetButtonTrigger(BUTTON.OK))
        {
            var submitEvent = new BaseEventData(this.eventSystem);
            ExecuteEvents.Execute<ISubmitHandler>(EventSystem.current.currentSelectedGameObject, submitEvent, ExecuteEvents.submitHandler);
        }
        else if (this.input.GetButtonTrigger(BUTTON.CANCEL))
        {
            var cancelEvent = new BaseEventData(this.eventSystem);
            ExecuteEvents.Execute<ICancelHandler>(EventSystem.current.currentSelectedGameObject, cancelEvent, ExecuteEvents.cancelHandler);
        }
    }
}
