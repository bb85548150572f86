using System;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class StockRubberBall : AttackableStock
{
    public bool IsGeneratedPlayer { get { return isGeneratedPlayer; } private set { isGeneratedPlayer = value; } }
    public bool IsNoCerateNewStockBall { get { return isNoCerateNewStockBall; } set { isNoCerateNewStockBall = value; } }
    bool isGeneratedPlayer;
    bool isNoCerateNewStockBall = false;
    Frame autoDestroyCount = new Frame(1800);
    public PhysicsObject RootPhysicsObject { get { return PhysicsObject; } }

    public Box2D.b2Vec2 initVelocity = new Box2D.b2Vec2();

    GameObject[] frontImage = new GameObject[(int)EffectSize.Count];



    public StockRubberBall( PhysicsObjectManager physicsObjectManager, Player player, bool isControlPlayer,bool isGeneratedPlayer)
        : base(physicsObjectManager, player, "StockRubberBall", PhysicsObject.CollisionFilterType.FALL_OBJ_GRP
            )
    {
        IsControlPlayer = isControlPlayer;
        this.isGeneratedPlayer = isGeneratedPlayer;
        isDisableFall = true;
    }

    public void CopyDynamicBodyParam(Vector2 pos, Vector2 LinearVelocity)
    {
        rootPos= pos;
        initVelocity.x = LinearVelocity.x;
        initVelocity.y = LinearVelocity.y;
    }

    protected override void CreateRootObject(PhysicsObjectManager physicsObjectManager, string rootName, PhysicsObject.CollisionFilterType layer)
    {
        base.CreateRootObject(physicsObjectManager, rootName, layer);

        for (int i = 0; i < (int)EffectSize.Count; i++)
        {
            frontImage[i] = (UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.GameObject)UnityEngine.Resources.Load("Prefabs/Gimmick/RubberBall/RubberBall_" + ((EffectSize)i).ToString() + "_00"));
            frontImage[i].transform.parent = RootObject.transform;
            frontImage[i].transform.localPosition = new Vector3(0f, 0f, 1.1f);
            frontImage[i].transform.localScale = Vector3.one;
        }
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_RUBBERFALL_TOUCH, PhysicsObject.gameObject);
    }

    protected override void InitAttacker(PhysicsObject po)
    {
        base.InitAttacker(po);

        GimmickBall gimmickBall = RootObject.AddComponent<GimmickBall>();
        gimmickBall.initVelocity = initVelocity;
        gimmickBall.ForceInitialize();
        PhysicsObject.body.Body.SetAngularDamping(0.8f);
    }

    protected override bool SetStockBallRadius(float radius)
    {
        if (base.SetStockBallRadius(radius))
        {
            RootObject.transform.localScale = new Vector3(currentRadius * 2, currentRadius * 2, 1);
            return true;
        }
        return false;
    }

    public override void SetControlPlayer(bool isControlPlayer)
    {
        base.SetControlPlayer(isControlPlayer);

        if (isControlPlayer == false)
        {
            PhysicsObject.SetCollisionFilterType( PhysicsObject.CollisionFilterType.FALL_OBJ_GRP);
            var attackerObject = PhysicsObject.GetComponent<StockAttackerObject>();
            attackerObject.IsDisable = true;
        }
    }

    public override void RecallRequest()
    {
        if (!IsControlPlayer)
        {
            Destroy(true);
        }
    }

    protected override void OnRemove(PhysicsObject stock)
    {
        stock.gameObject.SetActive(true);
        base.OnRemove(stock);

        if (StockCount <= 1)
        {
            if (!IsNoCerateNewStockBall && this.isCurrent)
            {
                player.stockManager.AddNewStockBall();
                IsNoCerateNewStockBall = true;
            }
        }
        stock.gameObject.SetActive(true);
     
    }

    protected override void OnAdd(PhysicsObject stock)
    {
        stock.gameObject.SetActive(false);

        base.OnAdd(stock);
        stock.stockParam.nanomachine.SetAlive();
        RefleshFrontImageSize();
        stock.gameObject.SetActive(false);
    }

    public override void OnBreak()
    {
        IsNoCerateNewStockBall = true;
        base.OnBreak();
    }

    public override void Destroy(bool isChange=true)
    {
        IsNoCerateNewStockBall = true;
        base.Destroy(true);
    }


    protected override void SetFixtureParam()
    {
        CircleFixtureB2D fix = PhysicsObject.GetComponent<CircleFixtureB2D>();
        fix.Density = 80;
        fix.Friction = 0.4f;
        fix.Restitution = 0.6f;
    }

    protected override float CalcStockRadius()
    {
        switch (StockSize)
        {
            case Size.S:
                return 0.5f;
            case Size.M:
                return 0.75f;
            case Size.L:
                return 1.0f;
            default:
                return 0.5f;
        }
    }

    void RefleshFrontImageSize()
    {
        SetActiveAllFrontImage(false);
        switch (StockSize)
        {
            case Size.S:
                frontImage[(int)EffectSize.S].SetActive(true);
                break;
            case Size.M:
                frontImage[(int)EffectSize.M].SetActive(true);
                break;
            case Size.L:
                frontImage[(int)EffectSize.L].SetActive(true);
                break;
            default:
                break;
        }
    }

    void SetActiveAllFrontImage(bool isActive)
    {
        foreach (var image in frontImage)
        {
            image.SetActive(isActive);
        }
    }
    public override void Update()
    {
        base.Update();

        if (isCurrent == false)
        {
            autoDestroyCount--;
            if (autoDestroyCount.IsPositive == false)
            {
                var attacker = PhysicsObject.GetComponent<GimmickBall>();
                attacker.disableBounce = true;
                Destroy(true);
            }
        }
    }
    public override void OnCreate()
    {
        base.OnCreate();
        string effectName = Stock.SelectFromSize(StockSize, "pl_stock_rubber_s_o", "pl_stock_rubber_m_o", "pl_stock_rubber_l_o");
        player.effect.InstantiateInChild(effectName, RootObject.transform);
        RefleshFrontImageSize();
    }

    enum EffectSize
    {
        S, M, L, Count
    }
}
