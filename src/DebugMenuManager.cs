/*
 * Runs an in-game debug menu of text entries with nested submenus. The static AddMenu puts entries
 * into whichever menu is last in the static dispMenuList, which works as a stack whose top is the
 * visible menu. Each frame, UpdateDebugMenu reads input: a button combination opens the menu and
 * pauses the game, OK runs an entry or opens its submenu, Cancel goes back one level, and Up/Down
 * move the cursor.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

public class DebugMenuManager : ProcessBase {
    /// <summary>
    /// One menu entry. An entry that owns a submenu has a null Action, its own menu object and
    /// child entries, and parentCursorIndex keeps its cursor while a deeper submenu is open.
    /// </summary>
    class MenuData : IDisposable{
        public Action<string> Action;
        public string name = string.Empty;
        public List<MenuData> menuDataList = new List<MenuData>();

        public GameObject debugMenuObject;

        public int parentCursorIndex;

        public MenuData(string name,Action<string> action) {
            this.name = name;
            Action = action;
        }

        public void Dispose() {
            UnityEngine.Object.Destroy(debugMenuObject);

            foreach(MenuData child in menuDataList){
                child.Dispose();
            }
        }
    }


    /// <summary>
    /// This list is shared by all instances. AddMenu and the Current* properties index its last
    /// element, so InitializeProcess must push the root first; an empty list gives index -1.
    /// </summary>
    private static List<MenuData> dispMenuList = new List<MenuData>();
    private static MenuData CurrentDispMenu {
        get { return dispMenuList[dispMenuList.Count - 1]; }
    }

    private static List<MenuData> CurrentMenuDataList {
        get {
            return CurrentDispMenu.menuDataList;
        }
    }

    private static GameObject CurrentDebugMenuObject {
        get {
            return CurrentDispMenu.debugMenuObject;
        }
    }

    internal DebugMenuManager(string name, MainGameProcess mainGameProcess) : base(name) {
        this.mainGameProcess = mainGameProcess;
        disablePause = true;
    }

    public  bool IsOpen {
        get { return CurrentDebugMenuObject.activeSelf; }
        set {
            // Any change of visibility also resets the cursor to the first entry.
            if(CurrentDebugMenuObject.activeSelf != value) {
                CurrentDebugMenuObject.SetActive(value);
                MoveMenuCursor(0);
            }
        }
    }

    MenuData rootMenuData = new MenuData("root",null);
    MainGameProcess mainGameProcess;
    Input inputManager;
    int selectIndex = 0;

    protected override IEnumerator InitializeProcess() {
        inputManager = new Input("MainInput");
        inputManager.disablePause = true;

        rootMenuData.debugMenuObject = Resources.Load("Prefabs/Debug/DebugMenu") as GameObject;
        rootMenuData.debugMenuObject = UnityEngine.Object.Instantiate(rootMenuData.debugMenuObject);

        dispMenuList.Add(rootMenuData);

        CurrentDebugMenuObject.SetActive(false);

        AddChildProcess(inputManager, ushort.MaxValue);

        yield return null;
    }

    private void MoveMenuCursor(int index) {
        selectIndex = index;
        selectIndex = Mathf.Clamp(selectIndex, 0, CurrentMenuDataList.Count - 1);
        ResetMenuColor();
        RefreshCursorPos();
    }

    private void RefreshCursorPos() {
        var texts = CurrentDebugMenuObject.GetComponentsInChildren<Text>();
        int count = 0;
        int disp = 0;
        // Past row 20, every entry shifts up so the selection stays on row 20. With selectIndex
        // 25, disp is -5 and the selected text lands at y = 180 - 20 × 20 = -220.
        if(20 < selectIndex) disp = 20 - selectIndex;
        foreach(var text in texts) {
            Vector2 pos = text.transform.localPosition;
            pos.y = 180 - (count + disp) * 20;
            text.transform.localPosition = pos;
            ++count;
        }
    }

    protected override IEnumerator UpdateProcess() {
        while(true) {
            UpdateDebugMenu();
            yield return null;
        }
    }

    /// <summary>
    /// Conditional means calls to this method are compiled only when the DEBUG_ON symbol is
    /// defined, so other builds read no menu input.
    /// </summary>
    [Conditional("DEBUG_ON")]
    void UpdateDebugMenu() {
        // Toggles when R_LEFT and R2 are both held and at least one of them was pressed this
        // frame; closing unwinds every open submenu.
        if(inputManager.GetButtonTrigger(BUTTON.R_LEFT) && inputManager.GetButton(BUTTON.R2) ||
            inputManager.GetButton(BUTTON.R_LEFT) && inputManager.GetButtonTrigger(BUTTON.R2)) {
            inputManager.SkipNextTrigger();
            if(IsOpen) CloseSubMenu(true);
            else {
                if(IsOpen == false) mainGameProcess.SetPause(true);
                IsOpen = true;
            }
        }

        if(IsOpen) {
            if(inputManager.GetButtonTrigger(BUTTON.OK)) {
                // An entry with an action runs it with its own name and then closes all menus; an
                // entry without one is a submenu and is opened instead.
                if(CurrentMenuDataList[selectIndex].Action != null) {
                    CurrentMenuDataList[selectIndex].Action(CurrentMenuDataList[selectIndex].name);
                    CloseSubMenu(true);
                } else {
                    OpenSubMenu();
                }
            } else if(inputManager.GetButtonTrigger(BUTTON.CANCEL)) {
                CloseSubMenu();
            } else if(inputManager.GetButtonRepeat(BUTTON.UP)) {
                MoveMenuCursor(selectIndex - 1);
            } else if(inputManager.GetButtonRepeat(BUTTON.DOWN)) {
                MoveMenuCursor(selectIndex + 1);
            }
        }
    }

    protected override IEnumerator FinalizeProcess() {
        for(int i = 0; i < dispMenuList.Count; ++i) {
            dispMenuList[i].Dispose();
            dispMenuList[i] = null;
        }
        dispMenuList.Clear();

        rootMenuData.Dispose();
        rootMenuData.debugMenuObject = null;

        yield return null;
    }

    private void ResetMenuColor() {
        var texts = CurrentDebugMenuObject.GetComponentsInChildren<Text>();
        int count = 0;
        foreach(var text in texts) {
            text.color = selectIndex == count ? Color.yellow : Color.gray;
            ++count;
        }
    }

    public static void AddMenu(string name, Action<string> action, bool isSubMenu = false) {
        var textObject = new GameObject();
        var rect = textObject.AddComponent<RectTransform>();
        textObject.AddComponent<CanvasRenderer>();
        var text = textObject.AddComponent<Text>();
        rect.localPosition = new Vector2(Screen.width/2f - 230, Screen.height/2f + 180 - 20 * CurrentMenuDataList.Count);
        textObject.name = "Menu" + CurrentMenuDataList.Count;
        text.text = name;
        text.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;   //警告が出るので注意
        rect.sizeDelta = new Vector2(300, 50);
        textObject.transform.SetParent(CurrentDebugMenuObject.transform);

        var menuData = new MenuData(name, isSubMenu ? null : action);
        CurrentMenuDataList.Add(menuData);

        // For a submenu, a new hidden menu object is pushed so that AddMenu calls made inside
        // action(name) land in it, then it is popped again. The entry keeps a null Action, so OK
        // opens it.
        if(isSubMenu) {
            menuData.debugMenuObject = Resources.Load("Prefabs/Debug/DebugMenu") as GameObject;
            menuData.debugMenuObject = UnityEngine.Object.Instantiate(menuData.debugMenuObject);

            dispMenuList.Add(menuData);
            CurrentDebugMenuObject.SetActive(false);

            action(name);

            dispMenuList.Remove(menuData);
        }
    }

    public void OpenSubMenu() {
        CurrentDebugMenuObject.SetActive(false);
        // The cursor is saved on the menu being left. IsOpen then shows the new top menu with its
        // cursor on the first entry.
        CurrentDispMenu.parentCursorIndex = selectIndex;
        dispMenuList.Add(CurrentMenuDataList[selectIndex]);
        IsOpen = true;
    }

    public void CloseSubMenu(bool isAll = false) {
        int dispMenuListCount = dispMenuList.Count;
        // Hides the top submenu, pops it, shows the parent and restores the parent's saved cursor;
        // at the root nothing is popped.
        if(1 < dispMenuList.Count) {
            IsOpen = false;
            dispMenuList.Remove(CurrentDispMenu);
            IsOpen = true;
            MoveMenuCursor(CurrentDispMenu.parentCursorIndex);
        }

        if(isAll && 1 < dispMenuList.Count) {
            CloseSubMenu(isAll);
        }

        // Cancel at the root, or any close-all, hides the root menu and unpauses the game.
        if(isAll || dispMenuListCount <= 1) {
            IsOpen = false;
            mainGameProcess.SetPause(false);
        }
    }
}
