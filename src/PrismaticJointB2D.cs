/*
 * Builds a Box2D prismatic joint that slides body B along an axis relative to this object's body,
 * with a translation limit and a motor. Both objects need a BodyB2D whose body already exists when
 * Initialize runs. Initialize does nothing while JointBodyB is unset or the component is disabled.
 */
using UnityEngine;
using Box2D;

public class PrismaticJointB2D : JointB2D
{
    [SerializeField]
    Vector2 localAxisA = new Vector2(0, 1.0f);

    [SerializeField]
    float lowerTranslation = 0.0f;

    [SerializeField]
    float upperTranslation = 5.0f;

    [SerializeField]
    float maxMotorForce = 100;

    [SerializeField]
    float motorSpeed = 1.0f;

    float referenceAngle;

    public override void Initialize(b2World world)
    {
        if (JointBodyB == null || !enabled)
        {
            return;
        }

        b2PrismaticJointDef jointDef = new b2PrismaticJointDef();
        b2Body bodyA = gameObject.GetComponent<BodyB2D>().Body;
        b2Body bodyB = JointBodyB.GetComponent<BodyB2D>().Body;

        jointDef.Initialize(bodyA, bodyB, bodyA.GetPosition(), bodyB.GetPosition());
        // The serialized axis replaces whatever axis the definition's Initialize set.
        jointDef.localAxisA = new b2Vec2(localAxisA.x, localAxisA.y);
        // referenceAngle keeps the initial relative rotation, in degrees, computed by Initialize.
        referenceAngle = jointDef.referenceAngle * Mathf.Rad2Deg;

        // With the defaults, translation is limited to the range 0 to 5, and the motor drives at
        // speed 1 with at most force 100.
        jointDef.enableLimit = true;
        jointDef.upperTranslation = upperTranslation;
        jointDef.lowerTranslation = lowerTranslation;

        jointDef.enableMotor = true;
        jointDef.maxMotorForce = maxMotorForce;
        jointDef.motorSpeed = motorSpeed;

        CreateJoint(world, jointDef);
    }
}
