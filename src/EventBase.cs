/*
 * Base for trigger areas that start field events. Contacts on its PhysicsObject mark when the
 * player is in range, which shows an optional child named Pop and sets the player's IsInEvent
 * flag. Subclasses supply GetEvent and can test IsCanCallEvent, which also needs no running event
 * and the player's own permission.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class EventBase : MonoBehaviour, IBeginContactB2D, IEndContactB2D, IInitializableObject, IBreakObject {
    public bool IsEndInitialize { get; set; }
    public bool IsWakeUp {
        get { return isWakeUp; }
        set { isWakeUp = value; }
    } 
    /// <summary>
    /// IsBroken is the inverse of IsWakeUp, and a broken object no longer enters range.
    /// </summary>
    public bool IsBroken {
        get { return !IsWakeUp; }
        set { IsWakeUp = !value; }
    }
    public System.Collections.IEnumerator[] SequenceUpdater { get; set; }
    GameObject popObject;
    EventManager eventManager;
    CharacterManager characterManager;

    bool isWakeUp = true;
    protected bool IsInRange { get; set; }
    protected bool IsCanCallEvent {
        get {
            return IsInRange 
                && this.EventManager.IsInEvent == false
                && characterManager.Player.IsCanCallEvent;
        }
    }

    protected abstract IEvent GetEvent();

    public EventManager EventManager {
        get {
            return eventManager;
        }
    }

    /// <summary>
    /// Must run before contacts arrive, since the contact handlers use the managers fetched here.
    /// </summary>
    public virtual void InitializeParam(ObjectInitializeManager manager) {
        eventManager = MainGamePersistData.Field.EventManager;
        characterManager = manager.FieldProcess.CharacterManager;

        if(0 < transform.childCount) {
            var popMark = transform.FindChild("Pop");
            if(popMark) {
                popObject = popMark.gameObject;
            }
        }
    }

    public System.Collections.IEnumerator InitializeProcess() {
        PhysicsObject po = GetComponent<PhysicsObject>();
        while(!po.IsPhysicsInitialized) {
            yield return null;
        }
        po.AddBeginContact(this);
        po.AddEndContact(this);
        yield return null;
    }

    public virtual void BeginContact(Box2D.b2Contact contact) {
        UnityEngine.Debug.Log(GameSystem.GameStatus.status.Check(GameStatusFlag.AreaChange));
        // While an event runs, a new contact changes neither range nor the player's flag;
        // EndContact has no such check, so leaving the area still clears them.
        if(eventManager.IsInEvent) return;

        var physicsObject = GetComponent<PhysicsObject>();
        var other = physicsObject.GetOther(contact);
        // An object that is not awake does not enter range, yet the player's IsInEvent is still
        // set.
        if(IsWakeUp && other.CategoryBits == PhysicsObject.CollisionFilterType.PLAYER) {
            SetRange(true);
        }

        // This runs only for a contact with the player.
        if(other.CategoryBits == PhysicsObject.CollisionFilterType.PLAYER) SetPlayerIsIn(true);
    }

    public virtual void EndContact(Box2D.b2Contact contact) {
        var physicsObject = GetComponent<PhysicsObject>();
        var other = physicsObject.GetOther(contact);
        // This runs only if range was set. Only ending a contact with the player clears
        // player.IsInEvent.
        if(IsInRange && other.CategoryBits == PhysicsObject.CollisionFilterType.PLAYER) {
            SetRange(false);
        }

        if(other.CategoryBits == PhysicsObject.CollisionFilterType.PLAYER) SetPlayerIsIn(false);
    }

    void SetPlayerIsIn(bool flag) {
        var player = characterManager.Player;
        if(player) {
            player.IsInEvent = flag;
        }
    }

    public virtual void EventBaseUpdate() { }


    protected void SetRange(bool isInRange) {
        IsInRange = isInRange;
        // The Pop marker, if present, is visible exactly while the player is in range.
        if(popObject) {
            popObject.SetActive(isInRange);
        }
    }
}
