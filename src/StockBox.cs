/*
 * A stock that gathers objects into one square physics body. Setup creates a box fixture and
 * sprite sized by StockSize at the given position, and zeroes every offset so gathered objects
 * target the box centre instead of spreading around it. Added objects are hidden while inside.
 * Removed ones are shown again and dropped at a random point near the box; when the box was broken
 * by explosion, they are also thrown outward. Once physics is initialised, Update keeps rootPos in
 * step with the box body.
 */
using System;
using UnityEngine;


public class StockBox : GatherStockBase
{
    public PhysicsObject RootPhysicsObject { get { return PhysicsObject; } }
    Player player;
    float boxSideLength;
    public bool IsExplotionBreak;
    public StockBox( PhysicsObjectManager physicsObjectManager, Player player) : base(physicsObjectManager)
    {
        AttackableStock.InitializeOffsetList(ref offsetList);
        this.player = player;
    }
    /// <summary>
    /// StockSize must already be set, since the side length and sprite are chosen from it.
    /// </summary>
    public Vector2 Setup(Vector2 rootPos)
    {
        CreateRootObject(physicsObjectManager, rootPos);
        ConvertOffsetToBox();
        return rootPos;
    }

    public override void Update()
    {
        // Skipped until the physics body is initialised; after that, rootPos follows the body's
        // position before the follow velocity is updated.
        if (!PhysicsObject.IsPhysicsInitialized)
        {
            return;
        }
        rootPos = Box2D.UtilB2D.ToVector2(PhysicsObject.Position);
        UpdateFollowVelocity();

    }
    protected void CreateRootObject(PhysicsObjectManager physicsObjectManager, Vector2 rootPos)
    {
        CreateNewRootObject("StockBox");
        RootObject.transform.position = rootPos;
        PhysicsObject=physicsObjectManager.CreatePhysicsObject<BoxFixtureB2D>(RootObject, PhysicsObject.CollisionFilterType.LOCK_OBJ);
        var fixture = RootObject.GetComponent<BoxFixtureB2D>();

        // The side length is kept in a field because OnContact also uses it to find the box's
        // bottom edge.
        boxSideLength = CalculateBoxSideLenght();
        fixture.Size = new Vector2(boxSideLength, boxSideLength);
        fixture.Restitution = 0;
        fixture.Friction = 1;
        // The fixture is sized and given zero bounce and full friction before the object is
        // registered with the manager.
        physicsObjectManager.AddPhysicsObject(PhysicsObject);

        var sr = RootObject.AddComponent<SpriteRenderer>();
        sr.sprite = LoadSprite();
        ContactSoundEffectLock.AddContactSELock(RootObject, this.StockSize, OnContact);
    }

    private Sprite LoadSprite()
    {
        switch (StockSize)
        {
            case Stock.Size.S:
                return Resources.Load<Sprite>(@"Sprites/Player/lock_s_00");
            case Stock.Size.M:
                return Resources.Load<Sprite>(@"Sprites/Player/lock_m_00");
            case Stock.Size.L:
                return Resources.Load<Sprite>(@"Sprites/Player/lock_l_00");
            default:
                return Resources.Load<Sprite>(@"Sprites/Player/lock_s_00");
        }
    }

    void OnContact()
    {
        var pos = this.PhysicsObject.transform.position;
        // Half the side length below the centre is the bottom edge: an M box (1.8) spawns its
        // landing effect 0.9 below centre. Sizes other than S, M and L spawn no effect.
        pos.y -= this.boxSideLength / 2;
        switch (StockSize)
        {
            case Stock.Size.S:
                player.effect.Instantiate("pl_lock_landing_s_o", pos);
                break;
            case Stock.Size.M:
                player.effect.Instantiate("pl_lock_landing_m_o", pos);
                break;
            case Stock.Size.L:
                player.effect.Instantiate("pl_lock_landing_l_o", pos);
                break;
        }
    }
    float CalculateBoxSideLenght()
    {
        switch (StockSize)
        {
            case Stock.Size.S:
                return 1.0f;
            case Stock.Size.M:
                return 1.8f;
            case Stock.Size.L:
                return 2.4f;
        }

        // Any size outside S, M and L falls back to the S side length of 1.0.
        return 1.0f;
    }
    void ConvertOffsetToBox()
    {
        for (int i = 0; i < offsetList.Count; i++)
        {
            offsetList[i] = Vector2.zero;
        }
    }
    public override void RecallRequest()
    {
        ExplotionDestroy();
    }
    protected override void OnAdd(PhysicsObject stock)
    {
        base.OnAdd(stock);
        stock.gameObject.SetActive(false);
    }
    protected override void OnRemove(PhysicsObject stock)
    {
        stock.gameObject.SetActive(true);
        base.OnRemove(stock);

        // The drop point is within ±1 of the box centre on each axis, and the body is woken so it
        // starts simulating at once.
        var pos = 
            new Vector2( PhysicsObject.Position.x + UnityEngine.Random.Range(-1.0f,1.0f)
                        ,PhysicsObject.Position.y + UnityEngine.Random.Range(-1.0f, 1.0f));
        stock.Position = Box2D.UtilB2D.ToB2Vec2(pos);
        stock.body.Body.SetAwake(true);
        stock.UpdateObject();

        if (IsExplotionBreak)
        {
            var boxOrigin = Box2D.UtilB2D.ToVector2(PhysicsObject.Position);
            // The direction runs from the box centre to the drop point and is scaled to speed 2.5.
            // For example, an offset of (0.3, -0.4) gives velocity (1.5, -2.0). A zero offset
            // normalises to zero, so the object gets no push.
            var dirVec = (pos - boxOrigin).normalized *2.5f;
            stock.LinearVelocity = new Box2D.b2Vec2(dirVec.x, dirVec.y);
            stock.AngularVelocity = UnityEngine.Random.Range(-10, 10);
        }

    }
    public void ExplotionDestroy()
    {
        // The flag is set before Destroy so that any OnRemove run during the break throws objects
        // outward.
        IsExplotionBreak = true;
        Destroy(true);
    }
}
