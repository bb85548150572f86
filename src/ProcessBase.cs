using System.Collections;
using UnityEngine;

/// <summary>
/// Node of the process tree. Each Update steps one MoveNext of the current sequence (Initialize,
/// then Update or PauseUpdate while paused, then Finalize), then updates the children in priority
/// order. A process whose Update sequence ends goes on to finalize.
/// </summary>
public class ProcessBase : IProcessBase {
	public ProcessBase( string processName ) {
		this.processName = processName;
		ChildProcessManager = new ProcessManager();
		PauseReferenceCountControl = new ReferenceCountingAction();
		EventManager = new EventManager();
	}

	public string processName { get; private set; }
	public int priority { get; set; }
	public ProcessManager ChildProcessManager { get; private set; }
	public ReferenceCountingAction PauseReferenceCountControl { get; private set; }
	public EventManager EventManager { get; private set; }
	public string CurrentSequenceName { get; private set; }
	public bool IsInitialized { get; private set; }
	public bool IsFinish { get; private set; }
	public bool IsPause { get { return 0 < PauseReferenceCountControl.count; } }

	/// <summary>
	/// The parent's pause does not reach this process (its own SetPause still does).
	/// </summary>
	public bool disablePause;

	/// <summary>
	/// Children are asked to finalize with their parent; with this set, the own Finalize runs once
	/// all have finished, otherwise children that have not finished are dropped with the parent.
	/// </summary>
	protected bool IsSyncFinalizeChiled { get; set; }

	IEnumerator updater;
	IEnumerator pauseUpdater;
	bool isFinalizeRequest;
	bool isFinalizing;
	bool lastPause;

	/// <summary>
	/// Reference counted: each SetPause(true) needs its own SetPause(false).
	/// </summary>
	public virtual void SetPause( bool isPause ) {
		if( isPause ) PauseReferenceCountControl.Request();
		else PauseReferenceCountControl.EndRequest();
	}

	public void SetFinalizeRequest() {
		isFinalizeRequest = true;
	}

	public void AddChildProcess( ProcessBase process, int priority = 0 ) {
		ChildProcessManager.AddProcess( process, priority );
	}

	public bool CheckHaveUnInitializedChildProcess() {
		return ChildProcessManager.CheckHaveUnInitializedProcess();
	}

	/// <summary>
	/// Like CheckHaveUnInitializedChildProcess, but this process itself counts too.
	/// </summary>
	public bool CheckHaveUnInitializedProcess() {
		return IsInitialized == false || CheckHaveUnInitializedChildProcess();
	}

	/// <summary>
	/// Initialization and finalization go on while paused; only the Update sequence is swapped for
	/// PauseUpdateProcess.
	/// </summary>
	public void Update( bool parentPauseStatus ) {
		if( IsFinish ) return;
		bool isPause = IsPause || parentPauseStatus && disablePause == false;

		if( IsInitialized == false ) {
			CurrentSequenceName = "Initialize";
			if( updater == null ) updater = InitializeProcess();
			if( updater.MoveNext() == false ) {
				IsInitialized = true;
				updater = UpdateProcess();
				OnEndInitializeProcess();
			}
			EventManager.Update( isPause, true );
		}
		else if( isFinalizing == false && isFinalizeRequest == false ) {
			if( isPause != lastPause ) {
				lastPause = isPause;
				if( isPause ) {
					StartPause();
					OnPause();
				}
				else {
					EndPause();
					OnUnPause();
				}
			}
			if( isPause ) {
				CurrentSequenceName = "Pause";
				if( pauseUpdater == null ) pauseUpdater = PauseUpdateProcess();
				pauseUpdater.MoveNext();
			}
			else {
				CurrentSequenceName = "Update";
				if( updater.MoveNext() == false ) isFinalizeRequest = true;
			}
			EventManager.Update( isPause, true );
		}

		if( isFinalizeRequest && IsInitialized && isFinalizing == false ) {
			isFinalizing = true;
			CurrentSequenceName = "Finalize";
			OnStartFinalizeProcess();
			updater = FinalizeProcess();
			ChildProcessManager.SetFinalizeRequest();
		}

		ChildProcessManager.Update( isPause );

		if( isFinalizing && ( IsSyncFinalizeChiled == false || ChildProcessManager.Count == 0 ) ) {
			if( updater.MoveNext() == false ) IsFinish = true;
		}
	}

	protected virtual IEnumerator InitializeProcess() {
		yield break;
	}

	protected virtual IEnumerator UpdateProcess() {
		yield break;
	}

	protected virtual IEnumerator PauseUpdateProcess() {
		while( true ) yield return null;
	}

	protected virtual IEnumerator FinalizeProcess() {
		yield break;
	}

	protected virtual void OnEndInitializeProcess() {
	}

	protected virtual void OnStartFinalizeProcess() {
	}

	/// <summary>
	/// StartPause/OnPause and EndPause/OnUnPause are called when the pause that applies to this
	/// process (its own or its parent's) begins and ends.
	/// </summary>
	protected virtual void StartPause() {
	}

	protected virtual void EndPause() {
	}

	protected virtual void OnPause() {
	}

	protected virtual void OnUnPause() {
	}

	// UnityEngine.Object's statics, for the processes that create and look up scene objects.
	protected static T Instantiate<T>( T original ) where T : Object {
		return Object.Instantiate( original );
	}

	protected static T Instantiate<T>( T original, Vector3 position, Quaternion rotation ) where T : Object {
		return Object.Instantiate( original, position, rotation );
	}

	protected static void Destroy( Object obj ) {
		Object.Destroy( obj );
	}

	protected static Object FindObjectOfType( System.Type type ) {
		return Object.FindObjectOfType( type );
	}

	protected static T[] FindObjectsOfType<T>() where T : Object {
		return Object.FindObjectsOfType<T>();
	}
}
