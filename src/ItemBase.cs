/*
 * Base for pickup items. The constructor creates the subclass's Action iterator. InitializeParam
 * caches the managers and the physics object. InitializeProcess waits for physics and the
 * character manager before subscribing to contacts. The item adds itself to the field object
 * manager only when the player's main body touches it, and MoveNext steps Action.
 */
using UnityEngine;
using System.Collections;
using Box2D;

public abstract class ItemBase : MonoBehaviour, IBeginContactB2D, IFieldObject, IInitializableObject
{
    private FieldObjectManager fieldObjectManager;
    protected PhysicsObject PhysicsObject { get; private set; }
    protected CharacterManager characterManager { get; private set; }

    protected IEnumerator Updater
    {
        private get;
        set;
    }
    public bool IsEndInitialize { get; set; }
    public IEnumerator[] SequenceUpdater { get; set; }

    protected abstract IEnumerator Action();

    public ItemBase()
    {
        // Calling the abstract Action here only creates the iterator; its body first runs on
        // MoveNext.
        this.Updater = this.Action();
    }

    public virtual void InitializeParam(ObjectInitializeManager manager)
    {
        this.fieldObjectManager = manager.FieldObjectManager;
        this.PhysicsObject = GetComponent<PhysicsObject>();
        this.characterManager = manager.CharacterManager;
    }

    public virtual IEnumerator InitializeProcess()
    {
        while (this.PhysicsObject == null || !this.PhysicsObject.IsPhysicsInitialized)
        {
            yield return null;
        }

        // BeginContact reads characterManager.Player, so contacts are not subscribed until the
        // characters are initialized.
        while (!this.characterManager.IsInitialized)
        {
            yield return null;
        }
        this.PhysicsObject.AddBeginContact(this);
    }

    public void BeginContact(b2Contact contact)
    {
        PhysicsObject other = this.PhysicsObject.GetOther(contact);
        if (other == this.characterManager.Player.MainBody)
        {
            // Each such contact calls Add again.
            this.fieldObjectManager.Add(this);
        }
    }

    public bool MoveNext()
    {
        return this.Updater.MoveNext();
    }
}
