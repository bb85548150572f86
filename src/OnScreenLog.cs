using UnityEngine;

/// <summary>
/// 画面ログ: the lines go to the log.
/// </summary>
public class OnScreenLog : MonoBehaviour {
	public static void Add( string log ) {
		Debug.Log( log );
	}
}
