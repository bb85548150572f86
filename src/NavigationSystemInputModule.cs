/*
 * Reads buttons on each update and forwards them to the delegates the navigation application
 * registers in commands. OK, cancel and the two zoom buttons act on a press, and only when none of
 * them is pressed do held direction buttons pan the camera. OK and zoom play a sound only when
 * their command reports a change; cancel always plays its sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;



public class NavigationSystemInputModule : ApplicationInputModuleBase
{
    /// <summary>
    /// Values are slot numbers among the Func&lt;bool&gt; commands: 0 is OK, 1 is zoom in and 2 is
    /// zoom out.
    /// </summary>
    private enum InputType
    {
        Ok,
        ZoomIn,
        ZoomOut,
    }

    private Action mainInput;   //!< メインの入力系統.

    public GUICommand commands; //!< コマンド情報.

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    private NavigationSystemInputModule()
    {
        mainInput = new Action(MainInputMode);
    }

    /// <summary>
    /// 更新.
    /// </summary>
    public override void OnInputUpdate()
    {
        if (mainInput == null)
        {
            return;
        }
        mainInput();
    }

    /// <summary>
    /// ズームボタンの押下時入力処理モード.
    /// </summary>
    /// <param name="type">入力情報</param>
    private void ZoomInputMode(InputType type)
    {
        // No sound plays when the command returns false, as happens at the first or last zoom
        // level.
        Func<bool> ok = commands.GetCommand<Func<bool>>((int)type);
        if (!ok())
        {
            return;
        }

		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON,null);
    }


    /// <summary>
    /// 入力受付モード(カメラ).
    /// </summary>
    private void MainInputDirMode()
    {
        InputDir dir = InputDir.None;
        // Reads held state rather than presses, so panning repeats every frame; if several
        // directions are held, the first in the order right, left, up, down wins.
        if (input.GetButton(BUTTON.RIGHT))
        {
            dir = InputDir.Right;
        }
        else if (input.GetButton(BUTTON.LEFT))
        {
            dir = InputDir.Left;
        }
        else if (input.GetButton(BUTTON.UP))
        {
            dir = InputDir.Up;
        }
        else if (input.GetButton(BUTTON.DOWN))
        {
            dir = InputDir.Down;
        }
        else
        {
            return;
        }

        Func<InputDir, bool> move = commands.GetCommand<Func<InputDir, bool>>(0);
        move(dir);
    }

    /// <summary>
    /// 入力受付モード(基礎).
    /// </summary>
    private void MainInputMode()
    {
        // Handles one action per frame: a press of OK, cancel or a zoom button is checked first,
        // and panning only when none of them was pressed. L_ZOOM triggers the ZoomOut command and
        // R_ZOOM the ZoomIn command.
        if (input.GetButtonTrigger(BUTTON.OK))
        {
            Func<bool> ok = commands.GetCommand<Func<bool>>(0);
            if (!ok())
            {
                return;
            }

			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON,null);
        }
        else if (input.GetButtonTrigger(BUTTON.CANCEL))
        {
            Action cancel = commands.GetCommand<Action>(0);
            cancel();
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON,null);
        }
        else if (input.GetButtonTrigger(BUTTON.L_ZOOM))
        {
            ZoomInputMode(InputType.ZoomOut);
        }
        else if (input.GetButtonTrigger(BUTTON.R_ZOOM))
        {
            ZoomInputMode(InputType.ZoomIn);
        }
        else
        {
            MainInputDirMode();
        }
    }
}
