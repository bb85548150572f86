/*
 * A bouncy ball gimmick that, on each physics contact, pushes the other body away from the ball's
 * centre at bouncePower. It can be set up directly through ForceInitialize, or through
 * InitializeParam followed by InitializeProcess, which waits for physics to be ready before
 * subscribing to contacts. Players get a capped horizontal push and a full upward one, other
 * dynamic non-ball bodies take the whole push, and player attacks or bullets knock the ball itself
 * back.
 */
using UnityEngine;
using System.Collections;

public class GimmickBall : MonoBehaviour, IBeginContactB2D, IInitializableObject {
	public float		bouncePower = 24;
	public Box2D.b2Vec2 initVelocity = new Box2D.b2Vec2(0, 0);

	//外部で跳ねるのを無効化できる
	public bool disableBounce{ get; set; }

	// 初期化したい人はここへ
	public void ForceInitialize() {
		this.PhysicsObject = GetComponent<PhysicsObject>();
		// ForceInitialize initializes the physics itself instead of waiting for it, so the contact
		// hook and start velocity can be set at once.
		PhysicsObject.Initialize();
		this.PhysicsObject.AddBeginContact(this);

		this.PhysicsObject.LinearVelocity = initVelocity;
	}
	// 初期化したい人はここへ
	public void InitializeParam(ObjectInitializeManager manager)
	{
		this.PhysicsObject = GetComponent<PhysicsObject>();
	}
	// 待てるならここへ
	public IEnumerator InitializeProcess ()
	{
		// Contacts are subscribed only after the PhysicsObject exists and reports its physics
		// initialized.
		while (PhysicsObject == null || !PhysicsObject.IsPhysicsInitialized)
			yield return null;
		
		this.PhysicsObject.AddBeginContact(this);
		
		yield return null;
	}

	protected PhysicsObject PhysicsObject { get; private set; }
	public bool IsEndInitialize { get; set; }
	public IEnumerator[] SequenceUpdater { get; set; }

	public void BeginContact(Box2D.b2Contact contact) {
		if(!disableBounce){
			FixtureB2D fixture = PhysicsObject.GetOtherFixture(contact);
			PhysicsObject otherObject = fixture.GetComponent<PhysicsObject>();
			Vector2 ver = (Vector2)fixture.transform.position - (Vector2)transform.position;
			ver = ver.normalized * bouncePower;
			// Forcing y non-negative makes every bounce push upward or level, even when the other
			// body sits below the ball.
			ver.y = Mathf.Abs(ver.y);
			//プレイヤーかどうか
			if(otherObject.GetComponent<Player>())
			{
				//別のカーネルで、位置を元に戻すような操作が入るので、
				//若干中途半端に記述しています。
				float velX = ver.x;
				// Example: with bouncePower 24, a horizontal component of 20 is clamped to 12,
				// while the vertical speed is set to the full 24.
				velX = Mathf.Clamp(velX, -bouncePower/2, bouncePower/2);
				otherObject.LinearVelocity = new Box2D.b2Vec2(velX, bouncePower);
				SoundManager.PosEvent(AK.EVENTS.PLAY_SE_RUBBERBALL_JUMP, PhysicsObject.gameObject);
			}
			else if(otherObject.GetComponent<GimmickBall>() == null){
				//ボール以外の物体
				if(otherObject.body.BodyType == Box2D.b2BodyType.b2_dynamicBody){
					//ギミックを解除しておく
					SwordPhysicsEffect sword = otherObject.GetEffect<SwordPhysicsEffect>();
					if(sword != null)
					{
						sword.SetBreak();
					}

					// The dynamic body takes the full push, including the forced non-negative y.
					otherObject.LinearVelocity = new Box2D.b2Vec2(ver.x, ver.y);
				}
				else if(otherObject.body.BodyType == Box2D.b2BodyType.b2_staticBody){
					//ボールが十分な速度で地面に当たっているとき
					float linearVelLength = Mathf.Abs(PhysicsObject.LinearVelocity.LengthSquared());
					// The landing sound plays only on LAND fixtures when the ball's squared speed
					// exceeds 50, that is a speed above about 7.07.
					if(otherObject.CategoryBits == PhysicsObject.CollisionFilterType.LAND && 50 < linearVelLength){
						SoundManager.PosEvent(AK.EVENTS.PLAY_SE_RUBBERBALL_LANDING, PhysicsObject.gameObject);
					}
				}
			}

			//プレイヤーの攻撃だったら
			if(otherObject.CategoryBits == PhysicsObject.CollisionFilterType.PLAYER_ATK
			   || otherObject.CategoryBits == PhysicsObject.CollisionFilterType.PLAYER_BULLET)
			{
				//逆方向へはね返す
				PhysicsObject.LinearVelocity = new Box2D.b2Vec2(-ver.x, ver.y);
			}
		}
	}
}
