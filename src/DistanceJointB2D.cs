/*
 * Distance joint between this object's body and the body on JointBodyB, using spring frequency and
 * damping set in the inspector.
 */
using Box2D;
using UnityEngine;

/// <summary>
/// 距離を一定に保つ
/// </summary>
public class DistanceJointB2D : JointB2D
{
    [SerializeField]
    private float frequencyHz = 4;

    [SerializeField]
    private float dampingRatio = 0.5f;

    private float distance;

    public Vector2 localAnchorA = new Vector2(0, 0);

    public Vector2 localAnchorB = new Vector2(0, 0);

    public float Distance
    {
        get { return distance; }
        set { distance = value; }
    }

    public override Vector2 GetGizmoPosA()
    {
        return localAnchorA;
    }

    public override Vector2 GetGizmoPosB()
    {
        return localAnchorB;
    }

    public override void Initialize(b2World world)
    {
        // Skips creation when no second object is set or this component is disabled; both objects
        // need an initialized BodyB2D.
        if (JointBodyB == null || !enabled)
        {
            return;
        }

        b2DistanceJointDef jd = new b2DistanceJointDef();

        b2Body thisBody = gameObject.GetComponent<BodyB2D>().Body;
        b2Body other = (JointBodyB.GetComponent<BodyB2D>().Body);

        // Each anchor is turned by its own object's rotation; e.g. with B rotated 90 degrees,
        // an anchor of (1,0) becomes an offset of (0,1).
        Vector2 thisOffset = transform.rotation * localAnchorA;
        Vector2 thisAnchor = new Vector2(thisBody.GetPosition().x + thisOffset.x, thisBody.GetPosition().y + thisOffset.y);

        Vector2 otherOffset = JointBodyB.transform.rotation * localAnchorB;
        Vector2 otherAnchor = new Vector2(other.GetPosition().x + otherOffset.x, other.GetPosition().y + otherOffset.y);

        jd.bodyA = thisBody;
        jd.bodyB = other;
        jd.localAnchorA = new b2Vec2(localAnchorA.x, localAnchorA.y);
        jd.localAnchorB = new b2Vec2(localAnchorB.x, localAnchorB.y);
        jd.frequencyHz = frequencyHz;
        jd.dampingRatio = dampingRatio;
        // A positive Distance is used as the rest length. Otherwise the current gap between the
        // two world anchors is used, e.g. anchors at (0,0) and (3,4) give 5. The chosen length is
        // stored back so that Distance reports it.
        jd.length = distance > 0 ? distance : Vector2.Distance(thisAnchor, otherAnchor);
        distance = jd.length;
        CreateJoint(world, jd);
    }
}
