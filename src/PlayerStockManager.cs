/*
 * Keeps the player's held objects organised as a list of stock molds, exactly one of which is the
 * current mold the player controls. Creation methods reshape the current mold's contents into
 * other forms (box, sword, rubber ball, javelin, drill fire) through the factory, either swapping
 * the current mold or leaving it in place and adding the new mold to the list. UpdateModule
 * updates every mold and drops empty molds that are not current. Most conversion methods assume
 * CurrentMold is set, which InitializeModule ensures by creating the first ball.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerStockManager : PlayerModuleBase
{
	StockFactory factory;

	/// <summary>
	/// Every live mold, including CurrentMold, so the whole list can be updated, searched and
	/// destroyed.
	/// </summary>
	List<StockMold> stockList = new List<StockMold>();

	/// <summary>
	/// Amounts passed to the factory for a javelin and for a drill fire.
	/// </summary>
	public static readonly int JavelinUseStockCount = 5;
	public static readonly int DrillUseStockCount = 7;

	public StockMold CurrentMold
	{
		get;
		private set;
	}

	public bool IsHaveStock
	{
		get
		{
			if (CurrentMold == null)
			{
				return false;
			}

			// A null mold or a mold sized None counts as holding nothing.
			return CurrentMold.StockSize != Stock.Size.None;
		}
	}

	public PlayerStockManager(Player player, PhysicsObjectManager physicsObjectManager)
		: base(player)
	{
		factory = new StockFactory().Setup(player, physicsObjectManager);
	}

	public override bool InitializeModule()
	{
		// Gives the manager a current mold before any conversion method reads CurrentMold.
		AddNewStockBall();

		return true;
	}

	public void AddNewStockBall()
	{
		// The previous current mold is broken and loses its current flag but stays in the list;
		// UpdateModule removes it once it is empty.
		if (CurrentMold != null)
		{
			CurrentMold.OnBreak();
			CurrentMold.isCurrent = false;
		}

		// A null source makes the factory build an empty ball.
		CurrentMold = factory.CreateStockBall(null);
		CurrentMold.isCurrent = true;

		stockList.Add(CurrentMold);
	}

	public override void UpdateModule()
	{
		for (int i = stockList.Count - 1; 0 <= i; i--)
		{
			stockList[i].Update();
		}

		// Runs after all updates so that molds emptied during this frame are collected in the same
		// frame.
		stockList.RemoveAll(UnUseStockBall);
	}

	private bool UnUseStockBall(StockMold sb)
	{
		// The current mold is never removed, even when empty.
		if (sb.IsEmpty && sb != CurrentMold)
		{
			sb.Destroy();
			return true;
		}

		return false;
	}

	public StockBox CreateStockBox()
	{
		if (!CurrentMold.IsEmpty)
		{
			// The box is built from the current mold; the emptied mold is then destroyed and
			// replaced by a fresh ball.
			StockBox box = factory.CreateStockBox(CurrentMold);
			stockList.Add(box);

			CurrentMold.isCurrent = false;
			CurrentMold.Destroy();

			AddNewStockBall();

			return box;
		}

		return null;
	}


	public StockRubberBall CreateRubberBall()
	{
		if (!CurrentMold.IsEmpty)
		{
			// Hands the current rubber ball off as an uncontrolled mold that stays in the list,
			// and gives the player a new ball.
			var rubberBall = CurrentMold as StockRubberBall;
			rubberBall.SetControlPlayer(false);

			CurrentMold.isCurrent = false;

			AddNewStockBall();

			return rubberBall;
		}

		return null;
	}

	public void CreateBall()
	{
		// An empty mold is left unchanged.
		if (!CurrentMold.IsEmpty)
		{
			CurrentMold.OnBreak();

			var stockBall = factory.CreateStockBall(CurrentMold);

			ChangeStock(stockBall);

			stockBall.ResetStockPos();
		}
	}

	public StockSword CreateSword()
	{
		StockSword stockSword = null;
		if (!CurrentMold.IsEmpty)
		{
			CurrentMold.OnBreak();
			stockSword = factory.CreateSword(CurrentMold);

			ChangeStock(stockSword);
		}

		return stockSword;
	}

	public StockJavelin CreateJavelin()
	{
		// Does not check for an empty mold and does not replace CurrentMold; the javelin is just
		// added as another mold.
		var stockJavelin = factory.CreateJavelin(CurrentMold, JavelinUseStockCount);

		stockJavelin.OnCreate();

		stockList.Add(stockJavelin);

		return stockJavelin;
	}

	public StockRubberBall ChangeStockRubberBallFromStock(PhysicsObject physicsObject = null)
	{
		// Runs only without a source object, with a non-empty mold that is not already a rubber
		// ball; any other case returns null.
		if ( (physicsObject == null) && !CurrentMold.IsEmpty && (CurrentMold is StockRubberBall == false))
		{
			var ball = factory.CreateStockRubberBall(CurrentMold);
			stockList.Add(ball);

			CurrentMold.isCurrent = false;
			CurrentMold.Destroy();
			CurrentMold = ball;
			CurrentMold.isCurrent = true;

			ball.OnCreate();

			return ball;
		}

		return null;
	}

	public StockRubberBall ChangeStockRubberBallFromGatherStock(PhysicsObject physicsObject)
	{
		// Finds the gathered stock that holds the given object and turns it into a free rubber
		// ball that copies its position and velocity.
		foreach (var mold in stockList)
		{
			if (mold is GatherStockBase)
			{
				var gatherBase = mold as GatherStockBase;
				if (gatherBase.IsSameObject(physicsObject))
				{
					var ball = factory.CreateStockRubberBall(gatherBase, false);
					gatherBase.Destroy();
					stockList.Remove(gatherBase);
					stockList.Add(ball);

					ball.OnCreate();
					ball.CopyDynamicBodyParam(Box2D.UtilB2D.ToVector2(gatherBase.PhysicsObject.Position), Box2D.UtilB2D.ToVector2(gatherBase.PhysicsObject.LinearVelocity));
					// Returning here, right after Remove and Add, ends the foreach before the
					// changed list is enumerated again.
					return ball;
				}
			}
		}


		return null;
	}

	public StockRubberBall ChangeStockRubberBallFromFallObj(PhysicsObject physicsObject)
	{
		// Wraps a loose falling object in a temporary ball, so the rubber ball is built from a
		// mold holding just that object.
		var stockBall = factory.CreateStockBall(null);
		// Position and velocity are read before the object is added to the ball and are applied to
		// the rubber ball afterwards.
		var pos = Box2D.UtilB2D.ToVector2(physicsObject.Position);
		var velo = Box2D.UtilB2D.ToVector2(physicsObject.LinearVelocity);

		stockBall.Add(physicsObject);

		var rubberBall = factory.CreateStockRubberBall(stockBall, false, false);
		rubberBall.CopyDynamicBodyParam(pos, velo);
		rubberBall.OnCreate();

		stockList.Add(rubberBall);
		rubberBall.ResetStockPos(physicsObject.Position);
		return rubberBall;
	}

	/// <summary>
	/// まれに使う 弾力ボールからボールへの変更
	/// </summary>
	/// <returns></returns>
	public StockBall CreateBallFromRubberBall()
	{
		if (!CurrentMold.IsEmpty)
		{
			var rubberBall = CurrentMold as StockRubberBall;
			// Set before the conversion, on the rubber ball that is being replaced.
			rubberBall.IsNoCerateNewStockBall = true;

			var stockBall = factory.CreateStockBall(CurrentMold);

			ChangeStock(stockBall);

			return stockBall;
		}

		return null;
	}

	/// <summary>
	/// 現在の保持方法を、保持された物体を全て引き継いで、新しい保持方法に変える
	/// </summary>
	private void ChangeStock(StockMold stockMold)
	{
		// The old mold is destroyed and removed first; the new one becomes current before OnCreate
		// runs on it.
		CurrentMold.isCurrent = false;
		CurrentMold.Destroy();

		stockList.Remove(CurrentMold);
		stockList.Add(stockMold);

		CurrentMold = stockMold;
		CurrentMold.isCurrent = true;

		CurrentMold.OnCreate();
	}

	public void CreateDrillBullet(out DrillBullet drillBullet, out StockDrillFire drillFire)
	{
		drillBullet = factory.CreateDrill();
		// The bullet is registered as a field object, while the fire that uses the current mold's
		// objects is tracked as a mold.
		Player.fieldObjectManager.Add(drillBullet);
		drillFire = factory.CreateStockDrillFire(this.CurrentMold, DrillUseStockCount, drillBullet);

		stockList.Add(drillFire);
	}


	/// <summary>
	/// Returns the first gathered stock in list order that holds the object, or null.
	/// </summary>
	public GatherStockBase FindStock(PhysicsObject po)
	{
		foreach (var mold in stockList)
		{
			if (mold is GatherStockBase)
			{
				var gather = mold as GatherStockBase;
				if (gather.IsInclude(po))
				{
					return gather;
				}
			}
		}

		return null;
	}

	public bool IsCurrentMold(StockMold mold)
	{
		return CurrentMold == mold;
	}

	internal void DestroyNoControlStock()
	{
		// Destroys boxes and player-generated rubber balls that are not current, but does not
		// remove them from the list.
		foreach (var mold in stockList)
		{
			if (!mold.isCurrent)
			{
				if (mold is StockBox)
				{
					mold.Destroy();
				}

				if (mold is StockRubberBall)
				{
					var ball = mold as StockRubberBall;
					if (ball.IsGeneratedPlayer)
					{
						ball.Destroy();
					}
				}
			}
		}
	}

	public void CreateLock(Vector2 shootLinearPower, float shootAnglePower = -5.0f)
	{
		// Uncontrolled boxes and rubber balls are cleared before a new lock is made.
		Player.stockManager.DestroyNoControlStock();

		PhysicsObject physicsObject = null;
		var velocity = Player.MainBody.LinearVelocity;
		// Launch velocity is the player's velocity plus the power, with x mirrored by facing:
		// facing x -1, power (10, 3) and player velocity (2, 0) give (-8, 3).
		velocity = Box2D.UtilB2D.Add(velocity, new Box2D.b2Vec2(Player.FrontVector.x * shootLinearPower.x, shootLinearPower.y));

		// A current rubber ball is released as it is, with no sound, effect or callback.
		if (Player.stockManager.CurrentMold is StockRubberBall)
		{
			var stockRubber = Player.stockManager.CreateRubberBall();

			if (stockRubber != null)
			{
				physicsObject = stockRubber.RootPhysicsObject;
			}
		}
		else
		{
			var box = Player.stockManager.CreateStockBox();
			if (box != null)
			{
				physicsObject = box.RootPhysicsObject;
			}
			else
			{
				// An empty mold gives no box, so nothing is launched.
				return;
			}
			SoundManager.SetSwitch(AK.SWITCHES.SIZE.GROUP, Stock.GetWwiseSwitchFromSize(box.StockSize), Player.MainBody.gameObject);
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PLAYER_FORMLOCK, Player.MainBody.gameObject);
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PLAYER_LOCKRELEASE, physicsObject.gameObject);

			MainGamePersistData.GameControlEffect.SetEffect(GameControlEffectManager.EffectID.LockRelease, /* isContinue :  */false);
			// Size SS has no case and gets no lock effect.
			switch (box.StockSize)
			{
				case Stock.Size.S:
					Player.effect.InstantiateInChild("pl_lock_s_o", box.RootPhysicsObject.transform);
					break;

				case Stock.Size.M:
					Player.effect.InstantiateInChild("pl_lock_m_o", box.RootPhysicsObject.transform);
					break;

				case Stock.Size.L:
					Player.effect.InstantiateInChild("pl_lock_l_o", box.RootPhysicsObject.transform);
					break;
			}

			CreateLockCallBack(Player, box);
		}

		if (physicsObject)
		{
			physicsObject.LinearVelocity = velocity;
			// With the default power of -5, facing x 1 gives a spin of -5 and facing x -1 gives 5.
			physicsObject.AngularVelocity = Player.FrontVector.x * shootAnglePower;
		}
	}

	private void CreateLockCallBack(Player player, StockBox box)
	{
		if (player.CreateLockAction != null)
		{
			player.CreateLockAction(box);
		}
	}

	/// <summary>
	/// Breaks javelins in list order until only count remain: with 4 javelins and count 2, the
	/// first two get SetBreak.
	/// </summary>
	internal void DestroyFieldJavelin(int count)
	{
		List<StockJavelin> find = new List<StockJavelin>();
		int realNum = 0;
		foreach (var mold in stockList)
		{
			if (mold is StockJavelin)
			{
				find.Add(mold as StockJavelin);
				realNum++;
			}
		}

		foreach (var javelin in find)
		{
			if (count < realNum)
			{
				javelin.SetBreak();

				realNum--;
			}
		}
	}

	internal void DestroyAllStock()
	{
		// Destroy(false) marks a full teardown, as opposed to a form change. The list is cleared
		// afterwards and a new ball is created, so CurrentMold never remains a destroyed mold.
		for (int i = stockList.Count - 1; 0 <= i; i--)
		{
			if (!stockList[i].IsDestroyed)
			{
				stockList[i].Destroy(false);
			}
		}

		stockList.Clear();
		AddNewStockBall();
	}

	internal void DestroyStock(StockMold stock)
	{
		// Already-destroyed molds are ignored and left in the list.
		if (!stock.IsDestroyed)
		{
			stock.Destroy();
			stockList.Remove(stock);
		}
	}
}
