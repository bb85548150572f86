using System;
using Box2D;
using UnityEngine;
using Xunit;

// PhysicsObject's filter categories, velocities and attached effects.
public class PhysicsObjectTests : IDisposable
{
	readonly ProcessBase manager = (ProcessBase)Activator.CreateInstance(typeof(PhysicsObject).Assembly.GetType("Box2DManager"), "Box2D Manager");
	// Destroys the test's objects while their world lives: left for the next test's start, they would switch their bodies
	// off after the world's finalizer had freed it (the test host crashes).
	public void Dispose() { PlayerLoopHost.Boot("Test"); GC.KeepAlive(manager); }

	PhysicsObject Make(b2BodyType type, float y, float w, PhysicsObject.CollisionFilterType category)
	{
		var go = new GameObject("po");
		go.transform.position = new Vector3(0, y, 0);
		var po = go.AddComponent<PhysicsObject>();
		go.AddComponent<BodyB2D>().BodyType = type;
		go.AddComponent<BoxFixtureB2D>().Size = new Vector2(w, 1);
		po.SetCollisionFilterType(category);
		po.Initialize();
		((IBox2DManager)manager).AddObject(po);
		return po;
	}

	[Fact]
	public void CategoriesDecideWhatLandsAndEffectsMoveIt()
	{
		PlayerLoopHost.Boot("Test");
		manager.Update(false);
		var ground = Make(b2BodyType.b2_staticBody, 0, 20, PhysicsObject.CollisionFilterType.GROUND);
		var piece = Make(b2BodyType.b2_dynamicBody, 3, 1, PhysicsObject.CollisionFilterType.FALL_OBJ);
		var recalled = Make(b2BodyType.b2_dynamicBody, 3, 1, PhysicsObject.CollisionFilterType.RECALL_OBJ);
		((IBox2DManager)manager).InitializeAll();
		for (int i = 0; i < 120; i++) { foreach (var po in new[] { ground, piece, recalled }) { po.body.UpdateBody(); po.ApplyTmpVelocity(); } manager.Update(false); }
		Assert.InRange(piece.Position.y, 0.9f, 2.1f);
		Assert.True(recalled.Position.y > 0.9f);
		piece.AddEffect(new SwordPhysicsEffect(new Vector2(1, 0)));
		piece.UpdateObject();
		Assert.Equal(2f, piece.LinearVelocity.x, 3);
		Assert.NotNull(piece.GetEffect<SwordPhysicsEffect>());
	}
}
