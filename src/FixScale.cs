/*
 * Each frame, pins the chosen local scale axes to fixScale; by default only Z is held, at 1,
 * leaving X and Y free.
 */
using UnityEngine;

public class FixScale : MonoBehaviour {

	public bool isFixX;
	public bool isFixY;
	public Vector3 fixScale = new Vector3( 1.0f, 1.0f, 1.0f );
	public bool isFixZ = true;

	// Update is called once per frame
	void Update () {
		var scale = transform.localScale;
		if( isFixX ) {
			scale.x = fixScale.x;
		}
		if( isFixY ) {
			scale.y = fixScale.y;
		}
		if( isFixZ ) {
			scale.z = fixScale.z;
		}
		transform.localScale = scale;
	}
}
