/*
 * Turns a land combine into a static Box2D body. It adds the body, rebuilds the fixtures, picks a
 * collision filter, registers with the physics manager taken in InitializeParam, and resets its
 * parts. Without children, the filter comes from the combine's body type. Otherwise the first
 * child's tile header decides between pass-through ground and solid ground, and supplies the
 * material and footstep types.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class LandCombine : CombineBase, IInitializableObject
{
    public void InitializeParam(ObjectInitializeManager manager)
    {
        // Must run before InitializeProcess, which registers through this manager.
        this.physicsObjectManager = manager.PhysicsObjectManager;
    }

    public IEnumerator InitializeProcess()
    {
        var body = this.gameObject.AddComponent<BodyB2D>();

        // Fixture設定
        this.ResetFixture();

        // コリジョンフィルター設定
        this.PhysicsObject = this.gameObject.GetComponent<PhysicsObject>();
        // Set before GetCombineFilterType reads it below.
        body.BodyType = Box2D.b2BodyType.b2_staticBody;
        if(this.gameObject.transform.childCount == 0)
        {
            this.PhysicsObject.SetCollisionFilterType(
                this.GetCombineFilterType(body.BodyType));
        }
        else
        {            
            Transform tile = this.gameObject.transform.GetChild(0);
            TileResourceHeader trh = tile.gameObject.GetComponent<TileResourceHeader>();
            this.PhysicsObject.SetCollisionFilterType(
                (trh.isThrough ? 
                PhysicsObject.CollisionFilterType.GROUND_ABLE_THROUGH :
                PhysicsObject.CollisionFilterType.GROUND));
            this.PhysicsObject.materialParam.mainType = trh.mainType;
            this.PhysicsObject.materialParam.footStepType = trh.footStepType;
        }

        // 物理設定
        this.physicsObjectManager.AddPhysicsObject(this.PhysicsObject);
        this.ResetParts(false);

        yield return null;
    }

    public bool IsEndInitialize { get; set; }
    public IEnumerator[] SequenceUpdater { get; set; }
}
