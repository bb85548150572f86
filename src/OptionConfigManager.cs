/*
 * Keeps a player's control bindings for an options screen and edits them by rebinding one action
 * at a time. OptionConfigKey is one binding (input type, joystick index, key code) plus a display
 * label. OptionConfigManager holds three arrays of bindings indexed by BUTTON_IDX: per-button pad
 * defaults, the live user bindings, and a snapshot of the user bindings taken in Initialize.
 * AttachRoot must run first to map the UI hierarchy and build the ordered action list, and
 * Initialize must run before the panel is shown, because SetField reads usrKeys. A fixed set of
 * row buttons scrolls over the fifteen actions, and each rebind writes the same binding to usrKeys
 * and to the input table passed in, swapping it away from whichever action held it before.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// One input binding; the label is display text only and plays no part in IsSame.
/// </summary>
public class OptionConfigKey
{
    public string label;
    public InputType inputType;
    public int joystickIndex;
    public KeyCode keyCode;

    public OptionConfigKey(InputType inputType, int joystickIndex, KeyCode keyCode)
    {
        this.inputType = inputType;
        this.joystickIndex = joystickIndex;
        this.keyCode = keyCode;
    }

    public OptionConfigKey(string label, InputType inputType, int joystickIndex, KeyCode keyCode)
        : this(inputType, joystickIndex, keyCode)
    {
        this.label = label;
    }

    /// <summary>
    /// When isConvert is true the label is stored as given; when false it is treated as a message
    /// key and looked up through Message.Get.
    /// </summary>
    public OptionConfigKey(string label, InputInfo info, bool isConvert)
        : this(null, info.inputType, info.joystickIndex, info.keyCode)
    {
        if (isConvert)
        {
            this.label = label;
        }
        else
        {
            this.label = ConvertString(label);
        }
    }

    /// <summary>
    /// Copy constructor; the manager uses it so entries stored in usrKeys and usrDafaultKeys are
    /// separate objects from the ones they were taken from.
    /// </summary>
    public OptionConfigKey(OptionConfigKey x)
        : this(x.label, x.inputType, x.joystickIndex, x.keyCode)
    {

    }

    /// <summary>
    /// Builds a keyboard binding, always a Button on joystick 0, with its label looked up from the
    /// key name; for example KeyCode.Space gives the message key KEYNAME_SPACE.
    /// </summary>
    public OptionConfigKey(KeyCode code)
    {
        inputType = InputType.Button;
        joystickIndex = 0;
        keyCode = code;
        string keyName = "KEYNAME_" + keyCode.ToString();
        label = ConvertString(keyName.ToUpper());
    }

    private string ConvertString(string s)
    {
        return Message.Get(s, SystemLanguage.Unknown);
    }

    /// <summary>
    /// Compares only the binding fields, so two keys with different labels but the same input count
    /// as the same.
    /// </summary>
    public bool IsSame(OptionConfigKey x)
    {
        return (x.inputType == inputType && x.joystickIndex == joystickIndex && x.keyCode == keyCode);
    }
}

public partial class OptionConfigManager
{
    Transform rootTransform;
    GUISelectableButton[] buttons;

    /// <summary>
    /// Indexed by BUTTON_IDX; ChangePadKey takes the entry for the pad button just pressed as the
    /// new binding.
    /// </summary>
    OptionConfigKey[] dafaultKeys;
    /// <summary>
    /// The live bindings, indexed by BUTTON_IDX; this is the caller's own array from Initialize, so
    /// SetKey and SetDefaultKey change it in place.
    /// </summary>
    OptionConfigKey[] usrKeys;
    /// <summary>
    /// Copies of usrKeys taken in Initialize, restored by SetDefaultKey.
    /// </summary>
    OptionConfigKey[] usrDafaultKeys;

    /// <summary>
    /// Maps each row's message key to the action it binds; rows appear in the order these entries
    /// are enumerated, and SetField, ChangePadKey and ChangeKeyboardKey all count rows through that
    /// same enumeration.
    /// </summary>
    Dictionary<string, BUTTON_IDX> keys;

    /// <summary>
    /// Position matters: GetKeyGroupID casts an index in its group table to this enum, so
    /// Navigation must stay 1 and Window 2.
    /// </summary>
    enum KeyGroupID
    {
        Default,
        Navigation,
        Window,
        Max,
    }

    bool isPad;

    /// <summary>
    /// The visible window of list items is currentMin up to but not including currentMax; with
    /// eight row buttons it starts as 0 to 8, and both ends move by one per scroll step.
    /// </summary>
    int currentMin;
    int currentMax;
    int itemMax { get { return keys.Keys.Count; } }
    /// <summary>
    /// cursor is the highlighted row button (0 to cursorMax), while current is the item's position
    /// in the whole list; the two differ once the list has scrolled.
    /// </summary>
    int cursor;
    public int current { get; set; }

    /// <summary>
    /// 表示コンポーネント
    /// </summary>
    RectTransform closeTransform
    {
        get { return rootTransform.FindChild("Close") as RectTransform; }
    }

    RectTransform upArrowTransform
    {
        get { return rootTransform.FindChild("Up") as RectTransform; }
    }
    RectTransform downArrowTransform
    {
        get { return rootTransform.FindChild("Down") as RectTransform; }
    }

    public int cursorMax
    {
        get { return buttons.Length - 1; }
    }

    public bool active
    {
        get { return rootTransform.gameObject.activeSelf; }
        set
        {
            rootTransform.gameObject.SetActive(value);
            // Showing the panel resets the scroll to the top, returns focus to the list,
            // highlights the first row and refills the labels. isActivePanel is set before
            // ChangeCursor because its setter changes the last row's selection, which ChangeCursor
            // then overwrites.
            if (value)
            {
                currentMin = 0;
                currentMax = buttons.Length;
                isActivePanel = false;
                ChangeCursor(0);
                SetField();
            }
        }
    }

    #region カーソル制御
    /// <summary>
    /// Whether focus is on the Close element below the list; setting it also gives the last row
    /// button the opposite selected state.
    /// </summary>
    public bool isActivePanel
    {
        get
        {
            GUISelectableButton testButton = closeTransform.gameObject.GetComponent<GUISelectableButton>();
            return testButton.isSelected;
        }
        set
        {
            GUISelectableButton testButton = closeTransform.gameObject.GetComponent<GUISelectableButton>();
            testButton.isSelected = value;
            buttons[buttons.Length - 1].isSelected = (!value);
        }
    }
    #endregion

    /// <summary>
    /// Must run before the other members, because it builds keys and finds the row buttons that the
    /// rest read.
    /// </summary>
    public void AttachRoot(GameObject root)
    {
        // Insertion order here is the on-screen order of the rows.
        keys = new Dictionary<string, BUTTON_IDX>();
        keys["OP_KEY_RIGHT"] = BUTTON_IDX.RIGHT;
        keys["OP_KEY_LEFT"] = BUTTON_IDX.LEFT;
        keys["OP_KEY_UP"] = BUTTON_IDX.UP;
        keys["OP_KEY_DOWN"] = BUTTON_IDX.DOWN;
        keys["OP_KEY_JUMP"] = BUTTON_IDX.R_DOWN;
        keys["OP_KEY_ATTACK"] = BUTTON_IDX.R_LEFT;
        keys["OP_KEY_BUSO"] = BUTTON_IDX.R_UP;
        keys["OP_KEY_RECALL"] = BUTTON_IDX.R1;
        keys["OP_KEY_ROCK"] = BUTTON_IDX.L1;
        keys["OP_KEY_POSE"] = BUTTON_IDX.START;
        keys["OP_KEY_TAKION"] = BUTTON_IDX.SELECT;
        keys["OP_KEY_ZOOMOUT"] = BUTTON_IDX.R_ZOOM;
        keys["OP_KEY_ZOOMIN"] = BUTTON_IDX.L_ZOOM;
        keys["OP_KEY_DECIDE"] = BUTTON_IDX.OK;
        keys["OP_KEY_CANCEL"] = BUTTON_IDX.CANCEL;

        rootTransform = root.transform;
        // Rows are found at Body, first child, first child, Content, Root. Children without a
        // GUISelectableButton are skipped, so buttons holds only the selectable rows, in child
        // order.
        Transform body = rootTransform.FindChild("Body");

        Transform mask = body.GetChild(0);
        Transform viewport = mask.GetChild(0);

        Transform content = viewport.FindChild("Content");
        Transform root2 = content.FindChild("Root");
        List<GUISelectableButton> buffer = new List<GUISelectableButton>();
        for (int i = 0; i < root2.childCount; i++)
        {
            Transform button = root2.GetChild(i);
            GUISelectableButton guiButton = button.gameObject.GetComponent<GUISelectableButton>();
            if (guiButton == null)
            {
                continue;
            }
            buffer.Add(guiButton);
        }
        buttons = buffer.ToArray();

        // The text colors for a highlighted row and a normal row are taken from the ActiveColor
        // and NormalColor images in the hierarchy.
        RectTransform activeTransform = rootTransform.FindChild("ActiveColor") as RectTransform;
        Image activeImage = activeTransform.GetComponent<Image>();
        activeColor = activeImage.color;
        RectTransform normalTransform = rootTransform.FindChild("NormalColor") as RectTransform;
        Image normalImage = normalTransform.GetComponent<Image>();
        normalColor = normalImage.color;
    }

    string ConvertString(string s)
    {
        return Message.Get(s, SystemLanguage.Unknown);
    }

    /// <summary>
    /// Fills the row buttons from the list, skipping the first currentMin items and stopping when
    /// every button is filled or the items run out. For example, with fifteen items, eight buttons
    /// and currentMin 3, buttons 0 to 7 show items 3 to 10. Each row shows the message for its key
    /// and the label of its current binding from usrKeys.
    /// </summary>
    void SetField()
    {
        int buttonCount = 0;
        int now = 0;
        int max = Math.Min(itemMax, buttons.Length);
        foreach (string key in keys.Keys)
        {
            if (now < currentMin)
            {
                now++;
                continue;
            }
            if (buttonCount == max)
            {
                break;
            }
            Transform buttonTransform = buttons[buttonCount++].transform;

            Transform labelTransform = buttonTransform.transform.Find("Text");
            Text text = labelTransform.GetComponent<Text>();
            text.text = ConvertString(key);

            Transform buttonTextTransform = buttonTransform.transform.Find("Value");
            Transform testTransform = buttonTextTransform.transform.Find("Text");
            Text buttonText = testTransform.GetComponent<Text>();
            BUTTON_IDX index = keys[key];
            OptionConfigKey value = usrKeys[(int)index];
            buttonText.text = value.label;
        }
    }

    /// <summary>
    /// Used only when the list is at its top, so the up arrow is hidden; the down arrow shows while
    /// items remain below the window.
    /// </summary>
    void ChangeCursor(int index)
    {
        upArrowTransform.gameObject.SetActive(false);
        downArrowTransform.gameObject.SetActive((currentMax < itemMax) ? true : false);
        SetCursor(index, true);
    }

    /// <summary>
    /// Always sets current, but moves cursor only when isSync is true, so the scrolling overload
    /// can adjust cursor itself and then just refresh the highlight.
    /// </summary>
    void SetCursor(int index, bool isSync)
    {
        this.current = index;
        if( isSync )
        {
            this.cursor = index;
        }

        for (int i = 0; i < buttons.Length; i++)
        {
            bool isSelected = (i == this.cursor);
            buttons[i].isSelected = isSelected;
        }
    }

    /// <summary>
    /// Expects index to differ from current by one, and moves cursor by a single step in either
    /// direction.
    /// </summary>
    void SetCursor(int index)
    {
        if (index > current)
        {
            // down
            if (index == currentMax)
            {
                // Stepping onto currentMax, the first item below the window, scrolls the window
                // down one item. Example: eight buttons, window 0 to 8, current 7 and cursor 7;
                // index 8 makes the window 1 to 9 and refills the rows, and cursor stays 7 because
                // it is clamped to cursorMax.
                currentMin++;
                upArrowTransform.gameObject.SetActive(true);
                downArrowTransform.gameObject.SetActive((++currentMax < itemMax) ? true : false);
                SetField();
            }
            cursor = Math.Min(cursor + 1, cursorMax);
        }
        else if (index < current)
        {
            // up
            if (index == (currentMin - 1))
            {
                // Stepping onto currentMin - 1 scrolls up one item; the up arrow stays visible
                // only while currentMin is still above 0 after the decrement.
                currentMax--;
                upArrowTransform.gameObject.SetActive(((--currentMin) > 0) ? true : false);
                downArrowTransform.gameObject.SetActive(true);
                SetField();
            }
            cursor = Math.Max(cursor - 1, 0);
        }
        // cursor was already adjusted above, so it is not overwritten here.
        this.SetCursor(index, false);
    }

    public void SetNextCursor()
    {
        // While the down arrow shows, more items lie below and the step may scroll. Otherwise
        // current is clamped to the last visible item and the last existing item; with fifteen
        // items and window 7 to 15, current 14 stays 14.
        if (downArrowTransform.gameObject.activeSelf)
        {
            SetCursor(current + 1);
        }
        else
        {
            SetCursor(Math.Min(current + 1, Math.Min(currentMax - 1, itemMax-1)));
        }
    }
    /// <summary>
    /// 選択項目を一つ上に移動させる
    /// </summary>
    public void SetPrevCursor()
    {
        // With the up arrow showing, a step may scroll the window up; otherwise current is clamped
        // at 0.
        if (upArrowTransform.gameObject.activeSelf)
        {
            SetCursor(current - 1);
        }
        else
        {
            SetCursor(Math.Max(current - 1, 0));
        }
    }

    /// <summary>
    /// 設定リスト上を移動
    /// </summary>
    /// <returns>true：カーソル移動</returns>
    public bool OnInputDir(InputDir inputDir)
    {
        // 上
        if (inputDir == InputDir.Up)
        {
            // Up moves focus from the Close panel back to the list without moving the row cursor;
            // from the first item it reports no move.
            if (isActivePanel)
            {
                // パネルからリストに
                isActivePanel = false;
            }
            else
            {
                if (current == 0)
                {
                    //リストから移動不可
                    return false;
                }
                else
                {
                    // リスト移動
                    SetPrevCursor();
                }
            }
        }
        // 下
        else if (inputDir == InputDir.Down)
        {
            // Down from the last item moves focus to the Close panel; from the panel there is
            // nowhere further to go.
            if (current == itemMax - 1)
            {
                // リストからパネルに
                if (isActivePanel)
                {
                    //パネルから移動不可
                    return false;
                }
                else
                {
                    isActivePanel = true;
                }
            }
            else
            {
                // リスト移動
                SetNextCursor();
            }
        }
        // Any other direction also reaches here and returns true without changing anything.
        return true;
    }

    public void Initialize(OptionConfigKey[] dafaultKeys, OptionConfigKey[] usrKeys, bool isPad)
    {
        // The given arrays are kept by reference, while usrKeys is snapshotted as copies, so later
        // rebinds do not alter what SetDefaultKey restores.
        this.dafaultKeys = dafaultKeys;
        this.usrKeys = usrKeys;
        this.isPad = isPad;
        usrDafaultKeys = new OptionConfigKey[usrKeys.Length];
        for (int i = 0; i < usrDafaultKeys.Length; ++i)
        {
            usrDafaultKeys[i] = new OptionConfigKey(usrKeys[i]);
        }
    }

    /// <summary>
    /// Keeps the row labels and the input table in step by writing the same binding to both at the
    /// action's index.
    /// </summary>
    void SetKey(InputInfo[] table, BUTTON_IDX index, OptionConfigKey key)
    {
        usrKeys[(int)index] = new OptionConfigKey(key);
        table[(int)index].inputType = key.inputType;
        table[(int)index].joystickIndex = key.joystickIndex;
        table[(int)index].keyCode = key.keyCode;
    }

    /// <summary>
    /// Actions in the table below belong to the group at their position: Navigation for the zoom
    /// pair and Window for OK and Cancel. Every other action is Default, and swaps happen only
    /// between actions in the same group.
    /// </summary>
    KeyGroupID GetKeyGroupID(BUTTON_IDX index)
    {
        var groupList = new[] {
			null,
			new [] { BUTTON_IDX.L_ZOOM, BUTTON_IDX.R_ZOOM },
			new [] { BUTTON_IDX.OK, BUTTON_IDX.CANCEL }
		};

        for (int groupID = 0; groupID < groupList.Length; ++groupID)
        {
            var indexList = groupList[groupID];
            if (indexList == null)
            {
                continue;
            }
            for (int j = 0; j < indexList.Length; ++j)
            {
                var x = indexList[j];
                if (x == index)
                {
                    return (KeyGroupID)groupID;
                }
            }
        }
        return KeyGroupID.Default;
    }

    /// <summary>
    /// Returns the first listed action in groupID whose current binding equals dstKey, or
    /// BUTTON_IDX.COUNT when none does.
    /// </summary>
    BUTTON_IDX GetSwapSourceKey(OptionConfigKey dstKey, KeyGroupID groupID)
    {
        foreach (BUTTON_IDX index in keys.Values)
        {
            if ((groupID != GetKeyGroupID(index)))
            {
                continue;
            }
            if (dstKey.IsSame(usrKeys[(int)index]))
            {
                return index;
            }
        }
        return BUTTON_IDX.COUNT;
    }

    /// <summary>
    /// UP, DOWN and START are the Default actions whose bindings SwapSourceKey also moves off OK
    /// and Cancel.
    /// </summary>
    bool IsExclusiveKeyValue(BUTTON_IDX index)
    {
        var exclusiveKeyList = new[] {
			BUTTON_IDX.UP, BUTTON_IDX.DOWN, BUTTON_IDX.START
		};
        for (int i = 0; i < exclusiveKeyList.Length; ++i)
        {
            var x = exclusiveKeyList[i];
            if (x == index)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Called before the action at index takes dstKey, while usrKeys still holds srcKey there; if
    /// the new binding were written first, the search would find index itself. The action in the
    /// same group that held dstKey receives srcKey, so the two trade bindings.
    /// </summary>
    void SwapSourceKey(InputInfo[] table, BUTTON_IDX index, OptionConfigKey dstKey, OptionConfigKey srcKey)
    {
        KeyGroupID groupID = GetKeyGroupID(index);
        BUTTON_IDX sourceKeyIndex;

        // swap source key
        sourceKeyIndex = GetSwapSourceKey(dstKey, groupID);
        if (sourceKeyIndex != BUTTON_IDX.COUNT)
        {
            SetKey(table, sourceKeyIndex, srcKey);
        }

        // exclusive swap
        switch (groupID)
        {
            // If the target action or the one it swapped with is UP, DOWN or START, the Window
            // action holding the binding that action now takes is given the binding it gave up.
            // Example: if UP moves from key A to key B and Cancel holds B, Cancel gets A.
            case KeyGroupID.Default:
                {
                    BUTTON_IDX exclusiveKeyValue = BUTTON_IDX.COUNT;
                    if (IsExclusiveKeyValue(index))
                    {
                        exclusiveKeyValue = index;
                    }
                    // When both actions are exclusive, the swapped-with action wins this check.
                    if (IsExclusiveKeyValue(sourceKeyIndex))
                    {
                        exclusiveKeyValue = sourceKeyIndex;
                    }
                    if (exclusiveKeyValue == BUTTON_IDX.COUNT)
                    {
                        break;
                    }
                    var exclusiveValue = (exclusiveKeyValue == index ? dstKey : srcKey);
                    var exclusiveSourceKeyIndex = GetSwapSourceKey(exclusiveValue, KeyGroupID.Window);
                    if (exclusiveSourceKeyIndex == BUTTON_IDX.COUNT)
                    {
                        break;
                    }
                    SetKey(table, exclusiveSourceKeyIndex, exclusiveKeyValue == index ? srcKey : dstKey);
                    break;
                }

            // A Window rebind also takes dstKey from any Default action that held it and gives
            // that action srcKey; Navigation actions only swap within their own pair.
            case KeyGroupID.Window:
                {
                    sourceKeyIndex = GetSwapSourceKey(dstKey, KeyGroupID.Default);
                    if (sourceKeyIndex != BUTTON_IDX.COUNT)
                    {
                        SetKey(table, sourceKeyIndex, srcKey);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// ボタン変更
    /// </summary>
    private bool ChangePadKey(Input input)
    {
        BUTTON_IDX idx = input.GetPadTrigger();
        // BUTTON_IDX.COUNT means no pad button was reported, so nothing changes and the caller
        // keeps waiting.
        if (idx == BUTTON_IDX.COUNT)
        {
            return false;
        }

        Debug.Log("idx:" + idx);

        InputInfo[] table = input.GetInputInfoTable(true);
        // The new binding is the default binding of the pad button that was pressed, copied so
        // usrKeys never shares an object with dafaultKeys.
        OptionConfigKey key = new OptionConfigKey(dafaultKeys[(int)idx]);

        int i = 0;
        // Counts through keys.Values to find the action on row current, in the same order SetField
        // uses to lay out the rows.
        foreach (BUTTON_IDX index in keys.Values)
        {
            if (i++ != current)
            {
                continue;
            }
            // Pressing the binding the row already has counts as done, with nothing changed.
            if (key.IsSame(usrKeys[(int)index]))
            {
                return true;
            }
            SwapSourceKey(
                table, index, key, new OptionConfigKey(usrKeys[(int)index])
            );
            SetKey(table, index, key);
            break;
        }
        return true;
    }

    private bool ChangeKeyboardKey(Input input)
    {
        KeyCode keyCode = GetKeyboardTrigger();
        // KeyCode.None means no key was pressed, so nothing changes and false is returned.
        if (keyCode == KeyCode.None)
        {
            return false;
        }

        Debug.Log("idx:" + keyCode);

        InputInfo[] table = input.GetInputInfoTable(isPad);

        OptionConfigKey key = new OptionConfigKey(keyCode);

        int i = 0;
        foreach (BUTTON_IDX index in keys.Values)
        {
            if (i++ != current)
            {
                continue;
            }
            if (key.IsSame(usrKeys[(int)index]))
            {
                return true;
            }
            SwapSourceKey(
                table, index, key, new OptionConfigKey(usrKeys[(int)index])
            );
            SetKey(table, index, key);
            break;
        }
        return true;
    }

    /// <summary>
    /// Returns false while no new input has arrived. After a rebind it refreshes the row labels,
    /// returns the highlighted row's text to the normal color and resets the input's last status.
    /// </summary>
    public bool ChangeKey(Input input)
    {
        if (isPad)
        {
            if (!ChangePadKey(input))
            {
                return false;
            }
        }
        else
        {
            if (!ChangeKeyboardKey(input))
            {
                return false;
            }
        }

        SetField();
        ActivateCursorPanel(false);
        input.InitializeLastStatus();

        return true;
    }

    Color activeColor, normalColor;
    public void ActivateCursorPanel(bool isOn)
    {
        // Colors the label of the row button under cursor, which is a visible slot rather than a
        // list position.
        Transform buttonTransform = buttons[cursor].transform;
        Transform labelTransform = buttonTransform.transform.Find("Text");
        Text text = labelTransform.GetComponent<Text>();
        if (isOn)
        {
            text.color = activeColor;
        }
        else
        {
            text.color = normalColor;
        }
    }

    /// <summary>
    /// デフォルトのボタン設定を読み込む
    /// </summary>
    public void SetDefaultKey(Input input)
    {
        // Restores copies of the snapshot so later rebinds cannot change it. The input table is
        // written at the same indices, which assumes its order matches usrKeys.
        for (int i = 0; i < usrDafaultKeys.Length; ++i)
        {
            usrKeys[i] = new OptionConfigKey(usrDafaultKeys[i]);
        }

        InputInfo[] table = input.GetInputInfoTable(isPad);
        for (int i = 0; i < usrDafaultKeys.Length; ++i)
        {
            table[i].inputType = usrDafaultKeys[i].inputType;
            table[i].joystickIndex = usrDafaultKeys[i].joystickIndex;
            table[i].keyCode = usrDafaultKeys[i].keyCode;
        }
    }

}
