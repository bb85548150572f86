/*
 * Each frame, pins the chosen axes of the world position to fixPosition; by default only Z is
 * pinned, at -1.
 */
using UnityEngine;

public class FixPosition : MonoBehaviour {

	public bool isFixX;
	public bool isFixY;
	public Vector3 fixPosition = new Vector3( 0.0f, 0.0f, -1.0f );
	public bool isFixZ = true;

	// Update is called once per frame
	void Update () {
		var pos = transform.position;
		if( isFixX ) {
			pos.x = fixPosition.x;
		}
		if( isFixY ) {
			pos.y = fixPosition.y;
		}
		if( isFixZ ) {
			pos.z = fixPosition.z;
		}
		transform.position = pos;
	}
}
