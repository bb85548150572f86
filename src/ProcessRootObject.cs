using System.Collections;
using UnityEngine;

/// <summary>
/// Holder of the process tree on the "Game Main" object: sets up GameSystem and the main process,
/// then steps the tree once a frame.
/// </summary>
public class ProcessRootObject : MonoBehaviour {
	/// <summary>
	/// Objects with this tag survive MapChangeProcess.RemoveAllObject.
	/// </summary>
	public const string Tag = "GameController";

	MainProces mainProces;

	void Awake() {
		GameSystem.GameStatus = new GameStatus();
		GameSystem.FrameTimeManager = new FrameTimeManager();
		GameSystem.CaptureManager = new CaptureManager();
		GameSystem.LandObjectManager = new LandObjectManager();
		GameSystem.pauseRootProcess = new PauseRootProcess( "PauseRoot" );
		mainProces = new MainProces( "MainProces" );
	}

	void Update() {
		GameSystem.FrameTimeManager.StartFrame();
		mainProces.Update( false );
	}

	void OnApplicationQuit() {
		GameSystem.ApplicationQuit();
	}

	class PauseRootProcess : ProcessBase {
		public PauseRootProcess( string processName ) : base( processName ) {
		}

		protected override IEnumerator UpdateProcess() {
			while( true ) yield return null;
		}
	}
}
