/*
 * Runs the pause menu: it loads a canvas chosen by PauseMode, finds the menu's button container
 * and answers the commands PauseInputModule sends. Confirming a highlighted button either hands a
 * static Call* launcher to the PauseProcess and finalizes, or, for Retry and Title, opens a yes/no
 * system window whose answer runs CallMenu. The field current remembers the confirmed button so
 * the window callbacks act on it and reselect it. The selection active before the pause is saved
 * in SetInputModule and restored in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static AK;

public class PauseApplication : GUIApplication
{
    private ApplicationBase prevApplication;
    private PauseProcess pauseProcess;
    private PauseMode pauseMode;
    /// <summary>
    /// Parent whose direct children are the menu buttons; child order is what GetFuncList entries
    /// and current index into. Set by SetupMenu.
    /// </summary>
    private GameObject buttonRoot;
    /// <summary>
    /// Index of the button last found highlighted by SetCallApplication; OnOk, OnWindowYes and
    /// OnWindowNo all read it.
    /// </summary>
    private int current;
    /// <summary>
    /// Selection taken from the EventSystem when the pause opened; Dispose puts it back.
    /// </summary>
    private GameObject lastSelectedButton;

    /// <summary>
    /// Used with a plain PauseProcess and always in Limit mode, whose launcher list is empty, so
    /// only Retry, Title and the last (closing) button do anything.
    /// </summary>
    public PauseApplication(string name, PauseProcess pauseProcess, ApplicationBase prevApplication) : base(name)
    {
        this.pauseProcess = pauseProcess;
        pauseMode = PauseMode.Limit;
        isFadeIn = false;

        this.prevApplication = prevApplication;
    }

    public PauseApplication(string name, MainGamePauseProcess pauseProcess, ApplicationBase prevApplication, PauseMode mode) : base(name)
    {
        this.pauseProcess = pauseProcess;
        pauseMode = mode;
        isFadeIn = false;

        this.prevApplication = prevApplication;
    }

    /// <summary>
    /// First child of buttonRoot; usable only after SetupMenu has found the root.
    /// </summary>
    private Button firstButton { get { return buttonRoot.transform.GetChild(0).gameObject.GetComponent<Button>(); } }

    public override void SetInputModule(BaseInputModule module)
    {
        var input = module as PauseInputModule;

        // Remembered so Dispose can restore it; clearing it leaves SetupMenu to choose the first
        // menu button.
        lastSelectedButton = EventSystem.current.currentSelectedGameObject;
        EventSystem.current.SetSelectedGameObject(null);

        // Each parameter pairs the handler PauseInputModule uses in menu mode with the one it uses
        // in window mode: OK maps to OnOk or OnWindowOk, and cancel maps to OnCancel or
        // OnWindowNo. Directions go to OnChangeRequest in the window and OnChangeItem in the menu.
        input.commands = new GUICommand(

            new GUICommandParameter<Func<bool>>(OnOk, OnWindowOk),
            new GUICommandParameter<Action>(OnCancel, OnWindowNo),
            new GUICommandParameter<Action<InputDir>>(OnChangeRequest),
            new GUICommandParameter<Func<InputDir, bool>>(OnChangeItem)

        );
    }


    /// <summary>
    /// Depth-first search that returns the first object having a direct child with a Button, which
    /// is the parent and not the button itself. It returns null when the subtree has none. Example:
    /// Window &gt; Panel &gt; {Retry, Title} returns Panel.
    /// </summary>
    private GameObject GetButtonRoot(GameObject o)
    {
        var tf = o.transform;

        if( tf.childCount > 0 )
        {

            for( int i = 0; i < tf.childCount; i++)
            {
                var child = tf.GetChild(i);
                var button = child.gameObject.GetComponent<Button>();

                if (button != null)
                {
                    return o;
                }

                // A child without a Button is searched down to its leaves before its later
                // siblings are looked at.
                var ret = GetButtonRoot(child.gameObject);

                if(ret != null)
                {
                    return ret;
                }
            }

        }

        return null;
    }

    private void SetupMenu()
    {
        // Looks only under the Menu window and needs a button container there, since firstButton
        // reads its first child.
        buttonRoot = GetButtonRoot(windows[ (int)WindowType.Menu ]);
        firstButton.Select();
    }

    public override IEnumerator LoadPrefabs()
    {
        // Every mode loads its own canvas followed by the shared system prefab, so the system
        // prefab always sits at index PrefabsID.System. Max and unknown modes reuse the Normal
        // canvas.
        switch (pauseMode)
        {
            case PauseMode.Normal:    return LoadPrefabs(new string[]
                    {
                        "Prefabs/Application/Pause/PauseCanvas",
                        "Prefabs/Application/UI/system",
                    });

             case PauseMode.Game:    return LoadPrefabs(new string[]
                    {
                        "Prefabs/Application/Pause/PauseGameCanvas",
                        "Prefabs/Application/UI/system",
                    });

             case PauseMode.Limit:    return LoadPrefabs(new string[]
                    {
                        "Prefabs/Application/Pause/PauseLimitCanvas",
                        "Prefabs/Application/UI/system",
                    });

            case PauseMode.Max:
            default: return LoadPrefabs(new string[]
                    {
                        "Prefabs/Application/Pause/PauseCanvas",
                        "Prefabs/Application/UI/system",
                    });

        }
    }

    
    public override IEnumerator Setup()
    {
        // With NormalMax = 1, only the mode canvas at index 0 is instantiated and activated here;
        // the system prefab is handed to SetupSystemPanel instead.
        gameobject = new GameObject[(int)PrefabsID.NormalMax];

        for (int i = 0; i < gameobject.Length; ++i)
        {
            var go = UnityEngine.Object.Instantiate(prefabs[i]) as GameObject;
            go.SetActive(true);
            gameobject[i] = go;
        }

        AttachWindow(canvas, "Window");
        SetupSystemPanel(prefabs[(int)PrefabsID.System]);


        // Runs after the window and system panel setup because it searches the Menu window and
        // selects its first button.
        SetupMenu();

        yield return null;
    }

    public override void Dispose()
    {
        base.Dispose();
        // Restores the selection saved in SetInputModule so the screen underneath resumes where it
        // was.
        EventSystem.current.SetSelectedGameObject(lastSelectedButton);
    }

    protected override void SetupNext()
    {
    }

    /// <summary>
    /// NormalMax counts the instantiated prefabs while System indexes the second prefab path, hence
    /// both equal 1.
    /// </summary>
    private enum PrefabsID
    {
        NormalMax = 1,
        System = 1,
    }

    public enum PauseMode
    {
        Normal,
        Game,
        Limit,
        Max,
    };

    private enum WindowType
    {
        Menu,
        System,

        Max,
    }


    /// <summary>
    /// The launchers share one signature so GetFuncList can index them by button. Each opens its
    /// screen through appManager with the wait process and reports true.
    /// </summary>
    static public bool CallSkillTreeApplication(ApplicationManager appManager, PauseProcess pauseProcess, PauseWaitProcess pauseWaitProcess)
    {
        appManager.CallApplication<SkillTreeInputModule>(new SkillTreeApplication("SkillTree", pauseWaitProcess));
        return true;
    }

    static public bool CallNavigationSystemApplication(ApplicationManager appManager, PauseProcess pauseProcess, PauseWaitProcess pauseWaitProcess)
    {
        var mgp = MainGamePersistData.MainGameProcess;
        appManager.CallApplication<NavigationSystemInputModule>(new NavigationSystemApplication("NavigationSystem", pauseWaitProcess, mgp));
        return true;
    }

    /// <summary>
    /// Gathers the input sources that are not null: the current application's, the main game's and
    /// its field process's. OptionApplication receives them as an array of zero to three entries.
    /// </summary>
    static public bool CallOptionApplication(ApplicationManager appManager, PauseProcess pauseProcess, PauseWaitProcess pauseWaitProcess)
    {

        var mainGameProcess = MainGamePersistData.MainGameProcess;

        var inputs = new List<Input>();

        if (appManager.CurrentApplication != null)
        {
            inputs.Add(appManager.CurrentApplication.input);
        }
        if (mainGameProcess != null)
        {
            if (mainGameProcess.InputManager != null)
            {
                inputs.Add(mainGameProcess.InputManager);
            }

            if (mainGameProcess.FieldProcess != null && mainGameProcess.FieldProcess.InputManager != null)
            {
                inputs.Add(mainGameProcess.FieldProcess.InputManager);
            }
        }

        appManager.CallApplication<OptionInputModule>(new OptionApplication("Option", pauseWaitProcess, inputs.ToArray()));
        return true;
    }

    /// <summary>
    /// Returns true only when a confirmation window was opened, which tells PauseInputModule to
    /// switch to window mode. A launched application, a close or an unmatched button returns false.
    /// </summary>
    private bool OnOk()
    {
        var list = GetFuncList(pauseMode);
        if (SetCallApplication(list))
        {
            // A launcher was assigned and finalization requested, so the input module stays in
            // menu mode.
            return false;
        }


        // The last button closes the pause menu regardless of its name.
        if (current == buttonRoot.transform.childCount - 1)
        {
            OnCancel();
        }
        else
        {
            // Button names that ask for confirmation; their order matches the parameters array
            // below.
            var strs = new string[] {
               "Retry",
                "Title"
            };

            var button = buttonRoot.transform.GetChild(current);

            GUISystemWindow.Parameter[] parameters = new GUISystemWindow.Parameter[]
            {
                new GUISystemWindow.Parameter()
                {
                    // In both windows choice 0 confirms through OnWindowYes and any other choice
                    // backs out through OnWindowNo; the second exit call only backs out.
                    type = GUISystemWindow.ButtonType.No,
                    message = GUIApplication.ConvertString("PS_MSG_RETRY"),
                    exitCalls = new Action[]
                    {
                        () => { if (systemWindow.selected == 0) { OnWindowYes(); } else { OnWindowNo(); }},
                        () => { OnWindowNo(); }
                    }
                },
                new GUISystemWindow.Parameter()
                {
                    type = GUISystemWindow.ButtonType.No,
                    message = GUIApplication.ConvertString("PS_MSG_TITLE"),
                    exitCalls = new Action[]
                    {
                        () => { if (systemWindow.selected == 0) { OnWindowYes(); } else { OnWindowNo(); }},
                        () => { OnWindowNo(); }
                    }
                },
            };

            // A button whose name matches neither entry opens nothing and falls through to false.
            // Example: in Game mode, index 2 has a null launcher, so its name decides whether a
            // window opens.
            for (int i = 0; i < strs.Length; ++i)
            {
                if (strs[i] == button.gameObject.name)
                {
                    systemWindow.Activate(parameters[i], 0);
                    return true;
                }
            }

        }

        return false;
    }

    /// <summary>
    /// Entries line up with menu button indices; a null entry or an index past the end means the
    /// button has no launcher. In Game mode: 0 navigation, 1 skill tree, 2 none, 3 options. Limit
    /// and Max have none.
    /// </summary>
    private static Func<ApplicationManager, PauseProcess, PauseWaitProcess, bool>[] GetFuncList(PauseMode pauseMode)
    {
        switch (pauseMode)
        {
            case PauseMode.Normal:    return new Func<ApplicationManager, PauseProcess, PauseWaitProcess, bool>[]
                    {
                        CallOptionApplication,
                    };

            case PauseMode.Game:    return new Func<ApplicationManager, PauseProcess, PauseWaitProcess, bool>[]
                    {
                        CallNavigationSystemApplication,
                        CallSkillTreeApplication,
                        null,
                        CallOptionApplication,
                    };

            case PauseMode.Limit:    return new Func<ApplicationManager, PauseProcess, PauseWaitProcess, bool>[]
                    {
                    };

            case PauseMode.Max:
            default: return new Func<ApplicationManager, PauseProcess, PauseWaitProcess, bool>[]
                    {
                    };
        }
    }

    /// <summary>
    /// Clears any pending launcher so closing opens no other screen, then finalizes without a
    /// fade-out.
    /// </summary>
    private void OnCancel()
    {
        pauseProcess.CallApplication = null;

        isFadeOut = false;
        SetFinalizeRequest();
    }

    /// <summary>
    /// Reports whether the highlighted button can move in inputDir, which decides only the cursor
    /// sound. Example with four buttons: index 0 with Up gives false, index 3 with Down gives
    /// false, index 1 gives true. With nothing highlighted the result is false.
    /// </summary>
    private bool OnChangeItem( InputDir inputDir )
    {
        for (int i = 0; i < buttonRoot.transform.childCount; ++i)
        {
            var button = buttonRoot.transform.GetChild(i);
            var button_select = button.gameObject.GetComponent<GUICustumButton>();

            if (button_select.IsHighlighted())
            {
                if (i == 0)
                {
                    return inputDir != InputDir.Up;
                }
                else if (i == buttonRoot.transform.childCount - 1)
                {
                    return inputDir != InputDir.Down;
                }
                
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Choice 0 of the system window counts as yes.
    /// </summary>
    private bool OnWindowOk()
    {
        return systemWindow.selected == 0;
    }

    /// <summary>
    /// Runs the confirmed button's action, then closes the pause menu.
    /// </summary>
    private void OnWindowYes()
    {
        var button = buttonRoot.transform.GetChild(current);

        CallMenu(button.gameObject.name);
        SetFinalizeRequest();
    }

    /// <summary>
    /// Hides the window and reselects the confirmed button so menu navigation resumes from it.
    /// </summary>
    private void OnWindowNo()
    {
        systemWindowObject.SetActive(false);
        var button = buttonRoot.transform.GetChild(current);

        var select = button.gameObject.GetComponent<Button>();
        select.Select();
    }


    /// <summary>
    /// In window mode, Up and Down both just toggle between yes and no.
    /// </summary>
    private void OnChangeRequest(InputDir inputDir)
    {
        systemWindow.ToggleYesNoButton();
    }


    /// <summary>
    /// Records the highlighted index in current. When the list holds a non-null launcher at that
    /// index, it stores it in pauseProcess, finalizes and returns true. Example: in Normal mode,
    /// index 0 picks CallOptionApplication, while index 1 lies past the single entry and returns
    /// false. If nothing is highlighted, current keeps its previous value.
    /// </summary>
    private bool SetCallApplication(System.Func<ApplicationManager, PauseProcess, PauseWaitProcess,bool>[] list)
    {
        // Cleared first so a button without a launcher leaves none pending.
        pauseProcess.CallApplication = null;

        for (int i = 0; i < buttonRoot.transform.childCount; ++i)
        {
            var button = buttonRoot.transform.GetChild(i);
            var button_select = button.gameObject.GetComponent<GUICustumButton>();

            if (button_select.IsHighlighted())
            {
                current = i;

                if (i < list.Length)
                {
                    pauseProcess.CallApplication = list[i];

                    if(pauseProcess.CallApplication == null )
                    {
                        return false;
                    }

                    SetFinalizeRequest();
                    return true;
                }

                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Names other than Retry and Title do nothing.
    /// </summary>
    private void CallMenu(string name)
    {
        if (name == "Retry")
        {
            var mainGameProcess = MainGamePersistData.MainGameProcess;
            mainGameProcess.BackToLastCheckPoint(name);
        }
        else if (name == "Title")
        {
            // Title: turn off both fades, stop all sound, queue the forced return to title, force
            // the screen black and pause the root process.
            isFadeOut = false;
            pauseProcess.IsFadeOut = false;
            GameSound.StopSE();
            GameSound.StopBGM();
            GameSystem.MainProces.AddChildProcess(new ForceReturnTitleProcess("ForceReturnTitleProcess"), 65535);
            FadeManager.SetForceColor(Color.black);
            GameSystem.pauseRootProcess.SetPause(true);
            
        }
    }
}
