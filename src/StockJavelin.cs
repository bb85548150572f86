/*
 * Turns a group of stock objects into a thrown javelin. OnCreate builds a JavelinObject at rootPos
 * facing the player's direction, and its initialised body is launched horizontally with gravity
 * off. The first solid contact either damages an enemy or sticks the javelin, and it restores
 * gravity. A drop, an enemy hit, a recall or SetBreak only sets untieJavelinRequest, and Update
 * later scatters the objects around the javelin's tail and removes them. Destroy runs the untie at
 * once and then disposes the javelin.
 */
using UnityEngine;
using System;
using Box2D;

public class StockJavelin : GeneratableMoldBase,IBeginContactB2D
{
    public CharacterBase.Dir frontDir { get; private set; }
    readonly float javelinSpeed = 30f;
    JavelinObject javelinObject = new JavelinObject();
    bool isUntie;
    bool untieJavelinRequest;
    ParticleSystem[] trailEffect;
    GameObject trailEffectRoot;
    Player player;

    public StockJavelin(PhysicsObjectManager physicsObjectManager,Player player,Vector3 rootPos):base(physicsObjectManager)
    {
        this.player = player;
        this.rootPos = new Vector2(rootPos.x,rootPos.y);
        IsDisableStateChange = true;
    }
    public override void OnCreate()
    {
        base.OnCreate();
        // The direction is captured once, so later turns of the player do not change flight,
        // effects or the untie offset.
        frontDir = player.FrontDir;
        javelinObject.Create(rootPos,new Vector2(3f, 0.3f), frontDir, this,physicsObjectManager);
        javelinObject.OnDrop += OnDrop;
        javelinObject.OnAttackEvent += OnAttackEvent;
        javelinObject.OnInitialized += OnInitialized;

        trailEffectRoot = player.effect.InstantiateInChildDir("pl_javelin_trail_o", javelinObject.RootObject.transform);
        trailEffect = trailEffectRoot.GetComponentsInChildren<ParticleSystem>();

        player.effect.Instantiate("pl_javelin_shoot_o", javelinObject.RootObject.transform.position, Quaternion.Euler(0,frontDir == CharacterBase.Dir.Right ? 0 : 180,0));
    }

    private void OnInitialized(PhysicsObject obj)
    {
        // The handler unsubscribes itself so the launch settings are applied only once.
        javelinObject.OnInitialized -= OnInitialized;
        obj.LinearVelocity = frontDir == CharacterBase.Dir.Right ? new b2Vec2(javelinSpeed, 0) : new b2Vec2(-javelinSpeed, 0);
        obj.Angle = frontDir == CharacterBase.Dir.Right ? 0 : Mathf.PI;
        // Gravity stays off so the javelin flies level until BeginContact turns it back on.
        obj.body.Body.SetGravityScale(0);
        obj.AddBeginContact(this);
        this.PhysicsObject = obj;
    }

    private void OnAttackEvent(b2Contact contact,IDamageResponder responder)
    {
        var other = javelinObject.physicsObject.GetOther(contact);
        // Only enemy contacts deal damage, at size SS whatever the stock size. The handler then
        // detaches so one javelin damages only once.
        if(other.CategoryBits== PhysicsObject.CollisionFilterType.ENEMY)
        {
            Damage damage = new Damage();
            damage.Contact = contact;
            damage.Attacker = player;
            damage.Size = Stock.Size.SS;
            Damage.Response responce;
            responder.SetDamage(damage, out responce);

            javelinObject.OnAttackEvent -= OnAttackEvent;
            untieJavelinRequest = true;
        }


        EndTrailEffect();
    }

    private void OnStick(b2Contact contact)
    {
        var other = javelinObject.physicsObject.GetOther(contact);
        var fixture = javelinObject.physicsObject.GetOtherFixture(contact);
        // Solid non-enemy fixtures make the javelin stick and stop further attack events.
        if (other.CategoryBits != PhysicsObject.CollisionFilterType.ENEMY && fixture.IsSensor==false)
        {
            javelinObject.CreateStickRequest(contact);
            javelinObject.OnAttackEvent -= OnAttackEvent;

            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PLAYER_JAVELIN_HIT, javelinObject.physicsObject.gameObject);
        }

        EndTrailEffect();

        player.effect.Instantiate("pl_javelin_hit_o",javelinObject.physicsObject.transform.position, Quaternion.Euler(0, frontDir == CharacterBase.Dir.Right ? 0 : 180, 0));

    }

    void EndTrailEffect()
    {
        if (trailEffectRoot)
        {
            foreach (var p in trailEffect)
            {
                p.enableEmission = false;
            }

            // The trail is detached and destroyed after one second so emitted particles fade
            // rather than vanish with the javelin.
            trailEffectRoot.transform.parent = null;
            UnityEngine.Object.Destroy(trailEffectRoot, 1f);
            trailEffectRoot = null;
        }

    }

    void OnDrop()
    {
        javelinObject.OnDrop -= OnDrop;
        untieJavelinRequest = true;
        javelinObject.RemoveChild();
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PLAYER_JAVELIN_CORRUPT, javelinObject.physicsObject.gameObject);
        EndTrailEffect();

        var tr = javelinObject.RootObject.transform;
        player.effect.Instantiate("pl_javelin_corrupt_o", tr.position, tr.rotation);
    }

    public override void Update()
    {
        base.Update();
        javelinObject.Update();
        // Untying happens here rather than in the contact handlers that request it, so objects are
        // moved and removed outside those callbacks.
        if(untieJavelinRequest && !isUntie)
        {
            UntieJavelin(javelinObject.Position);
            if (javelinObject.isStick)
            {
                javelinObject.UnStick();
            }
            untieJavelinRequest = false;
        }
    }
    public override void RecallRequest()
    {
        // The reason is set even while an untie is running, so OnRemove passes later removals to
        // the recall module.
        javelinObject.breakReason = JavelinObject.BreakReason.Recall;
        if (isUntie) return;
        untieJavelinRequest = true;

    }

    public override void Destroy(bool isChange=true)
    {
        // Clearing the property also removes this stock from the body's back-link.
        PhysicsObject=null;
        ResetIncludeObjectPos(javelinObject.Position);
        if (!isUntie)
        {
            UntieJavelin(javelinObject.Position);
        }
        if (javelinObject.isStick)
        {
            javelinObject.UnStick();
        }
        base.Destroy(true);
        // Disposed last because the steps above read the javelin's position and stick state.
        javelinObject.Dispose();
    }

    void UntieJavelin(b2Vec2 pos)
    {
        // The offset turns with the javelin, placing the untie point 1.75 behind its centre;
        // facing left (angle π), it becomes (+1.75, 0).
        var offsetVec = new Vector3(-1.75f, 0, 0);
        var untiePos = Box2D.UtilB2D.ToVector2(pos);
        offsetVec = this.javelinObject.physicsObject.transform.rotation * offsetVec;
        untiePos = untiePos + new Vector2(offsetVec.x, offsetVec.y);

        // isUntie is true only during this call, which makes RecallRequest and Update skip
        // starting another untie.
        isUntie = true;
        ResetIncludeObjectPos(untiePos.ToB2Vec2());
        SetVisibleStockAll(true);
        RemoveAll();
        isUntie = false;
    }

    void ResetIncludeObjectPos(b2Vec2 pos)
    {
        // Objects are spread evenly on a ring of radius 0.5 and move outward at 10 times their
        // offset. For example, 4 objects get 0°, 90°, 180° and 270°, that is (0.5, 0), (0, 0.5),
        // (-0.5, 0) and (0, -0.5), each moving at speed 5.
        float subAngle = 360f / IncludeObject.Count;
        float offsetAngle = 0;
        foreach (var obj in IncludeObject)
        {
            var offsetVec = CalcOffsetVec(subAngle, ref offsetAngle);
            obj.Position = UtilB2D.Add(pos, offsetVec);
            var newVelocity = GetUntieVelocity(offsetVec, subAngle, ref offsetAngle);
            obj.LinearVelocity = newVelocity.ToB2Vec2();
            obj.AngularVelocity = 0;
        }
    }
    static readonly float untieVelocity = 10f;
    static readonly float untiePosOffset = 0.5f;
    static Vector2 GetUntieVelocity(Vector2 offsetVec, float subAngle,ref float offsetAngle)
    {
        return offsetVec * untieVelocity;
    }
    static Vector2 CalcOffsetVec( float subAngle,ref float offsetAngle)
    {
        Vector2 r = new Vector2(untiePosOffset, 0);
        // The vector is rotated before the angle advances, so the first object sits at 0°.
        r = Quaternion.Euler(0, 0, offsetAngle) * r;
        offsetAngle = offsetAngle + subAngle;
        return r;
    }

    protected override void OnRemove(PhysicsObject stock)
    {
        base.OnRemove(stock);

        if(javelinObject.breakReason == JavelinObject.BreakReason.Recall)
        {
            player.recallModule.Recall(stock);
        }
    }
    public void SetBreak()
    {
        if (javelinObject.isStick)
        {
            javelinObject.UnStick();
        }
        untieJavelinRequest = true;

    }

    public void BeginContact(b2Contact contact)
    {
        var fixture = javelinObject.physicsObject.GetOtherFixture(contact);
        // Sensor fixtures are ignored. The first solid contact unregisters this handler, so
        // sticking happens only once, and gravity is restored so the javelin falls.
        if (fixture.IsSensor == false)
        {
            javelinObject.physicsObject.RemoveBeginContact(this);
            OnStick(contact);
            javelinObject.physicsObject.body.Body.SetGravityScale(1);
        }
    }
}
