/*
 * Base for stock groups. It holds the group's body and root position and changes each object's
 * physics and sound settings as it joins or leaves. Added objects become STOCK_OBJ with durability
 * 2 and muted contact sound, and removal restores the saved category and sound. AddDamage spends a
 * hit on objects in order and returns those worn out, and SetRemoveForce throws removed objects
 * upward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StockMold:Stock
{
    public Vector2 rootPos { get; protected set; }
    public bool isCurrent { get; set; }
    public bool IsDisableStateChange { get; set; }
    public event Action<StockMold> OnBreakEvent;


    public static readonly int defaultDurability=2;

    public bool IsDestroyed { get { return isDestroyed; }set { isDestroyed = value; } }
    bool isDestroyed;

    public static readonly float maxRemoveLinearVelocity = 10;
    public static readonly float maxRemoveAngularVelocity = 10;

    public PhysicsObject PhysicsObject
    {
        get { return physicsObject; }
        // The setter maintains the body's stock back-link: a non-null value is linked to this
        // mold, and null unlinks the previous body.
        protected set
        {
            if (value)
            {
                value.stock = this;
            }
            else
            {
                if(physicsObject)physicsObject.stock = null;
            }
            physicsObject = value;
        }
    }
    PhysicsObject physicsObject;


    public StockMold(PhysicsObjectManager physicsObjectManager) : base(physicsObjectManager)
    {
        
    }

    public virtual void Update()
    {

    }

    public virtual void Destroy(bool isChange = true)
    {
        // IsDestroyed makes repeat calls do nothing.
        if (!IsDestroyed)
        {

            RemoveAll();

            IsDestroyed = true;
        }
    }

    public virtual void RecallRequest()
    {

    }
    protected void SetStockBallObjectParam(PhysicsObject stock)
    {
        // The original category is saved so RemoveStockBallObjectParam can restore it.
        stock.stockParam.defaultCategoryBits = stock.CategoryBits;
        stock.SetCollisionFilterType( PhysicsObject.CollisionFilterType.STOCK_OBJ);

        stock.stockParam.parentStock = this;

        stock.stockParam.durability = defaultDurability;

        var se = stock.GetComponent<ContactSoundEffect>();
        if (se)
        {
            se.IsEnable = false;
        }
    }
    protected void RemoveStockBallObjectParam(PhysicsObject stock)
    {
        stock.stockParam.parentStock = null;
        stock.stockParam.durability = 0;

        stock.SetCollisionFilterType(stock.stockParam.defaultCategoryBits);

        var se = stock.GetComponent<ContactSoundEffect>();
        if (se)
        {
            se.IsEnable = true;
        }
    }
    protected override void OnAdd(PhysicsObject stock)
    {
        SetStockBallObjectParam(stock);
        // Subscribed so that an object asking to be destroyed is first removed from this group.
        stock.OnDestroyRequest += StockOnDestroyRequest;
    }

    private void StockOnDestroyRequest(PhysicsObject obj)
    {
        Remove(obj);
        obj.OnDestroyRequest -= StockOnDestroyRequest;
    }

    protected override void OnRemove(PhysicsObject stock)
    {
        stock.OnDestroyRequest -= StockOnDestroyRequest;
        RemoveStockBallObjectParam(stock);
    }

    public virtual void OnCreate()
    {

    }


    public virtual void OnBreak()
    {
        if (OnBreakEvent != null)
        {
            OnBreakEvent(this);
        }
    }

    public List<PhysicsObject> AddDamage(Damage.Response response)
    {
        List<PhysicsObject> r = new List<PhysicsObject>();

        // Crash sizes below 1 do no damage and return an empty list.
        if ((int)response.CrashSize < 1) return r;
        int stockDamageSize = GetStockDamageSize(response);

        int crashLength = Stock.includeObjectCountTable[stockDamageSize];

        // Points are spent on objects in order. For example, a crash length of 3 over two objects
        // of durability 2 wears out the first (1 point left) and drops the second to 1, so only
        // the first is returned. Objects already at 0 take no points but are returned again.
        foreach (var stock in IncludeObject)
        {
            crashLength = SetDamage(crashLength, stock);
            if (stock.stockParam.durability <= 0)
                r.Add(stock);
            if (crashLength == 0)
                break;
        }

        return r;
    }

    static int GetStockDamageSize(Damage.Response response)
    {
        int stockDamageSize = (int)response.CrashSize;

        if (response.IsTrialStrength)
        {
            // Trial strength raises the size by one level, capped at 3: 1 becomes 2, and 3 stays
            // 3.
            stockDamageSize = stockDamageSize == 3 ? stockDamageSize : stockDamageSize + 1;
        }

        return stockDamageSize;
    }

    static int SetDamage(int damagePoint, PhysicsObject stock)
    {
        int remainingPoint = damagePoint;
        // The remaining points are whatever exceeds the durability, and durability falls by the
        // full amount; both are clamped at 0.
        remainingPoint -= stock.stockParam.durability;

        stock.stockParam.durability -= damagePoint;
        remainingPoint = Mathf.Max(0, remainingPoint);
        stock.stockParam.durability = Mathf.Max(0, stock.stockParam.durability);

        return remainingPoint;
    }

    protected static void SetRemoveForce(PhysicsObject stock)
    {
        // The int overload of Random.Range excludes its maximum, so the tilt from straight up is a
        // whole number of degrees from -45 to 44, and the speed is always 10.
        float randmAngle = UnityEngine.Random.Range(-45, 45);
        stock.AngularVelocity = UnityEngine.Random.Range(-maxRemoveAngularVelocity, maxRemoveAngularVelocity);
        Vector2 linearVec = Quaternion.Euler(0, 0, randmAngle) * Vector2.up;
        stock.LinearVelocity= (linearVec * maxRemoveLinearVelocity).ToB2Vec2();
        return;
    }
}


[Serializable]
public class StockableObjectParam
{
    public StockableObjectParam()
    {

    }
    public StockMold parentStock;
    public int durability;
    public bool isDisableRecall;
    public bool IsInStock
    {
        get
        {
            // An object counts as in a stock exactly while parentStock is set.
            return parentStock != null;
        }
    }
    public PhysicsObject.CollisionFilterType defaultCategoryBits;

    public RecallData recallData = new RecallData();
    public Nanomachine nanomachine = new Nanomachine();

    public struct RecallData
    {
        public bool isEndRecall;
        public int frame;
        public bool isRecalling;
        public void Clear()
        {
            isEndRecall = false;
            frame = 0;
            isRecalling = false;
        }
    }
}
