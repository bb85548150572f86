/*
 * Component on a wire's dummy end-B object that holds the wire object it belongs to.
 */
using UnityEngine;

public class GimmickWireAnchorB : MonoBehaviour
{
    private GameObject anchorA;
    public GameObject AnchorA { get { return this.anchorA; } set { this.anchorA = value; } }
}
