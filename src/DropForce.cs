/*
 * Computes the push given to a dropped piece from the damage that knocked it loose, and applies it
 * to a physics object. AngularVelocity is never set by the factory, so it stays 0 there.
 */
using UnityEngine;

public class DropForce {

	public Box2D.b2Vec2 LinearVelocity = new Box2D.b2Vec2( 0.0f, 0.0f );
	public float AngularVelocity;

	public LinearImpulseData linearImpulse;

	private static readonly Vector2 defaultPower = new Vector2( 3.0f, 5.0f );
	private static readonly Vector2 defaultLinearVelocity = new Vector2( 2.1f, 1.4f );

	/// <summary>
	/// Impulse and velocity point along +x when the attacker faces Left, and along -x otherwise.
	/// For example, an impulsePowerScale of 2 gives power (6, 10), so a left-facing attacker yields
	/// impulse (6, 10) and velocity (2.1, 1.4). Without an attacker the velocity stays (0, 0).
	/// </summary>
	public static DropForce CreateFromDamageData ( Damage damage, PhysicsObject damageObject, float impulsePowerScale = 1.0f, float linearVelocityPowerScale = 1.0f ) {

		DropForce returnVal = new DropForce();
		Vector2 power = defaultPower * impulsePowerScale;
		Vector2 linearV = defaultLinearVelocity * linearVelocityPowerScale;

		returnVal.linearImpulse = new LinearImpulseData();
			if ( damage.Attacker ) {
				if ( damage.Attacker.FrontDir == CharacterBase.Dir.Left ) {
					returnVal.linearImpulse.impulse.x = power.x;
					returnVal.linearImpulse.impulse.y = power.y;
					returnVal.LinearVelocity.x = linearV.x;
					returnVal.LinearVelocity.y = linearV.y;
				} else {
					returnVal.linearImpulse.impulse.x = -power.x;
					returnVal.linearImpulse.impulse.y = power.y;
					returnVal.LinearVelocity.x = -linearV.x;
					returnVal.LinearVelocity.y = linearV.y;
				}
			}
		// A sword leaves the piece with no push at all. A drill or a gun keeps only the upward
		// velocity.
		if ( damage.AttackType == Damage.Type.Sword ) {
			returnVal.linearImpulse.impulse = new Box2D.b2Vec2( 0.0f, 0.0f );
			returnVal.LinearVelocity = new Box2D.b2Vec2( 0.0f, 0.0f );
		} else if ( damage.AttackType == Damage.Type.Drill ||
                    damage.AttackType == Damage.Type.Gun ) {
            returnVal.linearImpulse.impulse = new Box2D.b2Vec2(0.0f, 0.0f);
			returnVal.LinearVelocity.x = 0.0f;
		}
		// The impulse is applied at the position of the other body in the damage contact.
		PhysicsObject otherObj = damageObject.GetOther( damage.Contact );
		returnVal.linearImpulse.point = otherObj.Position;
		return returnVal;
	}

	/// <summary>
	/// Overwrites the current velocities rather than adding to them. The impulse is applied only
	/// when linearImpulse is non-null.
	/// </summary>
	public void ApplyForce( PhysicsObject applyObject ) {
		applyObject.LinearVelocity = LinearVelocity;
		applyObject.AngularVelocity = AngularVelocity;
		if ( linearImpulse != null ) applyObject.ApplyLinearImpulse( linearImpulse );
	}
}
