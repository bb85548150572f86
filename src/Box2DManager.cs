using System.Collections.Generic;
using Box2D;

/// <summary>
/// Box2dのシミュレーションを行う世界を管理する
/// </summary>

class Box2DManager : ProcessBase, IBox2DManager
{
    // 物理処理をするオブジェクトのリスト
    List<IBox2D> physicsObjectList = new List<IBox2D>();

    // ワールド
    WorldB2D world = new WorldB2D();

    //コンストラクタ
    //引数      : processName  プロセスの名前
    //戻り値    : なし
    public Box2DManager(string processName)
        : base(processName)
    {
    }

    //物理処理をするオブジェクトを登録する
    //引数      : obj   物理処理をするオブジェクト
    //戻り値    : なし
    public void AddObject(IBox2D obj)
    {
        physicsObjectList.Add(obj);
    }

    /// <summary>
    /// Removes the body from the world when asked.
    /// </summary>
    public void DeleteBody(BodyB2D body)
    {
        world.DestroyBody(body);
    }

    public void DeleteJoint(JointB2D joint)
    {
        world.DestroyJoint(joint);
    }

    //初期化処理
    //引数      : なし
    //戻り値    : なし
    protected override System.Collections.IEnumerator InitializeProcess()
    {
        world.Initialize();
        yield return null;
    }

    /// <summary>
    /// 登録してあるすべてのオブジェクトを初期化する
    /// </summary>
        public void InitializeAll()
    {
        // 最初に物理ボディを作る
        foreach (var item in physicsObjectList)
        {
            InitializeBody(item);
        }
        // 次にジョイントを作る
        foreach (var item in physicsObjectList)
        {
            InitializeJoint(item);
        }
        foreach (var item in physicsObjectList)
        {
            item.SetInitialized();
        }
    }

    /// <summary>
    /// Sets up one object right away, body then joint; it is not marked initialized here.
    /// </summary>
    public void InitializeQuick(IBox2D obj)
    {
        InitializeBody(obj);
        InitializeJoint(obj);
    }

    private void InitializeBody(IBox2D obj)
    {
        obj.InitializeBody(world.World);
    }

    private void InitializeJoint(IBox2D obj)
    {
        obj.InitializeJoint(world.World);
    }

    //物理シミュレーションを更新する
    //引数      : なし
    //戻り値    : なし
	protected override System.Collections.IEnumerator UpdateProcess()
    {
        while (true)
        {
            world.Step();
            yield return null;
        }
    }

    //Raycastを行う
    //引数      : callback  物理が衝突したときに呼ばれるファンクション
    //          : point1    レイキャストの始点(ワールド座標系)
    //          : point2    レイキャストの終点(ワールド座標系)
    //戻り値    : なし
    public void RayCast(b2RayCastCallback callback, b2Vec2 point1, b2Vec2 point2)
    {
        b2RayCastCallback.SetRayCastCallback(callback);
        world.World.RayCast(callback, point1, point2);
    }

    //QueryAABBを行う
    //引数      : callback  物理が衝突したときに呼ばれるファンクション
    //          : aabb      検索する範囲(ワールド座標系)
    //戻り値    : なし
    public void QueryAABB(b2QueryCallback callback, b2AABB aabb)
    {
        b2QueryCallback.SetQueryCallback(callback);
        world.World.QueryAABB(callback, aabb);
    }
}
