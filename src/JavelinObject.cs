/*
 * Builds a thrown javelin with a box body, a sensor tip at its front end, an attacker component
 * and a sprite. It records what it hits as a stick request and applies it on the next Update. The
 * request either parents the javelin to a non-dynamic object or merges it into a PieceCombine.
 * UnStick reverses either case, and OnDrop is raised whenever the javelin comes loose.
 */
using UnityEngine;
using Box2D;

public class JavelinObject {

	public JavelinObject() {
	}

	/// <summary>
	/// These events forward straight to the inner attacker and physics object, so subscribing
	/// before Create throws on a null reference.
	/// </summary>
	public event AttackerObject.AttackEventHandler OnAttackEvent {
		add { attacker.OnAttackEvent += value; }
		remove { attacker.OnAttackEvent -= value; }
	}

	public event System.Action<PhysicsObject> OnInitialized {
		add {
			physicsObject.OnInitialized += value;
		}

		remove {
			physicsObject.OnInitialized -= value;
		}
	}

	public bool isStick { get; private set; }
	public System.Action OnDrop;

	public BreakReason breakReason;

	public enum BreakReason {
		Break,
		Recall
	}

	private AttackerObject attacker;
	public PhysicsObject physicsObject { get; private set; }
	StickRequest stickRequest;
	public b2Vec2 Position { get { return physicsObject.transform.position.ToB2Vec2(); } }

	JavelinRespons respons;

	public GameObject RootObject { get; set; }

	private readonly float javelinSpeed = 30.0f;
	private static readonly Vector2 tipSize = new Vector2(0.5f, 0.3f);
	private static readonly float shootYOffset = -0.2f;

	/// <summary>
	/// The JavelinRespons component links the GameObject back to this instance, which RemoveChild
	/// relies on. Bullet mode, enabled at initialization, turns on Box2D continuous collision for
	/// the fast-moving body.
	/// </summary>
	public void Create(Vector2 rootPos, Vector2 size, CharacterBase.Dir frontDir, StockMold parentStock, PhysicsObjectManager physicsObjectManager) {
		RootObject = new GameObject("Javelin");
		respons = RootObject.AddComponent<JavelinRespons>();
		respons.javelinObject = this;
		physicsObject = physicsObjectManager.CreatePhysicsObject<BoxFixtureB2D>(RootObject, PhysicsObject.CollisionFilterType.FALL_OBJ);
		SetJavelinFixtureParam(size);
		AddTip(size);
		attacker = physicsObject.gameObject.AddComponent<AttackerObject>();
		// The body starts half its length in front of rootPos and shootYOffset lower; for example,
		// rootPos (0,0), size (2,0.5) facing Right gives (1,-0.2).
		physicsObject.transform.position = CalcRootOffset(ref rootPos, ref size, frontDir);
		physicsObject.OnInitialized += (po) => {
			po.body.Body.SetBullet(true);
			attacker.Initialize();
		};
		physicsObject.stockParam.parentStock = parentStock;
		physicsObjectManager.AddPhysicsObject(physicsObject);
		SetSprite(RootObject);
		// Facing left flips the y scale.
		if (frontDir == CharacterBase.Dir.Left) {
			RootObject.transform.localScale = new Vector3(1.0f, -1.0f, 1.0f);
		}
	}

	private void AddTip(Vector2 size) {
		BoxFixtureB2D tip = RootObject.AddComponent<BoxFixtureB2D>();
		SetTipFixtureParam(size, tip);
	}

	/// <summary>
	/// The tip sits at the front end of the box and is a sensor, so it reports contacts without
	/// pushing anything.
	/// </summary>
	private static void SetTipFixtureParam(Vector2 size, BoxFixtureB2D tip) {
		tip.Size = tipSize;
		tip.Center = new Vector2(size.x / 2.0f, 0.0f);
		tip.IsSensor = true;
	}

	private static Vector2 CalcRootOffset(ref Vector2 rootPos, ref Vector2 size, CharacterBase.Dir frontDir) {
		Vector2 offsetRootPosition = new Vector2(rootPos.x, rootPos.y);
		offsetRootPosition.x += frontDir == CharacterBase.Dir.Right ? size.x / 2.0f : -size.x / 2.0f;
		offsetRootPosition.y += shootYOffset;
		return offsetRootPosition;
	}

	private void SetSprite(GameObject rootObject) {
		SpriteRenderer sprite = rootObject.AddComponent<SpriteRenderer>();
		sprite.sprite = Resources.Load<Sprite>("Sprites/Player/javelin_00");
	}

	private void SetJavelinFixtureParam(Vector2 size) {
		BoxFixtureB2D javelinFixture = RootObject.GetComponent<BoxFixtureB2D>();
		javelinFixture.Size = size;
        javelinFixture.Restitution = 0.0f;
        javelinFixture.Friction = 1.0f;
        javelinFixture.Density = 5.0f;
    }

	/// <summary>
	/// Stores the other side's fixture: if fixture B is the javelin's own, A is used, otherwise B.
	/// The actual sticking is deferred to Update, since Box2D does not allow bodies to change
	/// during a contact callback.
	/// </summary>
	public void CreateStickRequest(b2Contact contact) {
		//刺さる相手とか//
		PhysicsObject other = physicsObject.GetOther(contact);
		stickRequest = new StickRequest(other, physicsObject.IsMyFixture(contact.GetFixtureB()) ? contact.GetFixtureA() : contact.GetFixtureB());
		isStick = true;
	}

	public void Update() {
		UpdateStickReqeust();
	}

	private void UpdateStickReqeust() {
		if (stickRequest != null) {
			ExcuteStickRequest(stickRequest);
			stickRequest = null;
		}
	}

	private enum StickType {
		InChild,
		Combine
	}

	private void ExcuteStickRequest(StickRequest stickRequest) {
		switch (stickRequest.stickType) {
			case StickType.InChild:
				StickToParentObject(stickRequest);
				break;
			case StickType.Combine:
				StickPieceCombine(stickRequest);
				break;
			default:
				break;
		}
	}

	private void StickPieceCombine(StickRequest stickRequest) {
		stickRequest.requestPieceCombine.AddPieceObject(physicsObject.gameObject, stickRequest.stickPiece);
		physicsObject.OnDropPieceEvent += (po) => {
			if (OnDrop != null)
				OnDrop.Invoke();
		};
	}

	/// <summary>
	/// The javelin only attaches to non-dynamic bodies, becoming a kinematic child with its motion
	/// stopped. For dynamic targets nothing changes, though isStick is already true.
	/// </summary>
	private void StickToParentObject(StickRequest stickRequest) {
		if (stickRequest.otherObject != null && stickRequest.otherObject.body.BodyType !=
			Box2D.b2BodyType.b2_dynamicBody) {
			physicsObject.transform.parent = stickRequest.otherObject.gameObject.transform;
			physicsObject.body.BodyType = Box2D.b2BodyType.b2_kinematicBody;
			physicsObject.LinearVelocity = new Box2D.b2Vec2(0, 0);
			physicsObject.AngularVelocity = 0.0f;
		}
	}

	/// <summary>
	/// If the parent has a PieceCombine, the merged piece is broken off; otherwise the javelin is
	/// unparented, becomes dynamic again, and OnDrop fires.
	/// </summary>
	public void UnStick() {
		if (!isStick) {
			return;
		}

		PieceCombine pc = null;
		if (physicsObject.transform.parent) {
			pc = physicsObject.transform.parent.GetComponent<PieceCombine>();
		}

		if (!pc) {
			UnStickInChild();
		} else {
			UnStickPieceCombine(pc);
		}
		isStick = false;
	}

	private void UnStickPieceCombine(PieceCombine pc) {
		FixtureB2D[] fixtures = pc.GetComponents<FixtureB2D>();
		FixtureB2D targetFixture = physicsObject.fixtures[0];
		foreach (var fixture in fixtures) {
			// Finds the merged piece whose Original is the javelin's first fixture and breaks only
			// that piece.
			if (fixture.Original == targetFixture) {
				PieceBreakData pieceBreakData = new PieceBreakData();
				pc.BreakPiece(fixture.Fixture, ref pieceBreakData, Damage.Type.Normal, true);
				break;
			}
		}
	}

	private void UnStickInChild() {
		physicsObject.transform.parent = null;
		physicsObject.body.BodyType = Box2D.b2BodyType.b2_dynamicBody;
		if (OnDrop != null)
			OnDrop.Invoke();
	}

	public void Dispose() {
		physicsObject.DestroyPhysicsObject();
	}

	/// <summary>
	/// GetComponentsInChildren also returns the root's own JavelinRespons, so this javelin's OnDrop
	/// fires along with those of any javelins parented under it.
	/// </summary>
	public void RemoveChild() {
		RootObject.transform.parent = null;
		JavelinRespons[] javelins = RootObject.GetComponentsInChildren<JavelinRespons>();
		foreach (var javelin in javelins) {
			if (javelin.javelinObject.OnDrop != null)
				javelin.javelinObject.OnDrop.Invoke();
		}
	}

	private class StickRequest {

		/// <summary>
		/// The target is chosen by whether the hit object has a PieceCombine: with one, the hit
		/// fixture's user data becomes the piece to merge; without one, the object becomes the
		/// parent.
		/// </summary>
		public StickRequest(PhysicsObject other, b2Fixture stickFixture) {
			requestPieceCombine = other.GetComponent<PieceCombine>();
			if (!requestPieceCombine) {
				otherObject = other;
				stickType = StickType.InChild;
			} else {
				stickPiece = FixtureB2D.GetUserData(stickFixture);
				stickType = StickType.Combine;
			}
		}
		public StickType stickType;
		public PhysicsObject otherObject { get; private set; }
		public PieceCombine requestPieceCombine;
		public FixtureB2D stickPiece { get; private set; }
	}
}
