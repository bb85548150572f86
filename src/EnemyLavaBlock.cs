/*
 * Boss lava projectile. The constructor spawns the lava prefab with horizontal speed xpos and
 * registers its physics; once physics is ready, the contact and attack hooks are attached and the
 * emit sound plays. The Update coroutine flies the block in an arc. Touching a land fixture
 * switches it to Hit, which shows smoke, burns for 15 frames, then leaves a breakable small block
 * and destroys its own physics. Player contact deals SS-size damage.
 */
using UnityEngine;
using static UnityEngine.Object;
using System.Collections;

public class EnemyLavaBlock : FieldObject, IBeginContactB2D
{
	private enum SequenceStep
	{
		Start,
		Hit,
		Burn,
		Destroy,
		End
	}

	private GameObject laveBlockObject;
	private Frame timer							= new Frame(0);
	private EnemyBase enemy;
	private PhysicsObject physicsObject;
	/// <summary>
	/// Velocity Y is set from this value and then lowered by 0.5 each flight frame: 10, 9.5, 9 and
	/// so on, reaching 0 on the 21st frame and going negative after that.
	/// </summary>
	private float ySpd							= 10;
	public 	AttackerObject	attackerBodyObject;
	private bool isNano;
	private float xSpd;
	private SequenceStep sequenceStep;

	public EnemyLavaBlock( EnemyBase shooter, Vector3 pos, float xpos, bool isNano = false )
	{
		enemy						= shooter;
		laveBlockObject				= Instantiate( Resources.Load( "Prefabs/Character/Boss01LavaBlock" ), pos, Quaternion.identity ) as GameObject;
		physicsObject				= laveBlockObject.GetComponent<PhysicsObject>();
		physicsObject.OnInitialized	+= OnInitializedPhysicsObject;
		shooter.physicsObjectManager.AddPhysicsObject( physicsObject );
		xSpd						= xpos;
		// isNano is later copied onto every piece of the block left behind.
		this.isNano					= isNano;
	}

	private void OnInitializedPhysicsObject( PhysicsObject obj )
	{
		physicsObject.AddBeginContact( this );
		enemy.characterManager.Player.fieldObjectManager.Add( this );

		attackerBodyObject	= physicsObject.GetComponent< AttackerObject >();
		attackerBodyObject.OnAttackEvent	+= EnemyOnAttackEvent;
		attackerBodyObject.Initialize();
		SoundManager.PosEvent( AK.EVENTS.PLAY_SE_BOSS01_FIREBALL_EMIT, physicsObject.gameObject );
	}

	protected void EnemyOnAttackEvent( Box2D.b2Contact contact, IDamageResponder responder )
	{
		FixtureB2D	otherFixture	= physicsObject.GetOtherFixture( contact );
		PhysicsObject otherPhysObj = otherFixture.GetComponent<PhysicsObject>();

		if ( otherPhysObj.CategoryBits == PhysicsObject.CollisionFilterType.PLAYER ){
			Damage damage		= new Damage();
			damage.Contact		= contact;
			damage.Attacker		= enemy;
			damage.Size			= Stock.Size.SS;
			damage.AttackPower	= attackerBodyObject.attackPower;

			Damage.Response r;
			responder.SetDamage( damage, out r  );
		}
	}

	public void BeginContact( Box2D.b2Contact contact )
	{
		FixtureB2D	otherFixture	= physicsObject.GetOtherFixture( contact );
		PhysicsObject otherPhysObj = otherFixture.GetComponent<PhysicsObject>();

		if ( otherPhysObj.CategoryBits == PhysicsObject.CollisionFilterType.LAND ) {
			// Land contact jumps straight to Hit from whatever step is current.
			sequenceStep	= SequenceStep.Hit;
		}
	}

	protected override IEnumerator Update()
	{
		while ( laveBlockObject ) {
			switch ( sequenceStep ) {
			case SequenceStep.Start:
				// The velocity is set fresh each frame from xSpd and the shrinking ySpd, and this
				// produces the arc.
				physicsObject.LinearVelocity	= new Box2D.b2Vec2( xSpd, ySpd );
				ySpd							-= 0.5f;
				break;

			case SequenceStep.Hit:
				physicsObject.LinearVelocity	= new Box2D.b2Vec2( 0.0f, 0.0f );
				physicsObject.GetComponent<BodyB2D>().enabled = false;
				MainGamePersistData.Field.FieldEffectManager.GetEffect( "Prefabs/Effect/Enemy/boss_01_lavabase_smoke_o", laveBlockObject.transform.position, Quaternion.identity );
				SoundManager.PosEvent( AK.EVENTS.PLAY_SE_BOSS01_FIREBALL_SMOKE, physicsObject.gameObject );
				timer							= new Frame( 15 );
				++sequenceStep;
				break;

			case SequenceStep.Burn:
				// The timer starts at 15 and counts down, so the first child is hidden once it is
				// at 10 or below, about five frames into the burn.
				if ( (int)timer <= 10 && laveBlockObject.transform.GetChild(0).gameObject.activeSelf ){
					laveBlockObject.transform.GetChild(0).gameObject.SetActive(false);
				}

				if ( (timer = --timer) <= 0 ) {
					++sequenceStep;
				}
				break;

			// Destroy runs once. The step then becomes End, which has no case, and the loop keeps
			// yielding only while laveBlockObject exists.
			case SequenceStep.Destroy:
				SetBlock();
				physicsObject.DestroyPhysicsObject();
				++sequenceStep;
				break;
			}

			yield return null;
		}
	}

	private void SetBlock()
	{
		GameObject block	= Instantiate( Resources.Load( "Prefabs/Character/Boss01BlockS" ), laveBlockObject.transform.position, Quaternion.identity ) as GameObject;

		// Each child piece gets the nanomachine flag and is registered with the shooter's physics
		// manager before the combined block is initialized with SS crash size.
		foreach ( Transform child in block.transform ) {
			PhysicsObject phys					= child.GetComponent<PhysicsObject>();
			phys.dropPieceParam.isNanomachine	= isNano;
			enemy.physicsObjectManager.AddPhysicsObject( phys );
		}

		PieceCombine combine	= block.GetComponent<PieceCombine>();
		combine.CrashSize		= Stock.Size.SS;
		combine.Initialize( true, enemy.physicsObjectManager );
		combine.NanoMachineReset();
	}
}
