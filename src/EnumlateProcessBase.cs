/*
 * Adapts the three ProcessBase phase coroutines to overridable Initialize, Update and Finish
 * enumerators. Each phase wraps its hook in an EnumerateUpdate and yields null once per MoveNext
 * that returns true, so the base process sees one frame per step.
 */
using System.Collections;

public class EnumlateProcessBase : ProcessBase {
	public EnumlateProcessBase( string processName ) : base( processName ) {
	}

	protected override IEnumerator InitializeProcess() {
		var update = new EnumerateUpdate( Initialize() );
		while( update.MoveNext() ) {
			yield return null;
		}
	}

	protected override IEnumerator UpdateProcess() {
		var update = new EnumerateUpdate( Update() );
		while( update.MoveNext() ) {
			yield return null;
		}
	}

	protected override IEnumerator FinalizeProcess() {
		var update = new EnumerateUpdate( Finish() );
		while( update.MoveNext() ) {
			yield return null;
		}
	}

	protected virtual IEnumerator Initialize() {
		yield return null;
	}

	protected virtual IEnumerator Update() {
		yield return null;
	}

	protected virtual IEnumerator Finish() {
		yield return null;
	}
}
