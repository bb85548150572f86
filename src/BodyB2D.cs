/*
 * Wraps a Box2D body for a Unity object. Initialize builds the b2Body from the serialized settings
 * and the current transform, initializes every FixtureB2D on the same object against it, and
 * stores a GCHandle to the PhysicsObject as body user data so GetUserData can map a b2Body back.
 * UpdateBody is then called repeatedly to reapply the body type, copy position and angle in the
 * direction chosen by transformCopyType, and advance the collision-group state. Contact callbacks
 * received through the four interfaces are passed on to the listeners registered with the Add
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Box2D;
using UnityEngine;

[RequireComponent(typeof(PhysicsObject))]
public class BodyB2D : MonoBehaviour, IBeginContactB2D, IEndContactB2D, IPostSolveB2D, IPreSolveB2D
{
    /// <summary>
    /// Values are used as indexes into updater, so their order must stay in step with the array
    /// built in Initialize.
    /// </summary>
    public enum TransformCopyType
    {
        Auto,
        FromB2Body,
        FromUnityTransform,
        FromProgram,
    }

    public enum CollisionGroupState
    {
        None,
        Enable,
        Disable,
        EnableReq,
        DisableReq,
    }

    private b2Body body;
    /// <summary>
    /// Keeps PhysicsObject reachable from the native user data; allocated in Initialize and freed
    /// in OnDestroy.
    /// </summary>
    private GCHandle gch;

    [SerializeField]
    private b2BodyType bodyType = b2BodyType.b2_dynamicBody;

    [SerializeField]
    private bool isFixRotation = false;

    [SerializeField]
    private float gravityScale = 1;

    [SerializeField]
    private TransformCopyType transformCopyType = TransformCopyType.Auto;

    List<IBeginContactB2D> beginContactList = new List<IBeginContactB2D>();
    List<IEndContactB2D> endContactList = new List<IEndContactB2D>();
    List<IPreSolveB2D> preSolveList = new List<IPreSolveB2D>();
    List<IPostSolveB2D> postSolveList = new List<IPostSolveB2D>();

    PhysicsObject physicsObject;

    /// <summary>
    /// Set by BodyType only when the type actually changes; nothing in this class clears it.
    /// </summary>
    public bool isParamChanged = false;

    /// <summary>
    /// Indexed by (int)transformCopyType and null until Initialize runs.
    /// </summary>
    private Action[] updater;
    private CollisionGroupState collisionGroup;
    private bool destroyReq;

    public float GravityScale
    {
        get { return gravityScale; }
        // Before Initialize the value reaches the body only through CreateBodyDef.
        set { gravityScale = value; if (body != null) { body.SetGravityScale(value); } }
    }

    public bool IsPhysicsInitialized
    {
        get
        {
            return physicsObject && physicsObject.IsPhysicsInitialized;
        }
    }

    public CollisionGroupState CollisionGroup
    {
        get { return collisionGroup; }
        set { collisionGroup = value; }
    }

    /// <summary>
    /// Advances the collision-group state once per UpdateBody. DisableReq becomes Disable and
    /// EnableReq becomes Enable; from Enable or Disable the state drops back to None only when no
    /// FixtureB2D on this object reports IsContact. For example, EnableReq takes one call to reach
    /// Enable and stays there while any fixture is touching.
    /// </summary>
    private void UpdateCollisionGroup()
    {
        if (CollisionGroup == CollisionGroupState.None)
        {
            return;
        }
        if (CollisionGroup == CollisionGroupState.DisableReq)
        {
            CollisionGroup = CollisionGroupState.Disable;
        }
        else if (CollisionGroup == CollisionGroupState.EnableReq)
        {
            CollisionGroup = CollisionGroupState.Enable;
        }
        else
        {
            var fixtures = GetComponents<FixtureB2D>();
            foreach (var fix in fixtures)
            {
                if (fix.IsContact)
                {
                    return;
                }
            }
            CollisionGroup = CollisionGroupState.None;
        }
    }

    public PhysicsObject PhysicsObject
    {
        get { return physicsObject; }
        private set { physicsObject = value; }
    }

    public b2Body Body
    {
        get { return body; }
        set
        {
            body = value;
        }
    }

    public b2BodyType BodyType
    {
        get { return bodyType; }
        set
        {
            if(bodyType != value)
            {
                isParamChanged = true;
            }
            bodyType = value;
            // Setting the type replaces any explicit copy mode, including Auto: kinematic bodies
            // follow the Unity transform, while static and dynamic bodies copy from Box2D, and
            // UpdateTransformFromB2Body then acts only for dynamic ones.
            transformCopyType = bodyType == b2BodyType.b2_kinematicBody ? TransformCopyType.FromUnityTransform : TransformCopyType.FromB2Body;
            gameObject.isStatic = bodyType == b2BodyType.b2_staticBody;
        }
    }

    public TransformCopyType CurrentTransformCopyType
    {
        get { return transformCopyType; }
        set { transformCopyType = value; }
    }

    public bool DestroyReq
    {
        get
        {
            // True when either this component or its PhysicsObject has requested destruction; it
            // needs PhysicsObject, which Initialize assigns.
            return physicsObject.DestroyReq || destroyReq;
        }
        private set
        {
            destroyReq = value;
        }
    }

    public void Initialize(b2World world)
    {
        // Entries follow the TransformCopyType order. Auto and FromProgram do nothing, so a
        // FromProgram body is moved only through SetTransform.
        updater = new Action[] {
            UpdateNothing,
            UpdateTransformFromB2Body,
            UpdateTransformFromUnityTransform,
            UpdateNothing,
        };

        b2BodyDef bDef = CreateBodyDef();
        // Resolves Auto to a concrete mode from bodyType; an explicit serialized mode is kept as
        // is.
        transformCopyType = GetTransformCopyTypeFromParam();

        Body = world.CreateBody(bDef);
        Body.SetFixedRotation(isFixRotation);

        // Body and PhysicsObject are both set before the fixtures are initialized, so each
        // FixtureB2D.Initialize that receives this can reach them.
        this.PhysicsObject = gameObject.GetComponent<PhysicsObject>();

        var fixtures = gameObject.GetComponents<FixtureB2D>();
        foreach (var it in fixtures)
        {
            it.Initialize(this);
        }

        // A Normal handle keeps the PhysicsObject from being collected while its pointer sits in
        // native user data; GetUserData turns the pointer back into the object.
        gch = GCHandle.Alloc(this.PhysicsObject, GCHandleType.Normal);
        System.IntPtr intptr = GCHandle.ToIntPtr(gch);
        Body.SetUserData(intptr);

        // Applies the component's enabled state here, because OnEnable may have run before the
        // body existed.
        SetBodyActive();

        gameObject.isStatic = bodyType == b2BodyType.b2_staticBody;
    }

    private TransformCopyType GetTransformCopyTypeFromParam()
    {
        if(transformCopyType != TransformCopyType.Auto)
        {
            return transformCopyType;
        }
        else
        {
            if(bodyType == b2BodyType.b2_kinematicBody)
            {
                return TransformCopyType.FromUnityTransform;
            }
            else
            {
                return TransformCopyType.FromB2Body;
            }
        }
    }

    private b2BodyDef CreateBodyDef()
    {
        b2BodyDef result = new b2BodyDef();
        result.type = BodyType;
        result.position.Set(transform.position.x, transform.position.y);
        // Unity gives the z rotation in degrees and Box2D takes radians, e.g. 90 degrees becomes
        // about 1.5708.
        result.angle = transform.eulerAngles.z * Mathf.Deg2Rad;
        result.gravityScale = GravityScale;
        return result;
    }

    public void AddBeginContact(IBeginContactB2D obj)
    {
        beginContactList.Add(obj);
    }

    public void AddEndContact(IEndContactB2D obj)
    {
        endContactList.Add(obj);
    }

    public void AddPreSolve(IPreSolveB2D obj)
    {
        preSolveList.Add(obj);
    }

    public void AddPostSolve(IPostSolveB2D obj)
    {
        postSolveList.Add(obj);
    }

    public void RemoveBeginContact(IBeginContactB2D obj)
    {
        beginContactList.Remove(obj);
    }

    public void RemoveEndContact(IEndContactB2D obj)
    {
        endContactList.Remove(obj);
    }

    public void RemovePreSolve(IPreSolveB2D obj)
    {
        preSolveList.Remove(obj);
    }

    public void RemovePostSolve(IPostSolveB2D obj)
    {
        postSolveList.Remove(obj);
    }

    /// <summary>
    /// Iterating from the end lets a listener remove itself during its callback without the loop
    /// skipping listeners not yet called; the other three dispatch methods use the same order.
    /// </summary>
    public void BeginContact(b2Contact contact)
    {
        for (int i = beginContactList.Count - 1; i >= 0; i--)
        {
            beginContactList[i].BeginContact(contact);
        }
    }

    public void EndContact(b2Contact contact)
    {
        for (int i = endContactList.Count - 1; i >= 0; i--)
        {
            endContactList[i].EndContact(contact);
        }
    }

    public void PreSolve(b2Contact contact, b2Manifold oldManifold)
    {
        for (int i = preSolveList.Count - 1; i >= 0; i--)
        {
            preSolveList[i].PreSolve(contact, oldManifold);
        }
    }

    public void PostSolve(b2Contact contact, b2ContactImpulse impulse)
    {
        for (int i = postSolveList.Count - 1; i >= 0; i--)
        {
            postSolveList[i].PostSolve(contact, impulse);
        }
    }

    /// <summary>
    /// Only works on bodies whose user data was set by Initialize, while the handle is still
    /// allocated.
    /// </summary>
    public static PhysicsObject GetUserData(b2Body body)
    {
        System.IntPtr intptr = body.GetUserData();
        GCHandle gch = GCHandle.FromIntPtr(intptr);
        return (PhysicsObject)gch.Target;
    }

    void OnDestroy()
    {
        // The IsAllocated check covers objects destroyed before Initialize ran.
        if (gch.IsAllocated)
        {
            gch.Free();
        }
    }

    private void SetBodyActive()
    {
        if (Body != null)
        {
            Body.SetActive(enabled);
        }
    }

    void OnEnable()
    {
        SetBodyActive();
    }

    void OnDisable()
    {
        SetBodyActive();
    }

    public void UpdateBody()
    {
        if(Body == null)
        {
            return;
        }

        // The type is reapplied on every call, so a BodyType change reaches the body here rather
        // than in the setter.
        Body.SetType(BodyType);

        UpdateTransform();

        UpdateCollisionGroup();
    }

    private void UpdateTransform()
    {
        // Selects the copy routine by enum value; e.g. FromUnityTransform (2) calls
        // UpdateTransformFromUnityTransform.
        updater[(int)transformCopyType]();
    }

    private void UpdateTransformFromUnityTransform()
    {
        // Objects marked static, which Initialize and BodyType set for static bodies, are not
        // moved from the Unity side.
        if (!gameObject.isStatic)
        {
            b2Vec2 pos = new b2Vec2(transform.position.x, transform.position.y);
            Body.SetTransform(pos, transform.eulerAngles.z * Mathf.Deg2Rad);
        }
    }

    private void UpdateTransformFromB2Body()
    {
        // Only dynamic bodies are copied back. Unity keeps its own z position and x/y rotation,
        // while the Box2D angle in radians becomes the z rotation in degrees.
        if (bodyType != b2BodyType.b2_dynamicBody) return;
        b2Vec2 pos = Body.GetPosition();
        float angle = Body.GetAngle();
        transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        Vector3 euler = transform.rotation.eulerAngles;
        transform.rotation = Quaternion.Euler(euler.x, euler.y, angle * Mathf.Rad2Deg);
    }

    private void UpdateNothing()
    {

    }

    public void DestroyBody()
    {
        // Only raises the flag read through DestroyReq; the b2Body itself is not destroyed here.
        DestroyReq = true;
    }

    public void DestroyFixture(FixtureB2D fixture)
    {
        body.DestroyFixture(fixture.Fixture);
    }

    public void SetTransform(Vector2 position)
    {
        SetTransform(UtilB2D.ToB2Vec2(position));
    }

    public void SetTransform(b2Vec2 position)
    {
        // Keeps the body's current angle, converted from radians to degrees because the last
        // overload takes degrees.
        SetTransform(position, Body.GetAngle() * Mathf.Rad2Deg);
    }

    public void SetTransform(b2Vec2 position, float degAngle)
    {
        // Keeps the Unity z coordinate unchanged.
        SetTransform(new Vector3(position.x, position.y, transform.position.z), degAngle);
    }

    public void SetTransform(Vector3 position, float degAngle)
    {
        // Moves the Box2D body and the Unity transform together so they agree; x and y rotation
        // are kept, and nothing happens while Body is null.
        if (Body != null)
        {
            Body.SetTransform(UtilB2D.ToB2Vec2(position), degAngle * Mathf.Deg2Rad);
            transform.position = position;
            Vector3 eular = transform.rotation.eulerAngles;
            eular.z = degAngle;
            transform.rotation = Quaternion.Euler(eular);
        }
    }
}
