using System.Collections.Generic;

/// <summary>
/// The child processes of one process, updated in ascending priority; equal priorities keep the
/// order they were added in. Finished processes are removed after the update.
/// </summary>
public class ProcessManager {
	List<ProcessBase> processList = new List<ProcessBase>();

	public int Count { get { return processList.Count; } }

	public void AddProcess( ProcessBase process, int priority = 0 ) {
		process.priority = priority;
		processList.Insert( processList.FindLastIndex( p => p.priority <= priority ) + 1, process );
	}

	/// <summary>
	/// The first child of the type, or null.
	/// </summary>
	public T GetProcess<T>() where T : ProcessBase {
		foreach( var process in processList ) {
			if( process is T ) return process as T;
		}
		return null;
	}

	public bool CheckHaveUnInitializedProcess() {
		return processList.Exists( p => p.CheckHaveUnInitializedProcess() );
	}

	public void SetFinalizeRequest() {
		foreach( var process in processList ) process.SetFinalizeRequest();
	}

	public void Update( bool isPause ) {
		// Processes added during this update start in the next frame.
		foreach( var process in processList.ToArray() ) process.Update( isPause );
		processList.RemoveAll( p => p.IsFinish );
	}
}
