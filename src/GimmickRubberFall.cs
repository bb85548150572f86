/*
 * Falling rubber column gimmick: its height is fitted to the nearest Block or Land object below
 * it, its texture scrolls every step, and contact with a stock ball or a locked object turns it
 * into a rubber ball through the player's stock manager. InitializeParam takes the physics object
 * from child 0. ResetFallLength sizes the mesh, texture and box fixture. InitializeProcess waits
 * for physics, subscribes to contacts and places a splash effect at the column's bottom. The
 * splash position reads fallLength, so if ResetFallLength has not run by then the value is still 0
 * and the effect appears at the top.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Box2D;

public class GimmickRubberFall : MonoBehaviour, IBeginContactB2D, IFieldObject, IInitializableObject
{
    protected PhysicsObject PhysicsObject { get; private set; }
    private PlayerStockManager stockManager;
    protected IEnumerator Updater
    {
        private get;
        set;
    }
    /// <summary>
    /// Column height in fallSize units: world distance to the floor divided by fallSize. It is used
    /// as the mesh's Y scale and the texture's repeat count.
    /// </summary>
    private float fallLength;
    private float fallSize = 6f;            // =BoxSize/Energy
    private Material material;

    public bool IsEndInitialize { get; set; }
    public IEnumerator[] SequenceUpdater { get; set; }

    public GimmickRubberFall()
    {
        // Only builds the iterator; Action's body first runs on the first MoveNext.
        this.Updater = this.Action();
    }
    public void InitializeParam(ObjectInitializeManager manager)
    {
        manager.FieldObjectManager.Add(this);
        this.stockManager = manager.CharacterManager.Player.stockManager;
        this.PhysicsObject = this.transform.GetChild(0).GetComponent<PhysicsObject>();
    }

    public IEnumerator InitializeProcess()
    {
        while (this.PhysicsObject == null || !this.PhysicsObject.IsPhysicsInitialized)
        {
            yield return null;
        }
        this.PhysicsObject.AddBeginContact(this);

        // 軸を継承したパーティクルを出す
        Vector3 pos = this.PhysicsObject.transform.position;
        pos.y -= fallLength * fallSize;
        GameObject eff = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Gimmick/ge_rubber_splash_o", pos, Quaternion.identity);
        // Parented with its world position kept, so the effect follows the column from where it
        // spawned.
        eff.transform.SetParent(this.PhysicsObject.transform, true);

        // 落下音再生
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_RUBBERFALL_FLOOD, this.gameObject);
    }

    protected IEnumerator Action()
    {
        while (true)
        {
            // material stays null until ResetFallLength has run, so scrolling waits for it.
            if (this.material)
            {
                // Shifts the texture 0.01 in V per MoveNext call.
                this.material.mainTextureOffset += new Vector2(0f, 0.01f);
            }
            yield return null;
        }
    }

    public bool MoveNext()
    {
        // Action loops forever, so this keeps returning true.
        return this.Updater.MoveNext();
    }

    public void ResetFallLength(Dictionary<int, GameObject> objList)
    {
        // Example: a floor 12 units below gives 12 / 6 = 2, so the mesh is scaled 2 in Y, the
        // texture repeats twice and the fixture is 12 tall.
        this.fallLength = this.GetFallLength(objList) / this.fallSize;

        Transform child = this.transform.GetChild(0);
        child.transform.localScale = new Vector3(1f, this.fallLength, 1f);
        MeshRenderer mr = child.GetComponent<MeshRenderer>();
        this.material = mr.materials[0];
        this.material.mainTextureScale = new Vector2(1f, this.fallLength);
        BoxFixtureB2D fixture = child.GetComponent<BoxFixtureB2D>();
        fixture.Size = new Vector2(fixture.Size.x, this.fallLength * this.fallSize);
        // A centre at minus half the height makes the box hang straight down from the pivot, for
        // example at -6 for a 12-unit column.
        fixture.Center = new Vector2(0, -this.fallLength * this.fallSize / 2f);
    }

    private float GetFallLength(Dictionary<int, GameObject> objList)
    {
        // MAXは30マスで
        float length = 30;
        // Starts at the 30-unit cap, which is returned when nothing qualifying overlaps the search
        // strip.
        float nearLength = length;

        Rect rect = new Rect();
        rect.size = new Vector2(0.8f, length);
        // The strip is 0.8 wide and runs from this object's position down 30 units.
        rect.center = new Vector2(this.transform.position.x,
                                  this.transform.position.y - length / 2f);

        int uid = this.GetComponent<GameObjectHeader>().uniqueID;
        foreach (KeyValuePair<int, GameObject> kvp in objList)
        {
            int otherUID = kvp.Key;
            GameObject otherObj = kvp.Value;

            // 自身との当たり判定を除く
            if (otherUID == uid)continue;
            if (otherObj == null)continue;
            // Objects whose centre is above this one are ignored.
            if (this.transform.position.y < otherObj.transform.position.y)continue;

            CombineBase comb = otherObj.GetComponent<CombineBase>();
            GameObjectHeader goh = otherObj.GetComponent<GameObjectHeader>();

            // ブロックと空以外はスルー
            if (goh.type != SaveType.Block
                && goh.type != SaveType.Land) continue;

            // ブロックを含まない矩形を判定
            if (comb != null) continue;

            Rect otherRect = new Rect();
            // The other box takes half its local scale as its size.
            otherRect.size = otherObj.transform.localScale / 2;
            otherRect.center = otherObj.transform.position;

            // 交差チェック
            if (!rect.Overlaps(otherRect)) continue;

            // 決め手 → 一番短い距離を抽出
            float nl =
            this.transform.position.y - otherObj.transform.position.y
            - otherRect.size.y / 2 - 1;    // マイナス１はBoxかぶり防止
            // nl is the gap from this pivot to the other box's top, minus one. Example: self y 10,
            // other y 2 and other scale y 4 give a size y of 2, so 10 - 2 - 1 - 1 = 6. The
            // smallest gap is kept.
            if (nearLength > nl)
            {
                nearLength = nl;
            }
        }

        return nearLength;
    }

    public void BeginContact(b2Contact contact)
    {
        // 衝突を許可するか
        FixtureB2D fixture = this.PhysicsObject.GetOtherFixture(contact);
        PhysicsObject other = fixture.GetComponent<PhysicsObject>();
        // Contacts from objects carrying JavelinRespons are ignored.
        if ((other.GetComponent<JavelinRespons>()))
        {
            return;
        }

        if (other.CategoryBits == PhysicsObject.CollisionFilterType.STOCK_OBJ)
        {
            GatherStockBase stock = stockManager.FindStock(other);
            // Only stock balls whose state change is not disabled are converted; other stock kinds
            // are left as they are.
            if (stock is StockBall)
            {
                AttackableStock attackbleStock = stock as AttackableStock;
                if (!attackbleStock.IsDisableStateChange)
                {
                    stockManager.ChangeStockRubberBallFromStock();
                }
            }
        }
        else if (other.CategoryBits == PhysicsObject.CollisionFilterType.LOCK_OBJ)
        {
            // Locked objects are converted directly from the gathered physics object.
            stockManager.ChangeStockRubberBallFromGatherStock(
                 other as PhysicsObject);
        }
    }

    /// <summary>
    /// Force-initializes the GimmickBall found on the given physics object's GameObject.
    /// </summary>
    private void newRubberBall_OnInitialized(PhysicsObject obj)
    {
        GimmickBall ball = obj.GetComponent<GimmickBall>();
        ball.ForceInitialize();
    }
}
