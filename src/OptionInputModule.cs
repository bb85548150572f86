/// <summary>
/// Runs the options screen's input as a small state machine: mainInput holds the handler for the
/// current mode, and OnInputUpdate calls it once per call. Each handler reads OK, Cancel and
/// direction presses from input, plays a sound effect and calls a delegate fetched from commands by
/// type and slot number. Either that delegate's result or the handler itself then picks the next
/// mode by replacing mainInput. From the main list, OK asks a command which mode to enter. From key
/// config, the SetUpInput and InputWait steps capture one new input and then return to key config.
/// </summary>
public class OptionInputModule : ApplicationInputModuleBase
{
    /// <summary>
    /// Values serve as command slot numbers: Main 0, Sound 1, List 2, Key 3.
    /// </summary>
    private enum ChangeInputType
    {
        Main,
        Sound,
        List,
        Key,
    }

    /// <summary>
    /// SubInputStart and Sound share a value. KeyConfigMode treats Invalidate as a result meaning
    /// stay in the current mode.
    /// </summary>
    public enum InputMode
    {
        Main,
        SubInputStart,
        Sound = SubInputStart,
        Graphic,
        Device,
        Key,
        Default,
        SetUpInput,
        Input,
        Max,
        Invalidate,
    }

    private enum InputType
    {
        Main,
        Key,
        Window,
    }

    /// <summary>
    /// The handler for the current mode; null makes OnInputUpdate do nothing.
    /// </summary>
    System.Action mainInput;
    public GUICommand commands;

    private OptionInputModule()
        : base()
    {
        // Starts in the main list mode.
        this.mainInput = MainInputMode;
    }

    override public void OnInputUpdate()
    {
        if (mainInput == null)
        {
            return;
        }
        mainInput();
    }

    /// <summary>
    /// 入力モードのリセット
    /// </summary>
    public void ResetInput(InputMode resetType = InputMode.Main)
    {
        // Graphic and Device share the list handler; any value without a case, such as Default or
        // Invalidate, leaves the current handler running.
        switch (resetType)
        {
            case InputMode.Main:
                this.mainInput = MainInputMode;
                break;
            case InputMode.Sound:
                this.mainInput = SoundInputMode;
                break;
            case InputMode.Graphic:
            case InputMode.Device:
                this.mainInput = ListInputMode;
                break;
            case InputMode.Key:
                this.mainInput = KeyConfigMode;
                break;
            case InputMode.SetUpInput:
                this.mainInput = SetUpInputMode;
                break;
        }
    }

    private void MainInputMode()
    {
        // OK first sends a submit to the selected UI object, then lets the slot-0 command choose
        // the next mode.
        if (input.GetButtonTrigger(BUTTON.OK))
        {
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON);

            var eventData = new UnityEngine.EventSystems.BaseEventData(eventSystem);
            UnityEngine.EventSystems.ExecuteEvents.Execute(
                UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject,
                eventData,
                UnityEngine.EventSystems.ExecuteEvents.submitHandler
            );

            var event2 = commands.GetCommand<System.Func<InputMode>>((int)ChangeInputType.Main);
            ResetInput(event2());
            return;
        }

        if (input.GetButtonTrigger(BUTTON.CANCEL))
        {
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON);

            var event2 = commands.GetCommand<System.Action>((int)ChangeInputType.Main);
            event2();
            return;
        }

        // Up and Down use repeat, so holding keeps moving. The sound plays only when the command
        // returns true, but the move event goes to the selected object either way.
        var eventFunc = commands.GetCommand<System.Func<InputDir, bool>>((int)ChangeInputType.Main);

        if (input.GetButtonRepeat(BUTTON.UP))
        {
            if (eventFunc(InputDir.Up))
            {
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CURSOR_MOVE);
            }

            var eventData = new UnityEngine.EventSystems.AxisEventData(eventSystem);
            eventData.moveDir = UnityEngine.EventSystems.MoveDirection.Up;
            UnityEngine.EventSystems.ExecuteEvents.Execute(
                UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject,
                eventData,
                UnityEngine.EventSystems.ExecuteEvents.moveHandler
            );
        }
        else if (input.GetButtonRepeat(BUTTON.DOWN))
        {
            if (eventFunc(InputDir.Down))
            {
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CURSOR_MOVE);
            }

            var eventData = new UnityEngine.EventSystems.AxisEventData(eventSystem);
            eventData.moveDir = UnityEngine.EventSystems.MoveDirection.Down;
            UnityEngine.EventSystems.ExecuteEvents.Execute(
                UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject,
                eventData,
                UnityEngine.EventSystems.ExecuteEvents.moveHandler
            );
        }
    }

    private void SoundInputMode()
    {
        if (input.GetButtonTrigger(BUTTON.OK))
        {
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON);
            // OK and Cancel both end sound mode through the same slot-0 command, with true to
            // confirm and false to cancel, and return to the main list.
            var command = commands.GetCommand<System.Action<bool>>(0);
            command(true);
            this.mainInput = MainInputMode;
            return;
        }

        if (input.GetButtonTrigger(BUTTON.CANCEL))
        {
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON);
            var command = commands.GetCommand<System.Action<bool>>(0);
            command(false);
            this.mainInput = MainInputMode;
            return;
        }

        var dir = InputDir.None;
        // Right is checked first, so it wins when both are held.
        if (input.GetButtonRepeat(BUTTON.RIGHT))
        {
            dir = InputDir.Right;
        }
        else if (input.GetButtonRepeat(BUTTON.LEFT))
        {
            dir = InputDir.Left;
        }
        if (dir == InputDir.None)
        {
            return;
        }

        // The cursor sound plays only when the Sound-slot command returns true.
        var commandChange = commands.GetCommand<System.Func<InputDir, bool>>((int)ChangeInputType.Sound);
        if (!commandChange(dir))
        {
            return;
        }
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CURSOR_MOVE);
    }


    private void ListInputMode()
    {
        if (input.GetButtonTrigger(BUTTON.OK))
        {
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON);
            // A true result returns to the main list; false switches to WindowInputMode.
            var command = commands.GetCommand<System.Func<bool, bool>>(0);
            if (command(true))
            {
                this.mainInput = MainInputMode;
            }
            else
            {
                this.mainInput = WindowInputMode;
            }
            return;
        }

        if (input.GetButtonTrigger(BUTTON.CANCEL))
        {
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON);
            var command = commands.GetCommand<System.Func<bool, bool>>(0);
            command(false);
            this.mainInput = MainInputMode;
            return;
        }

        var commandFunc = commands.GetCommand<System.Func<InputDir, bool>>((int)ChangeInputType.List);

        if (input.GetButtonRepeat(BUTTON.UP))
        {
            if (commandFunc(InputDir.Up))
            {
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CURSOR_MOVE);
            }

            var eventData = new UnityEngine.EventSystems.AxisEventData(eventSystem);
            eventData.moveDir = UnityEngine.EventSystems.MoveDirection.Up;
            UnityEngine.EventSystems.ExecuteEvents.Execute(
                UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject,
                eventData,
                UnityEngine.EventSystems.ExecuteEvents.moveHandler
            );
        }
        else if (input.GetButtonRepeat(BUTTON.DOWN))
        {
            if (commandFunc(InputDir.Down))
            {
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CURSOR_MOVE);
            }

            var eventData = new UnityEngine.EventSystems.AxisEventData(eventSystem);
            eventData.moveDir = UnityEngine.EventSystems.MoveDirection.Down;
            UnityEngine.EventSystems.ExecuteEvents.Execute(
                UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject,
                eventData,
                UnityEngine.EventSystems.ExecuteEvents.moveHandler
            );
        }
    }

    private void WindowInputMode()
    {
        if (input.GetButtonTrigger(BUTTON.OK))
        {
            System.Func<bool> event2 = commands.GetCommand<System.Func<bool>>(0);
            // The command's result picks the confirm or the cancel sound.
            if (event2())
            {
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON);
            }
            else
            {
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON);
            }
            // Input is dropped from here on until something outside calls ResetInput, since the
            // empty handler never replaces itself.
            mainInput = () => { }; // ボタン押せないように
            var eventData = new UnityEngine.EventSystems.BaseEventData(eventSystem);
            UnityEngine.EventSystems.ExecuteEvents.Execute(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject, eventData, UnityEngine.EventSystems.ExecuteEvents.submitHandler);
            return;
        }
        else if (input.GetButtonTrigger(BUTTON.CANCEL))
        {
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON);
            System.Action command = commands.GetCommand<System.Action>(2);
            command();
            mainInput = () => { }; // ボタン押せないように
            // Cancel is forwarded as a submit carrying GUISelectableButton.CancelSubmitData
            // instead of plain BaseEventData.
            UnityEngine.EventSystems.ExecuteEvents.Execute(
                UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject,
                new GUISelectableButton.CancelSubmitData(eventSystem),
                UnityEngine.EventSystems.ExecuteEvents.submitHandler
            );
            return;
        }

        var dir = InputDir.None;
        // Trigger rather than repeat is used here, so each press moves one step, and the cursor
        // sound plays on every move.
        if (input.GetButtonTrigger(BUTTON.UP))
        {
            dir  = InputDir.Up;
        }
        else if (input.GetButtonTrigger(BUTTON.DOWN))
        {
            dir = InputDir.Down;
        }
        if(dir == InputDir.None)
        {
            return;
        }

        System.Action<InputDir> event3 = commands.GetCommand<System.Action<InputDir>>(0);
        event3(dir);

        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CURSOR_MOVE);
    }

    private void KeyConfigMode()
    {
        if (input.GetButtonTrigger(BUTTON.OK))
        {
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON);
            // The slot-1 command returns the next mode; Invalidate keeps key config running.
            var command = commands.GetCommand<System.Func<InputMode>>(1);
            var nextMode = command();
            if (nextMode == InputMode.Invalidate)
            {
                return;
            }
            ResetInput(nextMode); //キー設定変更
            return;
        }

        if (input.GetButtonTrigger(BUTTON.CANCEL))
        {
            // Cancel runs the slot-1 action and goes back to the main list.
            var command = commands.GetCommand<System.Action>(1);
            command();
            this.mainInput = MainInputMode;
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON);
            return;
        }

        InputDir dir;
        if (input.GetButtonRepeat(BUTTON.UP))
        {
            dir = InputDir.Up;
        }
        else if (input.GetButtonRepeat(BUTTON.DOWN))
        {
            dir = InputDir.Down;
        }
        else
        {
            return;
        }

        // The cursor sound plays only when the Key-slot command returns true.
        var command1 = commands.GetCommand<System.Func<InputDir, bool>>((int)ChangeInputType.Key);
        if (!command1(dir))
        {
            return;
        }
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CURSOR_MOVE);
    }

    private void SetUpInputMode()
    {
        // Waits for OK to be released before capturing, so the press that started the rebind is
        // not read as the new input.
        if (!input.GetButtonRelease(BUTTON.OK))
        {
            return;
        }

        UnityEngine.Debug.Log("input start");
        this.mainInput = InputWaitMode;
    }

    private void InputWaitMode()
    {
        // The slot-0 command gets the raw input on every update until it returns true; then the
        // select sound plays and key config resumes.
        var command = commands.GetCommand<System.Func<Input, bool>>(0);
        if (!command(input))
        {
            return;
        }
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON);
        this.mainInput = KeyConfigMode;
    }
}
