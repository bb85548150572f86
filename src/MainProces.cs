/*
 * Boots the game's process tree and then watches for the pause button. Initialize loads or creates
 * the system save data and applies its screen and quality settings. It then starts the input,
 * fade, sound, platform, Lua script, application manager, message window and Steam processes in a
 * fixed order, and waits for most of them to report IsInitialized before it moves on. Some of
 * these hang under GameSystem.pauseRootProcess and the rest under this process. Update first
 * starts the application chosen by the loaded scene's name. After that it checks every frame
 * whether START should open a pause process over whatever is running.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MainProces : EnumlateProcessBase
{
	/// <summary>
	/// These managers are created with the object but join the process tree only inside Initialize.
	/// </summary>
	private FadeManager fadeManager = new FadeManager("FadeManager");
    private SoundManager soundManager = new SoundManager("SoundManager");
    private LuaScriptManager luaScriptManager = new LuaScriptManager("LuaScriptManager");
    private SteamworksManager steamManager = new SteamworksManager("SteamManager");

    /// <summary>
    /// Publishes this instance as GameSystem.MainProces at construction, before Initialize has run.
    /// </summary>
    internal MainProces(string name) : base(name) {
        GameSystem.MainProces = this;
    }

    private TitleApplication titleProcess;
    private SaveApplication saveProcess;
    private MessageWindowProcess messageWindow;
    /// <summary>
    /// Stays null until Initialize creates it, so SetDefaultKey and the loop in Update need
    /// Initialize to have reached that point.
    /// </summary>
    private Input inputManager;
    
    public Input InputManager {
        get {
            return inputManager;
        }

        set {
            inputManager = value;
        }
    }
    
    public void SetDefaultKey() {
        InputManager.SetDefaultKey();
    }
    
    /// <summary>
    /// Static and assigned in Initialize; the screen and quality values below are read from it.
    /// </summary>
    public static SystemSaveData saveData;


    protected override IEnumerator Initialize()
    {
        // Adds a GameObject named "log" that carries OnScreenLog and is tagged GameController.
        GameObject startCall = new GameObject("log");
        startCall.AddComponent<OnScreenLog>();
        startCall.tag = "GameController";
        
        saveData = new SystemSaveData();
        // MoveNext steps the pending load one frame at a time until it returns false, so the
        // fields below are read only after the load has finished.
        if(SystemSaveData.SystemSaveDataExists())
        {
            saveData.Load();
            while(saveData.MoveNext())
            {
                yield return null;
            }
            
            // A save whose version is below SystemSaveDataInfo.SaveDataVersion is cleared and
            // saved again.
            if(saveData.version < SystemSaveDataInfo.SaveDataVersion)
            {
                Debug.Log("System saveData version is old :" + saveData.version);
                saveData.ClearSave();
                saveData.Save();
            }
        }
        else
        {
            // With no save on disk, the fresh object is saved so that a file exists from now on.
            saveData.Save();
        }
        
        // Drains whichever Save was queued in the branches above before the settings are applied.
        while(saveData.MoveNext())
        {
            yield return null;
        }
        
        // screenMode 0 means fullscreen; any other value gives a window.
        bool fullScreen = saveData.screenMode == 0;
        // screenSize indexes this table, so 0 gives 1280x720 and 4 gives 1920x1080; a value
        // outside 0 to 4 throws IndexOutOfRangeException.
        Vector2[] resolutions = { new Vector3(1280,720), new Vector3(1360,768), new Vector3(1600,900), new Vector3(1776,1000), new Vector3(1920,1080) };
        
        Screen.SetResolution((int)resolutions[saveData.screenSize].x, (int)resolutions[saveData.screenSize].y, fullScreen);
        // The mapping is reversed: graphicQuality 0 selects quality level 2, 1 selects 1, and 2
        // selects 0.
        int[] qualityLevel = {2, 1, 0};
        QualitySettings.SetQualityLevel(qualityLevel[saveData.graphicQuality], true);
        #region inputProcess
        // The pause root must be ready first, because the fade manager, Lua manager and message
        // window are attached under it below.
        AddChildProcess(GameSystem.pauseRootProcess);
        yield return new WaitCondition(() => GameSystem.pauseRootProcess.IsInitialized);

        // Input is added without a wait; Update reads it only after LoadApplication has run.
        InputManager = new Input("Input Manager");
        InputManager.ResetVibration();
        AddChildProcess(InputManager);
        #endregion inputProcess
        
        GameSystem.pauseRootProcess.AddChildProcess(fadeManager);
        yield return new WaitCondition(() => fadeManager.IsInitialized);
        // The colour is set only after the fade manager reports initialized.
        FadeManager.SetColor(Color.black);
        AddChildProcess(soundManager);
        yield return new WaitCondition(() => soundManager.IsInitialized);
        
        // Stored in GameSystem before it initializes, because the applications and pause processes
        // made later take GameSystem.PlatformManager.
        GameSystem.PlatformManager = CreatePlatformManager();
        AddChildProcess(GameSystem.PlatformManager);

        yield return new WaitCondition(() => GameSystem.PlatformManager.IsInitialized);


        GameSystem.pauseRootProcess.AddChildProcess(luaScriptManager);
        yield return new WaitCondition(() => luaScriptManager.IsInitialized);
        
        #region ApplicationManager
        // Unlike the others, the application manager gets a single frame rather than a wait on
        // IsInitialized.
        GameSystem.ApplicationManager = new ApplicationManager("ApplicationManager");
        AddChildProcess( GameSystem.ApplicationManager );
        yield return null;
        #endregion ApplicationManager
        
        messageWindow = new MessageWindowProcess("MessageWindowProcess");
        GameSystem.pauseRootProcess.AddChildProcess(messageWindow);
        yield return new WaitCondition(() => messageWindow.IsInitialized);
        
        #region steamManager
        // This manager is stored in GameSystem.steamworksManager and is a new instance, separate
        // from the steamManager field.
        GameSystem.steamworksManager = new SteamworksManager("SteamManager");    
        AddChildProcess(GameSystem.steamworksManager);
        yield return new WaitCondition(() => GameSystem.steamworksManager.IsInitialized);
        #endregion steamManager


        // The language reset is the last step, after every manager above is in place.
        GameData.ResetLanguage();
    }

    private PlatformManager CreatePlatformManager()
    {
        // Both the editor and builds get a PlatformManagerSteam.
        if (Application.isEditor) return new PlatformManagerSteam("PlatformManager");
        else return new PlatformManagerSteam("PlatformManager");
    }

    protected override IEnumerator Update()
    {
        // Runs LoadApplication to completion before the pause loop starts.
        yield return new EnumerateUpdate( LoadApplication() );
        while(true) {
            yield return null;
            
            //ポーズ処理テスト
            if(InputManager.GetButtonTrigger(BUTTON.START) == false) continue;
            // Pausing also needs GameStatus.IsClearStatus, and it does not apply while a
            // PauseProcess child already exists.
            if(GameSystem.GameStatus.IsClearStatus == false) continue;
            var pauseCheck = ChildProcessManager.GetProcess<PauseProcess>();
            if(pauseCheck != null) continue;

            var mainGameProcess = MainGamePersistData.MainGameProcess;
            // While a main game is running, the pause gets the main game process and its field
            // process as its process list.
            if(mainGameProcess != null) {
                ChildProcessManager.AddProcess(new MainGamePauseProcess(
                    "mainGamePause",
                    GameSystem.ApplicationManager,
                    ChildProcessManager,
                    GameSystem.PlatformManager,
                    new ProcessBase[] {
                        mainGameProcess,
                        mainGameProcess.FieldProcess,
                    }
                ));                
            }
            else {

                // In the title, option or subscribe-map applications, START does nothing here.
                var titleCheck = GameSystem.ApplicationManager.FindApplication<TitleApplication>();
                if(titleCheck != null) continue;
                var optionCheck = GameSystem.ApplicationManager.FindApplication<OptionApplication>();
                if(optionCheck != null) continue;
                var subscribeCheck = GameSystem.ApplicationManager.FindApplication<SubscribeMapApplication>();
                if(subscribeCheck != null) continue;

                // Otherwise the current application is paused; when there is none, a running
                // NewGameSetup child is paused instead; when neither exists, nothing happens.
                if(GameSystem.ApplicationManager.CurrentApplication != null) {
                    ChildProcessManager.AddProcess(new PauseProcess(
                        "mainPause",
                        GameSystem.ApplicationManager,
                        ChildProcessManager,
                        GameSystem.PlatformManager,
                        new ProcessBase[] {
                            GameSystem.ApplicationManager.CurrentApplication,
                        }
                    ));
                   
                }
                else if(ChildProcessManager.GetProcess<NewGameSetup>() != null) {
                    ChildProcessManager.AddProcess(new PauseProcess(
                        "mainPause",
                        GameSystem.ApplicationManager,
                        ChildProcessManager,
                        GameSystem.PlatformManager,
                        new ProcessBase[] {
                            ChildProcessManager.GetProcess<NewGameSetup>(),
                        }
                    ));                    
                }
            }
        }
    }
    private IEnumerator LoadApplication() {
        // The loaded scene's name picks the first application: MapEditor, CompanyLogo, Title and
        // Save each have a branch, and any other scene starts a debug-mode MainGameSetupProcess.
        if(Application.loadedLevelName == "MapEditor") {
            #region MapEditorApplication
            FadeManager.FadeIn(FadeSpeed.DefaultSpeed);
            var mapEditor = new MapEditorApplication("MapEditor", ChildProcessManager, GameSystem.PlatformManager);
            GameSystem.ApplicationManager.CallApplication<MapEditorInputModule>(mapEditor);
            #endregion MapEditorApplication            
        }
        else if(Application.loadedLevelName == "CompanyLogo") {
            #region DemoApplication
            // Sets the GameStartup flag, then starts the logo demo; when the demo finishes, its
            // OnFinish callback opens the title.
            GameSystem.GameStatus.status.SetFlag(GameStatusFlag.GameStartup);
            var demoApplication = new DemoApplication("CompanyLogo", "CompanyLogo");
            demoApplication.OnFinish += () => {
                CallTitleApplication();
            };
            GameSystem.ApplicationManager.CallApplication<TitleInputModule>(demoApplication);
            #endregion DemoApplication
        }
        else if(Application.loadedLevelName == "Title") {
            #region TitleApplication
            CallTitleApplication();
            #endregion TitleApplication
        }
        else if(Application.loadedLevelName == "Save") {
            #region SaveApplication
            FadeManager.FadeIn(FadeSpeed.DefaultSpeed);
            saveProcess = new SaveApplication("Save", ChildProcessManager, GameSystem.PlatformManager);
            GameSystem.ApplicationManager.CallApplication<SaveInputModule>(saveProcess);
            #endregion SaveApplication
        }
        else {
            // This setup process gets Mode.Debug, 0, Vector2.zero and a null StageBuilder.
            AddChildProcess(new MainGameSetupProcess(
                "MainGameSetupProcess", MainGameProcess.Mode.Debug, GameSystem.ApplicationManager, GameSystem.PlatformManager, 0, Vector2.zero, (StageBuilder)null
            ));
        }
        // Yields once, so the EnumerateUpdate in Update ends after one frame.
        yield return null;
    }

    /// <summary>
    /// Shared by the Title scene branch and the demo's OnFinish callback; each call builds a new
    /// TitleApplication and keeps it in titleProcess.
    /// </summary>
    void CallTitleApplication() {
        titleProcess = new TitleApplication("Title", ChildProcessManager, GameSystem.PlatformManager);
        GameSystem.ApplicationManager.CallApplication<TitleInputModule>(titleProcess);
    }
}
