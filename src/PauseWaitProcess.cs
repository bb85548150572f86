using System;
using System.Collections;

/// <summary>
/// Runs the application chosen in the pause menu and ends when it has finished. setupApplication
/// runs before the call and resumeApplication after the application has ended.
/// </summary>
public class PauseWaitProcess : EnumlateProcessBase {
	protected ApplicationManager appManager;
	protected PauseProcess pauseProcess;
	protected Func<ApplicationManager, PauseProcess, PauseWaitProcess, bool> callApplication;
	protected Action setupApplication;
	protected Action resumeApplication;

	public bool IsFadeOut { get; private set; }

	public PauseWaitProcess( string name, ApplicationManager appManager, PauseProcess pauseProcess, Func<ApplicationManager, PauseProcess, PauseWaitProcess, bool> callApplication, bool isFadeOut ) : base( name ) {
		this.appManager = appManager;
		this.pauseProcess = pauseProcess;
		this.callApplication = callApplication;
		IsFadeOut = isFadeOut;
	}

	protected override IEnumerator Update() {
		if( setupApplication != null ) setupApplication();
		if( CallApplication() ) {
			var application = appManager.CurrentApplication;
			yield return new WaitCondition( () => application.IsFinish );
			// The menu comes back once the screen has faded in again (MainGamePauseProcess checks the fade).
			yield return new WaitCondition( () => FadeManager.IsEnd );
		}
		if( resumeApplication != null ) resumeApplication();
	}

	protected virtual bool CallApplication() {
		return callApplication( appManager, pauseProcess, this );
	}
}
