/*
 * Wire drawn from this object (end A) to the body its DistanceJointB2D links as JointBodyB (end
 * B). Every MoveNext recomputes both end points, turns the wire to face B and moves the child "E"
 * marker there. ResetWire stretches the mesh, texture and box fixture to the current length.
 * SetLinkFixture hooks the wire to the fixture of body B nearest end B. That fixture's cutWire
 * event, or any contact on the wire itself, cuts the wire. Its switchWire event rebuilds the wire
 * from its prefab onto another object and retires this one. Once destroyed, the updater ends and
 * later switch requests are ignored.
 */
using UnityEngine;
using System.Collections;
using Box2D;

public class GimmickWire : MonoBehaviour, IBeginContactB2D, IFieldObject, IInitializableObject
{
    protected PhysicsObject PhysicsObject { get; private set; }

    private ObjectInitializeManager objectInitializeManager;
    private FieldObjectManager fieldObjectManager;

    protected IEnumerator Updater
    {
        private get;
        set;
    }

    private DistanceJointB2D joint;
    public DistanceJointB2D Joint
    {
        get { return this.joint; }
        set { this.joint = value; }
    }

    private Vector2 posA;
    private Vector2 posB;

    /// <summary>
    /// Set by Destroy. It stops Action's loop and makes Switch return at once.
    /// </summary>
    private bool isDestroyed;

    private GameObject AnchorB;
    private GameObject anchorDummyB;
    public GameObject AnchorDummyB{get{return this.anchorDummyB;}}
    
    // あたり判定の渡し
    private FixtureB2D nearFix;

    public bool IsEndInitialize { get; set; }
    public IEnumerator[] SequenceUpdater { get; set; }

    public GimmickWire()
    {
        this.Updater = this.Action();
    }
    
    public void InitializeParam(ObjectInitializeManager manager)
    {
        this.PhysicsObject = GetComponent<PhysicsObject>();

        this.objectInitializeManager = manager;

        this.fieldObjectManager = manager.FieldObjectManager;
        this.fieldObjectManager.Add(this);

        // ResetWire must come first: it assigns joint and computes posB, and SetLinkFixture reads
        // both.
        this.ResetWire();
        this.SetLinkFixture();

        this.isDestroyed = false;
    }

    public void ResetWire(GameObjectManager createDummyObject = null)
    {
        this.AnchorB = transform.FindChild("E").gameObject;
        this.joint = this.GetComponent<DistanceJointB2D>();
        this.SetAnchorPositions();

        // 素材の長さ設定
        Transform child = this.transform.GetChild(0);
        // Example: ends 3 apart give len 3, so the mesh is scaled 3 in Y and the fixture is 3
        // tall, centred at 1.5. Lengths are held between 0.5 and 100.
        float len = Mathf.Clamp(Vector2.Distance(this.posB, posA), 0.5f, 100f);
        child.localScale = new Vector3(1f, len, 1f);
        // Offset by half the length so the mesh starts at this pivot and extends along local +Y,
        // which SetAnchorPositions turns toward end B.
        child.localPosition = new Vector3(0, len / 2, 0);

        MeshRenderer mr = child.GetComponent<MeshRenderer>();
        mr.materials[0].mainTextureScale = new Vector2(1f, len);

        BoxFixtureB2D fixture = this.GetComponent<BoxFixtureB2D>();
        fixture.Size = new Vector2(fixture.Size.x, len);
        fixture.Center = new Vector2(fixture.Center.x,len / 2);

        // dummyの生成
        if (createDummyObject != null
        && this.anchorDummyB == null)
        {
            this.AnchorB.SetActive(false);

            // b側のアンカーを生成
            this.anchorDummyB = Instantiate(
            MapEditorApplication.LoadEditorResource("WireAnchorB")) as GameObject;
            createDummyObject.AddGameObjectHeader(
                this.anchorDummyB, SaveType.JointDummy);
            createDummyObject.RegistObject(this.anchorDummyB);

            GimmickWireAnchorB anchorB =
                this.anchorDummyB.GetComponent<GimmickWireAnchorB>();

            anchorB.AnchorA = this.transform.gameObject;
        }

        // The dummy is moved onto the E marker's position on every reset.
        if (this.anchorDummyB)
        {
            this.anchorDummyB.transform.position = this.AnchorB.transform.position;
        }
    }

    /***
    * SetLinkFixture
    * 
    * ワイヤーの切れる位置を当たり判定のリンクを設定
    */
    private void SetLinkFixture()
    {
        // Body B must have at least one FixtureB2D, because fixtures[0] seeds the search.
        FixtureB2D[] fixtures = 
            this.joint.JointBodyB.GetComponents<FixtureB2D>();

        // 結ばれてるオブジェクトの位置
        Vector2 pos = (Vector2)this.joint.JointBodyB.transform.position;

        // 一番近いあたり判定を取得
        this.nearFix = fixtures[0];
        float nearDis
        = Vector2.Distance(posB, pos + nearFix.Center);
        
        // Distance is measured from end B to body B's position plus each fixture's centre, without
        // rotating the centre. On a tie the earlier fixture is kept.
        foreach(FixtureB2D fix in fixtures)
        {
            float fixDis
            = Vector2.Distance(posB, pos + fix.Center);
            if(fixDis < nearDis)
            {
                nearDis = fixDis;
                this.nearFix = fix;
            }
        }
        
        // 当たり判定にあたってるかリンク
        this.nearFix.cutWire += this.CutWire;
        this.nearFix.switchWire += this.Switch;
    }

    public IEnumerator InitializeProcess()
    {
        while (this.PhysicsObject == null || !this.PhysicsObject.IsPhysicsInitialized)
        {
            yield return null;
        }
        this.PhysicsObject.AddBeginContact(this);
    }

    public void BeginContact(b2Contact contact)
    {
        // Any contact with the wire cuts it, whatever touched it.
        CutWire();
    }

    /***
    * CutWire
    * 
    * ワイヤーの切る処理
    */
    private void CutWire()
    {
        Destroy();

        // 音を鳴らす
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_WIRE_CUT, this.gameObject);
    }

    private void Destroy()
    {
        this.nearFix.cutWire -= this.CutWire;
        this.nearFix.switchWire -= this.Switch;

        this.PhysicsObject.DestroyPhysicsObject();
        // Action sees this on its next check, so MoveNext returns false from then on.
        this.isDestroyed = true;
    }

    /***
    * Switch
    * 
    * ワイヤーのオブジェクト切り替え
    */
    private void Switch(PhysicsObjectManager mgr, GameObject obj)
    {
        // すでに壊されてる場合はスルー
        if (this.isDestroyed)
        {
            return;
        }

        // Jointの生成
        GameObjectHeader goh = GetComponent<GameObjectHeader>();
        ObjResourceHeader orh = GetComponent<ObjResourceHeader>();
        Object resource = MapEditorApplication.LoadEditorResource(orh.prefabName);

        GameObject createObject = Object.Instantiate(resource,
            this.transform.position, this.transform.rotation) as GameObject;

        GameObjectHeader header = createObject.AddComponent<GameObjectHeader>();
        // The replacement keeps this wire's unique ID, parent ID and type.
        header.uniqueID = goh.uniqueID;
        header.parentID = goh.parentID;
        header.type = goh.type;
        header.itemID = "WIRE";
        
        DistanceJointB2D j1d = GetComponent<DistanceJointB2D>();
        DistanceJointB2D j2d = createObject.GetComponent<DistanceJointB2D>();
        j2d.localAnchorA = j1d.localAnchorA;
        j2d.localAnchorB = j1d.localAnchorB;
        j2d.Distance = j1d.Distance;
        // The anchors and distance stay the same, but end B is now on obj.
        j2d.JointBodyB = obj;

        GimmickWire gimmickWire = createObject.GetComponent<GimmickWire>();
        // InitializeParam runs ResetWire and SetLinkFixture against obj, so the new wire hooks
        // obj's nearest fixture.
        gimmickWire.InitializeParam(this.objectInitializeManager);
        // Contact handling is attached once the new physics object reports that it is initialized,
        // because InitializeProcess is not called for it here.
        gimmickWire.PhysicsObject.OnInitialized += gimmickWire.OnInitializedPhysicsObject;

        mgr.AddPhysicsObject(gimmickWire.PhysicsObject);

        // This wire is retired only after the replacement has been registered.
        Destroy();
    }

    private void OnInitializedPhysicsObject(PhysicsObject obj)
    {
        this.PhysicsObject.AddBeginContact(this);
    }

    public bool MoveNext()
    {
        return this.Updater.MoveNext();
    }

    /***
    * Action
    * 
    * 常に見守る
    */
    protected IEnumerator Action()
    {
        while (!isDestroyed)
        {
            this.SetAnchorPositions();
            yield return null;
        }
    }

    /***
    * GetAim
    * 
    * p1からp2への角度を計算
    */
    private float GetAim(Vector2 p1, Vector2 p2)
    {
        var dx = p2.x - p1.x;
        var dy = p2.y - p1.y;
        var rad = Mathf.Atan2(dy, dx);
        // Degrees counter-clockwise from +X. Example: p1 (0,-3) to p2 (0,0) gives atan2(3,0),
        // which is 90.
        var deg = rad * (180 / Mathf.PI);

        return deg;
    }

    /***
    * SetAnchorPositions
    * 
    * アンカーポジションのセット
    */
    private void SetAnchorPositions()
    {
        Quaternion anchorRot = Quaternion.Euler(0f, 0f, 0f);
        Vector2 anchorPos 
            = new Vector2(transform.position.x, transform.position.y - 1);

        if (this.joint.JointBodyB)
        {
            anchorRot = this.joint.JointBodyB.transform.rotation;
            anchorPos = (Vector2)this.joint.JointBodyB.transform.position;
        }


        //アンカーポジションの設定
        Vector2 posAT = transform.rotation * new Vector2(
                                          this.joint.GetGizmoPosA().x,
                                          this.joint.GetGizmoPosA().y);

        Vector2 posBT = anchorRot * new Vector2(
                                          this.joint.GetGizmoPosB().x,
                                          this.joint.GetGizmoPosB().y);

        this.posA = new Vector2(transform.position.x + posAT.x,
                                      transform.position.y + posAT.y);

        this.posB = new Vector2(anchorPos.x + posBT.x,
                                      anchorPos.y + posBT.y);

        // 線の角度設定
        float aim = this.GetAim(this.posB, this.posA);
        // Adding 90 points local +Y from A toward B. With B straight below A, aim is 90 and Z
        // becomes 180, so the mesh hangs downward.
        this.transform.localEulerAngles = new Vector3(0f, 0f, aim + 90f);

        // B地点の設定
        this.AnchorB.transform.position = new Vector3(
                                            this.posB.x, posB.y,
                                            AnchorB.transform.position.z);
    }
}
