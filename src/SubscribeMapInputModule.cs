/*
 * Drives a menu screen's controller input as a small state machine. The current mode is a delegate
 * in mainInput, which OnInputUpdate runs once per update. Each mode reads buttons, calls a command
 * fetched from commands by an integer index, and may switch to another mode. A mode sets an empty
 * delegate to freeze input until ResetInput picks a mode again. The same index is read as
 * different delegate types in different modes, so the registered commands must match the mode that
 * reads them.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class SubscribeMapInputModule : ApplicationInputModuleBase
{
    private enum InputType
    {
        Main,
        Filter,
        Window,
        Order,
        Result,
    }

    private enum ResultInputType
    { 
        Window,
        Game,
        Result,
    }

    public enum ResetInputType
    { 
        Main,
        Window,
        Result,
        Filter,
        Game,
    }

    /// <summary>
    /// Null until ResetInput is called, so OnInputUpdate does nothing before then.
    /// </summary>
    private Action mainInput;
    public GUICommand commands;
    
    private SubscribeMapInputModule()
    { 
        //none
    }

    public override void OnInputUpdate()
    {
        if (mainInput == null) { return; }
        mainInput();
    }

    /// <summary>
    /// With no argument this enters MainInputMode, which is how input resumes after a mode has
    /// frozen it.
    /// </summary>
    public void ResetInput(ResetInputType resetType = ResetInputType.Main)
    { 
        switch (resetType)
        {
            case ResetInputType.Main:
                mainInput = MainInputMode;
                break;
            case ResetInputType.Window:
                mainInput = WindowInputMode;
                break;
            case ResetInputType.Result:
                mainInput = ResultInputMode;
                break;
            case ResetInputType.Filter:
                mainInput = FilterInputMode;
                break;
            case ResetInputType.Game:
                mainInput = GameInputMode;
                break;
        }
    }

    /// <summary>
    /// Passing false to the index-0 command asks it to exit, whereas MainInputMode passes true to
    /// confirm. Input is frozen and the cancel sound plays only when the command accepts.
    /// </summary>
    private void CallExitCommand()
    {
        var command = commands.GetCommand<Func<bool, bool>>((int)InputType.Main);
        if (!command(false)) { return; }
        mainInput = () => { };
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON);
    }

    /// <summary>
    /// Returns true only when a shoulder press was accepted, so the caller skips its other input
    /// for that frame. Both R1 and R_LEFT page right.
    /// </summary>
    private bool TabInputMode()
    {
        InputDir inputDir = InputDir.None;
        if (input.GetButtonTrigger(BUTTON.R1) || input.GetButtonTrigger(BUTTON.R_LEFT))
        {
            inputDir = InputDir.Right;
        }
        else if (input.GetButtonTrigger(BUTTON.L1))
        {
            inputDir = InputDir.Left;
        }

        if (inputDir == InputDir.None) { return false; }

        var command = commands.GetCommand<Func<InputDir, bool>>((int)InputType.Order);
        if (!command(inputDir)) { return false; }

        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CURSOR_MOVE);
        return true;
    }

    /// <summary>
    /// Uses repeat rather than trigger, so a held direction keeps stepping. Pressing RIGHT switches
    /// to FilterInputMode before the command runs, so the switch happens even when the command
    /// refuses the move.
    /// </summary>
    private void MainInputDirMode()
    {
        InputDir inputDir = InputDir.None;
        if (input.GetButtonRepeat(BUTTON.RIGHT))
        {
            inputDir = InputDir.Right;
            mainInput = FilterInputMode;
        }
        else if (input.GetButtonRepeat(BUTTON.UP)) { inputDir = InputDir.Up; }
        else if (input.GetButtonRepeat(BUTTON.DOWN)) { inputDir = InputDir.Down; }
        else { return; }

        var command = commands.GetCommand<Func<InputDir, bool>>((int)InputType.Main);
        if (!command(inputDir)) { return; }
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CURSOR_MOVE);
    }

    /// <summary>
    /// A page change through TabInputMode takes priority over OK, CANCEL and directions in the same
    /// frame.
    /// </summary>
    private void MainInputMode()
    {
        if (TabInputMode()) { return; }

        if (input.GetButtonTrigger(BUTTON.OK))
        {
            var command = commands.GetCommand<Func<bool, bool>>((int)InputType.Main);
            if (!command(true)) { return; }
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON);
            mainInput = WindowInputMode;
        }
        else if (input.GetButtonTrigger(BUTTON.CANCEL))
        {
            CallExitCommand();
        }
        else
        {
            MainInputDirMode();
        }

    }

    /// <summary>
    /// The caller picks the command index through no. Trigger is used here, so each press moves
    /// only one step.
    /// </summary>
    private void WindowInputDirMode(int no)
    {
        InputDir inputDir = InputDir.None;
        if (input.GetButtonTrigger(BUTTON.UP)) { inputDir = InputDir.Up; }
        else if (input.GetButtonTrigger(BUTTON.DOWN)) { inputDir = InputDir.Down; }
        else { return; }

        var command = commands.GetCommand<Func<InputDir, bool>>(no);
        if (!command(inputDir)) { return; }
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CURSOR_MOVE);
    }

    private void WindowInputMode()
    {
        if (input.GetButtonTrigger(BUTTON.OK))
        {
            // This Action at index 0 runs with no accept check. Input is then frozen and a plain
            // submit goes to the selected object.
            var command = commands.GetCommand<Action>((int)ResultInputType.Window);
            command();
            mainInput = () => { };
            ExecuteEvents.Execute<ISubmitHandler>(EventSystem.current.currentSelectedGameObject, new BaseEventData(eventSystem), ExecuteEvents.submitHandler);
        }
        else if (input.GetButtonTrigger(BUTTON.CANCEL))
        {
            var command = commands.GetCommand<Func<bool>>((int)InputType.Main);
            // Input is frozen only when the command accepts, so a refused cancel keeps the window
            // live.
            if (!command()) { return; }
            mainInput = () => { };
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON);
            // CancelSubmitData lets the submit handler tell a cancel apart from the OK path's
            // plain BaseEventData.
            ExecuteEvents.Execute<ISubmitHandler>(EventSystem.current.currentSelectedGameObject, new GUISelectableButton.CancelSubmitData(eventSystem), ExecuteEvents.submitHandler);
        }
        else
        {
            WindowInputDirMode((int)InputType.Window);
        }
    }

    private void FilterInputDirMode()
    {
        InputDir inputDir = InputDir.None;
        if (input.GetButtonRepeat(BUTTON.LEFT)) { inputDir = InputDir.Left; }
        else if (input.GetButtonRepeat(BUTTON.UP)) { inputDir = InputDir.Up; }
        else if (input.GetButtonRepeat(BUTTON.DOWN)) { inputDir = InputDir.Down; }
        else { return; }

        var command = commands.GetCommand<Func<InputDir, bool>>((int)InputType.Filter);
        if (!command(inputDir)) { return; }
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CURSOR_MOVE);
    }

    private void FilterInputMode()
    {
        if (TabInputMode()) { return; }

        if (input.GetButtonTrigger(BUTTON.OK))
        {
            // Index 0 is read here as a GameObject getter. A null result means there is nothing to
            // submit, and the press is ignored.
            var command = commands.GetCommand<Func<GameObject>>((int)InputType.Main);
            GameObject selectedObj = command();
            if (selectedObj == null) { return; }
            ExecuteEvents.Execute<ISubmitHandler>(selectedObj, new BaseEventData(eventSystem), ExecuteEvents.submitHandler);
        }
        else if (input.GetButtonTrigger(BUTTON.CANCEL))
        {
            CallExitCommand();
        }
        else
        {
            FilterInputDirMode();
        }
    }

    /// <summary>
    /// Reads Escape through Unity's Input class directly, not through the module's input wrapper.
    /// Input freezes only when the index-1 command accepts.
    /// </summary>
    private void GameInputMode()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            var command = commands.GetCommand<Func<bool>>((int)ResultInputType.Game);
            if (!command()) { return; }
            mainInput = () => { };
        }
    }

    private void ResultInputMode()
    {
        if (input.GetButtonTrigger(BUTTON.OK))
        {
            var command = commands.GetCommand<Func<bool>>((int)ResultInputType.Result);
            // Moves on to GameInputMode only when the command reports success. Otherwise the
            // result screen stays active.
            if(command()) mainInput = GameInputMode;
        }
        else
        {
            InputDir inputDir = InputDir.None;
            if (input.GetButtonRepeat(BUTTON.UP)) { inputDir = InputDir.Up; }
            else if (input.GetButtonRepeat(BUTTON.DOWN)) { inputDir = InputDir.Down; }
            if (inputDir == InputDir.None) { return; }

            // The index is 2 + 2 = 4, the same value as InputType.Result.
            var command = commands.GetCommand<Func<InputDir, bool>>((int)ResultInputType.Result + 2);
            if (!command(inputDir)) { return; }
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CURSOR_MOVE);
        }
    }
}
