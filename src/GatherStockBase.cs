/*
 * Holds a root GameObject and its physics object, and keeps the carried stocks around that root.
 * Each stock has a slot given by rootPos plus offsetList[index]. UpdateFollowVelocity pushes every
 * stock toward its slot each step and drops any that have fallen too far behind. Destroy tears
 * down the base stock state, then the root's physics object.
 */
using UnityEngine;
using System.Collections.Generic;
using Box2D;

abstract public class GatherStockBase : StockMold {

	protected List<Vector2> offsetList = new List<Vector2>();

	public GameObject RootObject { get; private set; }
	protected bool isDisableFall { get; set; }

	public bool IsSameObject(PhysicsObject physicsObject) {
		return PhysicsObject == physicsObject;
	}

	public GatherStockBase(PhysicsObjectManager physicsObjectManager) : base(physicsObjectManager) {

	}

	protected void SetRootPosition(Vector3 rootPosition, Vector3 offset) {
		SetRootPosition(rootPosition + offset);
	}

	/// <summary>
	/// Moves the stored root position, the GameObject, and the Box2D body together, skipping
	/// whichever of the last two does not exist.
	/// </summary>
	protected void SetRootPosition(Vector3 targetPosition) {
		rootPos = targetPosition;
		// 親オブジェクト
		if (RootObject) {
			RootObject.transform.position = targetPosition;
		}
		if (PhysicsObject) {
			PhysicsObject.body.SetTransform((Vector2)targetPosition);
		}
	}

	protected void CreateNewRootObject(string name) {
		RootObject = new GameObject(name);
	}

	protected void DestroyRootObject() {
		if (RootObject) {
			PhysicsObject.DestroyPhysicsObject();
			RootObject = null;
		}
	}

	/// <summary>
	/// The IsDestroyed guard makes repeated calls harmless.
	/// </summary>
	public override void Destroy(bool isChange = true) {
		if (IsDestroyed) {
			return;
		}
		base.Destroy(isChange);
		DestroyRootObject();
	}

	protected void UpdateFollowVelocity() {
		// The loop runs backward because Remove shrinks IncludeObject while it is being iterated.
		for (int i = IncludeObject.Count - 1; 0 <= i; i--) {
			if (SetLocatorFollowVelocity(i, IncludeObject[i])) {
				IncludeObject[i].LinearVelocity = new Box2D.b2Vec2(0, 0);
				Remove(IncludeObject[i]);
			}
		}
	}

	/// <summary>
	/// With falling disabled, the stock is placed directly on its slot. Otherwise its velocity is
	/// set to the gap times Frame.FPS with rotation stopped. It returns true when the squared gap
	/// exceeds 10, a distance of more than about 3.16, which makes the caller drop it.
	/// </summary>
	private bool SetLocatorFollowVelocity(int index, PhysicsObject stock) {
		Box2D.b2Vec2 beforTarget = GetOffsetByIndex(rootPos, index).ToB2Vec2();

		if (isDisableFall) {
			stock.Position = beforTarget;
			return false;
		}

		Box2D.b2Vec2 target = beforTarget.Sub(stock.Position);
		float magnitude = target.LengthSquared();
		target = target.Mul(Frame.FPS);
		stock.LinearVelocity = target;
		stock.AngularVelocity = 0.0f;
		return 10f < magnitude;
	}

	protected Vector2 GetOffsetByIndex(Vector2 rootPos, int index) {
		return rootPos + offsetList[index];
	}

}
