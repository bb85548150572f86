/*
 * Damages only Player objects that touch the gas, using Normal type, size SS and the inherited
 * attackPower; contacts with anything else are ignored.
 */
using UnityEngine;


public class GimmickGas :  AttackerObject {
    public override void InitializeParam(ObjectInitializeManager manager) {
        // The handler is attached here, so no contact deals damage before InitializeParam runs.
        OnAttackEvent += GasGimmick_OnAttackEvent;
    }

    private void GasGimmick_OnAttackEvent(Box2D.b2Contact contact, IDamageResponder responder) {
        Player player = this.PhysicsObject.GetOther(contact).gameObject.GetComponent<Player>();
        if(player) {
            Damage damage = new Damage();
            damage.AttackType = Damage.Type.Normal;
            damage.Size = Stock.Size.SS;
            damage.Contact = contact;
            damage.AttackPower = attackPower;
            Damage.Response rp;
            responder.SetDamage(damage, out rp);
        }
    }
}
