/*
 * Short-lived explosion hitbox spawned by an enemy. The constructor loads a prefab chosen by size,
 * optionally spawns an effect, and registers the physics object. Once physics initialization
 * finishes, the attacker hook is attached, so contact with a player fixture deals gun-type damage
 * of the explosion's size. Update runs as a coroutine that counts the timer down once per frame
 * and then destroys the physics object.
 */
using UnityEngine;
using static UnityEngine.Object;
using System.Collections;

public class EnemyExplosion : FieldObject
{
	private enum SequenceStep
	{
		Wait,
		Destroy,
	}

	private PhysicsObject		physicsObject;
	private GameObject			explosionObject;
	private Frame				timer			= new Frame( 5 );		//タイマー
	private EnemyBase			enemy;
	private Stock.Size			size;
	private Damage.Power		attackPower;
	private SequenceStep		sequenceStep;

	public EnemyExplosion( EnemyBase shooter, Vector3 pos, Stock.Size size, int time = 5, bool effect = true )
	{
		// The time argument replaces the field's initial 5 frames; it also defaults to 5.
		timer.Set( time );
		enemy		= shooter;
		this.size	= size;

		//Object生成
		explosionObject		= Instantiate( Resources.Load( GetPrefabName( size ) ), pos, Quaternion.identity ) as GameObject;

		//爆弾エフェクト
		if ( effect ) {
			GameObject particle			= Instantiate( Resources.Load( GetEffectPath( size ) ) as GameObject, pos, Quaternion.identity ) as GameObject;
			// Only the L-size particle is scheduled for removal after 2 seconds here.
			if ( size == Stock.Size.L ) {
				Destroy( particle, 2.0f );
			}
		}

		physicsObject			= explosionObject.GetComponent<PhysicsObject>();
		physicsObject.OnInitialized	+= OnInitializedPhysicsObject;

		shooter.physicsObjectManager.AddPhysicsObject( physicsObject );
	}

	/// <summary>
	/// M maps to ExplosionM, L maps to ExplosionWall, and every other size, None included, maps to
	/// ExplosionS.
	/// </summary>
	private string GetPrefabName( Stock.Size size )
	{
		string prefabName;

		switch ( size ) {
		case Stock.Size.M:	prefabName = "M"; break;
		case Stock.Size.L:	prefabName = "Wall"; break;
		default:			prefabName = "S"; break;
		}

		return "Prefabs/Character/Explosion" + prefabName;
	}

	private string GetEffectPath( Stock.Size size )
	{
		string prefabName;

		switch ( size ) {
		case Stock.Size.M:	prefabName = "en_06_missile_explosion_big_o"; break;
		case Stock.Size.L:	prefabName = "boss_01_sword_fire_o"; break;
		default:			prefabName = "en_06_missile_explosion_small_o"; break;
		}

		return ( "Prefabs/Effect/Enemy/" + prefabName );
	}

	/// <summary>
	/// The attacker's power, its attack hook and registration with the player's field object
	/// manager all wait for this physics-initialized callback.
	/// </summary>
	private void OnInitializedPhysicsObject( PhysicsObject obj )
	{
		AttackerObject	attacker	= physicsObject.GetComponent< AttackerObject >();
		attackPower					= attacker.attackPower;
		attacker.OnAttackEvent		+= OnAttackEvent;
		attacker.Initialize();

		enemy.characterManager.Player.fieldObjectManager.Add( this );
	}

	private void OnAttackEvent( Box2D.b2Contact contact, IDamageResponder responder )
	{
		FixtureB2D	otherFixture	= physicsObject.GetOtherFixture( contact );
		PhysicsObject otherPhysObj = otherFixture.GetComponent<PhysicsObject>();

		// Only player-category fixtures take damage, and the response is discarded.
		if ( otherPhysObj.CategoryBits == PhysicsObject.CollisionFilterType.PLAYER ){
			Damage damage			= new Damage();
			damage.Contact			= contact;
			damage.LinearVelocity	= physicsObject.LinearVelocity;
			damage.Size				= size;
			damage.AttackType		= Damage.Type.Gun;
			damage.Attacker			= enemy;
			damage.AttackPower		= attackPower;

			Damage.Response r;
			responder.SetDamage( damage, out r  );
		}
	}

	protected override IEnumerator Update()
	{
		while ( explosionObject ) {
			switch ( sequenceStep ) {
			case SequenceStep.Wait:	//待機
				// Starting from 5, the fifth pass destroys the physics object. The step then
				// becomes Destroy, which has no case, so the loop just yields while
				// explosionObject exists.
				if ( (timer = --timer) <= 0 ) {
					physicsObject.DestroyPhysicsObject();
					++sequenceStep;
				}
				break;
			}

			yield return null;
		}
	}
}
