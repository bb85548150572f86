/*
 * Builds and drives a stock ball: a circular Box2D body that carries gathered stock objects in
 * slots around it and can be used to attack. The constructor fills the slot list, creates the root
 * object and its circle fixture, and subscribes InitAttacker so attack wiring, control mode and
 * radius are set once physics is ready. Each Update either pins the ball to the player's stock
 * anchor (controlled) or follows the simulated body, then pulls every carried stock toward its
 * slot. StartAttack and EndAttack switch its collision category, and attack hits become Damage
 * that is forwarded to OnAttackEvent subscribers.
 */
using System;
using Box2D;
using UnityEngine;
using System.Collections.Generic;

public delegate void StockBallAttackHandler(b2Contact contact, Damage damage, Damage.Response response);

public abstract class AttackableStock : GatherStockBase, IBeginContactB2D, IPostSolveB2D, IPreSolveB2D {
	protected Player player;
	private bool isClamping = false;
	private bool isControlPlayer = false;
	protected float currentRadius = 0.0f;
	private bool isAttackEnable = false;

	public event StockBallAttackHandler OnAttackEvent;
	public event Action<b2Contact> OnBumpEvent;

	public bool IsControlPlayer { get { return isControlPlayer; } set { isControlPlayer = value; } }
	public bool IsLeaving { get; private set; }

	/// <summary>
	/// While the player controls the ball, this also activates or deactivates the Box2D body to
	/// match; if the body is not initialized yet, only the flag is stored.
	/// </summary>
	public bool IsAttackEnable {
		get { return isAttackEnable; }
		protected set {
			if (IsControlPlayer) {
				if (PhysicsObject.body == null || !PhysicsObject.IsPhysicsInitialized) {
					Debug.LogWarning("nul");
					isAttackEnable = value;
					return;
				}
				PhysicsObject.body.Body.SetActive(value);
			}
			
			isAttackEnable = value;
		}
	}
	/// <summary>
	/// Number of slot positions drawn by DrawGizmo; offsetList must hold at least this many entries
	/// or GetOffsetByIndex throws.
	/// </summary>
	public readonly int StockMax = 19;

	public Vector2 CenterOffset { get; set; }
	public Vector2 ClampOffset { get; set; }

	public AttackableStock(PhysicsObjectManager physicsObjectManager, Player player,
	string rootName, PhysicsObject.CollisionFilterType layer)
		: base(physicsObjectManager) {
		this.player = player;
		// The slot list is built before the root object exists, because later position updates
		// index into it.
		InitializeOffsetList(ref offsetList);
		CreateRootObject(this.physicsObjectManager, rootName, layer);
	}

	protected virtual void CreateRootObject(PhysicsObjectManager physicsObjectManager,
	string rootName, PhysicsObject.CollisionFilterType layer) {

		CreateNewRootObject(rootName);
		PhysicsObject = physicsObjectManager.CreatePhysicsObject<CircleFixtureB2D>(RootObject, layer);
		SetFixtureParam();
		physicsObjectManager.AddPhysicsObject(PhysicsObject);

		// Attack wiring waits for physics initialization, since it needs the Box2D body and
		// fixtures.
		PhysicsObject.OnInitialized += InitAttacker;
		// XOR flips the PLAYER and CHAIN bits of the current mask; where they are set, this
		// removes them, so the ball stops colliding with the player and chain categories.
		PhysicsObject.CollisionFilterType filterBits = PhysicsObject.MaskBits;
		filterBits ^= PhysicsObject.CollisionFilterType.PLAYER;
		filterBits ^= PhysicsObject.CollisionFilterType.CHAIN;
		PhysicsObject.SetCollisionFilterMaskBit(filterBits);
		InitializeStockRootPos();
	}

	/// <summary>
	/// Places the body at the anchor's world position plus the StockObjectRoot local offset rotated
	/// by its world rotation, the same target that Update() computes.
	/// </summary>
	private void InitializeStockRootPos() {
		Vector3 offset = player.StockObjectRoot.transform.localPosition;
		offset = player.StockObjectRoot.transform.rotation * offset;
		Vector3 position = player.StockHeightObjectRoot.transform.position;
		position += offset;

		PhysicsObject.Position = position.ToB2Vec2();
	}

	protected virtual void SetFixtureParam() {
	}

	/// <summary>
	/// Contact callbacks are registered before the IsDestroyed check, so they are attached even if
	/// the stock was destroyed before physics finished initializing.
	/// </summary>
	protected virtual void InitAttacker(PhysicsObject po) {
		PhysicsObject.AddBeginContact(this);
        PhysicsObject.AddPreSolve(this);
        PhysicsObject.AddPostSolve(this);

        if (IsDestroyed) {
			return;
		}
		StockAttackerObject stockAttackerObject = RootObject.AddComponent<StockAttackerObject>();
		stockAttackerObject.Initialize();
		stockAttackerObject.OnAttackEvent += AttackerOnAttackEvent;
		stockAttackerObject.OnBumpEvent += AttackerOnBumpEvent;
		// Reapplies the control mode stored in IsControlPlayer, which may have been set before the
		// body existed.
		SetControlPlayer(IsControlPlayer);
		SetStockBallRadius(CalcStockRadius());
		Update();
	}

    /// <summary>
    /// A controlled ball is an inactive, gravity-free body that also copies its transform from
    /// Unity, so script positioning wins; an uncontrolled one is active with normal gravity and
    /// moves by simulation. The body is also snapped to rootPos.
    /// </summary>
    public virtual void SetControlPlayer(bool isControlPlayer) {
		PhysicsObject.body.BodyType = Box2D.b2BodyType.b2_dynamicBody;
		PhysicsObject.body.CurrentTransformCopyType = isControlPlayer ?
		BodyB2D.TransformCopyType.FromUnityTransform | BodyB2D.TransformCopyType.FromB2Body :
		BodyB2D.TransformCopyType.FromB2Body;
		PhysicsObject.body.Body.SetActive(!isControlPlayer);
		PhysicsObject.body.Body.SetGravityScale(isControlPlayer ? 0.0f : 1.0f);
		PhysicsObject.body.SetTransform(rootPos);
		IsControlPlayer = isControlPlayer;
	}

	void AttackerOnBumpEvent(b2Contact contact) {
		if (OnBumpEvent != null) {
			OnBumpEvent.Invoke(contact);
		}
	}

	/// <summary>
	/// 石ころの乗る場所を決定する
	/// </summary>
	public static void InitializeOffsetList(ref List<Vector2> offsetList) {
		offsetList = new List<Vector2>();
		// Ring boundaries: ring 1 spans 0 to 0.1, ring 2 0.1 to 0.4, ring 3 0.4 to 0.9.
		float[] startRadius = { 0.0f, 0.100f, 0.400f, 0.9f };
		int lastNum = 0;
		for (int i = 1; i <= 3; i++) {
			// Each ring holds the difference between consecutive cumulative counts in
			// Stock.includeObjectCountTable, so the list ends with includeObjectCountTable[3]
			// entries.
			int peripheryNum = Stock.includeObjectCountTable[i] - lastNum;
			InitializeOffset(ref offsetList,
				startRadius[i - 1],
				startRadius[i],
				peripheryNum
			);
			lastNum = Stock.includeObjectCountTable[i];
		}
	}

	/// <summary>
	/// Spreads peripheryNum points evenly on a circle of radius endRadius, starting one step past 0
	/// degrees; for example, 4 points give angles 90, 180, 270 and 360. If peripheryNum is 0,
	/// nothing is added.
	/// </summary>
	private static void InitializeOffset(ref List<Vector2> offsetList,
	float startRadius, float endRadius, int peripheryNum) {
		float totalAngle = 0f;
		float currentRadius = startRadius;
		for (int i = 0; i < peripheryNum; i++) {
			currentRadius += (endRadius - startRadius) / peripheryNum;
			totalAngle += 360f / peripheryNum;
			Vector3 offset = new Vector2(endRadius, 0);
			Quaternion rot = Quaternion.Euler(0, 0, totalAngle);
			offset = rot * offset;
			offsetList.Add(offset);
		}
	}

	/// <summary>
	/// The responder fills in the Response; AddDamage turns it into the list of carried stocks that
	/// must be dropped.
	/// </summary>
	void AttackerOnAttackEvent(b2Contact contact, IDamageResponder responder) {
		Damage damage = new Damage();
		damage.Attacker = player;
		damage.Size = StockSize;
		damage.Contact = contact;
		damage.LinearVelocity = PhysicsObject.LinearVelocity;
		Damage.Response response;
		responder.SetDamage(damage, out response);
		List<PhysicsObject> removeTargets = AddDamage(response);

		// The effect is chosen by the ball's size, and only when something was crashed and the hit
		// is not a trial strength check.
		if (response.CrashSize != Stock.Size.None && !response.IsTrialStrength) {
			var sizeEnum = Stock.SelectFromSize
			<GameControlEffectManager.EffectID>(
				StockSize,
			GameControlEffectManager.EffectID.PlayerStockAttacS,
			GameControlEffectManager.EffectID.PlayerStockAttacM,
			GameControlEffectManager.EffectID.PlayerStockAttacL,
			GameControlEffectManager.EffectID.PlayerStockAttacNone);

			MainGamePersistData.GameControlEffect.SetEffect(sizeEnum);
		}

		// Each dropped stock is detached, given a removal force, and has its nanomachine unstuck.
		foreach (var item in removeTargets) {
			Remove(item);
			StockMold.SetRemoveForce(item);
			item.stockParam.nanomachine.IsSticking = false;
		}

		if (OnAttackEvent != null) {
            OnAttackEvent.Invoke(contact, damage, response);
        }

    }

	public override void Update() {
		Vector3 offset = player.StockObjectRoot.transform.localPosition;
		offset = player.StockObjectRoot.transform.rotation * offset;
		Update(player.StockHeightObjectRoot.transform.position, offset);
	}

	/// <summary>
	/// A controlled ball is moved to rootPosition plus the offset, clamped when clamping is on,
	/// with its velocity zeroed. Otherwise rootPos follows the simulated body. Either way, carried
	/// stocks are then pulled toward slots around rootPos.
	/// </summary>
	public void Update(Vector3 rootPosition, Vector3 offset) {
		if (!PhysicsObject.IsPhysicsInitialized) {
			return;
		}

		CenterOffset = offset;
		Vector3 nextTarget = rootPosition + offset;
		if (IsControlPlayer) {
			//　クランプ
			b2Vec2 before = new b2Vec2(PhysicsObject.Position.x, PhysicsObject.Position.y);
			Vector3 localOffset = isClamping ? ClampStockOffset(offset) : offset;
			SetRootPosition(rootPosition, localOffset);
			PhysicsObject.LinearVelocity = new b2Vec2(0,0);
		} else {
			rootPos = PhysicsObject.Position.ToVector2();
		}

		// IsLeaving is true when the step from rootPos to the target points away from the world
		// origin, i.e. the dot product of the step with the target's position vector is positive.
		IsLeaving = CalcIsLeaving(nextTarget);
		UpdateFollowVelocity();

	}

	/// <summary>
	/// Writes the radius to both the native Box2D shape of the body's first fixture and the wrapper
	/// fixture, so both stay consistent. Returns false while physics is not ready, is being
	/// destroyed, or the first fixture is not a circle.
	/// </summary>
	protected virtual bool SetStockBallRadius(float radius) {
		if (PhysicsObject == null || PhysicsObject.DestroyReq || !PhysicsObject.IsPhysicsInitialized)
			return false;
		if (!(PhysicsObject.fixtures[0] is CircleFixtureB2D))
			return false;

		b2Shape box2Dshape = PhysicsObject.body.Body.GetFixtureList().GetShape();
		CircleFixtureB2D fixture = PhysicsObject.fixtures[0] as CircleFixtureB2D;

		box2Dshape.m_radius = radius;
		fixture.Radius = radius;
		currentRadius = radius;

		return true;
	}

	/// <summary>
	/// Limits the offset to a box centred on zero whose half-extents are the absolute values of
	/// ClampOffset; for example, ClampOffset (3,-2) bounds x to [-3,3] and y to [-2,2], so (5,1)
	/// becomes (3,1).
	/// </summary>
	private Vector3 ClampStockOffset(Vector3 offset) {
		Vector2 size = new Vector2(Mathf.Abs(ClampOffset.x) * 2, Mathf.Abs(ClampOffset.y) * 2);
		Rect clampRange = new Rect(-size / 2.0f, size);
		offset.x = Mathf.Clamp(offset.x, clampRange.xMin, clampRange.xMax);
		offset.y = Mathf.Clamp(offset.y, clampRange.yMin, clampRange.yMax);
		return offset;
	}

	private bool CalcIsLeaving(Vector2 nextTarget) {
		Vector2 to = nextTarget - rootPos;
		Vector2 normal = nextTarget - new Vector2(0, 0);
		return 0 < Vector2.Dot(to, normal);
	}

	public void DrawGizmo() {
		Gizmos.color = new Color(1.000f, 0.000f, 0.000f, 0.5f);
		for (int i = 0; i < StockMax; i++) {
			Vector2 offsetPos = GetOffsetByIndex(rootPos, i);
			Gizmos.DrawCube(new Vector3(offsetPos.x, offsetPos.y, 0.0f), new Vector3(0.5f, 0.5f, 1.0f));
		}
	}

	/// <summary>
	/// Freezes the current centre offset as the clamp bound for later Updates.
	/// </summary>
	public void StartClampOffset() {
		ClampOffset = CenterOffset;
		isClamping = true;
	}

	public void EndClampOffset() {
		isClamping = false;
	}

	/// <summary>
	/// The radius is recomputed whenever the carried set changes, since CalcStockRadius depends on
	/// StockSize.
	/// </summary>
	protected override void OnAdd(PhysicsObject stock) {
		base.OnAdd(stock);
		SetStockBallRadius(CalcStockRadius());
	}

	protected override void OnRemove(PhysicsObject stock) {
		base.OnRemove(stock);
		// The Unity bool test skips a removed stock that is null or already destroyed.
		if (stock) {
			SetStockBallRadius(CalcStockRadius());
		}
	}

	/// <summary>
	/// Every contact with anything other than LAND is disabled here and again in PreSolve and
	/// PostSolve, so the ball only gets a physical response from land.
	/// </summary>
	public virtual void BeginContact(b2Contact contact) {
		PhysicsObject otherPO = PhysicsObject.GetOther(contact);
		if (otherPO.CategoryBits != PhysicsObject.CollisionFilterType.LAND) {
			contact.SetEnabled(false); ;
		}
	}

	public void PreSolve(b2Contact contact, b2Manifold oldManifold) {
		PhysicsObject otherPO = PhysicsObject.GetOther(contact);
		if (otherPO.CategoryBits != PhysicsObject.CollisionFilterType.LAND) {
			contact.SetEnabled(false); ;
		}
	}

	public void PostSolve(b2Contact contact, b2ContactImpulse impulse) {
		PhysicsObject otherPO = PhysicsObject.GetOther(contact);
		if (otherPO.CategoryBits != PhysicsObject.CollisionFilterType.LAND) {
			contact.SetEnabled(false); ;
		}
	}

	
	/// <summary>
	/// SS and S share radius 0.5, M uses 0.75, L uses 1.25, and any other size gives 0.
	/// </summary>
	protected virtual float CalcStockRadius() {
		switch (StockSize) {
			case Stock.Size.SS:
				return 0.50f;
			case Stock.Size.S:
				return 0.50f;
			case Stock.Size.M:
				return 0.75f;
			case Stock.Size.L:
				return 1.25f;
			default:
				return 0.0f;
		}
	}

	/// <summary>
	/// Switches the category to PLAYER_ATK and flips CHAIN in the mask, then enables attacking,
	/// which also activates a controlled ball's body.
	/// </summary>
	public virtual void StartAttack() {
		PhysicsObject.SetCollisionFilterType(PhysicsObject.CollisionFilterType.PLAYER_ATK);
        PhysicsObject.CollisionFilterType filterBits = PhysicsObject.MaskBits;
		filterBits ^= PhysicsObject.CollisionFilterType.CHAIN;
		PhysicsObject.SetCollisionFilterMaskBit(filterBits);
		IsAttackEnable = true;
	}

	/// <summary>
	/// Restores the FALL_OBJ_GRP category and stops clamping; the mask is not changed here.
	/// </summary>
	public virtual void EndAttack()	{
		PhysicsObject.SetCollisionFilterType(PhysicsObject.CollisionFilterType.FALL_OBJ_GRP);
        IsAttackEnable = false;
		EndClampOffset();
	}

	/// <summary>
	/// Snaps each carried object to its slot around the ball's current body position without
	/// applying velocities.
	/// </summary>
	public void ResetStockPos() {
		for (int i = 0; i < IncludeObject.Count; i++) {
			b2Vec2 pos = GetOffsetByIndex(PhysicsObject.Position.ToVector2(), i).ToB2Vec2();
			IncludeObject[i].Position = pos;
        }
	}

	public void ResetStockPos(b2Vec2 pos) {
		PhysicsObject.Position = pos;
		ResetStockPos();
	}

}
