/*
 * Feeds the pause menu's commands from button input through a two-state machine. mainInput points
 * at MainInputMode for the button list or at WindowInputMode for the confirmation window. Command
 * delegates come from the GUICommand that PauseApplication installs, with index 0 for menu
 * handlers and index 1 for window handlers. Each frame handles at most one input, in the priority
 * order of its if-else chain.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PauseInputModule : ApplicationInputModuleBase
{
    /// <summary>
    /// Current state handler; a null value makes OnInputUpdate do nothing.
    /// </summary>
    private Action mainInput;
    public GUICommand commands;

    private enum InputType
    {
        Main,
        Window,
    }

    private PauseInputModule()
    {
        // Starts in menu mode.
        mainInput = MainInputMode;
    }


    public override void OnInputUpdate()
    {
        if(mainInput == null )
        {
            return;
        }

        mainInput();
    }

    private void MainInputMode()
    {
        if (input.GetButtonTrigger(BUTTON.OK))
        {
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON, null);
            var onOk = commands.GetCommand<Func<bool>>(0);
            // OnOk returns true only when it opened a confirmation window, so only then does input
            // switch to window mode.
            if( onOk() == false )
            {
                return;
            }

            mainInput = WindowInputMode;
        }
        else if (input.GetButtonTrigger(BUTTON.CANCEL)||input.GetButtonTrigger(BUTTON.START))
        {
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON, null);
            var onCancel = commands.GetCommand<Action>(0);
            onCancel();
        }
        else if (input.GetButtonRepeat(BUTTON.DOWN))
        {
            var onChangeRequest = commands.GetCommand<Func<InputDir,bool>>(0);

            // The cursor sound plays only when the highlight is not at the list edge, but the move
            // event is sent to the selected object either way.
            if (onChangeRequest(InputDir.Down))
            {
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CURSOR_MOVE, null);
            }

            var repeatData = new AxisEventData(eventSystem);
            repeatData.moveDir = MoveDirection.Down;
            ExecuteEvents.Execute<IMoveHandler>(EventSystem.current.currentSelectedGameObject, repeatData, ExecuteEvents.moveHandler);
        }
        else if (input.GetButtonRepeat(BUTTON.UP))
        {
            var onChangeRequest = commands.GetCommand<Func<InputDir,bool>>(0);

            if (onChangeRequest(InputDir.Up))
            {
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CURSOR_MOVE, null);
            }


            var repeatData = new AxisEventData(eventSystem);
            repeatData.moveDir = MoveDirection.Up;
            ExecuteEvents.Execute<IMoveHandler>(EventSystem.current.currentSelectedGameObject, repeatData, ExecuteEvents.moveHandler);
        }
    }

    private void WindowInputMode()
    {
        if (input.GetButtonTrigger(BUTTON.OK))
        {
            var onWindowOk = commands.GetCommand<Func<bool>>(1);
            // Yes plays the select sound and no plays the cancel sound. Either way the submit goes
            // to the selected window button and the module returns to menu mode.
            if (onWindowOk())
            {
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON, null);
            }
            else
            {
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON, null);
            }

            BaseEventData ev = new BaseEventData(eventSystem);
            ExecuteEvents.Execute<ISubmitHandler>(EventSystem.current.currentSelectedGameObject, ev, ExecuteEvents.submitHandler);
            mainInput = MainInputMode;
        }
        else if (input.GetButtonTrigger(BUTTON.CANCEL))
        {
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON, null);
            var onWindowNo = commands.GetCommand<Action>(1);
            onWindowNo();
            mainInput = MainInputMode;
        }
        else
        {
            InputDir inputDir = InputDir.None;
            // Up and Down are single triggers here, not repeats.
            if( input.GetButtonTrigger( BUTTON.UP ) )
            {
                inputDir = InputDir.Up;
            }
            else if( input.GetButtonTrigger( BUTTON.DOWN ) )
            {
                inputDir = InputDir.Down;
            }

            if (inputDir == InputDir.None)
            {
                return;
            }

            // Index 0 of the Action<InputDir> commands toggles the yes/no choice.
            var onChaneRequest = commands.GetCommand<Action<InputDir>>(0);
            onChaneRequest(inputDir);
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CURSOR_MOVE, null);
        }
    }
}
