/*
 * Base component for a Box2D joint between this object's body and the body of JointBodyB.
 * Subclasses build a joint definition in Initialize and pass it to CreateJoint. They also supply
 * anchor offsets for the editor gizmo. Removal is only requested: DestroyJoint, or disabling after
 * the joint exists, sets DestroyReq, and nothing here clears it.
 */
using UnityEngine;
using Box2D;

public abstract class JointB2D : MonoBehaviour
{
    [SerializeField]
    GameObject jointBodyB;
    public int UniqueIdB
    {
        // Requires JointBodyB to carry a GameObjectHeader.
        get { return jointBodyB.GetComponent<GameObjectHeader>().uniqueID; }
    }

    public GameObject JointBodyB
    {
        get { return jointBodyB; }
        set { jointBodyB = value; }
    }

    b2Joint joint;
    public b2Joint Joint
    {
        get { return joint; }
        set { joint = value; }
    }

    bool destroyReq = false;
    public bool DestroyReq
    {
        get { return destroyReq; }
    }

    public virtual void Initialize(b2World world)
    { }

    public virtual Vector2 GetGizmoPosA()
    {
        return Vector2.zero;
    }

    public virtual Vector2 GetGizmoPosB()
    {
        return Vector2.zero;
    }

    void OnDrawGizmosSelected()
    {
        if (!enabled || JointBodyB == null)
        {
            return;
        }

        // Each local anchor is turned by its own object's rotation, then added to that object's
        // position; z is dropped, and the smaller sphere marks side A.
        var worldPos1 = gameObject.transform.rotation * new Vector3(GetGizmoPosA().x, GetGizmoPosA().y);
        var worldPos2 = JointBodyB.transform.rotation * new Vector3(GetGizmoPosB().x, GetGizmoPosB().y);

        Vector3 pos1 = new Vector3(gameObject.transform.position.x + worldPos1.x, gameObject.transform.position.y + worldPos1.y);
        Vector3 pos2 = new Vector3(JointBodyB.transform.position.x + worldPos2.x, JointBodyB.transform.position.y + worldPos2.y);

        Gizmos.color = Color.red;
        Gizmos.DrawLine(pos1, pos2);

        Gizmos.DrawSphere(pos1, 0.03f);
        Gizmos.DrawSphere(pos2, 0.05f);
    }

    /// <summary>
    /// Disabling before CreateJoint has run raises no request.
    /// </summary>
    void OnDisable() { if (Joint != null) destroyReq = true; }

	protected void CreateJoint(b2World world, b2JointDef jointDef)
    {
        Joint = world.CreateJoint(jointDef);
    }

	public void DestroyJoint()
	{
		destroyReq = true;
	}
}
