/*
 * Runs the options screen, where the player edits sound volume, screen mode, resolution and
 * quality, controller vibration and the pad and keyboard key bindings. Setup creates the canvas
 * and snapshots the saved values before SetupOption reads them to fill the button labels and
 * attach click listeners. A click opens a slider or list panel under the canvas's "Window" child.
 * The input-module commands from SetInputModule then move that panel's highlight and apply values
 * live through SetupDevice. The shared fields current, mode and panelTransform tell every handler
 * which button and setting are active. FinalizeWaitProcess saves the working values if Close set
 * isSave, and otherwise restores the snapshot.
 */
using static AK;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// オプション
/// </summary>
public partial class OptionApplication : GUIApplication
{
    /// <summary>
    /// Modeが増えたらこいつも要更新
    /// </summary>
    enum Mode
    {
        /// <summary>
        /// Each "Start" member is an alias of the first setting in its group, so SoundStart and BGM
        /// are 0, SE is 1, GraphicStart and GraphicMode are 2, GraphicSize is 3, GraphicQuality is
        /// 4, DeviceStart and Vibration are 5, KeyStart and Pad are 6, Keyboard is 7, DefaultStart
        /// and Resume are 8, and Max is 9. SetupDevice and GetListPanelID switch on the Start
        /// aliases, and OnOk compares a child index plus one against DefaultStart.
        /// </summary>
        SoundStart,
        BGM = SoundStart,
        SE,
        GraphicStart,
        GraphicMode = GraphicStart,
        GraphicSize,
        GraphicQuality,
        DeviceStart,
        Vibration = DeviceStart,
        KeyStart,
        Pad = KeyStart,
        Keyboard,
        DefaultStart,
        Resume = DefaultStart,
        Max,
    }

    /// <summary>
    /// Indices into the prefabs array, matching the path order in LoadPrefabs: 0 is the canvas, 1
    /// the system window, and 2 to 6 the slider, mode, size, quality and vibration panels.
    /// </summary>
    enum PrefabsID
    {
        /// <summary>
        /// NormalMax shares the value 1 with System, so Setup instantiates only prefab 0 (the
        /// canvas) at startup, and the other prefabs are instantiated on demand.
        /// </summary>
        NormalMax = 1,
        System = 1,
        SliderPanel,
        GraphicModePanel,
        GraphicSizePanel,
        GraphicQualityPanel,
        VibrationPanel,
    }
    // 入力状態のオブジェクトのリスト
    Input[] inputs;
    // PS4用デフォルトコンフィグ情報
    OptionConfigKey[] defaultPadKeys;
    // ユーザーコンフィグ情報
    OptionConfigKey[] userPadKeys;

    // パッドの入力情報の控え
    InputInfo[] inputInfoPad;
    // キーボードの入力情報の控え
    InputInfo[] inputInfoKeyboard;

    // キーコードのリスト
    List<OptionConfigKey> keyCodeList;
    // キーボード用デフォルトコンフィグ情報
    OptionConfigKey[] defaultKeyboardKeys;
    // ユーザーコンフィグ情報
    OptionConfigKey[] userKeyboardKeys;

    // 親プロセスマネージャ
    ProcessManager parentProcessManager;
    // プラットフォームマネージャの参照
    PlatformManager platformManager;
    // 入力マネージャの参照
    OptionInputModule inputModule;
    // コンフィグ表示用
    OptionConfigManager configManager;

    // 読込んだセーブデータの値を保存
    int seVolumeDefault;
    int bgmVolumeDefault;
    int screenModeDefault;
    int screenSizeDefault;
    int graphicQualityDefault;
    int controllerModeDefault;

    // SEのボリューム
    int seVolume;
    // BGMのボリューム
    int bgmVolume;
    // 画面表示モード
    int screenMode;
    // 画面表示サイズ
    int screenSize;
    // 画面のグラフィック品質
    int graphicQuality;
    // コントローラの振動のモード
    int controllerMode;
    // オプションの適用
    bool isSave;
    // 操作モード
    Mode mode;
    // ボタンのルート
    GameObject buttonRoot;
    // 最新のボタン
    GUICustumButton current;

    /// <summary>入力状態を指定して生成</summary>
    public OptionApplication(string processName, ProcessBase parentProcess,params Input[] inputs) : base(processName, parentProcess) {
        // The inputs given here are only used when closing with save, when each one's SetSaveData
        // is called.
        this.inputs = inputs;
    }

    /// <summary>プラットフォームマネージャを指定して生成</summary>
    public OptionApplication(string processName, ProcessManager parentProcessManager, PlatformManager platformManager) : base(processName) {
        // Keeping both managers lets OnClose hand them to a new TitleApplication; platformManager
        // being non-null is what selects that path.
        this.parentProcessManager = parentProcessManager;
        this.platformManager = platformManager;
    }

    /// <summary>
    /// 一番最初のボタン
    /// </summary>
    GUICustumButton firstButton
    {
        get
        {
            // Path Sound/BGM must exist under buttonRoot; OnChangeItem uses this button to stop
            // upward movement past the top.
            var transform = buttonRoot.transform.Find("Sound");
            transform = transform.Find("BGM");
            return transform.gameObject.GetComponent<GUICustumButton>();
        }
    }

    /// <summary>
    /// 一番最後のボタン
    /// </summary>
    GUICustumButton lastButton
    {
        get
        {
            // Path Default/Close; OnChangeItem uses this button to stop downward movement past the
            // bottom.
            var transform = buttonRoot.transform.Find("Default");
            transform = transform.Find("Close");
            return transform.gameObject.GetComponent<GUICustumButton>();
        }
    }

    /// <summary>
    /// 通常表示用ルートの取得
    /// </summary>
    GameObject normalRoot
    {
        get
        {
            var transform = canvas.transform.Find("Normal");
            return transform.gameObject;
        }
    }

    /// <summary>
    /// キーコンフィグ用キャンバスの取得
    /// </summary>
    GameObject configRoot
    {
        get {
            var transform = canvas.transform.Find("KeyConfig");
            return transform.gameObject;
        }
    }

    /// <summary>
    /// ウィンドウプレハブの親取得
    /// </summary>
    RectTransform windowTransform
    {
        get
        {
            // Every panel opened by Instantiate(int) is parented here, so this transform holds at
            // most the one open panel between ResumeButton calls.
            return canvas.transform.FindChild("Window") as RectTransform;
        }
    }

    /// <summary>
    /// ウィンドウプレハブの取得
    /// </summary>
    RectTransform panelTransform
    {
        get
        {
            // The open panel is always child 0 of Window, so this may only be read while a panel
            // exists; GetChild(0) on an empty Window throws.
            var transform = windowTransform.GetChild(0);
            return transform as RectTransform;
        }
    }

    /// <summary>
    /// 入力モジュールの指定
    /// </summary>
    public override void SetInputModule(BaseInputModule module)
    {
        // The module must be an OptionInputModule, because a failed as-cast leaves null and the
        // next line would throw a NullReferenceException.
        inputModule = module as OptionInputModule;
        // Each parameter group lists handlers for one kind of input, such as confirm (main list,
        // key panel), cancel (close, key panel after restoring default keys, system window) and
        // the direction handlers for main list, slider, list panel and key panel. The module picks
        // an entry from each group by its current input mode.
        inputModule.commands = new GUICommand(
            new GUICommandParameter<Func<OptionInputModule.InputMode>>( // 決定時の挙動
                OnOk,
                OnKeyPanelOk
            ),
            new GUICommandParameter<Action>(    // キャンセル時の挙動
                 () => { OnClose(); },
                 () => { configManager.SetDefaultKey(input); OnKeyPanelClose(); },
                 () => { systemWindow.isCancel = true; }),
            new GUICommandParameter<Action<bool>>(  // スライダーの結果による挙動
                 OnSliderPanelClose
                 ),
            new GUICommandParameter<Func<bool, bool>>(  // リストバーの結果による挙動
                OnListPanelClose),
            new GUICommandParameter<Func<bool>>(    // 画面サイズ変更時のチェック
                OnWindowOk),
            new GUICommandParameter<Action<InputDir>>(  // はい、いいえバー切り替え時の挙動
                OnChangeRequest),
            new GUICommandParameter<Func<InputDir, bool>>(  // スライダーバー切り替え時の挙動
                OnChangeItem,
                OnChangeSliderBar,
                OnChangeListItem,
                OnChangeKey
            ),
            new GUICommandParameter<Func<Input, bool>>( // コンフィグパネルの挙動
                OnPadInput
            )
        );
    }

    /// <summary>
    /// ボタンのルートの取得
    /// </summary>
    GameObject GetButtonRoot(GameObject root)
    {
        // 上下ボタンを覚えていただいてるルートを返す
        var body = root.transform.Find("Body");
        // The scroll view is the first child of Body, and the buttons live under its content's
        // "Root", which is the transform the Find calls throughout this class search from.
        body = body.GetChild(0);
        var scrollRect = body.gameObject.GetComponent<ScrollRect>();
        body = scrollRect.content.Find("Root");
        return body.gameObject;
    }

    /// <summary>
    /// プレハブのロード
    /// </summary>
    public override IEnumerator LoadPrefabs() {
        // The order of these paths defines the PrefabsID values, so adding or reordering a path
        // means updating that enum too.
        return LoadPrefabs(new string[]{
            "Prefabs/Application/Option/OptionCanvas",
            "Prefabs/Application/UI/system",
            "Prefabs/Application/Option/SliderPanel",
            "Prefabs/Application/Option/GraphicModePanel",
            "Prefabs/Application/Option/GraphicSizePanel",
            "Prefabs/Application/Option/GraphicQualityPanel",
            "Prefabs/Application/Option/VibrationPanel"
            });
    }

    /// <summary>
    /// オプションのセットアップ
    /// </summary>
    public override IEnumerator Setup() {
        // With NormalMax equal to 1, this loop instantiates and activates only the option canvas.
        gameobject = new GameObject[Convert.ToInt32(PrefabsID.NormalMax)];

        // ゲームオブジェクトの生成
        for (int i = 0; i < gameobject.Length; i++)
        {
            var o = UnityEngine.Object.Instantiate(prefabs[i]) as GameObject;
            o.SetActive(true);
            gameobject[i] = o;
        }

        // The system prefab (index 1) is passed for the confirmation window used by the resolution
        // change.
        SetupSystemPanel(prefabs[Convert.ToInt32(PrefabsID.System)]);
        // コンフィグ用のセットアップ
        SetupConfigPanel();

        // SetupOption runs after SetupConfigPanel because the list buttons read screenMode,
        // screenSize, graphicQuality and controllerMode, which SetupSaveData inside
        // SetupConfigPanel has just loaded.
        SetupOption();
        yield return null;
    }

    /// <summary>
    /// メモリの破棄
    /// </summary>
    public override void Dispose()
    {
        // ウィンドウを消しておいてやる
        var count = windowTransform.childCount;
        // Walks the Window children from the last index down to 0 and destroys each open panel
        // before the base class releases the rest.
        while (count-- > 0)
        {
            var child = windowTransform.GetChild(count);
            GameObject.Destroy(child.gameObject);
        }

        base.Dispose();
    }

    /// <summary>
    /// 遷移先アプリケーションのセットアップ
    /// </summary>
    protected override void SetupNext() {
        // The base transition setup only runs when a process is waiting to take over.
        if (waitProcess != null)
        {
            base.SetupNext();
        }
    }

    /// <summary>
    /// スライダー式のシーケンス終了時の処理
    /// </summary>
    void OnSliderPanelClose(bool yesNo)
    {
        // The slider already pushed each step to the sound engine while it moved, so confirming
        // only has to copy the slider's value into the button label and the matching volume field.
        if (yesNo)
        {
            var value = GetSliderBarValue(panelTransform.gameObject);
            Debug.Log("current:" + value);
            SetPanelValue(current.transform, value.ToString());
            if (mode == Mode.BGM)
            {
                bgmVolume = value;
            }
            else
            {
                seVolume = value;
            }
        }
        else
        {
            // On cancel the slider's live changes are undone by reapplying the stored volume,
            // which was never overwritten.
            if (mode == Mode.BGM)
            {
                SetupDevice(Mode.BGM, bgmVolume);
            }
            else
            {
                SetupDevice(Mode.SE, seVolume);
            }
        }
        ResumeButton();
    }

    /// <summary>
    /// リスト式のシーケンス終了時の処理
    /// </summary>
    bool OnListPanelClose(bool yesNo)
    {
        // The value is the index of the highlighted entry in the panel, and the label is that
        // entry's text, used for the button's display.
        if (yesNo)
        {
            var value = GetListBarValue(panelTransform.gameObject);
            var label = GetListBarValueLabel(panelTransform.gameObject);

            // A resolution change is confirmed through the system window first. The highlighted
            // entry is disabled while the dialog is up, and returning false keeps the list panel
            // open.
            if (current.gameObject.name == "Size")
            {
                var bar = GetListButton(GetListRootTransform(panelTransform.gameObject), value);
                bar.interactable = false;

                var parameter = new GUISystemWindow.Parameter[]
                {
                    new GUISystemWindow.Parameter()
                    {
                        type = GUISystemWindow.ButtonType.No,
                        message = "解像度を変更しますか？",
                        exitCalls = new Action[]
                        {
                            ()=>
                            {
                                // 何かボタンを押したらとりあえず元の表示に戻してやる
                                if(systemWindow.selected == 0 && !systemWindow.isCancel)
                                {
                                    // The label and resolution are applied only when the first
                                    // button (selected 0) was chosen and the window was not
                                    // cancelled. For example, choosing index 2 and confirming sets
                                    // 1600x900.
                                    SetPanelValue(current.transform, label);
                                    SetupDevice(mode, value);
                                }
                                OnWindowClose();
                                bar.interactable = true;
                            },
                            ()=>
                            {
                                // はい、いいえにしてある
                                OnWindowClose();
                                bar.interactable = true;
                            }
                        }
                    }
                };
                // Both exit calls end with OnWindowClose, which destroys the list panel and
                // returns input to the main mode.
                systemWindow.Activate(parameter[0],0);
                return false;
           }
        
            // For the other list settings the highlighted index is applied immediately, with no
            // confirmation.
            Debug.Log("current:" + value);
            // 現在の値を表示
            SetPanelValue(current.transform, label);

            Debug.Log("mode:" + mode);

            SetupDevice(mode, value);
        }
        // Reached on cancel as well as on confirm, so cancelling a list panel leaves every value
        // unchanged.
        ResumeButton();
        return true;
    }

    /// <summary>
    /// Hides the dialog, destroys the open panel, reselects current and switches input back to the
    /// main mode. Both resolution-dialog exit calls go through here.
    /// </summary>
    void OnWindowClose()
    {
        systemWindow.gameObject.SetActive(false);
        ResumeButton();
        inputModule.ResetInput(OptionInputModule.InputMode.Main);
    }

    /// <summary>
    /// システムウィンドウの決定
    /// </summary>
    bool OnWindowOk()
    {
        // Only the first system-window button counts as an OK.
        return systemWindow.selected == 0;
    }

    /// <summary>
    /// 振動の設定
    /// </summary>
    void SetVibration(bool isOn)
    {
        // Turning vibration on also fires a vibration of 0.5 and 1 through input.SetVibration, so
        // the player can feel the setting take effect.
        input.IsUseVibration = isOn;
        if(isOn)
        {
            input.SetVibration(0.5f, 1f);
        }
        else
        {
            input.ResetVibration();
        }
    }

    /// <summary>
    /// 設定値をデバイスに反映する
    /// </summary>
    void SetupDevice(Mode deviceMode, int value)
    {
        // Applies one setting to the engine or device. It is called on every slider step and list
        // confirmation, on reset, and on restore at finalize.
        switch(deviceMode)
        {
            case Mode.BGM:
                SoundManager.SetRTPCValue(GAME_PARAMETERS.BGM_VOLUME, value);
                break;
            case Mode.SE:
                SoundManager.SetRTPCValue(GAME_PARAMETERS.SE_VOLUME, value);
                break;
            // A screenMode of 0 means fullscreen, and any other index means windowed.
            case Mode.GraphicStart:
                screenMode = value;
                Screen.fullScreen = screenMode == 0;
                Debug.Log("fullscreen:" + (screenMode == 0));
                break;
            case Mode.GraphicSize:
                screenSize = value;
                // The value is an index from 0 to 4 into this table, so a value of 3 gives
                // 1776x1000. Fullscreen follows the current screenMode, so the mode should be set
                // before the size.
                var reso = new Vector2[]{
                        new Vector2(1280, 720),
                        new Vector2(1360, 768),
                        new Vector2(1600, 900),
                        new Vector2(1776,1000),
                        new Vector2(1920, 1080)
                    };

                Screen.SetResolution((int)reso[value].x, (int)reso[value].y, screenMode == 0);
                Debug.Log("GraphicSize:" + screenSize);
                break;
            case Mode.GraphicQuality:
                // The early break skips applying a level that is already current. Callers that set
                // graphicQuality themselves before calling would therefore see nothing applied.
                if(graphicQuality == value)
                {
                    break;
                }
                graphicQuality = value;
                // List index 0 maps to quality level 2, index 1 to level 1, and index 2 to level
                // 0, so the list runs in the opposite order to Unity's quality levels.
                var level = new int[]
                {
                    2,1,0
                };
                QualitySettings.SetQualityLevel(level[value], false);

                Debug.Log("qualityLevel:" + QualitySettings.GetQualityLevel());
                break;
            case Mode.DeviceStart:
                // controllerMode 0 means vibration on, and the early break skips applying the mode
                // that is already current.
                if(controllerMode == value)
                {
                    break;
                }
                controllerMode = value;
                SetVibration(controllerMode == 0);
                break;
        }
    }

    /// <summary>
    /// ボタンの値表示の設定
    /// </summary>
    void SetPanelValue(Transform root, string s)
    {
        // Each option button shows its value in a Value/Text child.
        var valueText = root.Find("Value");
        valueText = valueText.Find("Text");
        var text = valueText.gameObject.GetComponent<Text>();
        text.text = s;
    }

    /// <summary>
    /// サウンド設定パネルのセットアップ
    /// </summary>
    void SetupSoundPanel(Transform root, bool isReset)
    {
        for (int i = 0; i < root.childCount; i++)
        {
            var child = root.GetChild(i);
            var ok = child.gameObject.GetComponent<GUICustumButton>();

            if (ok == null)
            {
                continue;
            }

            // Child i maps to Mode i - 1, so the child at index 1 is BGM (0) and the child at
            // index 2 is SE (1). Children without a GUICustumButton were already skipped.
            var id = Convert.ToInt32(Mode.SoundStart) + i - 1;
            var value = id == Convert.ToInt32(Mode.SE) ? seVolume : bgmVolume;
            SetPanelValue(child, value.ToString());

            // On reset only the volumes are reapplied, and no listener is added, so calling this
            // again from SetDefaultKey does not register duplicate click handlers.
            if (isReset)
            {
                if (id == Convert.ToInt32(Mode.SoundStart) || id == Convert.ToInt32(Mode.SE))
                {
                    SetupDevice((Mode)id, value);
                }
            }
            else
            {
                // イベントを登録
                ok.onClick.AddListener(() => {
                    // Records which button and setting are active before opening the slider,
                    // because the slider handlers and OnSliderPanelClose read current and mode.
                    current = ok;
                    // パネルの起動
                    mode = (Mode)id;
                    // パネル生成
                    Instantiate(Convert.ToInt32(PrefabsID.SliderPanel));
                    SetupPanelTitle(GetPanelTitle(child));
                    // 値を現在のボリュームにする
                    SetSliderBarValue(panelTransform.gameObject, id == Convert.ToInt32(Mode.SE) ? seVolume : bgmVolume);
                });
            }
        }
    }

    Transform GetListRootTransform(GameObject panel)
    {
        // List panels keep their selectable entries under Information/Root.
        var panelInformation = panel.transform.Find("Information");
        return panelInformation.transform.Find("Root");
    }

    /// <summary>
    /// 指定された番号のボタンを取得する
    /// </summary>
    GUICustumButton GetListButton(Transform buttonRootTransform, int index)
    {
        // The index is not range-checked, so it must be smaller than the Root's child count.
        var panelChild = buttonRootTransform.GetChild(index);
        return panelChild.gameObject.GetComponent<GUICustumButton>();
    }

    /// <summary>
    /// リスト式のパネルからバーの値を取得する
    /// </summary>
    int GetListBarValue(GameObject panel)
    {
        var root = GetListRootTransform(panel);
        // Returns the index of the first highlighted entry, or 0 if none is highlighted, so an
        // unhighlighted panel reads as its first option.
        for (int i = 0; i < root.childCount; i++)
        {
            var ok = GetListButton(root, i);
            if (ok.IsHighlighted())
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// リスト式のパネルからバーの現在のラベル情報を取得する
    /// </summary>
    string GetListBarValueLabel(GameObject panel)
    {
        var root = GetListRootTransform(panel);
        // Reads the label of whichever entry GetListBarValue picked, including the fallback to
        // entry 0.
        var t = root.GetChild(GetListBarValue(panel));
        var labelTransform = t.Find("Text");
        var text = labelTransform.GetComponent<Text>();
        return text.text;
    }

    /// <summary>
    /// リスト式のパネルからデフォルトのバーの位置を取得する
    /// </summary>
    int GetListPanelID(Mode nextMode)
    {
        // Maps a list setting to its stored index, which is used to label the button and to
        // preselect the entry when the panel opens. Any other mode gives 0.
        if(nextMode == Mode.GraphicStart)
        {
            return screenMode;
        }
        else if(nextMode == Mode.GraphicSize)
        {
            return screenSize;
        }
        else if(nextMode == Mode.GraphicQuality)
        {
            return graphicQuality;
        }
        else if(nextMode == Mode.DeviceStart)
        {
            return controllerMode;
        }
        return 0;
    }

    /// <summary>
    /// はい、いいえボタンの切り替え
    /// </summary>
    void OnChangeRequest(InputDir inputDir)
    {
        // The direction is ignored, and any left or right input flips between the yes and no
        // buttons.
        systemWindow.ToggleYesNoButton();
    }


    /// <summary>
    /// キーコンフィグ用パネルのセットアップ
    /// </summary>
    void SetupConfigPanel(Transform root, Mode nextMode)
    {
        // The key-config button does not open a Window panel. Instead it hides the normal view and
        // shows the config view, loaded with the pad tables for Pad and the keyboard tables
        // otherwise.
        var ok = root.gameObject.GetComponent<GUICustumButton>();

        ok.onClick.AddListener(() => {
            current = ok;
            mode = nextMode;
            if (nextMode == Mode.KeyStart)
            {
                this.configManager.Initialize(defaultPadKeys, userPadKeys, true);
            }
            else
            {
                this.configManager.Initialize(defaultKeyboardKeys, userKeyboardKeys, false);
            }
            this.configManager.active = true;
            normalRoot.SetActive(false);
        });
    }

    /// <summary>
    /// リスト式パネルのセットアップ
    /// </summary>
    void SetupListPanel(Transform root, Mode nextMode, int prefabID, bool isReset)
    {
        var ok = root.gameObject.GetComponent<GUICustumButton>();

        // The label is read from the prefab asset, not from an instance, because no panel is open
        // at setup time. The entry at the stored index supplies the button's text.
        var prefab = prefabs[prefabID] as GameObject;
        var panel = GetListRootTransform(prefab);

        // デフォルトのモードのボタン取得
        var id = GetListPanelID(nextMode);
        var panelChild = panel.GetChild(id);
        var labelTransform = panelChild.Find("Text");

        // A TextLabel component, when present, supplies a label passed through ConvertString;
        // otherwise the plain Text content is used.
        var labelCustom = labelTransform.GetComponent<TextLabel>();
        var customLabel = labelCustom == null ? null : ConvertString(labelCustom.Label);
        var text = labelTransform.GetComponent<Text>();

        SetPanelValue(ok.transform, customLabel == null ? text.text : customLabel);

        // On reset the stored index is pushed to the device, and no listener is added, which
        // avoids duplicates on repeated resets.
        if (isReset)
        {
            SetupDevice(nextMode, id);
        }
        else
        {
            ok.onClick.AddListener(()=> {
                current = ok;
                mode = nextMode;
                // The button is disabled while its panel is open, and ResumeButton re-enables it.
                current.interactable = false;
                Instantiate(prefabID);
                SetupPanelTitle(GetPanelTitle(root));
                SetListValue(panelTransform.gameObject, GetListPanelID(mode));
            });
        }
    }

    /// <summary>
    /// オプションボタンのセットアップ
    /// </summary>
    void SetupOption() {
        // Every setup call here passes isReset false, so this is where all the click listeners get
        // attached, and it must run only once.
        buttonRoot = GetButtonRoot(normalRoot);

        SetupSoundPanel(buttonRoot.transform.Find("Sound"), false);

        SetupGraphicPanel(buttonRoot.transform.Find("Graphic"), false);

        SetupDevicePanel(buttonRoot.transform.Find("Device"), false);

        // キーボード設定
        // PS4設定
        SetupKeyPanel(buttonRoot.transform.Find("Key"));

        // 戻る・閉じるの設定
        SetupDefaultPanel(buttonRoot.transform.Find("Default"));

        // Starts with BGM highlighted so directional input has a starting point.
        firstButton.DoStateSelect();
    }

    /// <summary>
    /// ボタンアクセス用
    /// </summary>
    bool OnChangeItem(InputDir inputDir) {
        // Returns false to block moving up from the first button or down from the last, so the
        // selection does not wrap or leave the list.
        if (firstButton.IsHighlighted())
        {
            return inputDir != InputDir.Up;
        }
        else if (lastButton.IsHighlighted())
        {
            return inputDir != InputDir.Down;
        }
        return true;
    }

    /// <summary>
    /// 決定ボタンを押した際に呼ばれる
    /// </summary>
    OptionInputModule.InputMode OnOk()
    {
        // Finds the group that holds current and returns that group's index plus one as the input
        // mode, so a button in group 0 yields mode value 1.
        for (int i = 0; i < buttonRoot.transform.childCount; i++)
        {
            // The search stops once i + 1 equals DefaultStart (8), so only groups 0 through 6 are
            // examined.
            var testRoot = i + 1;
            if(testRoot == Convert.ToInt32(Mode.DefaultStart))
            {
                break;
            }

            // モードごとに決めたほうが楽そう
            var group = buttonRoot.transform.GetChild(i);
            for (int j = 0; j < group.childCount; j++)
            {
                var t = group.GetChild(j);
                var ok = t.gameObject.GetComponent<GUICustumButton>();

                if (ok == null)
                {
                    continue;
                }

                if (ok != current)
                {
                    continue;
                }

                return (OptionInputModule.InputMode)testRoot;
            }
        }
        // If current is not found in any examined group, the input is treated as invalid.
        return OptionInputModule.InputMode.Invalidate;
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    void OnClose()
    {
        // When built with a platform manager, closing requests a switch back to the title
        // application. In either case a finalize request follows.
        if(platformManager != null)
        {
            AppManger.SetChangeApplicationRequest<TitleInputModule>(new TitleApplication("Title", parentProcessManager, platformManager));
        }
        SetFinalizeRequest();
    }

    /// <summary>
    /// データを元に戻してから終了
    /// </summary>
    protected override IEnumerator FinalizeWaitProcess()
    {
        // Runs while the application finalizes, either committing the working values or restoring
        // the startup snapshot.
        var saveData = MainProces.saveData;
        if (isSave)
        {
            // セーブ可能な値の格納
            saveData.seVolume = seVolume;
            saveData.bgmVolume = bgmVolume;
            saveData.screenMode = screenMode;
            saveData.screenSize = screenSize;
            saveData.graphicQuality = graphicQuality;
            // The internal vibration mode is inverted back to the saved form, reversing
            // SetupSaveData, so internal 0 (on) is saved as 1.
            saveData.controllerMode = controllerMode == 0 ? 1 : 0;

            // Stores both current input tables, the pad table (true) and the keyboard table
            // (false).
            saveData.SetInputInfo(input.GetInputInfoTable(true), true);
            saveData.SetInputInfo(input.GetInputInfoTable(false), false);

            Debug.Log("Save Syetem Start");
            // Save starts the write, and MoveNext is then polled once per frame until it reports
            // completion, so the settings below are applied only after saving ends.
            MainProces.saveData.Save();
            while (MainProces.saveData.MoveNext())
            {
                yield return null;
            }
            Debug.Log("Save Syetem End");
            // 各入力の設定を格納する
            GameSystem.MainProces.InputManager.SetSaveData();
            // 入力リストが有ったら設定する
            if (inputs != null)
            {
                // Each extra input passed to the first constructor reloads its settings from the
                // saved data.
                for (int i = 0; i < inputs.Length; i++)
                {
                    // ここからInputが複数なら複数分回る
                    inputs[i].SetSaveData();
                }
            }
        }
        else
        {
            // セーブ可能な値の格納
            saveData.seVolume = seVolumeDefault;
            // The startup snapshot is raw save data, so controllerModeDefault is written back
            // without inversion.
            saveData.bgmVolume = bgmVolumeDefault;
            saveData.screenMode = screenModeDefault;
            saveData.screenSize = screenSizeDefault;
            saveData.graphicQuality = graphicQualityDefault;
            saveData.controllerMode = controllerModeDefault;

            // Restores the input tables copied in SetupConfigData, undoing any rebinding made on
            // this screen.
            saveData.SetInputInfo(inputInfoPad, true);
            saveData.SetInputInfo(inputInfoKeyboard, false);

            // 終了時の各入力の設定を反映
            SetupDevice(Mode.BGM, saveData.bgmVolume);
            // Reapplies the restored sound and graphics values, so previews from sliders and lists
            // are rolled back. Screen mode is applied before size because the resolution call
            // reads screenMode.
            SetupDevice(Mode.SE, saveData.seVolume);

            SetupDevice(Mode.GraphicStart, saveData.screenMode);
            SetupDevice(Mode.GraphicSize, saveData.screenSize);
            SetupDevice(Mode.GraphicQuality, saveData.graphicQuality);
        }
    }

    /// <summary>
    /// スライダー式パネルのバーの移動
    /// </summary>
    bool OnChangeSliderBar(InputDir inputDir)
    {
        // The slider runs from 0 to 100 in steps of 1. Each step calls SetSliderBarValue, which
        // also applies the volume live.
        var value = GetSliderBarValue(panelTransform.gameObject);

        if (inputDir == InputDir.Right)
        {
            // Returns false at the bounds and for up or down input, which tells the module nothing
            // changed.
            if (value == 100)
            {
                return false;
            }
            SetSliderBarValue(panelTransform.gameObject, Math.Min(value + 1, 100));
            return true;
        }
        else if (inputDir == InputDir.Left)
        {
            if (value == 0)
            {
                return false;
            }
            SetSliderBarValue(panelTransform.gameObject, Math.Max(value - 1, 0));
            return true;
        }
        return false;
    }

    /// <summary>
    /// リスト式パネルのバーの移動
    /// </summary>
    bool OnChangeListItem(InputDir inputDir)
    {
        // The list does not wrap. This returns whether a move is allowed from the highlighted
        // entry, and false when nothing is highlighted.
        var root = GetListRootTransform(panelTransform.gameObject);
        for(int i = 0; i < root.childCount; i++)
        {
            var child = root.GetChild(i);
            var ok = child.gameObject.GetComponent<GUICustumButton>();
            if(!ok.IsHighlighted())
            {
                continue;
            }
            if(i == 0)
            {
                return inputDir != InputDir.Up;
            }
            else if(i == root.childCount -1)
            {
                return inputDir != InputDir.Down;
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// スライダー式パネルにバーの値の設定とそれに関連した物を設定する
    /// </summary>
    void SetSliderBarValue(GameObject sliderPanel, int value)
    {
        // これは値の渡しだな(
        if (mode == Mode.BGM)
        {
            // Every change is applied to the sound engine at once; OnSliderPanelClose decides
            // later whether to keep it.
            SetupDevice(Mode.BGM, value);
        }
        else
        {
            SetupDevice(Mode.SE, value);
        }

        var slider = sliderPanel.transform.Find("Slider");
        var text = slider.transform.Find("Text");
        var t = text.gameObject.GetComponent<Text>();

        t.text = value.ToString();


        var sliderBase = slider.Find("Base");

        var bar = sliderBase.Find("Bar") as RectTransform;
        // The bar is 8 units wide per step, so 100 gives 800. The handle sits at value × 8 − 400,
        // so 0 puts it at −400, 50 at 0 and 100 at 400.
        var x = value * 8.0f;

        bar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, x);

        var handler = sliderBase.Find("Handler") as RectTransform;
        handler.localPosition = new Vector3(x - ((1000f / 2.0f) / 10f * 8.0f), handler.localPosition.y, handler.localPosition.z);
    }

    /// <summary>
    /// スライダー式パネルにバーの値の取得
    /// </summary>
    int GetSliderBarValue(GameObject panel)
    {
        var slider = panel.transform.Find("Slider");
        var t = slider.transform.Find("Text");
        var text = t.gameObject.GetComponent<Text>();
        // The label text is the slider's only store of its value, so the label must always hold an
        // integer, or int.Parse throws.
        return int.Parse(text.text);
    }

    /// <summary>
    /// リスト式パネルの値の設定
    /// </summary>
    void SetListValue(GameObject listPanel, int value)
    {
        var panel = listPanel.transform.Find("Information");
        var buttonRootTransform = panel.transform.Find("Root");

        // Highlights the entry at the given index, and it must be smaller than the entry count.
        var child = buttonRootTransform.GetChild(value);
        var button = child.gameObject.GetComponent<GUICustumButton>();

        button.DoStateSelect();
    }

    /// <summary>
    /// ボタンの状態を元に戻して選択状態にする
    /// </summary>
    void ResumeButton()
    {
        // Destroys the open panel, if any, then re-enables and reselects the button that opened
        // it. current must be set before this is called.
        if (windowTransform.childCount > 0)
        {
            // ルートプレハブを破棄
            var transform = windowTransform.GetChild(0);
            GameObject.Destroy(transform.gameObject);
        }
        current.interactable = true;
        current.DoStateSelect();
    }



    /// <summary>
    /// ウィンドウプレハブの名前張り替え
    /// </summary>
    void SetupPanelTitle(string title)
    {
        // Panels keep their title in a Text child, which is set from the option button's own Text.
        var transform = panelTransform.Find("Text");
        var text = transform.gameObject.GetComponent<Text>();
        text.text = title;
    }

    /// <summary>
    /// プレハブの生成
    /// </summary>
    GameObject Instantiate(int index)
    {
        var o = UnityEngine.Object.Instantiate(prefabs[index]) as GameObject;
        // New panels go under Window with zero local position and unit scale, so they appear where
        // the window layout puts them and become child 0 for panelTransform.
        o.transform.SetParent(windowTransform);
        o.transform.localPosition = Vector3.zero;
        o.transform.localScale = Vector3.one;
        o.SetActive(true);
        return o;
    }

    /// <summary>
    /// パネルタイトルの取得
    /// </summary>
    string GetPanelTitle(Transform root)
    {
        // Returns the text of the option button's own Text child.
        var title = root.Find("Text");
        var text = title.gameObject.GetComponent<Text>();
        return text.text;
    }

    /// <summary>
    /// グラフィック設定パネルのセットアップ
    /// </summary>
    void SetupGraphicPanel(Transform root, bool isReset)
    {
        // The child named "Size" is also what OnListPanelClose checks to decide on the resolution
        // confirmation.
        SetupListPanel(root.Find("Mode"), Mode.GraphicStart, Convert.ToInt32(PrefabsID.GraphicModePanel), isReset);

        SetupListPanel(root.Find("Size"), Mode.GraphicSize, Convert.ToInt32(PrefabsID.GraphicSizePanel), isReset);

        SetupListPanel(root.Find("Quality"), Mode.GraphicQuality, Convert.ToInt32(PrefabsID.GraphicQualityPanel), isReset);
    }

    /// <summary>
    /// リスト式パネルのセットアップ
    /// </summary>
    void SetupDevicePanel(Transform root, bool isReset)
    {
        // Vibration uses the same list-panel flow, keyed by DeviceStart.
        SetupListPanel(root.Find("Vibration"), Mode.DeviceStart, Convert.ToInt32(PrefabsID.VibrationPanel), isReset);
    }

    /// <summary>
    /// キー設定ポップアップのセットアップ
    /// </summary>
    void SetupKeyPanel(Transform root)
    {
        // PS4
        SetupConfigPanel(root.Find("Pad"), Mode.Pad);

        // Keyboard
        SetupConfigPanel(root.Find("Keyboard"), Mode.Keyboard);
    }

    /// <summary>
    /// デフォルトの値に戻してから、もしくは閉じるパネルのセットアップ
    /// </summary>
    void SetupDefaultPanel(Transform root)
    {
        
        // 戻る
        var t = root.transform.Find("Resume");
        // Resume resets every setting to the saved-data defaults right away, but does not close
        // the screen.
        var resumeButton = t.gameObject.GetComponent<GUICustumButton>();
        resumeButton.onClick.AddListener(()=>{
            current = resumeButton;
            mode = Mode.DefaultStart;
            SetDefaultKey();
        });

        // 閉じる
        // デフォルトでは保存はしない
        // 閉じる瞬間に保存するフラグを立てて、適用し保存処理をする
        t = root.transform.Find("Close");
        // Only this button sets isSave, so any other way of closing, such as the cancel command,
        // restores the snapshot instead of saving.
        var closeButton = t.gameObject.GetComponent<GUICustumButton>();
        closeButton.onClick.AddListener(()=>{
            current = closeButton;
            isSave = true;
            OnClose();
        });
    }

    /// <summary>
    /// キーコンフィグパネルの終了
    /// </summary>
    void OnKeyPanelClose()
    {
        // Reverses SetupConfigPanel's click handler by hiding the config view, showing the normal
        // view and reselecting the key button.
        configManager.active = false;
        normalRoot.SetActive(true);
        ResumeButton();
    }

    /// <summary>
    /// コンフィグパネルの決定
    /// </summary>
    OptionInputModule.InputMode OnKeyPanelOk()
    {
        // A confirm with the config panel active closes it and returns to the main mode. Otherwise
        // the cursor panel opens and input switches to key capture.
        if(configManager.isActivePanel)
        {
            OnKeyPanelClose();
            return OptionInputModule.InputMode.Main;
        }
        configManager.ActivateCursorPanel(true);
        return OptionInputModule.InputMode.SetUpInput;
    }

    /// <summary>
    /// キー選択の移動
    /// </summary>
    bool OnChangeKey(InputDir inputDir)
    {
        // Direction handling and key capture are left to the config manager, and its bool result
        // is returned as is.
        return configManager.OnInputDir(inputDir);
    }

    /// <summary>
    /// 入力されたキーでコンフィグを変更
    /// </summary>
    bool OnPadInput(Input input)
    {
        return configManager.ChangeKey(input);
    }

    /// <summary>
    /// 値を保存してお使いの入力情報をデフォルトの値で上書き
    /// </summary>
    void SetDefaultKey()
    {
        // User bindings are replaced with fresh copies of the defaults, so later edits do not
        // change the default tables.
        userPadKeys = new OptionConfigKey[defaultPadKeys.Length];
        // デフォルトのキーで上書き
        for(int i = 0; i < userPadKeys.Length; i++)
        {
            userPadKeys[i] = new OptionConfigKey(defaultPadKeys[i]); 
        }

        userKeyboardKeys = new OptionConfigKey[defaultKeyboardKeys.Length];
        for (int i = 0; i < userKeyboardKeys.Length; i++)
        {
            userKeyboardKeys[i] = new OptionConfigKey(defaultKeyboardKeys[i]); 
        }

        var save = MainProces.saveData;

        // Clears the saved data, then passes the input's pad and keyboard tables to GetInputInfo
        // and reads the cleared values back into the working fields.
        save.ClearSave();

        save.GetInputInfo(input.GetInputInfoTable(true), true);
        save.GetInputInfo(input.GetInputInfoTable(false), false);

        seVolume = save.seVolume;
        bgmVolume = save.bgmVolume;
        screenMode = save.screenMode;
        screenSize = save.screenSize;
        // Quality and vibration go through SetupDevice here, and vibration is inverted from the
        // saved form. The reset panel setup below then finds these values unchanged and skips
        // them.
        SetupDevice(Mode.GraphicQuality, save.graphicQuality);
        SetupDevice(Mode.DeviceStart, save.controllerMode == 0 ? 1 : 0);

        
        // Refreshing the panels with isReset true updates every label and applies the volumes,
        // screen mode and size without adding listeners again.
        buttonRoot = GetButtonRoot(normalRoot);
        // プレハブ入れ直し
        SetupSoundPanel(buttonRoot.transform.Find("Sound"), true);

        SetupGraphicPanel(buttonRoot.transform.Find("Graphic"), true);

        SetupDevicePanel(buttonRoot.transform.Find("Device"), true);

        input.InitializeLastStatus();
    }

    /// <summary>
    /// オプション用の入力情報のロード
    /// </summary>
    void SetupConfigData()
    {
        // PS4用
        var padConfig = input.GetInputInfoTable(true);
        // Copies the four fields of each current pad entry into a new array. FinalizeWaitProcess
        // writes this copy back when the screen closes without saving.
        this.inputInfoPad = new InputInfo[padConfig.Length];

        for (int i = 0; i < this.inputInfoPad.Length; i++)
        {
            this.inputInfoPad[i].enable = padConfig[i].enable;
            this.inputInfoPad[i].inputType = padConfig[i].inputType;
            this.inputInfoPad[i].joystickIndex = padConfig[i].joystickIndex;
            this.inputInfoPad[i].keyCode = padConfig[i].keyCode;
        }
        // Keyboard用
        var keyboardConfig = input.GetInputInfoTable(false);
        // The keyboard table is copied the same way.
        this.inputInfoKeyboard = new InputInfo[keyboardConfig.Length];

        for (int i = 0; i < this.inputInfoKeyboard.Length; i++)
        {
            this.inputInfoKeyboard[i].enable = keyboardConfig[i].enable;
            this.inputInfoKeyboard[i].inputType = keyboardConfig[i].inputType;
            this.inputInfoKeyboard[i].joystickIndex = keyboardConfig[i].joystickIndex;
            this.inputInfoKeyboard[i].keyCode = keyboardConfig[i].keyCode;
        }

        // These raw save values are the startup snapshot restored by FinalizeWaitProcess when
        // isSave is false.
        var saveData = MainProces.saveData;
        // 現在の値を抜いてストアしておく
        seVolumeDefault = saveData.seVolume;
        bgmVolumeDefault = saveData.bgmVolume;
        screenModeDefault = saveData.screenMode;
        screenSizeDefault = saveData.screenSize;
        graphicQualityDefault = saveData.graphicQuality;
        controllerModeDefault = saveData.controllerMode;
    }

    /// <summary>
    /// オプション用の設定情報のロード
    /// </summary>
    void SetupSaveData()
    {
        // 値を設定可能な値としておいておく
        var saveData = MainProces.saveData;
        // Loads the editable working values. Vibration is inverted, so a saved 1 becomes internal
        // 0, which SetupDevice treats as on.
        seVolume = saveData.seVolume;
        bgmVolume = saveData.bgmVolume;
        screenMode = saveData.screenMode;
        screenSize = saveData.screenSize;
        graphicQuality = saveData.graphicQuality;
        // 振動は1がむり
        controllerMode = saveData.controllerMode == 0 ? 1 : 0;
    }

    /// <summary>
    /// PS4用デフォルトキー設定のロード
    /// </summary>
    void SetupDefaultPadKeys()
    {
        // The default pad table needs at least 26 entries. Entries 24 and 25 take default indices
        // 25 and 24, in swapped order.
        var defaultInfo = input.GetDefaultInputInfoTable(true);

        defaultPadKeys = new OptionConfigKey[]{
            new OptionConfigKey("OP_KEY_NAME_Y", defaultInfo[0], false),
            new OptionConfigKey("OP_KEY_NAME_B", defaultInfo[1], false),
            new OptionConfigKey("OP_KEY_NAME_A", defaultInfo[2], false),
            new OptionConfigKey("OP_KEY_NAME_X", defaultInfo[3], false),
            new OptionConfigKey("OP_KEY_NAME_LB", defaultInfo[4], false),
            new OptionConfigKey("OP_KEY_NAME_RB", defaultInfo[5], false),
            new OptionConfigKey("OP_KEY_NAME_LT", defaultInfo[6], false),
            new OptionConfigKey("OP_KEY_NAME_RT", defaultInfo[7], false),
            new OptionConfigKey("OP_KEY_NAME_SELECT", defaultInfo[8], false),
            new OptionConfigKey("OP_KEY_NAME_START", defaultInfo[9], false),
            new OptionConfigKey("OP_KEY_NAME_UP", defaultInfo[10], false),
            new OptionConfigKey("OP_KEY_NAME_RIGHT", defaultInfo[11], false),
            new OptionConfigKey("OP_KEY_NAME_DOWN", defaultInfo[12], false),
            new OptionConfigKey("OP_KEY_NAME_LEFT", defaultInfo[13], false),
            new OptionConfigKey("OP_KEY_NAME_A", defaultInfo[14], false),
            new OptionConfigKey("OP_KEY_NAME_B", defaultInfo[15], false),
            
            new OptionConfigKey("OP_KEY_NAME_UP2", defaultInfo[16], false),
            new OptionConfigKey("OP_KEY_NAME_RIGHT2", defaultInfo[17], false),
            new OptionConfigKey("OP_KEY_NAME_DOWN2", defaultInfo[18], false),
            new OptionConfigKey("OP_KEY_NAME_LEFT2", defaultInfo[19], false),

            new OptionConfigKey("OP_KEY_NAME_UP3", defaultInfo[20], false),
            new OptionConfigKey("OP_KEY_NAME_RIGHT3", defaultInfo[21], false),
            new OptionConfigKey("OP_KEY_NAME_DOWN3", defaultInfo[22], false),
            new OptionConfigKey("OP_KEY_NAME_LEFT3", defaultInfo[23], false),

            new OptionConfigKey("OP_KEY_NAME_RT", defaultInfo[25], false),
            new OptionConfigKey("OP_KEY_NAME_LT", defaultInfo[24], false),
        };
    }

    /// <summary>
    /// Key設定のロード
    /// </summary>
    void SetupDefaultKeyboardKeys()
    {
        // keyCodeList must already be filled. Each default keyboard key is replaced by a copy of
        // the list entry with the same keyCode, and any key with no match stays null.
        var defaultInfo = input.GetDefaultInputInfoTable(false);

        // キーコードごとの単語の取得
        // キーキーコードのArray作成が必須
        defaultKeyboardKeys = new OptionConfigKey[26];
        for (int i = 0; i < defaultKeyboardKeys.Length; i++)
        {
            var keyCode = defaultInfo[i].keyCode;
            for(int j = 0; j < keyCodeList.Count; j++)
            {
                if(keyCode != keyCodeList[j].keyCode)
                {
                    continue;
                }
                defaultKeyboardKeys[i] = new OptionConfigKey(keyCodeList[j]);
                break;
            }
        }
    }

    /// <summary>
    /// コンフィグ用のセットアップ
    /// </summary>
    void SetupConfigPanel()
    {
        // 利用するセーブデータの用意
        SetupConfigData();
        // SetupConfigData must run first because it snapshots the raw save values before
        // SetupSaveData derives the working values from them.
        SetupSaveData();
        SetupDefaultPadKeys();

        // The key-code list is built before the keyboard defaults, which look keys up in it.
        SetupKeyCodeList();
        SetupDefaultKeyboardKeys();

        // ユーザーデータのコピー
        // Both user tables are sized to 26, the same as the default tables, so each input info
        // table must hold at least 26 entries.
        userPadKeys = new OptionConfigKey[26];
        for(int i = 0; i < userPadKeys.Length; i++)
        {
            // User pad bindings are built from the snapshot, not the live table. Each one takes
            // the label of the first default binding that IsSame matches, and keeps the label it
            // was built with if none matches.
            userPadKeys[i] = new OptionConfigKey(inputInfoPad[i].inputType, inputInfoPad[i].joystickIndex, inputInfoPad[i].keyCode);
            for(int j = 0; j < defaultPadKeys.Length; j++)
            {
                if(defaultPadKeys[j].IsSame(userPadKeys[i]))
                {
                    userPadKeys[i].label = defaultPadKeys[j].label;
                    break;
                }
            }
        }

        // Keyboard用のロード
        var keyboard = input.GetInputInfoTable(false);
        // Keyboard user bindings come from the live table and are matched against keyCodeList by
        // keyCode, as the defaults are.
        userKeyboardKeys = new OptionConfigKey[26];
        for (int i = 0; i < userKeyboardKeys.Length; i++)
        {
            var keyCode = keyboard[i].keyCode;
            for (int j = 0; j < keyCodeList.Count; j++)
            {
                if (keyCode != keyCodeList[j].keyCode)
                {
                    continue;
                }
                userKeyboardKeys[i] = new OptionConfigKey(keyCodeList[j]);
                break;
            }
        }

        // The config manager is created last, once all four binding tables exist, and each
        // key-config button click initializes it with one pair of them.
        configManager = new OptionConfigManager();
        configManager.AttachRoot(configRoot);
    } 
}
