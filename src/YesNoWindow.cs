/*
 * Shows a yes/no prompt loaded from a prefab and turns a click on either button into a stored
 * Result. UpdateProcess waits one frame at a time until a click sets that Result, then passes it
 * to the caller's callback. FinalizeProcess destroys the window object.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// はい/いいえの選択ウィンドウ: its "Yes" and "No" buttons are driven by a YesNoInputModule; the
/// choice goes to the callback and the window finishes.
/// </summary>
public class YesNoWindow : ProcessBase {
	public enum Result {
		None,
		Yes,
		No,
	}

	Action<Result> onResult;
	Result resutl = Result.None;
	GameObject window;
	YesNoInputModule inputModule = new YesNoInputModule( "YesNoInputModule" );

	public YesNoWindow( string processName, Action<Result> onResult ) : base( processName ) {
		this.onResult = onResult;
	}

	protected override IEnumerator InitializeProcess() {
		window = UnityEngine.Object.Instantiate( Resources.Load( "Prefabs/Application/UI/YesNoWindow" ) ) as GameObject;
		var yes = window.transform.Find( "Yes" ).GetComponent<Button>();
		var no = window.transform.Find( "No" ).GetComponent<Button>();
		yes.onClick.AddListener( () => resutl = Result.Yes );
		no.onClick.AddListener( () => resutl = Result.No );
		// With explicit navigation, Yes leads down only to No and No leads up only to Yes, so
		// directional input moves between the two buttons and nowhere else.
		yes.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnDown = no };
		no.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = yes };
		yes.Select();

		AddChildProcess( inputModule );
		while( inputModule.IsInitialized == false ) yield return null;
		inputModule.IsEnable = true;
	}

	protected override IEnumerator UpdateProcess() {
		while( resutl == Result.None ) yield return null;
		// This call happens once, with Yes or No. It never gets None, because only the two click
		// listeners end the loop above.
		onResult( resutl );
	}

	protected override IEnumerator FinalizeProcess() {
		UnityEngine.Object.Destroy( window );
		yield break;
	}
}
