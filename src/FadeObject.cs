/*
 * Finds the Image on a named child of a fade root and exposes it for colour changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeObject : MonoBehaviour
{
	public Image Image {
		get;
		private set;
	}

	public void Initialize( string planeName ) {
		// フェードのプレーンを取ってくる.
		Image = transform.FindChild( planeName ).GetComponent<Image>();
    }
}
