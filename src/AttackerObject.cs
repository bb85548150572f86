/*
 * Turns Box2D begin-contact callbacks on this object's PhysicsObject into attack notifications.
 * Once InitializeProcess or Initialize has registered the component for contacts, each contact
 * finds the owner of the other body. If that owner has an IDamageResponder, it is handed to
 * OnAttackEvent. OnContactEvent fires for every contact while the component is enabled.
 */
using Box2D;
using UnityEngine;
using System.Collections;

public class AttackerObject : MonoBehaviour, IBeginContactB2D, IInitializableObject {
    public delegate void AttackEventHandler(Box2D.b2Contact contact,IDamageResponder responder);
    public event AttackEventHandler OnAttackEvent;

    public delegate void ContackEventHandler(Box2D.b2Contact contact);
    public event ContackEventHandler OnContactEvent;

    public Damage.Power attackPower;
    public bool IsDisable { get; set; }
    public System.Collections.IEnumerator[] SequenceUpdater { get; set; }
    public bool IsEndInitialize { get; set; }
    public PhysicsObject PhysicsObject { get; private set; }

    public virtual void InitializeParam(ObjectInitializeManager manager) { }
    /// <summary>
    /// This coroutine waits until the PhysicsObject reports that physics is initialized before it
    /// registers. Initialize registers at once and assumes physics is already set up.
    /// </summary>
    public IEnumerator InitializeProcess() {
        PhysicsObject = GetComponent<PhysicsObject>();
        yield return null;

        while(!PhysicsObject.IsPhysicsInitialized)
            yield return null;

        PhysicsObject.AddBeginContact(this);
        yield return null;
    }

    public void Initialize() {
        PhysicsObject = GetComponent<PhysicsObject>();
        PhysicsObject.AddBeginContact(this);
    }

    public virtual void BeginContact(Box2D.b2Contact contact) {
        CallOnAttackEvent(contact);
    }

    protected bool CallOnAttackEvent(Box2D.b2Contact contact) {
        if(IsDisable) return false;

        // If fixture B belongs to this object, the other side is A, otherwise it is B; global::
        // names the type because a property of the same name is in scope.
        var otherFixture = PhysicsObject.IsMyFixture(contact.GetFixtureB()) ? contact.GetFixtureA() : contact.GetFixtureB();
        var fixture = global::PhysicsObject.GetUserData(otherFixture);
        if(OnContactEvent != null) OnContactEvent(contact);
        var damageObject = fixture.GetComponent(typeof(IDamageResponder));
        // Returns true only when the other side has a responder and OnAttackEvent has a
        // subscriber, and derived classes branch on that result.
        if(damageObject != null && damageObject is IDamageResponder) {
            var damage = damageObject as IDamageResponder;
            if(OnAttackEvent != null) {
                OnAttackEvent(contact, damage);
                return true;
            }
        }
        return false;
    }
}
