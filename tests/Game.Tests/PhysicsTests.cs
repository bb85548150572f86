/*
 * Builds GameObjects with PhysicsObject, BodyB2D and BoxFixtureB2D and registers them with a
 * Box2DManager made by reflection. Frames are stepped by hand. Make only creates and collects the
 * objects. Start initializes them and adds them to the manager. Step runs the manager update, then
 * each object's update, body update and velocity apply. The nested callback classes record
 * listener calls and fixture hits, mapping a fixture's user data back to its PhysicsObject.
 */
using System;
using System.Collections.Generic;
using Box2D;
using UnityEngine;
using Xunit;

// The physics through the game's own classes (Box2DManager, PhysicsObject, BodyB2D, BoxFixtureB2D,
// ContactListenerB2D, the *JointB2D components), as FieldProcess joins them.
public class PhysicsTests : IDisposable
{
	/// <summary>
	/// Counts how often the per-body begin and end listeners are called.
	/// </summary>
	class Contacts : IBeginContactB2D, IEndContactB2D
	{
		public int begin, end;
		public void BeginContact(b2Contact c) { begin++; }
		public void EndContact(b2Contact c) { end++; }
	}

	class Ray : b2RayCastCallback
	{
		public List<PhysicsObject> hits = new List<PhysicsObject>();
		/// <summary>
		/// Returning 1 tells Box2D to keep the full ray length, so every fixture on the line is
		/// reported, not just the closest.
		/// </summary>
		public override float ReportFixture(b2RayCastCallback context, b2Fixture fixture, b2Vec2 point, b2Vec2 normal, float fraction)
		{ hits.Add(FixtureB2D.GetUserData(fixture).PhysicsObject); return 1; }
	}

	class Query : b2QueryCallback
	{
		public List<PhysicsObject> hits = new List<PhysicsObject>();
		/// <summary>
		/// Returning true keeps the query going, so all overlapping fixtures are reported.
		/// </summary>
		public override bool ReportFixture(b2QueryCallback context, b2Fixture fixture) { hits.Add(FixtureB2D.GetUserData(fixture).PhysicsObject); return true; }
	}

	// Box2DManager is internal to the game: made by name, driven through ProcessBase.Update.
	readonly ProcessBase manager = (ProcessBase)Activator.CreateInstance(typeof(PhysicsObject).Assembly.GetType("Box2DManager"), "Box2D Manager");
	IBox2DManager Box2D { get { return (IBox2DManager)manager; } }
	readonly List<PhysicsObject> objects = new List<PhysicsObject>();
	// Destroys the test's objects while their world lives: left for the next test's start, they would switch their bodies
	// off after the world's finalizer had freed it (the test host crashes).
	public void Dispose() { PlayerLoopHost.Boot("Test"); GC.KeepAlive(manager); }

	PhysicsObject Make(b2BodyType type, float x, float y, float w, float h)
	{
		var go = new GameObject("po");
		go.transform.position = new Vector3(x, y, 0);
		var po = go.AddComponent<PhysicsObject>();
		go.AddComponent<BodyB2D>().BodyType = type;
		var fixture = go.AddComponent<BoxFixtureB2D>();
		fixture.Size = new Vector2(w, h);
		// Zero restitution stops the falling box from bouncing, so it touches the ground once; the
		// listener test expects exactly one begin.
		fixture.Restitution = 0;
		objects.Add(po);
		return po;
	}

	void Start()
	{
		manager.Update(false);
		manager.Update(false);
		// Objects must be made before Start; one added after this loop is never initialized or
		// registered. InitializeAll then creates the joints, which the joint test checks right
		// after Start.
		foreach (var po in objects) { po.Initialize(); Box2D.AddObject(po); }
		Box2D.InitializeAll();
	}

	// One frame as PhysicsObjectManager and Box2DManager run it.
	void Step(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			manager.Update(false);
			// For each object, UpdateObject runs first, then UpdateBody, then ApplyTmpVelocity.
			foreach (var po in objects) { po.UpdateObject(); po.body.UpdateBody(); po.ApplyTmpVelocity(); }
		}
	}

	[Fact]
	public void ContactsReachPerBodyListeners()
	{
		// The ground spans x -10 to 10, and the 1x1 box starts two units up and falls onto it.
		Make(b2BodyType.b2_staticBody, 0, 0, 20, 1);
		var box = Make(b2BodyType.b2_dynamicBody, 0, 2, 1, 1);
		Start();
		var contacts = new Contacts();
		box.body.AddBeginContact(contacts);
		box.body.AddEndContact(contacts);
		Step(60);
		// Resting for 60 frames gives a single begin and no end.
		Assert.Equal(1, contacts.begin);
		Assert.Equal(0, contacts.end);
		box.Position = new b2Vec2(0, 6);
		// A resting body may be asleep, so it is woken for the teleport to be seen on the next
		// steps.
		box.body.Body.SetAwake(true);
		Step(2);
		Assert.Equal(1, contacts.end);
	}

	[Fact]
	public void RayCastAndAabbQueryReturnTheFixturesHit()
	{
		var ground = Make(b2BodyType.b2_staticBody, 0, 0, 20, 1);
		var box = Make(b2BodyType.b2_staticBody, 0, 3, 1, 1);
		var far = Make(b2BodyType.b2_staticBody, 8, 3, 1, 1);
		Start();
		Step(1);
		var ray = new Ray();
		// The vertical ray at x 0 crosses the box at y 3 and the ground, but misses far at x 8.
		Box2D.RayCast(ray, new b2Vec2(0, 10), new b2Vec2(0, -10));
		Assert.Equal(2, ray.hits.Count);
		Assert.Contains(box, ray.hits);
		Assert.Contains(ground, ray.hits);
		var query = new Query();
		var aabb = new b2AABB();
		aabb.lowerBound = new b2Vec2(7, 2);
		// The box from (7,2) to (9,4) holds far (7.5 to 8.5, 2.5 to 3.5). The ground's top at y
		// 0.5 and the box at x 0 both lie outside it.
		aabb.upperBound = new b2Vec2(9, 4);
		Box2D.QueryAABB(query, aabb);
		Assert.Equal(new[] { far }, query.hits);
	}

	[Fact]
	public void DistancePrismaticAndRevoluteJointsHold()
	{
		// a and b form a pair two units apart vertically for the distance joint.
		var a = Make(b2BodyType.b2_staticBody, -5, 10, 0.2f, 0.2f);
		var b = Make(b2BodyType.b2_dynamicBody, -5, 8, 0.2f, 0.2f);
		var distance = a.gameObject.AddComponent<DistanceJointB2D>();
		distance.JointBodyB = b.gameObject;
		// The kinematic c holds d on the prismatic joint.
		var c = Make(b2BodyType.b2_kinematicBody, 5, 10, 0.2f, 0.2f);
		var d = Make(b2BodyType.b2_dynamicBody, 5, 8, 0.2f, 0.2f);
		var prismatic = c.gameObject.AddComponent<PrismaticJointB2D>();
		prismatic.JointBodyB = d.gameObject;
		// The static e holds f one unit to its right on the revolute joint.
		var e = Make(b2BodyType.b2_staticBody, 10, 10, 0.2f, 0.2f);
		var f = Make(b2BodyType.b2_dynamicBody, 11, 10, 0.2f, 0.2f);
		var revolute = e.gameObject.AddComponent<RevoluteJointB2D>();
		revolute.JointBodyB = f.gameObject;
		Start();
		Assert.NotNull(distance.Joint);
		Assert.NotNull(prismatic.Joint);
		Assert.NotNull(revolute.Joint);
		Step(120);
		Assert.InRange(b.Position.y, 7.9f, 8.05f);   // a 4 Hz spring about length 2: sags a little
		Assert.InRange(d.Position.x, 4.99f, 5.01f);  // stays on the vertical axis
		var fp = f.Position;
		// f's distance from the pivot at (10,10) must stay close to 1.
		Assert.InRange(Mathf.Sqrt((fp.x - 10) * (fp.x - 10) + (fp.y - 10) * (fp.y - 10)), 0.98f, 1.02f);
		Box2D.DeleteJoint(distance);
		// Clearing the component's Joint after DeleteJoint; afterwards b falls free below 7.8
		// within ten frames.
		distance.Joint = null;
		Step(10);
		Assert.True(b.Position.y < 7.8f);
	}
}
