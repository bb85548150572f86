/*
 * Turns the game's Input buttons into Unity UI navigation events for the currently selected
 * object. While IsEnable is true, a repeat of DOWN or UP sends a move event and a trigger of OK
 * sends a submit event. They are checked in that order, so each frame sends at most one event.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class YesNoInputModule : ProcessBase
{
    private Input input = new Input("input");
    public YesNoInputModule(string processName) : base(processName) { }

    /// <summary>
    /// Starts false, so no events are sent until IsEnable is set.
    /// </summary>
    public bool IsEnable { get; set; }

    protected override IEnumerator InitializeProcess() {
        AddChildProcess(input);
        while(!input.IsInitialized) {
            yield return null;
        }
        // Calls SkipNextTrigger once the input is ready and before polling begins.
        input.SkipNextTrigger();
    }

    protected override IEnumerator UpdateProcess() {
        while(true) {
            if(IsEnable) {
                if(input.GetButtonRepeat(BUTTON.DOWN)) {
                    // The event data is built for ApplicationManager.CurrentEventSystem, while the
                    // target is EventSystem.current's selected object.
                    AxisEventData axisEventData = new AxisEventData(GameSystem.ApplicationManager.CurrentEventSystem);
                    axisEventData.moveDir = MoveDirection.Down;
                    ExecuteEvents.Execute(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);
                }
                else if(input.GetButtonRepeat(BUTTON.UP)) {
                    AxisEventData axisEventData = new AxisEventData(GameSystem.ApplicationManager.CurrentEventSystem);
                    axisEventData.moveDir = MoveDirection.Up;
                    ExecuteEvents.Execute(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);
                }
                else if(input.GetButtonTrigger(BUTTON.OK)) {
                    BaseEventData eventData = new BaseEventData(GameSystem.ApplicationManager.CurrentEventSystem);
                    ExecuteEvents.Execute(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject, eventData, ExecuteEvents.submitHandler);
                }
            }
            yield return null;
        }        
    }
}
