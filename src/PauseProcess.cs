using System;
using System.Collections;

/// <summary>
/// ポーズ処理: pauses the given processes and the pause root, then shows the pause menu until it is
/// closed. An application chosen in the menu (CallApplication) runs under a PauseWaitProcess, and
/// the menu comes back when it ends.
/// </summary>
public class PauseProcess : EnumlateProcessBase, IPauseProcess {
	protected ApplicationManager appManager;
	protected ProcessManager parentProcessManager;
	protected PlatformManager platformManager;
	ProcessBase[] pauseProcess;

	public Func<ApplicationManager, PauseProcess, PauseWaitProcess, bool> CallApplication { get; set; }

	/// <summary>
	/// Handed to the PauseWaitProcess; the menu clears it when leaving for the title.
	/// </summary>
	public bool IsFadeOut { get; set; }

	public PauseProcess( string name, ApplicationManager appManager, ProcessManager parentProcessManager, PlatformManager platformManager, params ProcessBase[] pauseProcess ) : base( name ) {
		this.appManager = appManager;
		this.parentProcessManager = parentProcessManager;
		this.platformManager = platformManager;
		this.pauseProcess = pauseProcess;
		IsFadeOut = true;
	}

	protected override IEnumerator Update() {
		foreach( var process in pauseProcess ) if( process != null ) process.SetPause( true );
		GameSystem.pauseRootProcess.SetPause( true );

		while( true ) {
			CallMenu();
			var menu = appManager.CurrentApplication;
			yield return new WaitCondition( () => menu.IsFinish );
			if( CallApplication == null ) break;

			AddChildProcess();
			yield return new WaitCondition( () => ChildProcessManager.GetProcess<PauseWaitProcess>() == null );
		}

		GameSystem.pauseRootProcess.SetPause( false );
		foreach( var process in pauseProcess ) if( process != null ) process.SetPause( false );
	}

	protected virtual void CallMenu() {
		appManager.CallApplication<PauseInputModule>( new PauseApplication( "PauseApplication", this, appManager.CurrentApplication ) );
	}

	protected virtual void AddChildProcess() {
		AddChildProcess( new PauseWaitProcess( "pauseWait", appManager, this, CallApplication, IsFadeOut ), ushort.MaxValue );
	}
}
