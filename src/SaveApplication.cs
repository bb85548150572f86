/*
 * Runs the three-slot save menu: InitializeProcess builds the canvas, wires the SaveButtons and
 * reads each saved slot's area name. The updater chain goes from UpdateApplication, which plays
 * "In", to SelectMenu, which waits for flags set by the button callbacks. It then moves to
 * ExitSaveMenu on cancel, GameStart for an empty slot or CallSubWindow for a saved one. When the
 * sub window does not start the game, labels are refreshed and the chain returns to
 * UpdateApplication.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.EventSystems;

public class SaveApplication : ApplicationBase
{
    private Animator animator;

    private SaveButton[] buttons;

    private UnityAction[] action;

    private CanvasManager canvas;

    private ProcessManager parentProcessManager;

    private PlatformManager platformManager;

    private SaveInputModule saveInputModule;

    private SaveSubWindow saveSubWindow;

    /// <summary>
    /// Slot chosen by the last click; SelectMenu reselects this button on each pass.
    /// </summary>
    private int saveIndex;

    /// <summary>
    /// Set by the button callbacks and reset by SelectMenu before it waits.
    /// </summary>
    private bool isOnClick;

    private bool isOnCancel;

    /// <summary>
    /// Area name per slot, filled in InitializeProcess; empty for slots without data.
    /// </summary>
    private string[] savePointName = new string[] { string.Empty, string.Empty, string.Empty };

    public SaveApplication(string processName, ProcessManager parentProcessManager, PlatformManager platformManager)
        : base(processName)
    {
        this.parentProcessManager = parentProcessManager;
        this.platformManager = platformManager;
    }

    public override void SetInputModule(BaseInputModule module)
    {
        this.saveInputModule = module as SaveInputModule;
    }

    /// <summary>
    /// Each click handler records its zero-based slot, raises the click flag and clears the
    /// selection so no button stays selected while the next step runs.
    /// </summary>
    private void Save1_OnClick()
    {
        this.saveIndex = 0;
        this.isOnClick = true;
        EventSystem.current.SetSelectedGameObject(null);
    }

    private void Save2_OnClick()
    {
        this.saveIndex = 1;
        this.isOnClick = true;
        EventSystem.current.SetSelectedGameObject(null);
    }

    private void Save3_OnClick()
    {
        this.saveIndex = 2;
        this.isOnClick = true;
        EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// Attached to the cancel event of all three buttons.
    /// </summary>
    private void Save1_OnCancel()
    {
        this.isOnCancel = true;
        EventSystem.current.SetSelectedGameObject(null);
    }

    protected override IEnumerator InitializeProcess()
    {
        this.canvas = new CanvasManager("Prefabs/Application/Save/SaveCanvas");
        var init = this.canvas.InitializeCanvas();
        // Canvas setup is advanced one step per frame until it finishes.
        while (init.MoveNext())
        {
            yield return null;
        }

        this.animator = this.canvas.gameObject.transform.FindChild("Root").GetComponent<Animator>();

        this.buttons = new SaveButton[3];        
        {
            action = new UnityAction[] { Save1_OnClick, Save2_OnClick, Save3_OnClick };

            for (int i = 0; i < this.buttons.Length; ++i)
            {
                // The button named Save1 maps to slot 0, Save2 to slot 1 and Save3 to slot 2.
                this.buttons[i] = this.canvas.Buttons["Save" + (i + 1).ToString()] as SaveButton;
                this.buttons[i].onClick.AddListener(action[i]);
                this.buttons[i].onCancel.AddListener(Save1_OnCancel);
                this.buttons[i].OnSelectAction += OnSelectChange;
                this.buttons[i].Setup(i);
            }
        }

        // Runs before area names are read, so a saved slot 0 shows its location label with an
        // empty name at this point.
        this.SetSaveInfo(0);

        input.SkipNextTrigger();
        // Input is enabled once the buttons are wired, before the save files are scanned.
        this.saveInputModule.IsEnable = true;

        for (int index = 0; index < 3; ++index)
        {
            if (SaveData.SaveGameDataExists(index))
            {
                SaveData save = new SaveData();
                save.Load(index);
                // Each slot's load advances one step per frame.
                while( save.MoveNext() )
                {
                    yield return null;
                }

                this.savePointName[index] = GUIApplication.GetAreaName(save.currentStageName, save.savePosName);
            }
            else
            {
                this.savePointName[index] = string.Empty;
            }
        }

        // Replaced with a fresh SaveData after the slot scan.
        GameData.saveGameData = new SaveData();
    }

    /// <summary>
    /// Example: slot 1 with data shows the data-name text followed by " 1", and PlayTime shows only
    /// its label text. A slot without data blanks all three labels.
    /// </summary>
    private void SetSaveInfo(int saveIndex)
    {
        if (SaveData.SaveGameDataExists(saveIndex))
        {
            this.canvas.TextLabels["DataName"].Text.text = Message.Get("SV_DATA_NAME", SystemLanguage.Unknown) + " " + saveIndex;
            this.canvas.TextLabels["PlayTime"].Text.text = Message.Get("SV_PLAY_TIME", SystemLanguage.Unknown);
            this.canvas.TextLabels["Location"].Text.text = Message.Get("SV_LAST_SAVE_POINT", SystemLanguage.Unknown) + this.savePointName[saveIndex];
        }
        else
        {
            this.canvas.TextLabels["DataName"].Text.text = string.Empty;
            this.canvas.TextLabels["PlayTime"].Text.text = string.Empty;
            this.canvas.TextLabels["Location"].Text.text = string.Empty;
        }
    }

    public override IEnumerator UpdateApplication()
    {
        this.animator.Play("In");
        yield return new WaitAnime(this.animator, "In");
        this.SetNextUpdater(SelectMenu());
    }

    public IEnumerator SelectMenu()
    {
        this.buttons[this.saveIndex].Select();
        this.isOnClick = false;
        this.isOnCancel = false;
        // Waits until a click or cancel callback fires; cancel is checked first.
        yield return new WaitCondition(() => this.isOnCancel || this.isOnClick);
        if (this.isOnCancel)
        {
            this.SetNextUpdater(ExitSaveMenu());
        }
        else
        {
            // Stored for the sub window and for the SetSaveInfo call after it.
            VolatilityData.SelectSaveIndex = this.saveIndex;
            if (SaveData.SaveGameDataExists(this.saveIndex))
            {
                this.SetNextUpdater(CallSubWindow());
            }
            else
            {
                this.SetNextUpdater(GameStart());
            }
        }
    }

    private IEnumerator ExitSaveMenu()
    {
        this.animator.Play("Out");
        yield return null;
    }

    private IEnumerator GameStart()
    {
        VolatilityData.TitleState = VolatilityData.TitleProcessState.Exit;
        GameSound.StopBGM();
        parentProcessManager.AddProcess(new NewGameSetup(parentProcessManager), 65535);

        // Yields forever, so no next updater is set once the new game has been queued.
        while (true)
        {
            yield return null;
        }
    }

    private IEnumerator CallSubWindow()
    {
        this.saveSubWindow = new SaveSubWindow("SaveSubWindow", this.parentProcessManager, this.platformManager);
        AppManger.CallApplication<SaveInputModule>(this.saveSubWindow);
        // After one frame, isStartGame decides whether to go back to the menu.
        yield return null;

        if (!this.saveSubWindow.isStartGame)
        {
            // Button labels are re-read from the save files, then the info panel shows the
            // selected slot and the In animation plays again.
            for (int i = 0; i < this.buttons.Length; ++i)
            {
                this.buttons[i].UpdateButtonText();
            }

            this.SetSaveInfo(VolatilityData.SelectSaveIndex);
            this.SetNextUpdater(UpdateApplication());
        }
        else
        {
            UnityEngine.Debug.Log("game start");
        }
    }

    protected override IEnumerator FinalizeProcess()
    {
        // The canvas is disposed before the base finalization steps run.
        this.canvas.Dispose();

        var finalize = base.FinalizeProcess();
        while (finalize.MoveNext())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Keeps the info panel on the newly selected slot; the selected object must carry a
    /// SaveButton.
    /// </summary>
    private void OnSelectChange(BaseEventData eventData)
    {
        SaveButton saveButton = eventData.selectedObject.GetComponent<SaveButton>();
        this.SetSaveInfo(saveButton.saveIndex);
    }
}
