/*
 * Tracks the character's Box2D contacts and turns them each update into ground angles for the left
 * side, center and right side of the body. Angles reset to the InvalidAngle sentinel every update;
 * touching contacts are sorted by the x offset of their manifold point, gaps are filled from the
 * other angles, and sides steeper than WallAngle become wall flags. The result drives the
 * IsLanding and IsLandingTouch status flags, with a fallback that forces landing after a long
 * stretch of near-zero vertical speed. With no contacts at all, a short downward ray supplies only
 * the center angle.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class FootingManager : CharacterModuleBase, IBeginContactB2D, IEndContactB2D, IFootingManager {
	/// <summary>
	/// Normal angles beyond this many degrees from straight up count as walls and never as footing.
	/// </summary>
	public const float WallAngle = 50f;
	private const float InvalidAngle = 9999f;
	/// <summary>
	/// Contact points within this x distance of the body position set the center angle rather than
	/// a side.
	/// </summary>
	private const float centerWidth = 0.1f;
	private CharacterBase character;
	private IBox2DManager box2DManager;
	private bool leftWall = false;
	private bool rightWall = false;
	private bool existRightSlope = false;
	private float leftFootingAngle = 0;
	private PhysicsObject.CollisionFilterType leftFootingFilterType;
	private float rightFootingAngle = 0;
	private PhysicsObject.CollisionFilterType rightFootingFilterType;
	private float footingAngle = 0;

	public FootingManager(CharacterBase character, IBox2DManager box2DManager) {
		this.character = character;
		this.box2DManager = box2DManager;
	}

	/// <summary>
	/// Keyed by the other fixture, so a second contact with the same fixture replaces the first,
	/// and EndContact drops that fixture's entry.
	/// </summary>
	Dictionary<FixtureB2D, Box2D.b2Contact> contactList = new Dictionary<FixtureB2D, Box2D.b2Contact>();

	public bool ExistLeftWall {
		set { leftWall = value; }
		get { return leftWall; }
	}
	public bool ExistRightWall {
		set { rightWall = value; }
		get { return rightWall; }
	}
	public bool ExistRightSlope {
		set { existRightSlope = value; }
		get { return existRightSlope; }
	}
	public float LeftFootingAngle { 
		get {
			return leftFootingAngle;
		}
		set {
			leftFootingAngle = value;
		}
	}

	public bool IsForceThroughPlatform {
		set;
		get;
	}

	public PhysicsObject.CollisionFilterType LeftFootingFilterType {
		get {
			return leftFootingFilterType;
		}
		set {
			leftFootingFilterType = value;
		}
	}

	public float RightFootingAngle {
		get {
			return rightFootingAngle;
		}
		set {
			rightFootingAngle = value;
		}
	}

	public PhysicsObject.CollisionFilterType RightFootingFilterType {
		get {
			return rightFootingFilterType;
		}
		set {
			rightFootingFilterType = value;
		}
	}

	public float FootingAngle {
		get {
			return footingAngle;
		}
		set {
			footingAngle = value;
		}
	}
	public int FloorLeaveFrame {
		get;
		private set;
	}

	public bool IsImmediatelyLeaveFloor {
		get {
			return FloorLeaveFrame < ImmediatelyLeaveFloorFrame;
		}
	}

	public bool IsLanding {
		get {
			return character.statusFlag[Character.StatusFlag.IsLanding];
		}
	}

	public readonly float minFallVelocity = 0.1f;
	public int FallVelocityFrame {
		get;
		private set;
	}

	public Vector3 FootingObjectVelocity {
		get;
		set;
	}

	public PhysicsObject FootingObject {
		get;
		private set;
	}

	public MaterialParam.MaterialType FootingMaterialType {
		get;
		private set;
	}

	public bool IsFootingPiece {
		get;
		private set;
	}

	readonly int ImmediatelyLeaveFloorFrame = 10;

	public override bool InitializeModule() {
		if (character.MainBody.IsPhysicsInitialized == true) {
			character.MainBody.AddBeginContact(this);
			character.MainBody.AddEndContact(this);
			return true;
		}
		return false;
	}

	public void BeginContact(Box2D.b2Contact contact) {
		FixtureB2D fixtureB2D = character.MainBody.GetOtherFixture(contact);
		contactList[fixtureB2D] = contact;
	}
	public void EndContact(Box2D.b2Contact contact) {
		FixtureB2D fixtureB2D = character.MainBody.GetOtherFixture(contact);
		contactList.Remove(fixtureB2D);

	}

	public override void UpdateModule() {
		UpdateFallFrame();

		// Reads last update's landing flag, since ClearFootingValue below resets it.
		if (character.statusFlag[Character.StatusFlag.IsLanding] == true) {
			FloorLeaveFrame = 0;

		} else {
			FloorLeaveFrame++;
		}

		ClearFootingValue();

		Box2D.b2ContactEdge contactEdge = character.MainBody.body.Body.GetContactList();
		// No contacts at all: only the ray sets the center angle, and IsLanding stays false from
		// the clear above.
		if (contactEdge == null) {
			UpdateCenterAngleFromRayValue();
			return;
		}

		bool isLandingTouch = UpdateFootingAngle(contactList);
		// Order matters: gaps are filled before wall detection, and wall sides are then
		// invalidated before the landing test.
		SupplementFootingAngle();
		UpdateExitWallFlag();
		character.statusFlag[Character.StatusFlag.IsLanding] = IsLandingFromFootingAngle();
		character.statusFlag[Character.StatusFlag.IsLandingTouch] = isLandingTouch;
		// Fallback when no walkable angle was found but vertical speed has stayed below
		// minFallVelocity for over 10 updates: treat as landed on flat ground and refill the sides
		// from a center angle of 0.
		if (character.statusFlag[Character.StatusFlag.IsLanding] == false && FallVelocityFrame > ImmediatelyLeaveFloorFrame) {
			character.statusFlag[Character.StatusFlag.IsLanding] = true;
			footingAngle = 0;
			SupplementFootingAngle();
		}
		GF.Log(false, character.statusFlag[Character.StatusFlag.IsLanding] + ":" + leftFootingAngle.ToString("000")
			+ "/" +
			footingAngle.ToString() + "/" + rightFootingAngle.ToString("000"));

		GF.Log(false, character.statusFlag[Character.StatusFlag.IsLanding] + ":" + (ExistLeftWall)
			+ "/" +
			footingAngle.ToString() + "/" + ExistRightWall);

		GF.Log(false, ExistLeftWall + "/" + ExistRightWall);
	}

	/// <summary>
	/// Counts consecutive updates of near-zero vertical speed, resetting on any vertical motion and
	/// capping at 999.
	/// </summary>
	void UpdateFallFrame() {
		if (Mathf.Abs(character.MainBody.LinearVelocity.y) < minFallVelocity) {
			FallVelocityFrame++;
		} else {
			FallVelocityFrame = 0;
		}
		FallVelocityFrame = Mathf.Min(FallVelocityFrame, 999);
	}

	bool IsLandingFromFootingAngle() {
		return IsValidFootingAngle(rightFootingAngle)
			|| IsValidFootingAngle(leftFootingAngle)
			|| IsValidFootingAngle(footingAngle);
	}
	void UpdateExitWallFlag() {
		ExistRightWall = CalcExistRightWall();
		ExistLeftWall = CalcExistLeftWall();

		if (ExistRightWall == true) {
			rightFootingAngle = InvalidAngle;
		}
		if (ExistLeftWall == true) {
			leftFootingAngle = InvalidAngle;
		}
	}

	/// <summary>
	/// True when validAngle is walkable and both other angles are unset; a wall angle on another
	/// side still counts as set.
	/// </summary>
	bool CheckSingletouchFromAngle(float validAngle, float invalidAngleA, float invalidAngleB) {
		return IsValidFootingAngle(validAngle)
			&& !IsValidAngle(invalidAngleA)
			&& !IsValidAngle(invalidAngleB);
	}
	/// <summary>
	///一点着地の場合のみ補填する処理
	/// </summary>
	void SupplementFootingAngle() {
		// 中央のみ着地している場合
		if (CheckSingletouchFromAngle(footingAngle, rightFootingAngle, leftFootingAngle)) {
			// The checks run in order, so once one fills the others the later single-touch tests
			// fail; e.g. only center at 10 gives left = right = 10.
			leftFootingAngle = footingAngle;
			rightFootingAngle = footingAngle;
		}
		// 左足下のみ着地している場合
		if (CheckSingletouchFromAngle(leftFootingAngle, rightFootingAngle, footingAngle)) {
			footingAngle = leftFootingAngle;
			rightFootingAngle = leftFootingAngle;
		}
		// 右足下のみ着地している場合
		if (CheckSingletouchFromAngle(rightFootingAngle, leftFootingAngle, footingAngle)) {
			footingAngle = rightFootingAngle;
			leftFootingAngle = rightFootingAngle;
		}

		// 左右の角度が無効な場合は中央の角度で補う
		if (IsValidAngle(leftFootingAngle) == false) {
			// Covers cases the single-touch checks skip, such as a side and the center both set;
			// if the center is unset too, the side stays InvalidAngle.
			leftFootingAngle = footingAngle;
		}
		if (IsValidAngle(rightFootingAngle) == false) {
			rightFootingAngle = footingAngle;
		}
	}

	bool CalcExistLeftWall() {
		return IsValidAngle(leftFootingAngle) && Mathf.Abs(leftFootingAngle) > WallAngle;
	}

	bool CalcExistRightWall() {
		return IsValidAngle(rightFootingAngle) && Mathf.Abs(rightFootingAngle) > WallAngle;
	}

	bool UpdateFootingAngle(Dictionary<FixtureB2D, Box2D.b2Contact> contactList) {

		Box2D.b2Vec2 rootPos = character.MainBody.Position;
		float minX = 0;
		float maxX = 0;

		bool isLanding = false;

		foreach (FixtureB2D fixtureB2D in contactList.Keys) {
			Box2D.b2Contact contact = contactList[fixtureB2D];

			if (contact.IsTouching() == false || contact.IsEnabled() == false || fixtureB2D.IsSensor == true) {
				continue;
			}
			Box2D.b2WorldManifold b2WorldManifold = CreateWorldManifold(contact);

			Vector2 retVector;
			if (GetNormalizeNormal(b2WorldManifold, out retVector) == false) {
				continue;
			}
			// Box2D's world-manifold normal points from fixture A to B, so flipping it when this
			// body is A makes it point from the other surface toward the character.
			if (character.MainBody.IsMyFixture(contact.GetFixtureA()) == true) {
				retVector *= -1;
			}

			float angle = CalcNormalAngle(retVector);

			// Assigned before the through-platform skip, so a skipped platform can be left as
			// FootingObject while its velocity and material are not read.
			FootingObject = fixtureB2D.GetComponent<PhysicsObject>();
			if (fixtureB2D.IsThroughPlatform && IsForceThroughPlatform) {
				continue;
			}

			FootingObjectVelocity = FootingObject.LinearVelocity.ToVector2();
			FootingMaterialType = FootingObject.materialParam.mainType;
			IsFootingPiece = FootingObject.transform.childCount == 0;

			SetFootingAngles(rootPos, b2WorldManifold.points, angle, ref minX, ref maxX, FootingObject.CategoryBits);

			// Any contributing contact reports a touch, even one too steep to count as landing.
			isLanding = true;
		}
		return isLanding;
	}

	/// <summary>
	///     在来の着地残留防止のRayを打つ場所が腰元だったのを補正するためのメソッド 
	/// </summary>
	void UpdateCenterAngleFromRayValue() {
		Box2D.b2Vec2 rootPos = new Box2D.b2Vec2(character.MainBody.Position.x, character.MainBody.Position.y);
		// Raised 0.5 so the 1-unit ray ends 0.5 below the body position.
		rootPos.y += 0.5f;

		float footAngle = new FootingRayCast(character, rootPos).GetGroundAngle(box2DManager);
		if (IsValidAngle(footAngle)) {
			FootingAngle = footAngle;
		}
	}

	void SetFootingAngles(Box2D.b2Vec2 rootPos, Box2D.b2Vec2 worldManifoldPoint, float angle
		, ref float minX, ref float maxX, PhysicsObject.CollisionFilterType filterType) {
		// Example: body at x 2.0, points at 1.95, 1.7 and 2.4 give dx -0.05 (center), -0.3 (left,
		// minX -0.3) and 0.4 (right, maxX 0.4); a later point at -0.2 is ignored as not further
		// out.
		float dx = worldManifoldPoint.x - rootPos.x;
		float absDx = Mathf.Abs(dx);
		if (absDx < centerWidth) {
			FootingAngle = angle;

		} else if (dx < minX) {
			LeftFootingAngle = angle;
			LeftFootingFilterType = filterType;
			minX = dx;

		} else if (maxX < dx) {
			RightFootingAngle = angle;
			RightFootingFilterType = filterType;
			maxX = dx;
		}
	}

	/// <summary>
	/// Unsigned angle between up and the normal, negated when the normal leans right; a normal of
	/// (0.5, 0.866) gives -30, a flat floor 0.
	/// </summary>
	static float CalcNormalAngle(Vector2 normal) {
		float ret = Vector2.Angle(Vector2.up, normal);
		if (normal.x > 0) {
			ret *= -1;
		}
		return ret;
	}

	/// <summary>
	/// Box2D's Normalize returns the length before normalizing, so this reports whether the normal
	/// was already unit length.
	/// </summary>
	static bool NormalizeNormal(Box2D.b2Vec2 normal) {
		float length = normal.Normalize();
		return Mathf.Approximately(length, 1.0f);
	}

	static Box2D.b2WorldManifold CreateWorldManifold(Box2D.b2Contact contact) {
		Box2D.b2WorldManifold b2WorldManifold = new Box2D.b2WorldManifold();
		contact.GetWorldManifold(b2WorldManifold);
		return b2WorldManifold;
	}


	void ClearFootingValue() {
		// Cleared every update, so IsLanding is true only when this update's contacts or the
		// fallback set it.
		character.statusFlag[Character.StatusFlag.IsLanding] = false;
		ExistRightSlope = false;
		ClearFootingAngle();
	}

	void ClearFootingAngle() {
		RightFootingAngle = InvalidAngle;
		LeftFootingAngle = InvalidAngle;
		FootingAngle = InvalidAngle;
	}
	static bool IsValidAngle(float angle) {
		return !Mathf.Approximately(angle, InvalidAngle);
	}

	static bool IsValidFootingAngle(float angle) {
		return IsValidAngle(angle) && Mathf.Abs(angle) < WallAngle;
	}

	class FootingRayCast : Box2D.b2RayCastCallback {
		const float LayLength = 1f;
		CharacterBase character;
		Box2D.b2Vec2 rootPos;
		int hitCount = 0;
		public FootingRayCast(CharacterBase character, Box2D.b2Vec2 rootPos) {
			this.character = character;
			this.rootPos = rootPos;
			ResutlAngle = InvalidAngle;
			MinLayLength = LayLength;
		}

		public float ResutlAngle {
			private set;
			get;
		}
		public float MinLayLength
    {
			private set;
			get;
		}

		/// <summary>
		/// Returning the full length keeps the ray going through every fixture, so the nearest hit
		/// below rootPos wins; the character's own fixtures are ignored.
		/// </summary>
		public override float ReportFixture(Box2D.b2RayCastCallback context,
			Box2D.b2Fixture fixture,
			Box2D.b2Vec2 point,
			Box2D.b2Vec2 normal,
			float fraction) {
			if (character.MainBody.IsMyFixture(fixture) == true) {
				return LayLength;
			}
			float layHitLength = rootPos.y - point.y;
			if (MinLayLength >= layHitLength) {
				SetResultAngle(fixture, layHitLength);
			}
			hitCount++;
			return LayLength;
		}

		void SetResultAngle(Box2D.b2Fixture fixture, float layHitLength) {
			// Uses the hit body's rotation, not the surface normal, so a sloped fixture on an
			// unrotated body reads as 0.
			float angle = fixture.GetBody().GetAngle() * Mathf.Rad2Deg;
			angle = CalcSlopeAngle(angle);
			ResutlAngle = angle;
			MinLayLength = layHitLength;
		}

		static float CalcSlopeAngle(float degAngle) {
			float ret = degAngle;
			if (degAngle > 180) {
				// Maps angles above 180 degrees into negatives, e.g. 350 becomes -10.
				ret = (360 - degAngle) * -1;
			}
			return ret;
		}

		public float GetGroundAngle(IBox2DManager manager) {
			ResutlAngle = InvalidAngle;
			Box2D.b2Vec2 from = new Box2D.b2Vec2(rootPos.x, rootPos.y);
			Box2D.b2Vec2 to = new Box2D.b2Vec2(rootPos.x, rootPos.y - LayLength);
			manager.RayCast(this, from, to);
			return ResutlAngle;
		}
	}
}
