/*
 * Builds and drives the map editor GUI. Initialize creates the resource manager, StartUp opens the
 * persistent windows, and the Open* methods push modal windows onto the gui list. Each modal
 * disables the window below it, pushes itself and clears the error IDs. Its button listeners read
 * the top gui entry as request data and pass it to a stage or area command such as CreateStage,
 * SaveStage or DeleteArea. Tab and panel callbacks resolve item IDs and labels through ItemData,
 * LoadStage disposes every window above gui[0], and Dispose destroys all GUI objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class GUICommandManager : GUIMapEditorCommandManager, IDisposable
{
    /// <summary>
    /// Selects the item at position itemID within category categoryID. For example, (1, 0) takes
    /// the name ItemData.CategoryList[1], fetches that category's object list and selects the ID of
    /// its first entry. Both indexes must be in range.
    /// </summary>
    private void ResetItems(int categoryID, int itemID)
    {
		List<ItemData.Data> itemList = ItemData.GetCategoryObjectList(ItemData.CategoryList[categoryID]);
        SelectItemID(itemList[itemID].ID);
    }

    /// <summary>
    /// Maps an item ID to its display label for the variable-item drop-down panel.
    /// </summary>
    private string GetItemLabel(string id)
    {
        var data = ItemData.Get(id);
        return data.DisplayTextLabel;
    }

    /// <summary>
    /// Returns one label per category, in CategoryList order, so index i of the result lines up
    /// with the category index used by GetCategoryItemIDList and ResetItems.
    /// </summary>
    private IEnumerable<string> GetCategoryLabelList()
    {
        List<string> l = new List<string>();
        foreach(var item in ItemData.CategoryList)
        {
            l.Add(ItemData.GetCategoryTextLabel(item));    
        }
        return l;
    }

    /// <summary>
    /// Returns the item IDs of the category at the given index, in the order GetCategoryObjectList
    /// returns them, which is the order ResetItems indexes into.
    /// </summary>
    private List<string> GetCategoryItemIDList(int index)
    {
        string name = ItemData.CategoryList[index];

		List<ItemData.Data> itemList = ItemData.GetCategoryObjectList(name);

        List<string> ids = new List<string>();
        foreach(var item in itemList)
        {
            ids.Add(item.ID);
        }
        return ids;
    }

    /// <summary>
    /// Builds a fresh list so the labels are resolved at once, one per input ID and in the same
    /// order.
    /// </summary>
    private IEnumerable<string> GetItemLabelList(IEnumerable<string> items)
    {
        List<string> l = new List<string>();
        foreach(var item in items)
        {
			ItemData.Data data = ItemData.Get(item);
            l.Add(data.DisplayTextLabel);
        }
        return l;
    }

    /// <summary>
    /// Must finish before any Open* call, since it creates resourceManager. Each step of
    /// InitializeCanvas costs one frame, and the values that step yields are discarded.
    /// </summary>
    public IEnumerator Initialize()
    {
        resourceManager = new GUIResourceManager();
        var init = resourceManager.InitializeCanvas();
        while(init.MoveNext())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Destroys the root object of every gui entry, then the tab bar, stage-name window and commit
    /// window when they exist; the gui list itself is not cleared.
    /// </summary>
    public void Dispose()
    {
        foreach(var a in gui)
        {
            GameObject.Destroy(a.parentItem);
        }

        if (tabbar != null)
        {
            GameObject.Destroy(tabbar.parentItem);
        }

        if (stageNameWindow != null)
        {
            GameObject.Destroy(stageNameWindow.parentItem);
        }

        if (commitWindow != null)
        {
            GameObject.Destroy(commitWindow.parentItem);
        }
    }

    /// <summary>
    /// With reset true, the menubar, tab window and stage-name window are kept and only the start
    /// window is opened again.
    /// </summary>
    public void StartUp(bool reset=false)
    {
        if (!reset)
        {
            OpenMenubar();
            OpenTabWindow();
            OpenStageNameWindow();
        }
        OpenStartWindow();
    }

    public void OpenMenubar()
    {
        // The six commands are handed to the menubar in this order: two stage groups, area
        // commands, edit play, publish, then test play.
        var m = resourceManager.Instantiate<GUIMenubar>(true);
        m.AddListeners(new GUICommand[] {
            new GUICommand(new IGUIListenerParameter[] {
                new GUICommandParameter<Action>(
                    OpenCreateStageWindow,
                    OpenLoadStageWindow,
                    OpenDeleteStageWindow ) }),
            new GUICommand(new IGUIListenerParameter[] {
                new GUICommandParameter<Action>(
                    OpenCreateStageWindow,
                    () => { SaveStage(null); },
                    OpenSaveStageWindow,
                    OpenLoadStageWindow,
                    OpenDeleteStageWindow ) }),
            new GUICommand(new IGUIListenerParameter[] {
                new GUICommandParameter<Action>(
                    OpenCreateAreaWindow,
                    OpenDeleteAreaWindow, 
                    OpenChangeAreaWindow ) }),
            new GUICommand(new IGUIListenerParameter[] {
                new GUICommandParameter<Action>(
                    EditPlay) }),
            new GUICommand(new IGUIListenerParameter[] {
                new GUICommandParameter<Action>(
                    OpenPublishWindow ) }),
            new GUICommand(new IGUIListenerParameter[] {
                new GUICommandParameter<Action<UnityEngine.UI.Button>>(
                    button =>
                    {
                        // Observers of CallTestPlay are told before the build starts; the
                        // coroutine then runs on the pressed button's MonoBehaviour.
                        if(CallTestPlay != null)
                             CallTestPlay(GUIParameter.MenuBarCommandType.TestPlay);
                        button.StartCoroutine(TryTestPlayAction(button));
                    }) })
        });
        gui.Add(m);
    }

    /// <summary>
    /// Extends the drop-down panel's default preset with item-label lookups and with
    /// ReplaceBlockObject as its string action.
    /// </summary>
    GUICommand GetVariableItemDropDownPanelPresetCommand()
    {
        var ret = GUIVariableItemDropDownPanel.GetDefaultPresetCommand();
        ret.Add(new GUICommandParameter<Func<string, string>>(GetItemLabel));
        ret.Add(new GUICommandParameter<Func<IEnumerable<string>, IEnumerable<string>>>(GetItemLabelList));
        ret.Add(new GUICommandParameter<Action<string>>(ReplaceBlockObject));
        return ret;
    }

    public void OpenTabWindow()
    {
        // Builds the command tree for the tab window. The first child carries the item-selection
        // callbacks and the category and item providers. The next children are the default presets
        // of each property panel, and the top-level parameters add ResetItems plus the tab
        // window's own preset.
        var c = new GUICommand(new [] {
            new GUICommand(new IGUIListenerParameter[] {
                new GUICommandParameter<UnityEngine.Events.UnityAction>(() =>
                      {
                          // Reads the tab bar's current request data and selects its first string
                          // as an item ID.
                          var d = tabbar as IGUIRequestData;
                          string[] args = d.GetRequestData() as string[];
                          SelectItemID(args[0]);
                      }),
                new GUICommandParameter<Action<int,string>>((arg, s) =>
                      {
                          // The integer argument is ignored; only the item ID string is used for
                          // the selection.
                          SelectItemID(s);
                      }),
                new GUICommandParameter<Func<int,List<string>>>(GetCategoryItemIDList),
                new GUICommandParameter<Func<IEnumerable<string>, IEnumerable<string>>>(GetItemLabelList),
                new GUICommandParameter<Func<IEnumerable<string>>>(GetCategoryLabelList),
                        }),
            GUIItemNamePanel.GetDefaultPresetCommand(),
            GetVariableItemDropDownPanelPresetCommand(),
            GUIItemCommonParameterPanel.GetDefaultPresetCommand(),
            GUIDoorPanel.GetDefaultPresetCommand(),
            GUIScriptEventPanel.GetDefaultPresetCommand(),
            GUICameraPanel.GetDefaultPresetCommand(),
            GUISignBoardPanel.GetDefaultPresetCommand(),
            GUIDoorSwitchPanel.GetDefaultPresetCommand(),
            GUIDataDevicePanel.GetDefaultPresetCommand(),
            GUIBeamCannonPanel.GetDefaultPresetCommand(),
            GUILazerCannonPanel.GetDefaultPresetCommand(),
        },
        new IGUIListenerParameter[] {
            new GUICommandParameter<Action<int,int>>(ResetItems),
            GUITabWindow.GetDefaultPresetCommandParameter(),
            }
        );

        tabbar = resourceManager.Instantiate<GUITabWindow>();
        // Registers two handlers starting at index 0. The first only leaves select mode and the
        // second only enters it, so pressing the same one again does not toggle back.
        tabbar.AddListeners(
            0,
            new UnityEngine.Events.UnityAction[] {
            new UnityEngine.Events.UnityAction(() =>
            {
                if(!isSelectMode)
                    return;
                ChangeSelectMode();
            }),
            new UnityEngine.Events.UnityAction(() =>
            {
                if(isSelectMode)
                    return;
                ChangeSelectMode();
            })
            }
        );

        tabbar.AddListeners(c);

        // Sets the flag directly to match the starting state, without calling ChangeSelectMode.
        isSelectMode = false;
    }

    /// <summary>
    /// Opens a modal input window on top of the gui stack. The OK handler takes the window's
    /// request data as strings. If any field is null it records error 0 and skips command;
    /// otherwise command receives the data.
    /// </summary>
    public GUIInputWindow OpenInputWindow(
        Func<IEnumerable, IEnumerable> command,
        GUIParameter.InputWindowType type,
        int activeNum,
        string [] fields=null,
        UnityEngine.Events.UnityAction nextAction=null)
    { 
        // Disables whatever is on top so only the new window takes input.
        gui[gui.Count-1].interactable = false;

        var w = resourceManager.Instantiate<GUIInputWindow>(true, true);
        w.SetInputField(type, activeNum, fields);
        w.AddListener(w.buttonID, new UnityEngine.Events.UnityAction[] { () =>
        {
            // By the time the button fires, w has been pushed, so the top entry is this window.
            var d = gui[gui.Count-1] as IGUIRequestData;
            string[] args = d.GetRequestData() as string[];
            foreach(var a in args)
            {
                if(a != null)
                    continue;

                AddErrorID(0);
                return;
            }
            command(d.GetRequestData());
        } });
        // Registers two CloseWindow entries from buttonID onward.
        w.AddListener(w.buttonID, new UnityEngine.Events.UnityAction[] { CloseWindow, CloseWindow });

        if(nextAction != null)
        {
            // Skips nextAction when the earlier steps left a GUIErrorWindow on top of gui, so the
            // follow-up only opens after an error-free run.
            w.AddListener(w.buttonID, new UnityEngine.Events.UnityAction[] { () =>
            {
                GUIErrorWindow m = gui[gui.Count-1] as GUIErrorWindow;
                if(m == null)
                    nextAction();
            } });
        }

        gui.Add(w);
        // Starts each modal with an empty error set.
        ClearErrorID();

        return w;
    }

    public void OpenComboBoxWindow(
        Func<IGUIRequestData ,IEnumerable> command,
        GUIParameter.ComboBoxWindowType type,
        IEnumerable<string> items)
    {
        // A null list returns before anything is disabled or pushed, so the GUI state stays
        // untouched.
        if(items == null)
            return;

        gui[gui.Count-1].interactable = false;
        var w = resourceManager.Instantiate<GUIComboBoxWindow>(true, true);
        w.SetTitle((int)type);
        w.AddListener(w.buttonID, new UnityEngine.Events.UnityAction[] { () =>
        {
            // Passes the top gui entry, normally this combo box, as the request data.
            command( gui[gui.Count-1] as IGUIRequestData);
        } });

        w.AddListener(w.buttonID, new UnityEngine.Events.UnityAction[] { CloseWindow, CloseWindow });
        w.SetItems(items);
        gui.Add(w);
        ClearErrorID();
    }

    /// <summary>
    /// The input-window openers differ only in the command they run, their window type and the
    /// activeNum passed: 3 here, 2 for save, 1 for area.
    /// </summary>
    public void OpenCreateStageWindow()
    {
        OpenInputWindow(
            CreateStage,
            GUIParameter.InputWindowType.CreateStage,
            3);
    }

    public void OpenSaveStageWindow()
    {
        OpenInputWindow(
            SaveStage,
            GUIParameter.InputWindowType.SaveStage,
            2);
    }

    public void OpenLoadStageWindow()
    {
        OpenComboBoxWindow(
            LoadStage,
            GUIParameter.ComboBoxWindowType.LoadStage,
            stageNameList);
    }

    public void OpenDeleteStageWindow()
    {
        OpenComboBoxWindow(
            DeleteStage,
            GUIParameter.ComboBoxWindowType.DeleteStage,
            stageNameList);
    }

    public void OpenCreateAreaWindow()
    {
        OpenInputWindow(
            CreateArea,
            GUIParameter.InputWindowType.CreateArea,
            1);
    }

    public void OpenDeleteAreaWindow()
    {
        OpenComboBoxWindow(
            DeleteArea,
            GUIParameter.ComboBoxWindowType.DeleteArea,
            areaNameList);
    }

    public void OpenChangeAreaWindow()
    {
        OpenComboBoxWindow(
            ChangeArea,
            GUIParameter.ComboBoxWindowType.ChangeArea,
            areaNameList);
    }

    public void OpenPublishWindow()
    {
        // Pre-fills the two fields with the current stage name and author; after a save without
        // errors, the publish test-play confirmation follows.
        string [] fields = new [] {
            stageBuilder.CurrentStageData.stageName,
            stageBuilder.CurrentStageData.author,
        };

        OpenInputWindow(
            SaveStage,
            GUIParameter.InputWindowType.Publish,
            2,
            fields,
            OpenPublishTestPlayWindow);
    }

    public void OpenPublishTestPlayWindow()
    {
        gui[gui.Count-1].interactable = false;
        var w = resourceManager.Instantiate<GUIYesNoWindow>(true, true);
        // Message 2 selects the third label of the preset, ME_PUBLISH_CAUTION.
        w.SetMessage(2);
        w.AddListener(w.buttonID, new UnityEngine.Events.UnityAction[] { () =>
            {
                // Stores the publish check's errors in errorList only when there are any.
                var e = stageBuilder.CheckPublish();
                if (e.Count <= 0)
                    return;
                errorList = e.ToArray();
            } });
        w.AddListener(w.buttonID, new UnityEngine.Events.UnityAction[] { CloseWindow, CloseWindow });
        // Runs after the close entries. When a GUIErrorWindow is on top, the publish test play is
        // not started.
        w.AddListener(w.buttonID, new UnityEngine.Events.UnityAction[] { () =>
            {
                GUIErrorWindow m = gui[gui.Count-1] as GUIErrorWindow;
                if(m != null)
                    return;
                if(CallTestPlay != null)
                     CallTestPlay(GUIParameter.MenuBarCommandType.Publish);
                TestPlayAction(true);
            } });
        gui.Add(w);
        ClearErrorID();
    }

    /// <summary>
    /// Builds the edited area before a test play. A clear mask at sort order 32767, the highest
    /// 16-bit canvas order, blocks input, and the button's Image child shows while the builder
    /// advances one step per frame. Afterwards the indicator is hidden, the button reselected and
    /// the mask removed. The stage is then checked: errors open the error window, otherwise
    /// TestPlayAction(false) starts.
    /// </summary>
    IEnumerator TryTestPlayAction(UnityEngine.UI.Button button)
    {
        var mask = resourceManager.Instantiate<GUIMaskPanel>();
        isActionRunning = true;
        mask.SetSortOrder(32767);
        mask.SetColor(Color.clear);
        Transform tt = button.transform.Find("Image");
        tt.gameObject.SetActive(true);
        // Sets the edited area at Vector2.zero, then steps the builder until BuilderMoveNext
        // returns false.
        stageBuilder.SetArea(editAreaId, Vector2.zero);
        while(stageBuilder.BuilderMoveNext())
        {
            yield return null;
        }
        tt.gameObject.SetActive(false);
        button.Select();
        mask.Dispose();
        isActionRunning = false;

        var err = stageBuilder.CheckPublish();
        if (err.Count > 0)
        {
            errorList = err.ToArray();
            OpenErrorWindow();
        }
        else
        {
            TestPlayAction(false);
        }
    }

    public void LoadStage(string fileName, bool isEasyMode)
    {
        // Clears the commit window reference before the windows are disposed.
        commitWindow = null;
        // Walks backwards so RemoveAt never shifts an unvisited index, and stops before 0. With 4
        // entries it disposes indexes 3, 2 and 1, keeping gui[0].
        for(int i=gui.Count; i-- > 1;)
        {
            gui[i].Dispose();
            gui.RemoveAt(i);
        }
        ClearErrorID();

        // Leaves start mode and re-enables the menubar, then shows the tab bar and the stage-name
        // window.
        menubar.isStartMode = false;
        menubar.interactable = true;

        tabbar.SetActive(true);
        stageNameWindow.SetActive(true);

        // Resets select mode before the stage is loaded.
        isSelectMode = false;
        LoadStageAction(fileName, isEasyMode);
    }
}
