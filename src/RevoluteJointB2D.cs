using UnityEngine;
using Box2D;

public class RevoluteJointB2D : JointB2D
{
    [SerializeField]
    Vector2 localAnchorA = new Vector2(0.0f, 0.0f);

    [SerializeField]
    float motorSpeed = 360;

    [SerializeField]
    float maxMotorTorque = 20;

    public override Vector2 GetGizmoPosA()
    {
        return localAnchorA;
    }

    /// <summary>
    /// Same preconditions as the prismatic joint: enabled, JointBodyB set, both bodies created.
    /// </summary>
    public override void Initialize(b2World world)
    {
        if (JointBodyB == null || !enabled)
        {
            return;
        }

        b2RevoluteJointDef jointDef = new b2RevoluteJointDef();
        b2Body bodyA = gameObject.GetComponent<BodyB2D>().Body;
        b2Body bodyB = JointBodyB.GetComponent<BodyB2D>().Body;

        jointDef.Initialize(bodyA, bodyB, bodyA.GetPosition());
        jointDef.localAnchorA = new b2Vec2(localAnchorA.x, localAnchorA.y);

        // Anchor B is the offset from B's origin to A's anchor, turned by A's rotation, in world
        // terms; it equals B's local frame only while B is unrotated.
        Vector2 offsetA = transform.rotation * localAnchorA;
        float x = gameObject.transform.position.x - JointBodyB.transform.position.x + offsetA.x;
        float y = gameObject.transform.position.y - JointBodyB.transform.position.y + offsetA.y;
        jointDef.localAnchorB = new b2Vec2(x, y);

        jointDef.enableMotor = true;
        jointDef.maxMotorTorque = maxMotorTorque;
        // motorSpeed is in degrees per second; the default 360 becomes 2π rad/s, one turn per
        // second.
        jointDef.motorSpeed = motorSpeed * Mathf.Deg2Rad;

        CreateJoint(world, jointDef);

    }
}
