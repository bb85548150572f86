/*
 * Skill chip pickup capsule. When the player's body touches it, it takes a chip count from its
 * prefab name, logs it, leaves a copy of its particle child playing the "Get" animation under its
 * own parent, and destroys its physics object. It can be set up through InitializeParam and then
 * InitializeProcess, which waits for physics. It can also be set up at once through
 * ForceInitialize, which initializes physics itself and zeroes the velocity.
 */
using UnityEngine;
using System.Collections;
using Box2D;

public class GimmickSkillChipCapsule : MonoBehaviour, IBeginContactB2D, IInitializableObject
{
    protected PhysicsObject PhysicsObject { get; private set; }

    private enum SkillChipType
    {
        Small,
        Medium,
        Large,
        Max
    };

    /// <summary>
    /// Chip counts, indexed by the two-digit suffix of the prefab name.
    /// </summary>
    private int[] skillChips = { 1, 5, 10 };

    public bool IsEndInitialize { get; set; }
    public IEnumerator[] SequenceUpdater { get; set; }

    private GimmickSkillChipCapsule()
    {
    }

    public void ForceInitialize()
    {
        this.PhysicsObject = GetComponent<PhysicsObject>();
        this.PhysicsObject.Initialize();

        this.PhysicsObject.AddBeginContact(this);
        this.PhysicsObject.LinearVelocity = new b2Vec2(0, 0);
    }

    public void InitializeParam(ObjectInitializeManager manager)
    {
        this.PhysicsObject = GetComponent<PhysicsObject>();
    }

    public IEnumerator InitializeProcess()
    {
        while (this.PhysicsObject == null || !this.PhysicsObject.IsPhysicsInitialized)
        {
            yield return null;
        }
        this.PhysicsObject.AddBeginContact(this);

        yield return null;
    }

    /***
    * GetSkillChip
    * 
    * スキルチップ取得に応じた取得ディスクを返す
    */
    private int GetSkillChip(ObjResourceHeader header)
    {
        string prefabName = header.prefabName;
        // Example: a name ending in 01 parses to 1 and returns 5. A suffix of 03 or more,
        // non-digit characters, or a name shorter than two characters throws.
        string serial = prefabName.Substring(prefabName.Length - 2);

        return skillChips[int.Parse(serial)];
    }

    public void BeginContact(b2Contact contact)
    {
        // Inactive capsules ignore contacts.
        if (!gameObject.activeInHierarchy) return;

        FixtureB2D fixture = this.PhysicsObject.GetOtherFixture(contact);
        PhysicsObject other = fixture.GetComponent<PhysicsObject>();

        // プレイヤー以外の接触を除外
        if (other.CategoryBits != PhysicsObject.CollisionFilterType.PLAYER) return;

        // カプセルの処理
        int value = GetSkillChip(gameObject.GetComponent<ObjResourceHeader>());
        Debug.Log((value + " SkillChip Get"));

        Transform particle = this.transform.GetChild(0);
        // The child is detached with its world pose kept, the clone is made from it and placed
        // under the capsule's parent, and then the child is put back. The clone is therefore not a
        // child of the capsule.
        particle.SetParent(this.transform.parent,true);

        Transform newParticle = Transform.Instantiate(particle) as Transform;
        newParticle.SetParent(this.transform.parent);
        newParticle.localScale = particle.localScale;
        newParticle.localPosition = particle.localPosition;

        particle.SetParent(this.transform,true);

        Animator animator = newParticle.gameObject.GetComponent<Animator>();
        animator.Play("Get");

        this.PhysicsObject.DestroyPhysicsObject();
    }
}
