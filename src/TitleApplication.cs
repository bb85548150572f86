/*
 * Runs the title screen as a chain of coroutine steps. Initialization loads update info and the
 * canvas, builds the menu buttons and links their navigation. UpdateApplication then fades in and
 * hands off through SetNextUpdater to the press-any-key wait, sign-in, menu opening and the wait
 * for a choice. Each TitleMenuButton's click stores itself in currentButtonData, which
 * WaitMenuInput polls to pick the next step. Four choices record in VolatilityData.TitleState how
 * the title should come back and then finalize it; Save instead returns to the menu wait, and Exit
 * quits. TitleState also decides at startup whether BGM starts and whether the intro is skipped.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Wraps one title menu button. It remembers the button's original sprite and sprite state so the
/// pressed look can be undone, and it forwards clicks to DecideAction with itself.
/// </summary>
internal class TitleMenuButton
{
    public AppButton button
    {
        get;
        private set;
    }

    public TitleApplication.NextAppType appType
    {
        get;
        private set;
    }

    public GameObject root
    {
        get;
        private set;
    }

    private Sprite defaultImage;
    private System.Action<TitleMenuButton> DecideAction;
    private SpriteState spriteState = default(SpriteState);

    public TitleMenuButton(TitleApplication.NextAppType appType, Button button, System.Action<TitleMenuButton> DecideAction)
    {
        // SpriteState is a struct, so this keeps a copy of the original state for ResetImage to
        // restore.
        this.spriteState = button.spriteState;
        // The cast gives null for a plain Button, and the lines below use the result, so every
        // title button must be an AppButton whose targetGraphic is an Image.
        this.button = button as AppButton;
        this.defaultImage = (button.targetGraphic as Image).sprite;
        this.DecideAction = DecideAction;
        this.appType = appType;
        this.button.onSubmitSe = AK.EVENTS.PLAY_SE_TITLE_SELECT_BUTTON;
        this.button.onClick.AddListener(OnClick);
        // root is the button's parent object, which the layout code and the intro animation move.
        this.root = button.transform.parent.gameObject;
    }

    /// <summary>
    /// Copies the pressed sprite into the highlighted slot and shows it at once, so the chosen
    /// button keeps a pressed look during the transition.
    /// </summary>
    public void SetPressd()
    {
        var spriteState = this.button.spriteState;
        spriteState.highlightedSprite = spriteState.pressedSprite;
        this.button.spriteState = spriteState;

        Image image = button.targetGraphic as Image;
        image.sprite = spriteState.highlightedSprite; 
    }

    public void ResetImage()
    { 
        Image image = button.targetGraphic as Image;
        image.sprite = defaultImage;
        button.spriteState = this.spriteState;
    }

    private void OnClick()
    {
        if (DecideAction == null) { return; }
        DecideAction(this);
    }
}

public class TitleApplication : ApplicationBase
{
    private CanvasManager canvas;
    private GameObject pressAnyKey;
    private TextLabel userName;

    private SaveApplication saveProcess;
    private ProcessManager parentProcessManager;

    private UpdateInfo updateInfo;
    private PlatformManager platformManager;
    private TitleInputModule titleInputModule;
    private bool skipPressAnyKey;
    private TitleMenuButton currentButtonData;

    public enum NextAppType
    { 
        MainGame = 0,
        Editor,
        Subscribe,
        Option,
        Credit,
        Exit,
    }

    private enum ButtonIndex
    { 
        MainGame = 0,
        Editor,
        Subscribe,
        Option,
        Credit,
        ExitGame,
    }

    private Dictionary<ButtonIndex, TitleMenuButton> menuButton = new Dictionary<ButtonIndex, TitleMenuButton>();

    private List<ButtonIndex> menuButtonIndex = new List<ButtonIndex>();

    public TitleApplication(string processName, ProcessManager parentProcessManager, PlatformManager platformManager)
        :base(processName)
    {
        this.parentProcessManager = parentProcessManager;
        this.platformManager = platformManager;
    }

    public override void SetInputModule(BaseInputModule module)
    {
        this.titleInputModule = module as TitleInputModule;
    }

    /// <summary>
    /// Applies the same pressed-look change as SetPressd to whatever object is currently selected,
    /// then clears the selection.
    /// </summary>
    private void SaveButton_OnClick()
    {
        var button = EventSystem.current.currentSelectedGameObject.GetComponent<Button>();
        SpriteState spriteState = button.spriteState;
        spriteState.highlightedSprite = spriteState.pressedSprite;
        button.spriteState = spriteState;

        Image image = button.targetGraphic as Image;
        image.sprite = spriteState.highlightedSprite;

        EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// Forces a black screen, then steps Initialize through EnumerateUpdate, yielding a frame
    /// between steps. Skill data is reset only after initialization finishes.
    /// </summary>
    protected override IEnumerator InitializeProcess()
    {
        FadeManager.FadeBreak();
        FadeManager.SetColor(Color.black);
        yield return null;

        EnumerateUpdate updater = new EnumerateUpdate(Initialize());
        while (updater.MoveNext())
        {
            yield return null;
        }

        // スキル情報のリセット処理
        SkillDB.Reset();
    }
    
    private IEnumerator Initialize()
    {
        if (VolatilityData.TitleState == VolatilityData.TitleProcessState.None || VolatilityData.TitleState == VolatilityData.TitleProcessState.Exit)
        {
            // all or exitで状態を巻き戻す。 タイトル画面が表示されているはずなので、bgmを流す
            if (GameData.param.isEnableBgm)
                SoundManager.PosEvent(AK.EVENTS.PLAY_BGM_MAIN_THEME);
        }
            
        // Update info must be loaded before the update label is filled in below.
        yield return new EnumerateUpdate(LoadAssetBundle());

        this.canvas = new CanvasManager("Prefabs/Application/Title/TitleCanvas");
        var init = this.canvas.InitializeCanvas();
        while (init.MoveNext())
        {
            yield return null;
        }
        this.pressAnyKey = this.canvas.gameObject.transform.Find("Root/PressAnyKey").gameObject;

        // Buttons are looked up by their canvas names, and each one reports clicks to
        // OnClickMenuButton.
        this.menuButton[ButtonIndex.MainGame] = new TitleMenuButton(TitleApplication.NextAppType.MainGame, this.canvas.Buttons["Save"], OnClickMenuButton);
        this.menuButtonIndex.Add(ButtonIndex.MainGame);

        this.menuButton[ButtonIndex.Editor] = new TitleMenuButton(TitleApplication.NextAppType.Editor, this.canvas.Buttons["MapEditor"], OnClickMenuButton);
        this.menuButtonIndex.Add(ButtonIndex.Editor);

        // Subscribe is always built, so menuButton holds every key. It joins menuButtonIndex,
        // which drives navigation and layout, only when running on Steam; otherwise it is hidden.
        this.menuButton[ButtonIndex.Subscribe] = new TitleMenuButton(TitleApplication.NextAppType.Subscribe, this.canvas.Buttons["Subscribe"], OnClickMenuButton);
        bool isEnableSubscribe = GameSystem.steamworksManager.IsOnSteam;
        if (isEnableSubscribe)
        {
            this.menuButtonIndex.Add(ButtonIndex.Subscribe);

        }
        else
        {
            this.HideButton(ButtonIndex.Subscribe);
        }

        this.menuButton[ButtonIndex.Option] = new TitleMenuButton(TitleApplication.NextAppType.Option, this.canvas.Buttons["Config"], OnClickMenuButton);
        this.menuButtonIndex.Add(ButtonIndex.Option);

        this.menuButton[ButtonIndex.Credit] = new TitleMenuButton(TitleApplication.NextAppType.Credit, this.canvas.Buttons["Credit"], OnClickMenuButton);
        this.menuButtonIndex.Add(ButtonIndex.Credit);

        this.menuButton[ButtonIndex.ExitGame] = new TitleMenuButton(TitleApplication.NextAppType.Exit, this.canvas.Buttons["ExitGame"], OnClickMenuButton);
        this.menuButtonIndex.Add(ButtonIndex.ExitGame);

        // Links up and down navigation between consecutive visible buttons. The first has no up
        // target and the last no down target, so focus stops at the ends instead of wrapping.
        // Navigation is a struct, so it is edited as a copy and then written back.
        for (int i = 0; i < this.menuButtonIndex.Count; i++)
        {
            var navigation = this.menuButton[this.menuButtonIndex[i]].button.navigation;
            if(0 < i)
                navigation.selectOnUp = this.menuButton[this.menuButtonIndex[i - 1]].button;
            if(i + 1 < this.menuButtonIndex.Count)
                navigation.selectOnDown = this.menuButton[this.menuButtonIndex[i + 1]].button;
            this.menuButton[this.menuButtonIndex[i]].button.navigation = navigation;
        }

        TextLabel upadteText = this.canvas.TextLabels["UpdateText"];
        // Appends the next update date to whatever text the label already holds.
        upadteText.Text.text += this.updateInfo.nextUpdateDate;

        userName = this.canvas.TextLabels["UserName"];

        // Puts every visible button on the first row at y 390, so the intro can slide them apart
        // from there.
        foreach (ButtonIndex idx in this.menuButtonIndex)
        {
            Vector3 initPos = menuButton[idx].root.transform.localPosition;
            initPos.y = 390;
            this.menuButton[idx].root.transform.localPosition = initPos;
        }

        this.userName.Text.text = this.platformManager.GetDisplayName();

        // Any state other than None skips the intro. The prompt is hidden and the buttons are
        // placed directly at 390 - 70 * i; for example, the third visible button (i = 2) ends up
        // at 250.
        if (VolatilityData.TitleState != VolatilityData.TitleProcessState.None)
        {
            this.skipPressAnyKey = true;
            this.pressAnyKey.gameObject.SetActive(false);

            for (int i = 0; i < this.menuButtonIndex.Count; i++)
            {
                Vector3 pos = this.menuButton[this.menuButtonIndex[i]].root.transform.localPosition;
                pos.y = 390 + -70 * i;
                this.menuButton[this.menuButtonIndex[i]].root.transform.localPosition = pos;
            }
        }
    }

    /// <summary>
    /// Disables interaction as well as hiding the object.
    /// </summary>
    private void HideButton(ButtonIndex buttonIdx)
    {
        this.menuButton[buttonIdx].button.interactable = false;
        this.menuButton[buttonIdx].button.gameObject.SetActive(false);
    }

    /// <summary>
    /// Setting this field releases the wait in WaitMenuInput.
    /// </summary>
    private void OnClickMenuButton(TitleMenuButton menuBotton)
    {
        currentButtonData = menuBotton;
    }

    /// <summary>
    /// Loads UpdateInfo from the streaming-assets bundle only once and caches it in GameData, so
    /// later title visits reuse the cached asset.
    /// </summary>
    private IEnumerator LoadAssetBundle()
    {
        if (GameData.updateInfo == null)
        {
            AssetBundle NoCompress = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/updateinfo");
            AssetBundleRequest request = NoCompress.LoadAssetAsync<UpdateInfo>("updateinfo");
            yield return new WaitCondition(() => request.isDone);
            GameData.updateInfo = request.asset as UpdateInfo;
        }
        this.updateInfo = GameData.updateInfo;
    }

    public override IEnumerator UpdateApplication()
    {
        // Clears any forced fade color so the fade-in starts from the black set during
        // initialization.
        FadeManager.SetForceColor(Color.clear);
        FadeManager.FadeIn(FadeSpeed.DefaultSpeed);
        while (!FadeManager.IsEnd)
        {
            yield return null;
        }
        this.SetNextUpdater(this.WaitPressAnyKey());
        yield return null;
    }

    /// <summary>
    /// With skipPressAnyKey set, this skips both the key wait and the animation and goes straight
    /// to sign-in.
    /// </summary>
    private IEnumerator WaitPressAnyKey()
    {
        this.titleInputModule.SetAnyKeyInputMode();

        if (!this.skipPressAnyKey)
        {
            while (!Input.anyKeyDown) { yield return null; }
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON);

            // Slides the prompt out to local x 1920 in a tenth of a second.
            iTween.MoveTo(this.pressAnyKey.gameObject, iTween.Hash("x", 1920, "islocal", true, "time", 0.1f, "easetype", iTween.EaseType.linear));
            // Cascading drop: pass i tweens every button from i downward to its row at 390 - 70 *
            // j. Lower buttons therefore keep moving while the upper ones have settled, and row 0
            // never moves. Each pass waits for a tween's oncomplete before the next one starts.
            // The loop breaks at i == Count - 2 without waiting, so with six visible buttons
            // passes 1 to 4 run and only the first three wait.
            for (int i = 1; i < this.menuButtonIndex.Count; i++)
            {
                bool isEnd = false;
                for (int j = i; j < this.menuButtonIndex.Count; j++)
                {
                    iTween.MoveTo(this.menuButton[this.menuButtonIndex[j]].root, iTween.Hash("y", 390 + -70 * j, "islocal", true, "time", Frame.FrameToTime(10), "easetype", iTween.EaseType.linear, "oncomplete", (System.Action<object>)((value) => { isEnd = true; })));
                }
                if (this.menuButtonIndex.Count - 2 == i) { break; }
                while (isEnd == false) { yield return null; }
            }
        }

        EventSystem.current.SetSelectedGameObject(null);

        // Sign-in runs on both paths. When sign-in fails, the flow goes back here to wait
        // for a key.
        this.SetNextUpdater(this.SignIn());
    }

    /// <summary>
    /// Subscribes to onPickupEnd before calling PickupUser, waits for the callback, then
    /// unsubscribes. On failure, it clears skipPressAnyKey and goes back to the key wait; on
    /// success, it opens the menu.
    /// </summary>
    public IEnumerator SignIn()
    { 
        bool waitOnPicup = true;
        bool pickupResult = true;

        PlatformManager.OnPickupEnd endPickUp = (bool sucsess) =>
            {
                pickupResult = sucsess;
                waitOnPicup = false;
            };
        
        this.platformManager.onPickupEnd += endPickUp;
        this.platformManager.PickupUser();

        yield return new WaitCondition(() => !waitOnPicup);

        this.platformManager.onPickupEnd -= endPickUp;

        if (pickupResult == false)
        {
            this.skipPressAnyKey = false;
            this.SetNextUpdater(this.WaitPressAnyKey());
        }
        else
        {
            this.SetNextUpdater(this.OpenMenu());
        }
    }

    public IEnumerator OpenMenu()
    {
        // Clears the game-startup flag in the global game status once a user has signed in.
        GameSystem.GameStatus.status.RemoveFlag(GameStatusFlag.GameStartup);

        this.titleInputModule.SetMainInputMode();
        this.SetNextUpdater(this.WaitMenuInput());
        yield return null;
    }

    /// <summary>
    /// Selects the first button, clears currentButtonData and waits for a click to fill it. It then
    /// shows the pressed sprite and drops the selection, so the input module's move and submit
    /// events have no target. It waits five frames before acting on the choice.
    /// </summary>
    public IEnumerator WaitMenuInput()
    {
        this.menuButton[ButtonIndex.MainGame].button.Select();
        currentButtonData = null;
        yield return new WaitCondition(() => currentButtonData != null);
        currentButtonData.SetPressd();

        EventSystem.current.SetSelectedGameObject(null); // 必ず選択解除
        yield return new WaitTime(new Frame(5));

        switch (currentButtonData.appType)
        {
            case NextAppType.MainGame:
                this.SetNextUpdater(this.CallSaveApp());
                break;
            case NextAppType.Editor:
                this.SetNextUpdater(this.CallMapEditorApp());
                break;
            case NextAppType.Subscribe:
                this.SetNextUpdater(this.CallSubscribeApp());
                break;
            case NextAppType.Option:
                this.SetNextUpdater(this.CallOptionApp());
                break;
            case NextAppType.Exit:
                this.SetNextUpdater(this.ExitGame());
                break;
            case NextAppType.Credit:
                this.SetNextUpdater(this.CallCreditApp());
                break;
        }
    }

    /// <summary>
    /// Unlike the other choices, this does not finalize the title. When the yield resumes, every
    /// button's image is reset and the menu wait restarts with the first button selected.
    /// </summary>
    public IEnumerator CallSaveApp()
    {
        this.saveProcess = new SaveApplication("Save", this.parentProcessManager, this.platformManager);

        // InputModuleの切り替え
        AppManger.CallApplication<SaveInputModule>(this.saveProcess);

        yield return null;

        foreach (var button in this.menuButton.Values)
        {
            button.ResetImage();
        }
        this.menuButton[ButtonIndex.MainGame].button.Select();
        this.SetNextUpdater(this.WaitMenuInput());
    }

    public IEnumerator CallSubscribeApp()
    {
        // The Exit state makes the next title visit restart the BGM and skip the intro.
        VolatilityData.TitleState = VolatilityData.TitleProcessState.Exit;
        GameSound.StopBGM();
        SubscribeMapApplication subscribeMap = new SubscribeMapApplication("SubscribeMap", this.parentProcessManager, this.platformManager);
        AppManger.SetChangeApplicationRequest<SubscribeMapInputModule>(subscribeMap);
        FadeManager.FadeOut(FadeSpeed.DefaultSpeed, false);
        while (!FadeManager.IsEnd) { yield return null; }
        this.SetFinalizeRequest();
        // This step never finishes, so no later updater runs after the finalize request.
        while (true) { yield return null; }
    }

    /// <summary>
    /// Unlike the Subscribe path, this stops the BGM with a sound event and does not fade out.
    /// </summary>
    public IEnumerator CallMapEditorApp()
    {
        VolatilityData.TitleState = VolatilityData.TitleProcessState.Exit;
        SoundManager.PosEvent(AK.EVENTS.STOP_BGM);
        MapEditorApplication mapEditor = new MapEditorApplication("MapEditor", this.parentProcessManager, this.platformManager);
        AppManger.SetChangeApplicationRequest<MapEditorInputModule>(mapEditor);
        this.SetFinalizeRequest();
        while (true) { yield return null; }
    }

    public IEnumerator CallOptionApp()
    {
        // The WaitApp state makes the returning title skip the intro without restarting the BGM.
        VolatilityData.TitleState = VolatilityData.TitleProcessState.WaitApp;

        AppManger.SetChangeApplicationRequest<OptionInputModule>(new OptionApplication("Option", this.parentProcessManager, this.platformManager));
        FadeManager.FadeOut(FadeSpeed.DefaultSpeed, false);
        while (!FadeManager.IsEnd) { yield return null; }
        this.SetFinalizeRequest();
        while (true) { yield return null; }
    }

    public IEnumerator CallCreditApp()
    {
        VolatilityData.TitleState = VolatilityData.TitleProcessState.WaitApp;

        AppManger.SetChangeApplicationRequest<DemoInputModule>(new CreditApplication("CreditDemo"));
        FadeManager.FadeOut(FadeSpeed.DefaultSpeed, false);
        while (!FadeManager.IsEnd) { yield return null; }
        this.SetFinalizeRequest();
        while (true) { yield return null; }
    }

    public IEnumerator ExitGame()
    {
        Application.Quit();
        while (true) { yield return null; }
    }

    /// <summary>
    /// Disposes the canvas before the base finalization runs.
    /// </summary>
    protected override IEnumerator FinalizeProcess()
    {
        this.canvas.Dispose();

        IEnumerator finalize = base.FinalizeProcess();
        while (finalize.MoveNext())
        {
            yield return null;
        }
    }
}
