/*
 * Static access point for data that lives for one main-game session. Initialize builds a fresh
 * instance holding player data, script and skill flags, and the game and debug-menu managers, and
 * ExitMainGame drops it. Every static getter returns null when no instance exists. The static
 * properties below the instance fields are kept outside it, so they keep their values across
 * sessions, except ReserveScriptFunc, which both calls clear.
 */
using UnityEngine;

public class MainGamePersistData
{
    Player.PersistData playerData =
        new Player.PersistData();

    SerializeFlags scriptFlags = new SerializeFlags();
    SkillFlags skillFlags = new SkillFlags();
    private MainGameProcess mainGameProcess;
    private DebugMenuManager debugMenuManager;

    static MainGamePersistData instance = null;

    public static void Initialize(MainGameProcess mainGame,DebugMenuManager debugMenuManager)
    {
        // Any earlier instance is replaced, not merged.
        instance = new MainGamePersistData();
        instance.playerData = new Player.PersistData();
        instance.scriptFlags = new SerializeFlags();
        instance.skillFlags = new SkillFlags();
        instance.mainGameProcess = mainGame;
        instance.debugMenuManager = debugMenuManager;
        ReserveScriptFunc = string.Empty;
    }

    public static void ExitMainGame()
    {
        if (instance != null)
        {
            instance.playerData = null;
            instance.scriptFlags = null;
            instance.skillFlags = null;
            instance.mainGameProcess = null;
            instance.debugMenuManager = null;
            ReserveScriptFunc = string.Empty;
            instance = null;
        }
    }

    public static Player.PersistData PlayerData
    { get { return instance == null ? null : instance.playerData; } }

    public static SerializeFlags ScriptFlags
    { get { return instance == null ? null : instance.scriptFlags; } }

    public static SkillFlags SkillFlags
    { get { return instance == null ? null : instance.skillFlags; } }

    public static MainGameProcess MainGameProcess
    {
        get { return instance == null ? null : instance.mainGameProcess; }
    }

    public static FieldProcess Field
    {
        // Reads mainGameProcess without a null check, so while an instance exists it needs a
        // non-null game process.
        get { return instance == null ? null : instance.mainGameProcess.FieldProcess; }
    }

    public static GameControlEffectManager GameControlEffect
    {
        // Goes through Field, so it also returns null when no instance exists.
        get { return instance == null ? null : Field.GameControlEffectManager; }
    }

    // シリアル化できない情報
    public static string ReserveScriptFunc { get; set; }
    public static bool IsReserveScriptDisableEventBar { get; set; }
    public static bool IsDisableMapChangeFadeIn { get; set; }
    public static uint CurrentBGM { get; set; }
    public static uint CurrentStageBGM { get; set; }
    public static uint CurrentStageBGMLevel { get; set; }

    public static bool IsExist
    {
        get
        {
            return instance != null;
        }
    }
    public static DebugMenuManager DebugMenuManager
    {
        get { return instance == null ? null : instance.debugMenuManager; }
        // The setter writes straight into the instance, so Initialize must have run.
        set { instance.debugMenuManager = value; }
    }
}
