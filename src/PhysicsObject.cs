/*
 * Keeps a Unity object's Box2D body, fixtures and joints in step with the game-side settings.
 * Position and Angle fall back to the transform until the body exists. Velocity writes are stored
 * as pending values, which ApplyTmpVelocity pushes once the object is initialized. Collision
 * filter changes are written to every fixture. The contact helpers sort a contact's fixtures into
 * this object's and the other one's by user data.
 */
using System;
using System.Collections.Generic;
using Box2D;
using UnityEngine;

/// <summary>
/// One physics object: owns the BodyB2D, its fixtures and joints, the collision filter and the
/// stock, drop and material parameters. Velocities set before the body takes its new type are kept
/// and applied after the body update.
/// </summary>
public class PhysicsObject : MonoBehaviour, IPhysicsObject, IBox2D
{
	[Flags]
	public enum CollisionFilterType
	{
		PLAYER = 1 << 0,
		PLAYER_ATK = 1 << 1,
		PLAYER_BULLET = 1 << 2,
		ENEMY = 1 << 3,
		ENEMY_ATK = 1 << 4,
		LAND = 1 << 5,
		/// <summary>
		/// GROUND, GROUND_ABLE_THROUGH and BLOCK are the same bit as LAND, so code cannot tell them
		/// apart.
		/// </summary>
		GROUND = LAND,
		GROUND_ABLE_THROUGH = LAND,
		BLOCK = LAND,
		DYNAMIC_BLOCK = 1 << 6,
		FALL_OBJ = 1 << 7,
		FALL_OBJ_GRP = 1 << 8,
		LOCK_OBJ = 1 << 9,
		STOCK_OBJ = 1 << 10,
		RECALL_OBJ = 1 << 11,
		FLOAT_OBJ = 1 << 12,
		CHAIN = 1 << 13,
		/// <summary>
		/// ALL covers exactly the 16 bits that survive the ushort cast in
		/// SetCollisionFilterMaskBit.
		/// </summary>
		ALL = 0xFFFF,
	}

	[SerializeField]
	CollisionFilterType categoryBits = CollisionFilterType.LAND;
	[SerializeField]
	CollisionFilterType maskBits = CollisionFilterType.ALL;

	public MaterialParam materialParam = new MaterialParam();
	public StockableObjectParam stockParam = new StockableObjectParam();
	public DropPieceObjectParam dropPieceParam = new DropPieceObjectParam();
	public StockMold stock;

	public List<FixtureB2D> fixtures = new List<FixtureB2D>();
	public List<JointB2D> joints = new List<JointB2D>();
	List<PhysicsEffect> effects = new List<PhysicsEffect>();

	public event Action<PhysicsObject> OnInitialized;
	public event Action<PhysicsObject> OnDestroyRequest;
	public event Action<PhysicsObject> OnDropPieceEvent;

	b2Vec2 tmpLinearVelocity;
	float? tmpAngularVelocity;
	LinearImpulseData tmpImpulse;

	BodyB2D bodyB2D;
	public BodyB2D body
	{
		// The object cast makes this a plain reference test, so GetComponent runs only while
		// nothing is cached.
		get { if ((object)bodyB2D == null) bodyB2D = GetComponent<BodyB2D>(); return bodyB2D; }
	}

	bool isPhysicsInitialized;
	/// <summary>False again once the body is destroyed: nothing may reach a freed body.</summary>
	public bool IsPhysicsInitialized { get { return isPhysicsInitialized && HasBody; } }
	public bool DestroyReq { get; private set; }
	/// <summary>
	/// Unlike IsPhysicsInitialized, this ignores the body, so it stays true after the body is gone.
	/// </summary>
	public bool IsCanDestroy { get { return isPhysicsInitialized; } }

	bool HasBody { get { return body != null && body.Body != null; } }

	public CollisionFilterType CategoryBits { get { return categoryBits; } }
	public CollisionFilterType MaskBits { get { return maskBits; } }

	public b2Vec2 Position
	{
		// Without a body, the position comes from the transform's x and y.
		get { return HasBody ? Copy(body.Body.GetPosition()) : new b2Vec2(transform.position.x, transform.position.y); }
		set
		{
			// SetTransform is given degrees here, so the body's radian angle is converted before
			// the call.
			if (HasBody) body.SetTransform(value, body.Body.GetAngle() * Mathf.Rad2Deg);
			else transform.position = new Vector3(value.x, value.y, transform.position.z);
		}
	}

	/// <summary>Box2D hands out views into the body; callers get their own copy.</summary>
	static b2Vec2 Copy(b2Vec2 v)
	{
		return new b2Vec2(v.x, v.y);
	}

	/// <summary>Radians, as Box2D keeps them.</summary>
	public float Angle
	{
		get { return HasBody ? body.Body.GetAngle() : transform.eulerAngles.z * Mathf.Deg2Rad; }
		set
		{
			if (HasBody) body.SetTransform(body.Body.GetPosition(), value * Mathf.Rad2Deg);
			else transform.rotation = Quaternion.Euler(0, 0, value * Mathf.Rad2Deg);
		}
	}

	public b2Vec2 LinearVelocity
	{
		get
		{
			// A pending value wins until ApplyTmpVelocity clears it. If (3, 0) is set and then
			// read back, (3, 0) is returned even if the body has not stepped.
			if (tmpLinearVelocity != null) return Copy(tmpLinearVelocity);
			return HasBody ? Copy(body.Body.GetLinearVelocity()) : new b2Vec2(0, 0);
		}
		set
		{
			// Copying keeps later changes to the caller's vector out of the pending value. The
			// velocity is set now and set again after the body update.
			tmpLinearVelocity = Copy(value);
			if (HasBody) body.Body.SetLinearVelocity(tmpLinearVelocity);
		}
	}

	public float AngularVelocity
	{
		get
		{
			if (tmpAngularVelocity.HasValue) return tmpAngularVelocity.Value;
			return HasBody ? body.Body.GetAngularVelocity() : 0;
		}
		set
		{
			tmpAngularVelocity = value;
			if (HasBody) body.Body.SetAngularVelocity(value);
		}
	}

	public void ApplyLinearImpulse(LinearImpulseData data)
	{
		// Only one impulse is kept, so a second call before ApplyTmpVelocity replaces the first.
		tmpImpulse = data;
	}

	/// <summary>
	/// Runs after the body update, so a body whose type just changed to dynamic still takes the
	/// velocities set this frame.
	/// </summary>
	public void ApplyTmpVelocity()
	{
		// Pending values are kept when this method returns early, so they apply on a later call.
		if (!HasBody || !IsPhysicsInitialized) return;
		if (tmpLinearVelocity != null) body.Body.SetLinearVelocity(tmpLinearVelocity);
		if (tmpAngularVelocity.HasValue) body.Body.SetAngularVelocity(tmpAngularVelocity.Value);
		// The impulse is applied at its point, with wake set to true.
		if (tmpImpulse != null) body.Body.ApplyLinearImpulse(tmpImpulse.impulse, tmpImpulse.point, true);
		tmpLinearVelocity = null;
		tmpAngularVelocity = null;
		tmpImpulse = null;
	}

	public void Initialize()
	{
		bodyB2D = GetComponent<BodyB2D>();
		// Fixtures and joints are read again from the components, replacing any lists set before.
		fixtures = new List<FixtureB2D>(GetComponents<FixtureB2D>());
		joints = new List<JointB2D>(GetComponents<JointB2D>());
	}

	public void InitializeBody(b2World world)
	{
		body.Initialize(world);
	}

	public void InitializeJoint(b2World world)
	{
		foreach (var joint in joints)
		{
			joint.Initialize(world);
		}
	}

	public void SetInitialized()
	{
		// Until this runs, ApplyTmpVelocity does nothing.
		isPhysicsInitialized = true;
	}

	public void CallOnInitialized()
	{
		if (OnInitialized != null) OnInitialized(this);
	}

	public void CallOnDropPieceEvent()
	{
		if (OnDropPieceEvent != null) OnDropPieceEvent(this);
	}

	public void UpdateObject()
	{
		// Walking backwards lets RemoveAt drop an effect whose Update returned false without
		// skipping the next one.
		for (int i = effects.Count - 1; i >= 0; i--)
		{
			if (!effects[i].Update(this)) effects.RemoveAt(i);
		}
	}

	public void AddEffect(PhysicsEffect effect)
	{
		effects.Add(effect);
	}

	public T GetEffect<T>() where T : PhysicsEffect
	{
		foreach (var effect in effects)
		{
			// Returns the first effect, in insertion order, that is T or derives from it; returns
			// null if there is none.
			if (effect is T) return (T)effect;
		}
		return null;
	}

	public void DestroyPhysicsObject()
	{
		// Later calls return here, so OnDestroyRequest fires at most once.
		if (DestroyReq) return;
		DestroyReq = true;
		if (OnDestroyRequest != null) OnDestroyRequest(this);
	}

	/// <summary>
	/// Sets the category and the mask that goes with it.
	/// </summary>
	public void SetCollisionFilterType(CollisionFilterType type)
	{
		// For STOCK_OBJ the mask becomes LAND alone. Any combination of bits falls to the default
		// case.
		SetCollisionFilterType(type, GetDefaultMask(type));
	}

	public void SetCollisionFilterType(CollisionFilterType type, CollisionFilterType mask)
	{
		categoryBits = type;
		SetCollisionFilterMaskBit(mask);
	}

	public void SetCollisionFilterMaskBit(CollisionFilterType mask)
	{
		maskBits = mask;
		// Every fixture gets the current category along with the new mask. Entries that have no
		// native fixture yet are skipped and get no filter here.
		foreach (var fix in fixtures)
		{
			if (fix == null || fix.Fixture == null) continue;
			b2Filter filter = new b2Filter();
			filter.categoryBits = (ushort)categoryBits;
			filter.maskBits = (ushort)maskBits;
			fix.Fixture.SetFilterData(filter);
		}
	}

	/// <summary>
	/// Held objects touch only the land; recalled ones (and the pieces a stock lets go of, which keep the category it saved)
	/// touch the world but not the player's side or the enemies; attacks pass their owner.
	/// </summary>
	static CollisionFilterType GetDefaultMask(CollisionFilterType type)
	{
		// As a worked value, RECALL_OBJ clears bits 0 to 4, 10 and 11, so its mask is 0xFFFF minus
		// 0x0C1F, which is 0xF3E0.
		const CollisionFilterType Ghost = CollisionFilterType.STOCK_OBJ | CollisionFilterType.RECALL_OBJ;
		const CollisionFilterType PlayerSide = CollisionFilterType.PLAYER | CollisionFilterType.PLAYER_ATK | CollisionFilterType.PLAYER_BULLET;
		switch (type)
		{
			case CollisionFilterType.PLAYER:
				return CollisionFilterType.ALL & ~(Ghost | CollisionFilterType.PLAYER_ATK | CollisionFilterType.PLAYER_BULLET);
			case CollisionFilterType.PLAYER_ATK:
			case CollisionFilterType.PLAYER_BULLET:
				return CollisionFilterType.ALL & ~(Ghost | PlayerSide);
			case CollisionFilterType.ENEMY:
			case CollisionFilterType.ENEMY_ATK:
				return CollisionFilterType.ALL & ~(Ghost | CollisionFilterType.ENEMY_ATK);
			case CollisionFilterType.STOCK_OBJ:
				return CollisionFilterType.LAND;
			case CollisionFilterType.RECALL_OBJ:
				return CollisionFilterType.ALL & ~(Ghost | PlayerSide | CollisionFilterType.ENEMY | CollisionFilterType.ENEMY_ATK);
			default:
				return CollisionFilterType.ALL & ~CollisionFilterType.STOCK_OBJ;
		}
	}

	public bool IsMyBody(BodyB2D body)
	{
		return body == this.body;
	}

	public bool IsMyBody(b2Body body)
	{
		// Matches through the body's user data rather than by reference.
		return BodyB2D.GetUserData(body) == this;
	}

	public bool IsMyFixture(b2Fixture fix)
	{
		return IsMyFixture(FixtureB2D.GetUserData(fix));
	}

	public bool IsMyFixture(FixtureB2D fix)
	{
		return fix.PhysicsObject == this;
	}

	public void SeparateContact(b2Contact contact, out b2Fixture myFixture, out b2Fixture otherFixture)
	{
		// Fixture B is taken as this object's whenever A is not, with no check, so call this only
		// for contacts that this object is part of.
		bool isA = IsMyFixture(contact.GetFixtureA());
		myFixture = isA ? contact.GetFixtureA() : contact.GetFixtureB();
		otherFixture = isA ? contact.GetFixtureB() : contact.GetFixtureA();
	}

	public FixtureB2D GetSelfFixture(b2Contact contact)
	{
		b2Fixture my, other;
		SeparateContact(contact, out my, out other);
		return FixtureB2D.GetUserData(my);
	}

	public FixtureB2D GetOtherFixture(b2Contact contact)
	{
		b2Fixture my, other;
		SeparateContact(contact, out my, out other);
		return FixtureB2D.GetUserData(other);
	}

	public PhysicsObject GetOther(b2Contact contact)
	{
		return GetOtherFixture(contact).PhysicsObject;
	}

	/// <summary>
	/// Registration goes to the body, and only begin-contact listeners can be removed through this
	/// class.
	/// </summary>
	public void AddBeginContact(IBeginContactB2D obj) { body.AddBeginContact(obj); }
	public void AddEndContact(IEndContactB2D obj) { body.AddEndContact(obj); }
	public void AddPreSolve(IPreSolveB2D obj) { body.AddPreSolve(obj); }
	public void AddPostSolve(IPostSolveB2D obj) { body.AddPostSolve(obj); }
	public void RemoveBeginContact(IBeginContactB2D obj) { body.RemoveBeginContact(obj); }

	public static PhysicsObject GetUserData(b2Body body)
	{
		return BodyB2D.GetUserData(body);
	}

	public static FixtureB2D GetUserData(b2Fixture fixture)
	{
		return FixtureB2D.GetUserData(fixture);
	}
}
