/*
 * Turns pad and keyboard bindings into logical button state every frame. UpdateProcess calls
 * UpdateStatus, which ORs every binding slot that buttonTable lists for a button across padTable
 * and keyboardTable. It keeps last frame's state for trigger and release edges and counts held
 * frames for repeat, then raises OnUpdate. Bindings come from the save data, or from a cleared
 * save when there is none. When one device alone gave input, it sets the pad or keyboard mode.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// ボタン（ゲーム側の論理ボタン）
/// </summary>
public enum BUTTON
{
    UP, DOWN, LEFT, RIGHT,
    OK, CANCEL, START, SELECT,
    R_UP, R_DOWN, R_LEFT, R_RIGHT,
    R1, L1, R2, L2,
    L_ZOOM, R_ZOOM,
    D_UP, D_DOWN, D_LEFT, D_RIGHT,
}

/// <summary>
/// キーテーブルのインデックス（オプションのパッド表示順）
/// </summary>
public enum BUTTON_IDX
{
    R_UP, R_RIGHT, R_DOWN, R_LEFT,
    L1, R1, L2, R2,
    SELECT, START,
    UP, RIGHT, DOWN, LEFT,
    OK, CANCEL,
    UP2, RIGHT2, DOWN2, LEFT2,
    UP3, RIGHT3, DOWN3, LEFT3,
    L_ZOOM, R_ZOOM,
    COUNT,
}

public enum BUTTON_SAVE_TYPE
{
    All,
    Pad,
    Keyboard,
}

/// <summary>
/// 1つの割り当て（軸なら joystickIndex が軸番号、キーなら keyCode）
/// </summary>
public struct InputInfo
{
    public bool enable;
    public InputType inputType;
    public int joystickIndex;
    public KeyCode keyCode;
}

/// <summary>
/// 入力管理プロセス：パッドとキーボードの割り当て表から論理ボタンの状態を毎フレーム作る
/// </summary>
public class Input : ProcessBase, IInput
{
    /// <summary>
    /// Repeat timing is in frames. While a button is held, holdFrame is 1 on the press frame, and
    /// repeats fire at 25, 30, 35 and so on, because f must pass 20 and f minus 20 must be a
    /// multiple of 5.
    /// </summary>
    const int RepeatDelay = 20;
    const int RepeatInterval = 5;
    // テーブルはセーブデータの設定と同じ数を持つ
    const int TableSize = 27;

    /// <summary>
    /// Row order must follow BUTTON, because GetButton indexes hold by (int)button. Each row lists
    /// the table slots that feed its button, so UP reads UP and UP3, and D_UP reads UP2.
    /// </summary>
    static readonly BUTTON_IDX[][] buttonTable = {
        new[] { BUTTON_IDX.UP, BUTTON_IDX.UP3 }, new[] { BUTTON_IDX.DOWN, BUTTON_IDX.DOWN3 },
        new[] { BUTTON_IDX.LEFT, BUTTON_IDX.LEFT3 }, new[] { BUTTON_IDX.RIGHT, BUTTON_IDX.RIGHT3 },
        new[] { BUTTON_IDX.OK }, new[] { BUTTON_IDX.CANCEL }, new[] { BUTTON_IDX.START }, new[] { BUTTON_IDX.SELECT },
        new[] { BUTTON_IDX.R_UP }, new[] { BUTTON_IDX.R_DOWN }, new[] { BUTTON_IDX.R_LEFT }, new[] { BUTTON_IDX.R_RIGHT },
        new[] { BUTTON_IDX.R1 }, new[] { BUTTON_IDX.L1 }, new[] { BUTTON_IDX.R2 }, new[] { BUTTON_IDX.L2 },
        new[] { BUTTON_IDX.L_ZOOM }, new[] { BUTTON_IDX.R_ZOOM },
        new[] { BUTTON_IDX.UP2 }, new[] { BUTTON_IDX.DOWN2 }, new[] { BUTTON_IDX.LEFT2 }, new[] { BUTTON_IDX.RIGHT2 },
    };

    InputInfo[] padTable = new InputInfo[TableSize];
    InputInfo[] keyboardTable = new InputInfo[TableSize];
    bool[] hold = new bool[buttonTable.Length];
    bool[] lastHold = new bool[buttonTable.Length];
    int[] holdFrame = new int[buttonTable.Length];
    bool[] lastPadRaw = new bool[TableSize];
    InputInfo[] defaultPadTable;
    bool skipTrigger;
    bool isPadMode;

    public event Action OnUpdate;
    public event Action<bool> InputModeChange;

    public bool IsUseVibration { get; set; }

    public Input(string name) : base(name)
    {
        IsUseVibration = true;
        SetSaveData();
    }

    public static bool anyKeyDown { get { return UnityEngine.Input.anyKeyDown; } }
    public static Vector3 mousePosition { get { return UnityEngine.Input.mousePosition; } }
    public static bool GetKey(KeyCode key) { return UnityEngine.Input.GetKey(key); }
    public static bool GetKeyDown(KeyCode key) { return UnityEngine.Input.GetKeyDown(key); }

    // 作られてから動き出すまでに保存された割り当ても読む（オプションを閉じて作られた画面）
    protected override IEnumerator InitializeProcess()
    {
        SetSaveData();
        yield break;
    }

    protected override IEnumerator UpdateProcess()
    {
        while (true)
        {
            UpdateStatus();
            if (OnUpdate != null) OnUpdate();
            yield return null;
        }
    }

    void UpdateStatus()
    {
        bool pad = false, key = false;
        for (int i = 0; i < buttonTable.Length; i++)
        {
            // The old state is saved before hold changes, so trigger and release compare this
            // frame with the last one.
            lastHold[i] = hold[i];
            bool p = false, k = false;
            foreach (var idx in buttonTable[i])
            {
                p |= IsOn(padTable[(int)idx]);
                k |= IsOn(keyboardTable[(int)idx]);
            }
            pad |= p; key |= k;
            hold[i] = p || k;
            // For example, a button held for three frames gives 1, 2, 3, and any frame it is up
            // resets the count to 0.
            holdFrame[i] = hold[i] ? holdFrame[i] + 1 : 0;
        }
        if (skipTrigger)
        {
            skipTrigger = false;
            // Making last equal current hides every trigger and release for this frame, while hold
            // and holdFrame stay intact.
            Array.Copy(hold, lastHold, hold.Length);
        }
        // The mode changes only when exactly one device gave input and that device differs from
        // the current mode. Pad alone with isPadMode false switches to pad; both devices at once,
        // or neither, leave the mode as it is.
        if (pad != key && pad != isPadMode)
        {
            isPadMode = pad;
            if (InputModeChange != null) InputModeChange(isPadMode);
        }
    }

    static bool IsOn(InputInfo info)
    {
        if (!info.enable) return false;
        switch (info.inputType)
        {
            // Axis bindings read the raw axis named from joystickIndex, such as Axis3 for index 3,
            // and count only past half deflection. Key bindings with KeyCode.None never count.
            case InputType.AxisPositive: return UnityEngine.Input.GetAxisRaw("Axis" + info.joystickIndex) > 0.5f;
            case InputType.AxisNegative: return UnityEngine.Input.GetAxisRaw("Axis" + info.joystickIndex) < -0.5f;
            default: return info.keyCode != KeyCode.None && UnityEngine.Input.GetKey(info.keyCode);
        }
    }

    public bool GetButton(BUTTON button) { return hold[(int)button]; }
    public bool GetButtonTrigger(BUTTON button) { return hold[(int)button] && !lastHold[(int)button]; }
    public bool GetButtonRelease(BUTTON button) { return !hold[(int)button] && lastHold[(int)button]; }

    public bool GetButtonRepeat(BUTTON button)
    {
        int f = holdFrame[(int)button];
        return GetButtonTrigger(button) || (f > RepeatDelay && (f - RepeatDelay) % RepeatInterval == 0);
    }

    public InputDir GetInputDir()
    {
        // RIGHT beats LEFT and UP beats DOWN, and the sum gives one code per direction: UP with
        // LEFT gives 5, and nothing held gives 0.
        int h = GetButton(BUTTON.RIGHT) ? 1 : GetButton(BUTTON.LEFT) ? 2 : 0;
        int v = GetButton(BUTTON.UP) ? 3 : GetButton(BUTTON.DOWN) ? 6 : 0;
        return (InputDir)(h + v);
    }

    /// <summary>
    /// このフレームで押されたパッドの割り当て（既定の表で探す）、無ければ COUNT
    /// </summary>
    public BUTTON_IDX GetPadTrigger()
    {
        // Searches the default pad bindings, built on first use, not the player's padTable.
        var table = defaultPadTable ?? (defaultPadTable = GetDefaultInputInfoTable(true));
        BUTTON_IDX result = BUTTON_IDX.COUNT;
        for (int i = 0; i < (int)BUTTON_IDX.COUNT; i++)
        {
            bool on = IsOn(table[i]);
            // Every slot's raw state is stored even after a hit, so the lowest newly pressed slot
            // wins. The other slots, already recorded as down, are not reported on the next call.
            // The edge works only if this method is called every frame.
            if (on && !lastPadRaw[i] && result == BUTTON_IDX.COUNT) result = (BUTTON_IDX)i;
            lastPadRaw[i] = on;
        }
        return result;
    }

    /// <summary>
    /// 次のフレームのトリガーを捨てる（押しっぱなしを新しい押下と見なさない）
    /// </summary>
    public void SkipNextTrigger() { skipTrigger = true; }

    public void InitializeLastStatus()
    {
        Array.Copy(hold, lastHold, hold.Length);
        // The copy clears the edges at once, and skipTrigger also hides them on the next
        // UpdateStatus.
        skipTrigger = true;
    }

    public void ResetInputData()
    {
        Array.Clear(hold, 0, hold.Length);
        Array.Clear(lastHold, 0, lastHold.Length);
        Array.Clear(holdFrame, 0, holdFrame.Length);
    }

    // パッドの振動: このマシンには振動させる機器がない（オン/オフは IsUseVibration）
    public void SetVibration(float time, float power) { }

    public void ResetVibration() { }

    /// <summary>
    /// Returns the live array, so edits take effect on the next update. SetDefaultKey replaces the
    /// arrays, which leaves older references detached.
    /// </summary>
    public InputInfo[] GetInputInfoTable(bool isPad) { return isPad ? padTable : keyboardTable; }

    public InputInfo[] GetDefaultInputInfoTable(bool isPad)
    {
        var save = new SystemSaveData();
        // A freshly cleared save gives the default bindings, and each call fills a new array.
        save.ClearSave();
        var table = new InputInfo[TableSize];
        save.GetInputInfo(table, isPad);
        return table;
    }

    /// <summary>
    /// セーブデータの割り当てを読み込む
    /// </summary>
    public void SetSaveData()
    {
        var save = MainProces.saveData;
        if (save == null) { SetDefaultKey(); return; }
        save.GetInputInfo(padTable, true);
        save.GetInputInfo(keyboardTable, false);
        // The existing arrays are filled in place. Vibration stays on for any controllerMode other
        // than 0.
        IsUseVibration = save.controllerMode != 0;
    }

    public void SetDefaultKey()
    {
        padTable = GetDefaultInputInfoTable(true);
        keyboardTable = GetDefaultInputInfoTable(false);
    }
}
