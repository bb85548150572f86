/*
 * Pulls free objects near the player into the player's current stock mold. RecallObject queries a
 * box around the player, and each fixture found goes through Recall, which notifies any parent
 * stocks and, if the object is eligible, marks it as recalling, changes its collision filter and
 * adds it to a tracked set. Every update, each tracked object gets a velocity push toward the
 * stock point and a frame countdown. It is added to CurrentMold once it comes within reach, and
 * destroyed if the mold is full. Objects whose recall ends or that ask to be destroyed leave the
 * set, are unsubscribed and have their recall data cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Box2D;

public class RecallModule : PlayerModuleBase
{
	PlayerStockManager stockManager;
	IBox2DManager box2dManager;

	/// <summary>
	/// Objects being pulled; each one is subscribed to OnDestroyRequest while it is in the set.
	/// </summary>
	private HashSet<PhysicsObject> recallingObjectList = new HashSet<PhysicsObject>();

	/// <summary>
	/// Recall lasts at most this many updates; at 30 an object that never reaches the stock stops
	/// being pulled after 30 updates.
	/// </summary>
	public readonly int RecallFrameMax = 30;

	private readonly float SnapeForce = 4.0f;
	private readonly float StockCathcLength = 2.0f;

	private readonly float RecallWidth = 10.0f;
	private readonly float RecallHeight = 7.5f;

	public RecallModule(Player player, IBox2DManager box2dManager, PlayerStockManager stockManager)
		: base(player)
	{
		this.box2dManager = box2dManager;
		this.stockManager = stockManager;
	}

	/// <summary>
	/// Target point for pulled objects, taken from the player's stock height root in world space.
	/// </summary>
	private b2Vec2 StockObjectPosition
	{
		get
		{
			var po = Player.StockHeightObjectRoot.transform;
			return new b2Vec2(po.position.x, po.position.y);
		}
	}

	public override void UpdateModule()
	{
		UpdateAllRecallingObject();
	}

	private void UpdateAllRecallingObject()
	{
		// Iterates over a copy, so the loop stays valid if the set changes while objects are
		// updated.
		List<PhysicsObject> snap = new List<PhysicsObject>();

		foreach (var po in recallingObjectList)
		{
			snap.Add(po);
		}

		foreach (var po in snap)
		{
			var endFlag = UpdateRecallObject(po);
			po.stockParam.recallData.isEndRecall = endFlag;
		}

		recallingObjectList.RemoveWhere(RemoveRecallEndObject);
	}

	private bool UpdateRecallObject(PhysicsObject recallObject)
	{
		// The pull is applied before the countdown, so it also runs on the final frame.
		AddSnappingForce(recallObject, StockObjectPosition);

		recallObject.stockParam.recallData.frame--;

		// A timeout ends the recall without stocking the object.
		if (recallObject.stockParam.recallData.frame <= 0)
		{
			return true;
		}

		if (CheckCanStock(recallObject) == false)
		{
			return false;
		}

		// Add fails when the mold already holds its maximum, and the object is then destroyed
		// rather than left loose.
		if (MoveToStock(recallObject) == false)
		{
			recallObject.DestroyPhysicsObject();
		}

		return true;
	}

	private bool MoveToStock(PhysicsObject recallObject)
	{
		return stockManager.CurrentMold.Add(recallObject);
	}

	/// <summary>
	/// RecallObjectListから回収完了物体を選択するフィルタ
	/// </summary>
	private bool RemoveRecallEndObject(PhysicsObject physicsObject)
	{
		// Keeps an object only while it is still recalling and has no destroy request.
		if ((physicsObject.stockParam.recallData.isEndRecall == false) &&
			(physicsObject.DestroyReq == false))
		{
			return false;
		}

		physicsObject.OnDestroyRequest -= PhysicsObjectOnDestroyRequest;

		physicsObject.stockParam.recallData.Clear();

		return true;
	}

	private bool CheckCanStock(PhysicsObject physicsObject)
	{
		//プレイヤーの保持数を見て保持可能か調べる
		if (physicsObject.stockParam.nanomachine.IsSticking == false)
		{
			return false;
		}

		if (physicsObject.stockParam.IsInStock == true)
		{
			return false;
		}

		if (physicsObject.stockParam.recallData.isRecalling == false)
		{
			return false;
		}

		var pos = physicsObject.Position;
		var destPos = StockObjectPosition;

		// An exact match counts as caught without computing a distance.
		if (UtilB2D.Equals(pos, destPos))
		{
			return true;
		}

		var vec = UtilB2D.Sub(destPos, pos);
		var length = Mathf.Abs(vec.Length());

		// Within 2 units the object is caught.
		return length < StockCathcLength;
	}

	private void AddSnappingForce(PhysicsObject applyObject, b2Vec2 targetPos)
	{
		b2Vec2 currentForce = new b2Vec2(0.0f, 1.0f);

		b2Vec2 snapForce = new b2Vec2(targetPos.x, targetPos.y);
		// Adds velocity, not force: a target 3 right and 4 up gives direction (0.6, 0.8), so (2.4,
		// 3.2) is added to the current velocity every update.
		snapForce = UtilB2D.Sub(targetPos, applyObject.Position);
		snapForce.Normalize();
		snapForce = UtilB2D.Mul(snapForce, SnapeForce);

		b2Vec2 currentLinear = applyObject.LinearVelocity;

		currentForce = UtilB2D.Add(snapForce, currentLinear);
		applyObject.LinearVelocity = currentForce;
	}

	private class SearchRecallObject : b2QueryCallback
	{
		public Action<b2Fixture> OnRecall;

		public override bool ReportFixture(b2QueryCallback context, b2Fixture fixture)
		{
			var b2d = fixture.GetBody();
			if (b2d.IsActive() == true)
			{
				if (OnRecall != null)
				{
					var po = PhysicsObject.GetUserData(b2d);

					if (po.DestroyReq == false )
					{
						OnRecall(fixture);
					}
				}
			}

			// Returning true lets the Box2D query continue, so every overlapping fixture is
			// reported.
			return true;
		}
	}

	/// <summary>
	/// プレイヤー周辺のオブジェクトを解除して保持する
	/// </summary>
	public void RecallObject()
	{
		// The box extends 10 units each way horizontally and 7.5 vertically around the player's
		// main body, making it 20 by 15.
		b2AABB aabb = new b2AABB();
		aabb.lowerBound = new b2Vec2(-RecallWidth, -RecallHeight);
		aabb.upperBound = new b2Vec2(RecallWidth, RecallHeight);


		aabb.lowerBound = UtilB2D.Add(aabb.lowerBound, Player.MainBody.Position);
		aabb.upperBound = UtilB2D.Add(aabb.upperBound, Player.MainBody.Position);

		var search = new SearchRecallObject();
		// The handler is attached only for the duration of this query.
		search.OnRecall += OnRecall;
		box2dManager.QueryAABB(search, aabb);
		search.OnRecall -= OnRecall;
	}

	private void OnRecall(b2Fixture fixture)
	{
		Recall(fixture);
	}

	/// <summary>
	/// 条件を満たしたFixtureを回収者の周りに運ばせる
	/// </summary>
	public bool Recall(PhysicsObject physicsObject)
	{
		// Parent stocks and the receiver are notified even when the object itself cannot be
		// recalled.
		foreach (var fixture in physicsObject.fixtures)
		{
			CallParentRecallRequest(fixture);
		}

		var receiver = physicsObject.GetComponent(typeof(IRecallReceiver)) as IRecallReceiver;
		if (receiver != null)
		{
			receiver.Recall();
		}

		if (IsCanRecall(physicsObject, Player))
		{
			// The eligibility check runs before StartSnap, because StartSnap sets isRecalling,
			// which makes IsCanRecall false. AddStockObjectList checks it again and must also run
			// first.
			CallRecallRequest(physicsObject);

			AddStockObjectList(physicsObject);
			StartSnap(physicsObject);

			return true;
		}

		return false;
	}

	public void Recall(b2Fixture fixture)
	{
		var fixtureB2D = PhysicsObject.GetUserData(fixture);
		Recall(fixtureB2D.PhysicsObject);
	}

	private void AddStockObjectList(PhysicsObject physicsObject)
	{
		if (IsCanRecall(physicsObject, Player))
		{
			recallingObjectList.Add(physicsObject);

			physicsObject.OnDestroyRequest += PhysicsObjectOnDestroyRequest;
		}
	}

	/// <summary>
	/// An object destroyed mid-recall leaves the set right away instead of waiting for the next
	/// update.
	/// </summary>
	private void PhysicsObjectOnDestroyRequest(PhysicsObject physicsObject)
	{
		physicsObject.stockParam.recallData.Clear();
		physicsObject.OnDestroyRequest -= PhysicsObjectOnDestroyRequest;
		recallingObjectList.Remove(physicsObject);
	}

	static private void CallParentRecallRequest(FixtureB2D fixture)
	{
		//親が回収されていたら、その親にも通知を送る
		var parent = fixture.PhysicsObject;
		if (parent.stockParam.parentStock != null)
		{
			CallRecallRequest(parent);
		}

		//子ボディの場合は、親にも通知を送る
		FixtureB2D original = fixture.Original;

		// A fixture with an Original belongs to a child body, so the request is also sent to the
		// original body's object.
		if (original) //子ボディ
		{
			PhysicsObject originalPhysics = PhysicsObject.GetUserData(original.Fixture.GetBody());
			CallRecallRequest(originalPhysics);
		}
	}

	private static void CallRecallRequest(PhysicsObject physicsObject)
	{
		if (physicsObject.stockParam.parentStock != null)
		{
			physicsObject.stockParam.parentStock.RecallRequest();
		}
	}

	/// <summary>
	/// Eligible objects are sticking, not already in a stock, not recall-disabled and not already
	/// recalling, with an enabled body that is not the player's main body and a category other than
	/// enemy.
	/// </summary>
	public static bool IsCanRecall(PhysicsObject physicsObject, Player player)
	{
		//他の回収器に回収されていないかどうか
		//物体が無効でない & 回収器と同じボディではない
		if (IsFreeNanomachine(physicsObject) && IsEnableOtherBody(physicsObject, player))
		{
			if (IsEnemy(physicsObject) == false)
			{
				return true;
			}
		}

		return false;
	}

	static bool IsEnemy(PhysicsObject physicsObject)
	{
		return physicsObject.CategoryBits == PhysicsObject.CollisionFilterType.ENEMY;
	}

	static bool IsEnableOtherBody(PhysicsObject physicsObject, Player player)
	{
		return physicsObject.body.enabled && player.MainBody != physicsObject.body;
	}

	static bool IsFreeNanomachine(PhysicsObject physicsObject)
	{
		return physicsObject.stockParam.nanomachine.IsSticking &&
			physicsObject.stockParam.IsInStock == false &&
			physicsObject.stockParam.isDisableRecall == false &&
			physicsObject.stockParam.recallData.isRecalling == false;
	}

	public void StartSnap(PhysicsObject physicsObject)
	{
		physicsObject.stockParam.recallData.isRecalling = true;
		// The recall collision filter stays on until other code changes it; this module does not
		// restore it.
		physicsObject.SetCollisionFilterType(PhysicsObject.CollisionFilterType.RECALL_OBJ);

		physicsObject.stockParam.recallData.frame = RecallFrameMax;
	}
}
