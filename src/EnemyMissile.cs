/*
 * Homing missile fired by an enemy. It spawns one unit above the shooter and launches at a fixed
 * diagonal speed. It keeps that velocity for homingWaitTime frames, then steers toward the player
 * for lifeTime frames and explodes. BeginContact decides the outcome. A stock fixture at least as
 * large as the missile's size breaks it into a small explosion. A smaller stock bounces it back
 * and restarts its wait. Any other contact detonates it as a medium explosion. The model is turned
 * each frame to face the player.
 */
using UnityEngine;
using static UnityEngine.Object;
using System.Collections;

public class EnemyMissile : FieldObject, IBeginContactB2D
{
	private enum SequenceStep
	{
		Start,
		Wait,
		Homing,
		Hit,
		DestroyWait,
		End,
		Guard,
	}

	public Vector2 FrontDir
	{
		get { return frontDir; }
		private set { frontDir = value; }
	}

	private Frame						timer					= new Frame( 0 );
	private EnemyMissileParameter		parameter;
	private EnemyBase					enemy;
	private PhysicsObject				physicsObject;
	private GameObject 					missileObject;
	private Animator					animator;
	private Stock.Size					size;
	private Vector2						frontDir;
	private SequenceStep				sequenceStep;

	public EnemyMissile( EnemyBase shooter )
	{
		// frontDir is captured at construction, but the launch direction in Start reads the
		// shooter's FrontDir at the first update.
		frontDir		= shooter.FrontVector;
		enemy			= shooter;
		Vector3 pos		= shooter.transform.position;
		pos.y++;

		missileObject	= Instantiate( Resources.Load( "Prefabs/Character/Enemy06Missile" ), pos, Quaternion.identity ) as GameObject;
		parameter		= missileObject.GetComponent< EnemyMissileParameter >();

		physicsObject = missileObject.GetComponent<PhysicsObject>();
		physicsObject.OnInitialized			+= OnInitializedPhysicsObject;

		shooter.physicsObjectManager.AddPhysicsObject( physicsObject );

		animator		= missileObject.transform.FindChild( "Renderer" ).GetComponent< Animator >();
	}

	private void OnInitializedPhysicsObject( PhysicsObject obj )
	{
		physicsObject.AddBeginContact( this );
		enemy.characterManager.Player.fieldObjectManager.Add( this );
	}

	public void BeginContact( Box2D.b2Contact contact )
	{
		// From DestroyWait onward, contacts are ignored, so a missile that is exploding or gone
		// does not switch again. Guard sorts after End and is ignored too.
		if ( sequenceStep >= SequenceStep.DestroyWait ) {
			return;
		}

		FixtureB2D	otherFixture	= physicsObject.GetOtherFixture( contact );

		StockAttackerObject stockAttaker = otherFixture.GetComponent< StockAttackerObject >();

		Stock.Size playerStockSize = Stock.Size.None;

		if ( stockAttaker ) {
			playerStockSize = enemy.characterManager.Player.stockManager.CurrentMold.StockSize;

			// Sizes are compared by their order in the Stock.Size enum.
			if ( playerStockSize >= parameter.size ){
				EnemyDamageObject damageObject = physicsObject.GetComponent< EnemyDamageObject >();
				damageObject.DamageSize = playerStockSize;
				// S selects the guard-break path in Hit and the small explosion, and DamageSize
				// records the stock that broke the missile.
				size = Stock.Size.S;
				sequenceStep = SequenceStep.Hit;
			}else {
				sequenceStep = SequenceStep.Guard;
			}
		}
		else {
			// Any fixture without a StockAttackerObject gets M, which means stop and detonate with
			// no bounce.
			size = Stock.Size.M;
			sequenceStep = SequenceStep.Hit;
		}
	}

	//誘導
	protected Vector3 GetHomingTarget()
	{
		Vector3 targetPos	= enemy.characterManager.Player.transform.position;
		// Turns the heading toward the player by 1/homingRate of the difference, but only when it
		// is more than 20 degrees off. The result is not renormalized. Example: heading (1,0),
		// direction to the player (0,1) and rate 20 give (0.95,0.05), which is then multiplied by
		// shootSpeed.
		Vector3 plusPos		= ( targetPos - missileObject.transform.position ).normalized;

		Vector3 velocity	= Box2D.UtilB2D.ToVector2( physicsObject.LinearVelocity ).normalized;

		if ( Vector3.Angle( plusPos, velocity ) > 20.0f ) {
			velocity += ( plusPos - velocity ) / parameter.homingRate;
		}

		return velocity;
	}

	protected override IEnumerator Update()
	{
		while ( missileObject ) {
			switch ( sequenceStep ) {
			case SequenceStep.Start:	//開始
				// With the defaults, the launch velocity is (3,8), or (-3,8) when the shooter
				// faces left.
				physicsObject.LinearVelocity	= new Box2D.b2Vec2( enemy.FrontDir == CharacterBase.Dir.Left ? -parameter.homingWaitX : parameter.homingWaitX, parameter.homingWaitY );
				timer							= new Frame( parameter.homingWaitTime );
				SoundManager.PosEvent( AK.EVENTS.PLAY_SE_ENEMY06_MISSILE_OPEN, physicsObject.gameObject );
				SoundManager.PosEvent( AK.EVENTS.PLAY_SE_ENEMY06_MISSILE_FLY, physicsObject.gameObject );
				++sequenceStep;
				break;

			case SequenceStep.Wait:	//待機
				// Wait leaves the launch or bounce velocity untouched. After the countdown, the
				// lifeTime countdown (120 by default) starts and homing begins.
				if ( (timer = --timer) <= 0 ) {
					timer							= new Frame( parameter.lifeTime );
					++sequenceStep;
				}
				break;

			case SequenceStep.Homing:	//追尾
				physicsObject.LinearVelocity	= Box2D.UtilB2D.ToB2Vec2( GetHomingTarget() * parameter.shootSpeed );
				// When lifeTime runs out, the timer is already at 0, so DestroyWait explodes the
				// missile on the next frame as size M.
				if ( (timer = --timer) <= 0 ) {
					size							= Stock.Size.M;
					sequenceStep					= SequenceStep.DestroyWait;
				}
				break;

			case SequenceStep.Hit:		//防具に接触した時
				// A broken missile reverses its velocity scaled by guardSpeed, so (4,-3) becomes
				// (-8,6) with the default of 2, and explodes after 15 frames. Otherwise it stops
				// and explodes on the next frame.
				if ( size == Stock.Size.S ) {
					animator.Play( "GuardBreak" );
					physicsObject.LinearVelocity	= new Box2D.b2Vec2( -physicsObject.LinearVelocity.x * parameter.guardSpeed, -physicsObject.LinearVelocity.y * parameter.guardSpeed );
					timer							= new Frame( 15 );
					SoundManager.PosEvent( AK.EVENTS.PLAY_SE_ENEMY06_GUARD, physicsObject.gameObject );
				}
				else {
					physicsObject.LinearVelocity	= new Box2D.b2Vec2( 0.0f, 0.0f );
					timer							= new Frame( 0 );
				}
				++sequenceStep;
				break;

			case SequenceStep.DestroyWait:	//破棄待機
				if ( (timer = --timer) <= 0 ) {
					EnemyExplosion explosion	= new EnemyExplosion( enemy, missileObject.transform.position, size );
					// A medium explosion plays the hit bomb sound, and a small one plays the break
					// sound.
					SoundManager.PosEvent( size == Stock.Size.M ? AK.EVENTS.PLAY_SE_ENEMY06_MISSILE_BOMB_HIT : AK.EVENTS.PLAY_SE_ENEMY06_MISSILE_BOMB_BREAK, physicsObject.gameObject );
					physicsObject.DestroyPhysicsObject();
					++sequenceStep;
				}
				break;
			
			case SequenceStep.Guard:		//盾で受け止められた時
				animator.Play( "Guard" );

				timer = new Frame( parameter.guardTime );
				physicsObject.LinearVelocity	= new Box2D.b2Vec2( -physicsObject.LinearVelocity.x * parameter.guardSpeed, -physicsObject.LinearVelocity.y * parameter.guardSpeed );
				SoundManager.PosEvent( AK.EVENTS.PLAY_SE_ENEMY06_GUARD, physicsObject.gameObject );
				// Guard lasts one frame: it reverses and scales the velocity, then returns to Wait
				// with guardTime, so homing restarts after 3 frames by default with a fresh
				// lifeTime.
				sequenceStep = SequenceStep.Wait;
				break;
			}


			// Until End, the Y rotation is 0 when the player is to the right and 180 otherwise.
			if ( sequenceStep < SequenceStep.End ) {
				Vector3 ang			= missileObject.transform.rotation.eulerAngles;
				ang.y				= missileObject.transform.position.x < enemy.characterManager.Player.transform.position.x ? 0 : 180;
				missileObject.transform.rotation = Quaternion.Euler( ang );
			}
			yield return null;
		}
	}
}
