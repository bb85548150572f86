/*
 * Registers the scene's physics objects with a Box2D manager at startup and runs them every frame.
 * InitializeProcess takes the PhysicsObject components the field's decoder collected, initializes
 * and registers each one, and then initializes the Box2D side as a whole. Objects created later
 * are queued by AddPhysicsObject and registered at the start of the next update pass. Each update
 * pass updates every object and then applies pending fixture, joint and body deletions. It ends by
 * destroying the objects whose deletion is both requested and allowed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// 物理オブジェクトの製造と管理をします
/// </summary>
public class PhysicsObjectManager: MainGameChildProcessBase
{
    /// <summary>
    /// Box2Dマネージャ
    /// </summary>
    private IBox2DManager box2DManager;

    /// <summary>
    /// フィールドプロセス
    /// </summary>
    private FieldProcess field;

    /// <summary>
    /// オブジェクトマネージャが管理しているリスト
    /// </summary>
    private List<PhysicsObject> objectList = new List<PhysicsObject>();

    /// <summary>
    /// 追加リクエスト用のリスト
    /// </summary>
    private List<PhysicsObject> addReqObjectList = new List<PhysicsObject>();

    /// <summary>
    /// 初期化指定オブジェクトタイプリストを返します
    /// </summary>
    /// <returns>初期化指定オブジェクトタイプリスト</returns>
    public override Type[] GetCollectinoComponentType()
    {
        Type[] ret =
        {
            typeof (PhysicsObject),
        };

        return ret;
    }

    /// <summary>
    /// 物理オブジェクトを管理するプロセス
    /// </summary>
    public PhysicsObjectManager(string processName, IBox2DManager box2DManager, FieldProcess field)
        : base(processName, field.Decoder)
    {
        this.box2DManager = box2DManager;
        this.field = field;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <returns>IEnumerator</returns>
    protected override System.Collections.IEnumerator InitializeProcess()
    {
        // This indexes the decoder's dictionary directly, so PhysicsObject must be among the
        // collected types or the lookup throws KeyNotFoundException.
        List<Component> componentList = field.Decoder.GetCollectObjectList()[typeof(PhysicsObject)];

        foreach (PhysicsObject po in componentList)
        {
            // Unity's implicit bool is false for components destroyed since collection, so those
            // entries are skipped.
            if (po)
            {
                po.Initialize();
                box2DManager.AddObject(po);
                objectList.Add(po);

                // The enemy damage component is initialized only after its physics object has been
                // registered.
                EnemyDamageObject dmgObj = po.gameObject.GetComponent<EnemyDamageObject>();
                if (dmgObj)
                {
                    dmgObj.Initialize();
                }
            }
        }

        // The yield puts InitializeAll in the next frame, after every collected object has been
        // added above.
        yield return null;

        box2DManager.InitializeAll();
        yield return null;
    }

    /// <summary>
    /// 物理オブジェクトを生成します
    /// </summary>
    /// <typeparam name="FixtureType">フィクスチャタイプ</typeparam>
    /// <param name="baseObject">ベースのオブジェクト</param>
    /// <param name="type">衝突タイプ</param>
    /// <returns>生成したクラス</returns>
    public PhysicsObject CreatePhysicsObject<FixtureType>(
        GameObject baseObject,
        PhysicsObject.CollisionFilterType type)
        where FixtureType : FixtureB2D
    {
        // Only the components are attached here; the object reaches Box2D once it is passed to
        // AddPhysicsObject or InitPhysicsObject.
        PhysicsObject obj = baseObject.AddComponent<PhysicsObject>();
        baseObject.AddComponent<BodyB2D>();
        baseObject.AddComponent<FixtureType>();
        obj.SetCollisionFilterType(type);

        return obj;
    }

    /// <summary>
    /// 物理オブジェクトを追加リクエストを投げます
    /// </summary>
    /// <param name="po">物理オブジェクトのコンポーネント</param>
    public void AddPhysicsObject(PhysicsObject po)
    {
        // Initialize runs at once, but Box2D registration waits for the next update pass.
        po.Initialize();
        // Inserting at index 0 keeps the newest request first, and the backward loop in
        // ApplyPhysicsObjectAddRequest then registers the oldest first: adding A then B gives [B,
        // A], so A is registered before B.
        addReqObjectList.Insert(0, po);
    }

    /// <summary>
    /// 物理オブジェクトを初期化します
    /// </summary>
    /// <param name="po">物理オブジェクトのコンポーネント</param>
    public void InitPhysicsObject(PhysicsObject po)
    {
        // Unlike AddPhysicsObject, this adds to objectList immediately, so it must not be called
        // while UpdateProcess is enumerating objectList.
        box2DManager.AddObject(po);
        box2DManager.InitializeQuick(po);
        objectList.Add(po);
        po.SetInitialized();
        po.CallOnInitialized();
    }

    /// <summary>
    /// ナノマシン噴射イベント
    /// </summary>
    /// <param name="center">中心座標</param>
    /// <param name="range">範囲</param>
    public void SprashNanoMachine(Vector2 center, float range = 3.0f)
    {
        foreach (PhysicsObject po in objectList)
        {
            // Only the x and y of the position count. With center (0,0) and range 3, an object at
            // (2,2) is about 2.83 away and is marked.
            if (
                CheckSticksNanoMachine(po) == true
                && Vector2.Distance(center, po.transform.position) <= range)
            {
                po.dropPieceParam.isNanomachine = true;

                // Only root objects get IsSticking; children are marked for drop pieces and
                // retextured, but not made sticky.
                if (po.transform.parent == null)
                {
                    po.stockParam.nanomachine.IsSticking = true;
                }

                CombineBase.SetNanoMachineTexture(po.gameObject);
            }
        }
    }

    /// <summary>
    /// ナノマシンで染まるか判別します
    /// </summary>
    /// <param name="obj">chk</param>
    /// <returns>染まる場合true / 染まらない場合False</returns>
    private bool CheckSticksNanoMachine(PhysicsObject obj)
    {
        return
            obj.GetComponent<CombineBase>() == null
            && (obj.CategoryBits == PhysicsObject.CollisionFilterType.FALL_OBJ
                || obj.CategoryBits == PhysicsObject.CollisionFilterType.FALL_OBJ_GRP);
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <returns>IEnumerator</returns>
    protected override System.Collections.IEnumerator UpdateProcess()
    {
        while (true)
        {
            // Queued additions are applied before the foreach, so objectList does not change while
            // it is enumerated.
            ApplyPhysicsObjectAddRequest();

            // リストの全部の物理オブジェクトに対して
            foreach (PhysicsObject obj in objectList)
            {
                obj.UpdateObject();

                // The body update is skipped once the body is pending deletion or before physics
                // initialization has finished.
                if (obj.body.DestroyReq == false && obj.IsPhysicsInitialized == true)
                {
                    obj.body.UpdateBody();
                }

                obj.ApplyTmpVelocity();
                // Fixture deletion goes through po.body, so it has to run before
                // ApplyBodyDeleteRequest destroys that body.
                ApplyFixtureDeleteRequest(obj);
                ApplyJointDeleteRequest(obj);
                ApplyBodyDeleteRequest(obj);
            }
            // Whole objects are removed only after the loop, again to keep objectList unchanged
            // during enumeration.
            ApplyPhysicsObjectDeleteRequest();
            yield return null;
        }
    }

    /// <summary>
    /// ジョイントの削除リクエストの処理
    /// </summary>
    /// <param name="po">物理オブジェクト</param>
    private void ApplyJointDeleteRequest(PhysicsObject po)
    {
        foreach (var joint in po.joints)
        {
            // A joint is released when it is marked itself or when its whole object is marked, but
            // only once IsCanDestroy allows it.
            if (joint.DestroyReq == true || po.DestroyReq == true)
            {
                if (po.IsCanDestroy == true && joint.Joint != null)
                {
                    box2DManager.DeleteJoint(joint);
                    // Clearing Joint stops a second DeleteJoint on later frames, because
                    // Object.Destroy only takes effect at the end of the frame.
                    joint.Joint = null;

                    UnityEngine.Object.Destroy(joint);
                }
            }
        }
    }

    private static void ApplyFixtureDeleteRequest(PhysicsObject po)
    {
        foreach (var fixture in po.fixtures)
        {
            if (fixture.DestroyReq == true && po.IsCanDestroy == true && fixture.Fixture != null)
            {
                po.body.DestroyFixture(fixture);
                fixture.Fixture = null;
                UnityEngine.Object.Destroy(fixture);
            }
        }
    }

    private void ApplyBodyDeleteRequest(PhysicsObject po)
    {
        // After Destroy takes effect the body compares as null, so the same body is not deleted
        // twice.
        if (po.body && po.body.DestroyReq == true && po.IsCanDestroy == true)
        {
            box2DManager.DeleteBody(po.body);

            UnityEngine.Object.Destroy(po.body);
        }
    }

    /// <summary>
    /// 物理オブジェクトの追加リクエスト
    /// </summary>
    private void ApplyPhysicsObjectAddRequest()
    {
        // Walking backward lets Remove shrink the list without skipping entries.
        for (int i = addReqObjectList.Count - 1; i >= 0; i--)
        {
            PhysicsObject po = addReqObjectList[i];
            InitPhysicsObject(po);

            addReqObjectList.Remove(po);
        }
    }

    /// <summary>
    /// 物理オブジェクトの削除リクエスト
    /// </summary>
    private void ApplyPhysicsObjectDeleteRequest()
    {
        // Walking backward keeps RemoveAt from shifting indices that have not been visited yet.
        for (int i = objectList.Count - 1; i >= 0; i--)
        {
            if (objectList[i].DestroyReq == true && objectList[i].IsCanDestroy == true)
            {
                PhysicsObject po = objectList[i];
                objectList.RemoveAt(i);

                // Destroying the GameObject also destroys its remaining components, including the
                // PhysicsObject itself.
                UnityEngine.Object.Destroy(po.gameObject);
            }
        }
    }
}
