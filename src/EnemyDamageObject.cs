/*
 * Receives damage for an enemy part. Initialize must run first to find the owning EnemyBase. After
 * that, SetDamage forwards hits to that enemy, and when there is no owner or IsDisable is set, it
 * answers with a default response instead.
 */
using UnityEngine;

public class EnemyDamageObject : MonoBehaviour, IDamageResponder
{
	private EnemyBase							enemyObject;
	private Box2D.b2Vec2						inpactLinearVelocity	= new Box2D.b2Vec2( 0.0f, 0.0f);
	public	Stock.Size							DamageSize				{ get; set; }
	public	bool								IsDisable				{ get; set; }

	public	Box2D.b2Vec2						InpactLinearVelocity
	{
		get { return inpactLinearVelocity; }
		set { inpactLinearVelocity = value; }
	}

	private EnemyBase GetEnemyBase( GameObject obj )
	{
		EnemyBase enemyBase = null;

		Transform parentTrans	= obj.transform.parent;
		// The search starts at the parent, not at the object itself, and stops at the first
		// ancestor that has EnemyBase; the result is null if none does.
		do {
			if ( parentTrans ) {
				enemyBase		= parentTrans.GetComponent< EnemyBase >();
				parentTrans		= parentTrans.parent;
			}
		}
		while ( parentTrans && !enemyBase );
		
		return enemyBase;
	}
	
	public void Initialize()
	{
		enemyObject = GetEnemyBase( gameObject );
	}

	public void SetDamage( Damage damage, out Damage.Response response )
	{
		//敵が倒されていない場合
		if ( enemyObject && !IsDisable ) {
			enemyObject.CreateDamageResponse( out response, enemyObject.CrashObjectRequest( damage ) );

			if ( enemyObject.IsDead ) {
				response.CrashSize = Stock.Size.None;
			}
		}
		//敵が倒されている場合
		else {
			response = new Damage.Response();

			// With a DamageSize set, the hit is reported as an unblocked strength test that
			// produces no crash pieces.
			if ( DamageSize != Stock.Size.None ) {
				response.IsTrialStrength = true;
				response.IsBlock         = false;
				response.CrashSize       = Stock.Size.None;
			}
		}
	}
}
