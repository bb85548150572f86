/*
 * An attacker that ignores the player and raises OnBumpEvent when it hits land without delivering
 * an attack.
 */
using Box2D;
using System;
using UnityEngine;

public class StockAttackerObject : AttackerObject {
    public event Action<b2Contact> OnBumpEvent;
    /// <summary>
    /// Hides the base IsDisable, while CallOnAttackEvent still reads the base flag.
    /// </summary>
    new public bool IsDisable { get; set; }

    public override void BeginContact(b2Contact contact) {
        if(IsDisable) return ;
        var other = PhysicsObject.GetOther(contact);
        if(other.CategoryBits != PhysicsObject.CollisionFilterType.PLAYER) {
            var result = CallOnAttackEvent(contact);

            if(result == false && other.CategoryBits == PhysicsObject.CollisionFilterType.LAND) {
                if(OnBumpEvent != null) OnBumpEvent(contact);
            }
        }
    }

}
