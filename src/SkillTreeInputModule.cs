/*
 * Routes skill-tree screen input through a swappable delegate that OnInputUpdate calls on each
 * update, so whichever handler it holds is the current mode. Main mode turns held directions into
 * cursor moves and turns OK or cancel presses into GUICommand calls. A successful OK switches to
 * window mode, which handles up, down, confirm and cancel. Both window exits park the delegate on
 * an empty handler, so input stays ignored until ResetInput restores main mode. Each handler
 * fetches its callbacks from commands by index and type, and plays a sound only when the command
 * reports success.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkillTreeInputModule : ApplicationInputModuleBase
{
    /// <summary>
    /// Indices into commands for the Func&lt;bool&gt; callbacks: MainOk is 0, MainCancel is 1 and
    /// WindowOk is 2.
    /// </summary>
    private enum InputType
    {
        MainOk = 0,
        MainCancel,
        WindowOk,
    }

    private Action           mainInput;
    public GUICommand        commands;

    private SkillTreeInputModule()
    {
        mainInput = delegate ()
        {
            MainInputMode();
        };
    }

    public override void OnInputUpdate()
    {
        if(mainInput == null)
        {
            return;
        }
        mainInput();
    }

    /// <summary>
    /// Call this after a window closes; otherwise the empty delegate left by WindowInputMode keeps
    /// every button ignored.
    /// </summary>
    public void ResetInput()
    {
        mainInput = delegate ()
        {
            MainInputMode();
        };
    }

    void MainInputDirMode()
    {
        Func<InputDir, bool> raw;
        InputDir dir = InputDir.None;

        // Repeat rather than trigger lets a held direction keep moving the cursor; the else-if
        // chain makes Right win over Left, Left over Up and Up over Down when several are held.
        if(input.GetButtonRepeat(BUTTON.RIGHT)) {
            dir = InputDir.Right;
        }
        else if(input.GetButtonRepeat(BUTTON.LEFT))
        {
            dir = InputDir.Left;
        }
        else if(input.GetButtonRepeat(BUTTON.UP))
        {
            dir = InputDir.Up;
        }
        else if(input.GetButtonRepeat(BUTTON.DOWN))
        {
            dir = InputDir.Down;
        }
        else {
            return;
        }
        raw = commands.GetCommand<Func<InputDir, bool>>(0);
        // The command returns false when the cursor cannot move, and the move sound is skipped in
        // that case.
        if(!raw(dir)){
            return;    
        }
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CURSOR_MOVE);
    }

    void MainInputMode()
    {
        Func<bool> ok;
        Func<bool> cancel;

        if(input.GetButtonTrigger(BUTTON.OK))
        {            
            ok = commands.GetCommand<Func<bool>>((int)InputType.MainOk);

            if(!ok())
            {
                return;
            }
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON);
            // Only a successful OK enters window mode; a successful cancel plays its sound but
            // stays in main mode.
            mainInput = WindowInputMode;
        }
        else if(input.GetButtonTrigger(BUTTON.CANCEL))
        {
            cancel = commands.GetCommand<Func<bool>>((int)InputType.MainCancel);
            
            if(!cancel())
            {
                return;
            }
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON);
        }
        else {
            MainInputDirMode();
        }
    }

    void WindowInputMode()
    {
        if(input.GetButtonTrigger(BUTTON.OK))
        {
            Func<bool> windowOk = commands.GetCommand<Func<bool>>((int)InputType.WindowOk);

            if(windowOk())
            {
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON);
            }
            else
            {
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON);
            }
            // Input is parked before the submit event is sent, so if the selected object's submit
            // handler calls ResetInput, that reset is not overwritten afterwards.
            mainInput = delegate ()
            {
                //何もしない
            };
            BaseEventData pointer = new BaseEventData(eventSystem);
            ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, pointer, ExecuteEvents.submitHandler);
        }
        else if(input.GetButtonTrigger(BUTTON.CANCEL))
        {
            Action windowCancel = commands.GetCommand<Action>(0);

            windowCancel();
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON);
            mainInput = delegate ()
            {
                //何もしない
            };
            // Uses the same submit handler as OK, but CancelSubmitData lets the receiver tell a
            // cancel from a confirm.
            ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, new GUISelectableButton.CancelSubmitData(eventSystem), ExecuteEvents.submitHandler);
        }
        else
        {
            InputDir windowDir = InputDir.None;

            // Window mode uses trigger, so a held key moves the window cursor one step per press,
            // and only up and down count.
            if(input.GetButtonTrigger(BUTTON.UP))
            {
                windowDir = InputDir.Up;
            }
            else if(input.GetButtonTrigger(BUTTON.DOWN))
            {
                windowDir = InputDir.Down;
            }
            if(windowDir == InputDir.None)
            {
                return;
            }
            Action<InputDir> windowDirAction = commands.GetCommand<Action<InputDir>>(0);

            windowDirAction(windowDir);
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CURSOR_MOVE);
        }
    }
}
