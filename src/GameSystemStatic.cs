using UnityEngine;

/// <summary>
/// The game-wide services; ProcessRootObject creates them before the main process starts.
/// </summary>
public static class GameSystem {
	public static MainProces MainProces;
	/// <summary>
	/// Parent of the processes that the pause screen stops (fade, Lua, message window, main game).
	/// </summary>
	public static ProcessBase pauseRootProcess;
	public static ApplicationManager ApplicationManager;
	public static PlatformManager PlatformManager;
	public static SteamworksManager steamworksManager;
	public static GameStatus GameStatus;
	public static FrameTimeManager FrameTimeManager;
	public static CaptureManager CaptureManager;
	public static LandObjectManager LandObjectManager;
	public static SystemLanguage language = SystemLanguage.English;
	public static event System.Action OnApplicationQuit;

	internal static void ApplicationQuit() {
		if( OnApplicationQuit != null ) OnApplicationQuit();
	}
}
