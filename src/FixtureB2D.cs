/*
 * Holds the physics settings of one Box2D fixture: density, friction, restitution, the sensor flag
 * and the center. Initialize turns them into a fixture on the owning BodyB2D's body, shaped as a
 * box or a circle according to the concrete subclass. The native fixture's user data carries a
 * GCHandle to this component, so GetUserData can map a Box2D fixture back to it, and OnDestroy
 * frees that handle. Enabling or disabling the component only raises or clears a destroy request.
 * Initialize must run before DestroyReq, or IsThroughPlatform in FromCategoryBits mode, is read,
 * because both dereference PhysicsObject.
 */
using UnityEngine;
using Box2D;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public abstract class FixtureB2D : MonoBehaviour
{
	/// <summary>
	/// Chooses how IsThroughPlatform is decided: from the PhysicsObject's category bits, from the
	/// Original fixture, or forced on or off.
	/// </summary>
	public enum ThroughPlatformType
	{
		FromCategoryBits,
		FromOriginal,
		ThroughOn,
		ThroughOff
	}

	b2Fixture fixture;

	public PhysicsObject PhysicsObject{ get; private set;}
	public BodyB2D Body{ get; private set;}
    public FixtureB2D Stick { get; set; }
    [SerializeField]
    bool isSensor;
	public ThroughPlatformType ThroughPlatform;
    public bool IsThroughPlatform
    {
        get
        {
			if (ThroughPlatform == ThroughPlatformType.FromOriginal) 
			{
				// Original must be set in this mode; if it also uses FromOriginal, the lookup
				// follows the chain.
				return Original.IsThroughPlatform;
			}

			if (ThroughPlatform == ThroughPlatformType.FromCategoryBits) 
			{
				// Only an exact match with one of these three values counts, so a value that
				// combines several bits gives false.
				return( PhysicsObject.CategoryBits == PhysicsObject.CollisionFilterType.FALL_OBJ 
    	            || PhysicsObject.CategoryBits == PhysicsObject.CollisionFilterType.FALL_OBJ_GRP 
    	            || PhysicsObject.CategoryBits == PhysicsObject.CollisionFilterType.LOCK_OBJ);
			}

			// ThroughOff gives false here.
			return (ThroughPlatform == ThroughPlatformType.ThroughOn);	
        }
    }
    bool isContactDisable;
    public bool IsContactDisable
    {
        get { return isContactDisable; }
        set { isContactDisable = value; }
    }
    bool isContact;
    public bool IsContact
    {
        get { return isContact; }
        set { isContact = value; }
    }

	public System.Action cutWire;

	public System.Action<PhysicsObjectManager, GameObject> switchWire;
    /// <summary>
    /// Plain list: AddCombineList accepts duplicates, and DeleteCombineList removes only the first
    /// matching entry.
    /// </summary>
    List<FixtureB2D> combineList = new List<FixtureB2D>();
    public List<FixtureB2D> CombineList { get { return combineList; } }
    public FixtureB2D Original { get; set; }
    public void AddCombineList(FixtureB2D fix)
    {
        CombineList.Add(fix);
    }
    public void DeleteCombineList(FixtureB2D fix)
    {
        CombineList.Remove(fix);
    }
    public bool IsLink { get; set; }

    public b2Fixture Fixture
    {
        get { return fixture; }
        // Routing through SetFixtureActive means a component that is already disabled when its
        // fixture is created is flagged for destruction at once.
        set
        {
            fixture = value;
            SetFixtureActive();
        }
    }

    [SerializeField]
    float density = 1.0f;
    public float Density
    {
        get { return density; }
        set { density = value; }
    }

    [SerializeField]
    float friction = 0.3f;
    public float Friction
    {
        get { return friction; }
        set
        {
            // Friction reaches a live fixture, but Density and Restitution setters only store the
            // value, so those two take effect at the next Initialize.
            if (fixture != null)
            {
                fixture.SetFriction(value);
            }

            friction = value;
        }
    }

    [SerializeField]
    float restitution = 0.5f;
    public float Restitution
    {
        get { return restitution; }
        set { restitution = value; }
    }

    public bool IsSensor
    {
        get { return isSensor; }
        set
        {
            isSensor = value;

            if (fixture != null)
            {
              fixture.SetSensor(isSensor);
            }
        }
    }

    [SerializeField]
    Vector2 center = new Vector2(0, 0);
    public Vector2 Center
    {
        get { return center; }
        set { center = value; }
    }

    bool destroyReq = false;
    public bool DestroyReq
    {
        // True if either this fixture or its whole PhysicsObject asked for destruction, so setting
        // false cannot clear the object's request.
        get { return destroyReq || PhysicsObject.DestroyReq; }
        set { destroyReq = value; }
    }

	System.Runtime.InteropServices.GCHandle gch;

    /// <summary>
    /// Requires body.Body to exist already; if this component is neither a box nor a circle, no
    /// shape is assigned to the definition.
    /// </summary>
    public void Initialize(BodyB2D body)
    {
        Body = body;
        PhysicsObject = body.PhysicsObject;

        b2FixtureDef fixtureDef = new b2FixtureDef();

        BoxFixtureB2D boxFixture = this as BoxFixtureB2D;
        CircleFixtureB2D circleFixture = this as CircleFixtureB2D;

        if (boxFixture)
        {
            var box = new b2PolygonShape();
            var boxOrigin = new b2Vec2(boxFixture.Center.x, boxFixture.Center.y);
            // SetAsBox takes half extents and radians; for example, Size (2, 1) with Angle 90
            // gives half widths 1 and 0.5, turned by about 1.571 rad around Center.
            box.SetAsBox(boxFixture.Size.x / 2.0f, boxFixture.Size.y / 2.0f, boxOrigin, boxFixture.Angle * Mathf.Deg2Rad);
            fixtureDef.shape = box;
        }
        else if (circleFixture)
        {
            b2CircleShape circle = new b2CircleShape();
            circle.m_p.Set(circleFixture.Center.x, circleFixture.Center.y);
            circle.m_radius = circleFixture.Radius;
            fixtureDef.shape = circle;
        }

        fixtureDef.density = Density;
        fixtureDef.friction = Friction;
        fixtureDef.restitution = Restitution;
        fixtureDef.isSensor = IsSensor;
        // The casts keep only the low 16 bits, which is the width of Box2D's filter fields.
        fixtureDef.filter.categoryBits = (ushort)PhysicsObject.CategoryBits;
		fixtureDef.filter.maskBits = (ushort)PhysicsObject.MaskBits;

        // Assigned through the property, not the field, so the current enabled state is applied to
        // destroyReq.
        Fixture = Body.Body.CreateFixture(fixtureDef);

		// UserDataをC#のオブジェクトで設定したい
		gch = GCHandle.Alloc(this, GCHandleType.Normal);
		// The Normal handle keeps this component reachable through the native pointer until
		// OnDestroy frees it.
		var userData = GCHandle.ToIntPtr(gch);
		fixture.SetUserData(userData);
    }
	/// <summary>
	/// Expects user data written by Initialize on a component that has not yet been destroyed.
	/// </summary>
	public static FixtureB2D GetUserData(b2Fixture fixture)
	{
		// UserDataを取り出す
		var userData = fixture.GetUserData();
		// C#のオブジェクトに変換する
		return (FixtureB2D)GCHandle.FromIntPtr(userData).Target;
	}
     private enum GizmoDrawType
    {
        Allways,
        OnSelected,
        None,
    }
    [SerializeField]
    private GizmoDrawType gizmoDrawType = GizmoDrawType.OnSelected;

	protected Color GetGizmoColor()
    {
        Color col = Color.green;

        return col;
    }

	/// <summary>
	/// Does not toggle the Box2D fixture; it only maps enabled to destroyReq, so re-enabling clears
	/// this fixture's own request.
	/// </summary>
	void SetFixtureActive()
	{
		if( fixture != null) 
		{
			destroyReq = !enabled;
		}
	}
	void OnEnable() { SetFixtureActive (); }	
	void OnDisable() { SetFixtureActive (); }	
	/// <summary>
	/// The IsAllocated check covers components that were never initialized.
	/// </summary>
	void OnDestroy() { if (gch.IsAllocated) gch.Free (); }
}
