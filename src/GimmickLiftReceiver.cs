/*
 * Relays each Recall to the parent's GimmickLift, starting its rise.
 */
using UnityEngine;

/// <summary>
/// ギミック：リフトの架線
/// </summary>
public class GimmickLiftReceiver : MonoBehaviour, IRecallReceiver {
    public void Recall() {
        this.transform.parent.GetComponent<GimmickLift>().LiftUp();
    }
}
