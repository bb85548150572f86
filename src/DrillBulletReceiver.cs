/*
 * Passes Recall on to the DrillBullet given through SetDrillBullet; before that, Recall does
 * nothing.
 */
using UnityEngine;

public class DrillBulletReceiver : MonoBehaviour, IRecallReceiver {

	private DrillBullet parent = null;

	public void SetDrillBullet( DrillBullet parent ) {
		this.parent = parent;
	}
	
	public void Recall () {
		if ( parent != null ) parent.Recall();
	}
}
