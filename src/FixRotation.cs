/*
 * Each frame, pins the chosen Euler angles of the world rotation to euler; by default X and Z are
 * held at 0 and Y stays free.
 */
using UnityEngine;

public class FixRotation : MonoBehaviour {

	public bool isFixY;
	public bool isFixX = true;
	public bool isFixZ = true;

	public Vector3 euler = new Vector3( 0.0f, 0.0f, 0.0f );

	// Update is called once per frame
	void Update () {
		var qua = transform.rotation.eulerAngles;
		if( isFixX ) {
			qua.x = euler.x;
		}
		if( isFixY ) {
			qua.y = euler.y;
		}
		if( isFixZ ) {
			qua.z = euler.z;
		}
		transform.rotation = Quaternion.Euler( qua );
	}
}
