/*
 * Merges the box fixtures of child blocks into one physics body on this object and breaks that
 * body apart when it takes damage. Setup copies each child's non-sensor boxes onto this object,
 * then links boxes that touch into combine lists. On damage, a sword cuts the links that cross its
 * height, and other hits break the struck block. The break disables that block's boxes, drops its
 * debris and flood-fills the combine lists to find the connected groups. Each group that is cut
 * off moves to a new PieceCombine, and the check repeats on the rest. New pieces and debris are
 * collected in PieceBreakData, pushed by a DropForce and returned in the damage response.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Box2D;

/// <summary>
/// 結合オブジェクト
/// 通常結合オブジェクトは複数のDummyFixtureで構成される。
/// </summary>
[SelectionBase]
public class PieceCombine : CombineBase, IBeginContactB2D, IDamageResponder, IInitializableObject
{
    /// <summary>ピース生成フィールド</summary>
    [SerializeField] private bool isDisableDropPiece = false;

    /// <summary>ボディ</summary>
    private BodyB2D body;

    /// <summary>ピース生成反映</summary>
    public bool IsDisableDropPiece
    {
        get { return isDisableDropPiece; }
        private set { isDisableDropPiece = value; }
    }

    /// <summary>ダメージ時の破片の大きさ</summary>
    private Stock.Size crashSize = Stock.Size.S;

    /// <summary>ダメージ時の破片の大きさ</summary>
    public Stock.Size CrashSize
    {
        get { return crashSize; }
        set { crashSize = value; }
    }

    /// <summary>ゲームオブオブジェクトマネージャ</summary>
    private GameObjectManager gameObjectManager
    {
        // The manager is read from the persistent field each time it is used; no copy is kept.
        get { return MainGamePersistData.Field.GameObjectManager; }
    }

    /// <summary>コンポーネントが持つコルーチン群を取得、設定する</summary>
    public IEnumerator[] SequenceUpdater { get; set; }

    /// <summary>コンポーネントの初期化を実行</summary>
    /// <param name="manager">オブジェクトイニシャライズマネージャー</param>
    public void InitializeParam(ObjectInitializeManager manager)
    {
        // Only the manager is stored here. Initialize uses it later to register the physics object
        // when doAddPo is true.
        physicsObjectManager = manager.PhysicsObjectManager;
    }

    /// <summary>
    /// コンポーネントの初期化が終わるまで待つ
    /// </summary>
    public IEnumerator InitializeProcess()
    {
        // 子供の初期化が終わるまで待つ
        var isInitializeChild = false;
        // Polling runs once per frame and starts again from the first child on each pass. Every
        // direct child is expected to carry a BodyB2D. At least one frame is yielded even when all
        // children are ready.
        while (!isInitializeChild)
        {
            isInitializeChild = true;
            foreach (Transform child in transform)
            {
                BodyB2D body = child.GetComponent<BodyB2D>();
                if (!body.IsPhysicsInitialized)
                {
                    isInitializeChild = false;
                    break;
                }
            }

            yield return null;
        }
        // doAddPo is false because the fixtures were already added and the object is already
        // registered. mgr is null, so the combine lists are built from geometry.
        Initialize(false);
    }

    /// <summary>Trueの場合、初期化処理を実行しません</summary>
    public bool IsEndInitialize { get; set; }

    /// <summary>
    /// ダミーフィクスチャを子オブジェクトから取得しAddする。
    /// inspector上で子供の状態を読み取り、矛盾した状態ならエラーとなる。
    /// combineListなど自動的に作られるパーツを構築していく。
    /// </summary>
    public void AddDummyFixtures()
    {
        // An existing BodyB2D is reused. The BeginContact handler is only registered on a body
        // that is added here.
        body = gameObject.GetComponent<BodyB2D>();

        if (body == null)
        {
            body = gameObject.AddComponent<BodyB2D>();
            body.AddBeginContact(this); 
        }

        foreach (Transform child in transform)
        {
            // No stick is passed, so the copies are neither initialized on the body nor linked
            // yet. MakeCombineData links them later.
            AddDummyFixture(this, child.gameObject);
        }
    }

    /// <summary>
    /// コンポーネントを構築し、初期化する。
    /// </summary>
    /// <param name="doAddPo">幼い初期化前に呼んだ場合、AddPhysicsObjectを省略する。</param>
    /// <param name="mgr">インスタンス初期化中はnullでない。
    /// PhysicsObjectManagerを行う場合、すでにリストに登録されているのでAddをスキップする。</param>
    public void Initialize(bool doAddPo = true, PhysicsObjectManager mgr = null)
    {
        if (doAddPo)
        {
            // アタッチされたあと自身を追加する
            AddDummyFixtures();
        }

        body = gameObject.GetComponent<BodyB2D>();
        PhysicsObject = gameObject.GetComponent<PhysicsObject>();

        // With a manager given, the parts are reset and the filter gets four extra collision
        // categories. Without one, the combine lists are built from scratch.
        if (mgr != null)
        {
            physicsObjectManager = mgr;
            ResetParts(false);
            PhysicsObject.SetCollisionFilterType(GetCombineFilterType(body.BodyType),
                PhysicsObject.CollisionFilterType.FALL_OBJ |
                PhysicsObject.CollisionFilterType.LAND |
                PhysicsObject.CollisionFilterType.PLAYER_ATK |
                PhysicsObject.CollisionFilterType.PLAYER_BULLET);
        }
        else
        {
            MakeCombineData();
            PhysicsObject.SetCollisionFilterType(GetCombineFilterType(body.BodyType));
        }

        if (doAddPo)
        {
            // 物理オブジェクトマネージャーに登録
            physicsObjectManager.AddPhysicsObject(PhysicsObject);
        }

        // The first child's material and footstep type are copied, so breaks and steps sound like
        // the child blocks.
        if (0 < transform.transform.childCount)
        {
            // 一つ目の子供のマテリアルをまねる
            var piece = transform.GetChild(0).GetComponent<PhysicsObject>();
            this.PhysicsObject.materialParam.mainType = piece.materialParam.mainType;
            this.PhysicsObject.materialParam.footStepType = piece.materialParam.footStepType;
        }
        // Contact sounds are registered on every path through Initialize.
        ContactSoundEffect.AddContactSE(gameObject);
    }

    /// <summary>
    /// パーツを追加して、自身の子供にもして追加する。
    /// 現在は、AddDummyFixtureを呼んでいるだけなので要注意。
    /// </summary>
    /// <param name="piece">追加したいパーツ</param>
    /// <param name="stick">追加場所に一致しているフィクスチャをつけるとくっつけられる。
    /// つけない場合、コンバインリストは組まれない</param>
    public void AddPieceObject(GameObject piece, FixtureB2D stick)
    {
        piece.transform.parent = transform;
        // Because a stick is given, the new boxes are initialized and linked at once, but only to
        // the stick's box.
        AddDummyFixture(this, piece, stick);
    }
    
    /// <summary>
    /// 個別のフィクスチャをExPhysicsから、DummyFixtureに変換して、
    /// CombineWithPhysicsObject位置付けで追加する。
    /// </summary>
    /// <param name="combinePiece">フィクスチャをAddする先のPieceCombine</param>
    /// <param name="original">フィクスチャの付いているゲームオブジェクト</param>
    /// <param name="stick">自身の子供をAddする場合、ここでフィクスチャがくっつく。
    /// combineListに登録される。通常フィクスチャの持つ一つのみくっつける。
    /// </param>
    private void AddDummyFixture(PieceCombine combinePiece, GameObject original, FixtureB2D stick = null)
    {
        BodyB2D body = original.GetComponent<BodyB2D>();

        // ボディはどちらか一つだけのもの
        // ここではアンカーステートを取得するために存在するだけ
        if (IsAnchor(body))
        {
            // An anchored child makes the whole combined body static. Otherwise the child's own
            // body is made kinematic and is only read here.
            combinePiece.body.BodyType = b2BodyType.b2_staticBody;
        }
        else
        {
            body.BodyType = b2BodyType.b2_kinematicBody;
        }

        // 余計なOnTriggerStを防ぐ
        body.enabled = false;

        // 子供のBoxをチェックして、親にくっつける
        BoxFixtureB2D[] bFixtures = original.GetComponents<BoxFixtureB2D>();
        foreach (BoxFixtureB2D strCs in bFixtures)
        {
            // Sensor boxes are never copied, so they take no part in collisions or links on the
            // combined body.
            if (strCs.IsSensor)
            {
                continue;
            }

            // childにDummyFixtureAdd
            BoxFixtureB2D bFixtureCs = combinePiece.gameObject.AddComponent<BoxFixtureB2D>();

            // パラメータの即時コピー
            bFixtureCs.Density = strCs.Density;
            bFixtureCs.Friction = strCs.Friction;
            bFixtureCs.Restitution = strCs.Restitution;
            // 中心座標をセット
            bFixtureCs.Center = original.transform.localPosition;
            // The copy's center is the child's local position plus the box center rotated by the
            // child's z angle. For a child at (2,0), a box center of (1,0) and an angle of 90°,
            // the result is (2,0) + (0,1) = (2,1).
            Vector2 rotPos = Quaternion.Euler(0, 0, strCs.transform.localEulerAngles.z) * strCs.Center;
            bFixtureCs.Center += rotPos;

            // StmFixtureに関しては、CombineListはRuntme中に作るので他の情報は持たせない
            bFixtureCs.Size = strCs.Size;
            // Original keeps a reference back to the source box. CheckLink, DeleteDummyFixture,
            // DivideObject and BreakPiece use it to reach the child block.
            bFixtureCs.Original = strCs;
            bFixtureCs.Angle = strCs.transform.localEulerAngles.z;

            // Dynamic Fixture Set!!
            if (stick != null)
            {
                // すでにスルーにしておく
                strCs.ThroughPlatform = FixtureB2D.ThroughPlatformType.ThroughOn;
                // ここでFixtureを引っ付ける。
                bFixtureCs.Initialize(combinePiece.body);
                // Only a stuck box is initialized on the body and added to the fixture list here.
                combinePiece.PhysicsObject.fixtures.Add(bFixtureCs);
                
                // refのFixtureを保持
                strCs.Stick = stick.Original;
                // Because the source's Stick was just set, CheckLink matches only the box copied
                // from the stick. So the new box links to that one box and stops.
                AddCombineList(combinePiece.GetComponents<BoxFixtureB2D>(), bFixtureCs);
            }

            // スルーだったら引き継いでおく
            if (strCs.ThroughPlatform != FixtureB2D.ThroughPlatformType.ThroughOff)
            {
                // Any source through mode other than off, including the ThroughOn set above, makes
                // the copy read its mode from the original.
                bFixtureCs.ThroughPlatform = FixtureB2D.ThroughPlatformType.FromOriginal;
            }
        }
    }

    /// <summary>
    /// combine listを作ったり、自分に被ってるところを消去したり。。。
    /// </summary>
    private void MakeCombineData()
    {
        BoxFixtureB2D[] fixtures = gameObject.GetComponents<BoxFixtureB2D>();
        foreach (BoxFixtureB2D fix1 in fixtures)
        {
            // Every box is tested against every other, so the work grows with the square of the
            // box count.
            AddCombineList(fixtures, fix1);
        }

        // Active Offにする
        ResetCombineParts();
    }

    /// <summary>
    /// 上記関数のサブ
    /// 引数で渡されたFixtureに対して、触れているフィクスチャをリンクしていく。
    /// </summary>
    private void AddCombineList(FixtureB2D[] fixtures, BoxFixtureB2D fix1)
    {
        foreach (BoxFixtureB2D fix2 in fixtures)
        {
            // A box is never linked to itself. When the first box overlaps the second, the second
            // box records the first.
            if (fix1 != fix2 && CheckLink(fix1, fix2))
            {
                // リンクの登録
                fix2.AddCombineList(fix1);

                if (fix1.Original.Stick)
                {
                    // For unstuck boxes the reverse link comes from MakeCombineData's outer loop
                    // visiting the pair in the other order. A stuck box has no such second visit,
                    // so it records its partner here and stops at the first match.
                    fix1.AddCombineList(fix2);
                    break; // 引っ付けたら終了
                }
            }
        }

    }

    /// <summary>
    /// 引数で与えられたフィクスチャがリンクしているかを検索する
    /// </summary>
    private bool CheckLink(BoxFixtureB2D fix1, BoxFixtureB2D fix2)
    {
        //Stickを取り出してリンクするアイテムのfix2と実態が同じなら
        FixtureB2D stick = fix1.Original.Stick;

        if (stick)
        {
            // A stuck source links only to its stick target, whatever the geometry.
            return stick == fix2.Original;
        }
        else
        {
            Rect fixtureRect = new Rect(0, 0, fix1.Size.x, fix1.Size.y);
            fixtureRect.center = fix1.Center;

            for (int i = 0; i < 2; i++)
            {
                // The two passes widen one axis by 10% and narrow the other by 10%. Rect.Overlaps
                // needs strict overlap, so this makes side-by-side boxes link and corner-only
                // neighbours not. With 1×1 boxes at (0,0) and (1,0), the first pass spans x
                // 0.45–1.55 against 0.5, which overlaps. At (1,1), both passes miss.
                Rect partsRect = new Rect(0, 0, fix2.Size.x * (i == 0 ? 1.1f : 0.9f), fix2.Size.y * (i != 0 ? 1.1f : 0.9f));
                partsRect.center = fix2.Center;

                if (fixtureRect.Overlaps(partsRect))
                {
                    // 重なっているパーツデータ
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 内部でOntriggerstayを実行するためだけ
    /// もし、Contactイベントを作る場合ここに処理を挟む。
    /// この関数をなくすと、OntriggerStayが一瞬よばれる</summary>
    /// <param name="contact"></param>
    public void BeginContact(b2Contact contact)
    {
        // Every contact that begins on the combined body is disabled, whatever the other fixture
        // is.
        contact.SetEnabled(false);
    }

    /// <summary>
    /// ダメージオブジェクトがダメージを生成するためのインターフェイス
    /// 親子クラスで書き換える可能性はないと仮定してvirtual修飾子なし
    /// </summary>
    /// <param name="damage">ダメージ</param>
    /// <param name="response">反応情報</param>
    public void SetDamage(Damage damage, out Damage.Response response)
    {
        // When either contact fixture has no body, an empty response is returned and nothing is
        // broken.
        if (damage.Contact.GetFixtureA().GetBody() == null)
        {
            // ボディが無かったらスキップ
            response = new Damage.Response();
            return;
        }

        if (damage.Contact.GetFixtureB().GetBody() == null)
        {
            // ボディが無かったらスキップ
            response = new Damage.Response();
            return;
        }

        b2Fixture myFixture;
        b2Fixture otherFixture;
        b2Contact contact = damage.Contact;

        // 相手の自分(自身の結合パーツが何なのか、取得)
        PhysicsObject.SeparateContact(contact, out myFixture, out otherFixture);

        // This collects every split-off PieceCombine and every dropped PhysicsObject for the
        // force, the response and the optional destruction below.
        PieceBreakData breakData = new PieceBreakData();

        // damageタイプの識別
        if (damage is SwordDamage)
        {
            // 剣のダメージの場合、剣が当たっているパーツとそれにくっついているのを
            // 切断する。
            SwordDamage swDamage = damage as SwordDamage;

            FixtureB2D[] sFixtures = new FixtureB2D[swDamage.ContactList.Count];
            for (int i = 0; i < swDamage.ContactList.Count; i++)
            {
                contact = swDamage.ContactList[i];
                // Each contact in the sword's list is mapped to this object's fixture, so every
                // box the blade touches takes part in the cut.
                sFixtures[i] = PhysicsObject.GetSelfFixture(contact);
            }

            Player player = damage.Attacker as Player;
            // The cut height is the sword object's world y. The attacker is cast to Player, and
            // that cast is relied on here.
            CutPiece(sFixtures, player.SwordAttackObject.transform.position.y, ref breakData);
        }
        else
        {

            // 通常コンタクトの場合。
            BreakPiece(myFixture, ref breakData, damage.AttackType, true, true);
        }

        // 破壊した後どうなるか。bodyの動き
        DropForce dropForce = DropForce.CreateFromDamageData(damage, this.PhysicsObject);
        // The same DropForce is applied to every split-off piece and every debris object.
        this.ApplyForce(breakData, dropForce);

        GF.Log(false, breakData.pieceCombineList.Count + "/" + breakData.dropObjectList.Count);

        // response作ったりを子供クラスで指定する
        response = CreateResponse(breakData);

        // The response is built before destruction, so it still lists the destroyed debris.
        if (IsDisableDropPiece)
        {
            // Debris with a JavelinRespons component is left alone. Everything else dropped is
            // destroyed.
            foreach (var dropObj in breakData.dropObjectList)
            {
                // ジャベリンレスポンスは個別で設定
                if (dropObj.GetComponent<JavelinRespons>() == null)
                {
                    // 破片を消しておく
                    dropObj.DestroyPhysicsObject();
                }
            }
        }
    }

    /// <summary>
    /// 物理運動を設定する
    /// Pc以外はエフェクトをだす程度だから
    /// </summary>
    private void ApplyForce(PieceBreakData breakData, DropForce dropForce)
    {
        foreach (var pChip in breakData.pieceCombineList)
        {
            dropForce.ApplyForce(pChip.PhysicsObject);
        }
        foreach (var pObj in breakData.dropObjectList)
        {
            dropForce.ApplyForce(pObj);
        }
    }

    /// <summary>
    /// レスポンス
    /// </summary>
    private Damage.Response CreateResponse(PieceBreakData breakData)
    {
        // The break is reported as unblocked and not a strength trial, along with this object's
        // crash size.
        return new Damage.Response()
        {
            IsBlock = false,
            IsTrialStrength = false,
            CrashSize = this.CrashSize,
            PieceBreakData = breakData
        };
    }

    /// <summary>
    /// Linkされている断片を検索する。
    /// </summary>
    private bool CheckLinkChildren(FixtureB2D fixture)
    {
        var isCheckLink = false;
        // Disabled or missing fixtures end the search, so broken boxes act as gaps.
        if (fixture && fixture.enabled)
        {
            if (fixture.IsLink == false)
            {
                // Marking before recursing stops cycles in the two-way lists. For a chain A–B–C
                // with D separate, a call on A marks A, B and C, and D stays unmarked.
                fixture.IsLink = true;
                foreach (var cfix in fixture.CombineList)
                {
                    CheckLinkChildren(cfix);
                }

                // True only when this call started a new mark, which CheckDivide uses to stop
                // after one group.
                isCheckLink = true;
            }
        }

        return isCheckLink;
    }

    /// <summary>
    /// 分割の必要性のチェック
    /// </summary>
    private bool CheckDivide(FixtureB2D[] fixtures, ref PieceBreakData breakData, Damage.Type damageType)
    {
        // リンク情報初期化
        foreach (var fixture in fixtures)
        {
            fixture.IsLink = false;
        }

        // リンクしている一つのオブジェクトのみを取り出す
        foreach (var fixture in fixtures)
        {
            // Only the group of the first enabled fixture in array order gets marked.
            if (CheckLinkChildren(fixture))
            {
                break;
            }
        }

        // リンクしていない残りのフィクスチャがあるかを調べる
        // あったら分離することを検知
        if (DeleteOnePiece(fixtures, ref breakData, damageType) == false)
        {
            // A split is needed only when DeleteOnePiece finds more than one fixture both in and
            // out of the marked group.
            return true;
        }
        return false;
    }

    /// <summary>
    /// シーソーの時に、シーソーの壁を削除してしまうので
    /// それを防ぐため壁だった場合、ひとつのみしか削除しない。
    /// </summary>
    private bool DeleteOnePiece(FixtureB2D[] fixtures, ref PieceBreakData breakData, Damage.Type damageType)
    {
        // リンクしているもののカウンタ
        int[] linkCount = new int[2];
        // Index 0 counts marked fixtures and index 1 unmarked ones. Each slot also keeps the last
        // fixture seen with that state.
        FixtureB2D[] fix = new FixtureB2D[2];
        // リンクしていないオブジェクトが一つだけかを調べる
        foreach (FixtureB2D fixture in fixtures)
        {
            if (fixture && fixture.enabled)
            {
                // リンクしているかで配列を分ける
                int n = fixture.IsLink ? 0 : 1;
                fix[n] = fixture;
                linkCount[n]++;
            }

            // Once both counts exceed one, division is certain, so counting stops early.
            if (linkCount[0] > 1 && linkCount[1] > 1)
            {
                return false;
            }
        }

        // リンクしていない奴が一つしかない用であれば削除する
        if (linkCount[1] == 1)
        {
            // A lone unmarked fixture is broken off as one more block, without another division
            // check.
            BreakPiece(fix[1].Fixture, ref breakData, damageType, false);
        }

        // 分離条件を緩和する
        // リンクしているもののうち一つだけを削除するかも
        if (linkCount[0] == 1)
        {
            // A lone marked fixture is broken too. The division check runs again only when more
            // than one unmarked fixture remains. For example, 1 marked and 3 unmarked breaks that
            // one and checks again, while 3 marked and 0 unmarked breaks nothing.
            BreakPiece(fix[0].Fixture, ref breakData, damageType, (1 < linkCount[1]));
        }

        return true;
    }

    /// <summary>
    /// このメソッドが呼ばれると、連結しているパーツの分割を実行し、
    /// 複数オブジェクトを返す
    /// </summary>
    private FixtureB2D DivideObject(GameObject gameObj, FixtureB2D[] fixtures, ref PieceBreakData breakData)
    {
        GameObject newObj = new GameObject();
        // The id returned for the new object becomes parentID of every child header moved below.
        int divideObjId = this.gameObjectManager.AddGameObjectHeader(newObj, SaveType.Block);

        // The new object gets a fresh combine component and keeps the drop-piece setting, so the
        // split pieces follow the same debris rule.
        PieceCombine newPc = newObj.AddComponent<PieceCombine>();
        newPc.IsDisableDropPiece = IsDisableDropPiece;
        FixtureB2D remainderFixture = null;

        // 元のゲームオブジェクトをコピーする
        newObj.transform.localPosition = gameObj.transform.localPosition;
        // The local transform is copied so that moved children keep their place, and "_d" is added
        // to the name.
        newObj.transform.localRotation = gameObj.transform.localRotation;
        newObj.transform.localScale = gameObj.transform.localScale;
        newObj.name = gameObj.name + "_d";

        // リンクしているパーツを切り取る
        List<FixtureB2D> wireFixtures = new List<FixtureB2D>();
        foreach (FixtureB2D fixture in fixtures)
        {
            // Only enabled fixtures with a source take part. Fixtures disabled here stay out of
            // every later pass of the recursion.
            if (fixture && fixture.Original && fixture.enabled == true)
            {
                if (fixture.IsLink)
                {
                    // 分裂側
                    fixture.enabled = false;
                    // The marked box on this object is disabled and its source child moves under
                    // the new object. There the new object's Initialize copies it again as a box.
                    fixture.Original.transform.parent = newObj.transform;
                    GameObjectHeader goHeaderCs = fixture.Original.transform.GetComponent<GameObjectHeader>();

                    if (goHeaderCs)
                    {
                        goHeaderCs.parentID = divideObjId;
                    }
                }
                else
                {
                    // 残り側
                    if (remainderFixture == null)
                    {
                        // The first unmarked fixture is returned as the seed for the next divide
                        // check on what remains.
                        remainderFixture = fixture;
                    }
                }

                if (fixture.IsLink && fixture.switchWire != null)
                {
                    // Marked fixtures with a switch wire are rewired only after the new object is
                    // initialized.
                    wireFixtures.Add(fixture);
                }
            }
        }
      
        // 継続側のパーツは状態リセット
        PieceCombine pieceCb = gameObj.GetComponent<PieceCombine>();
        // The remaining object becomes dynamic if the move took away all of its anchors.
        pieceCb.ResetStaticObject();

		// パーツ登録や関節登録を行います。
        newPc.physicsObjectManager = gameObj.GetComponent<PieceCombine>().physicsObjectManager;
        // The manager is copied first because Initialize registers the object with it. The default
        // arguments add the moved children's boxes, build their links from geometry and register
        // the object.
        newPc.Initialize();

        foreach (FixtureB2D fixture in wireFixtures)
        {
            // Each wire gets this object's manager and the new object.
            fixture.switchWire(physicsObjectManager, newObj);
        }

        // 分裂して飛んでいったパーツはひとまずリストに入れておく
        breakData.pieceCombineList.Add(newPc);

        // 継続したパーツのアクティブをONにする
        ResetCombineParts();

        // The remainder seeds DeleteCombineObject again, so splitting repeats until only one
        // connected group is left.
        return remainderFixture;
    }


    /// <summary>
    /// 指定されたフィクスチャがスタティックオブジェクトがアタッチされているか
    /// </summary>
    /// <param name="fixtures">内包するフィクスチャ群</param>
    private bool IsStaticBodyExist(FixtureB2D[] fixtures)
    {
        foreach (FixtureB2D fixture in fixtures)
        {
            if (fixture && fixture.Original && fixture.enabled)
            {
                BodyB2D bodyCs = fixture.Original.Body;

                // An enabled box counts as static when its source block's PhysicsObject is flagged
                // as an anchor.
                if (bodyCs && bodyCs.PhysicsObject && bodyCs.PhysicsObject.dropPieceParam.isAnchor)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 分離した後に、重量物オブジェクトや、スタティックが無くなったならば、
    /// 状態をぬっくする
    /// </summary>
    private void ResetStaticObject()
    {
        FixtureB2D[] fixtures = GetComponents<FixtureB2D>();

        // With no anchored source left, the body becomes dynamic, its filter is changed to match
        // and its anchor flag is cleared.
        if (IsStaticBodyExist(fixtures) == false)
        {
            BodyB2D bodyCs = GetComponent<BodyB2D>();
            PhysicsObject poCs = GetComponent<PhysicsObject>();

            // BodyTypeを、Dynamicに直してしまう(リセット)
            bodyCs.BodyType = b2BodyType.b2_dynamicBody;
            poCs.SetCollisionFilterType(GetCombineFilterType(b2BodyType.b2_dynamicBody));
            poCs.dropPieceParam.isAnchor = false;
        }
    }

    /// <summary>
    /// Combineターゲットで削除が発生した場合、分割する判定が呼ばれる。
    /// fixtureのpc上のカウントが0でリンクしているものを1個ずつ削除していく。
    /// 残ったものを見る。
    /// </summary>
    private void DeleteCombineObject(FixtureB2D fixture, ref PieceBreakData breakData, FixtureB2D[] fixtures, Damage.Type damageType)
    {
        // 分割の必要性をアンカーや継続性の判定
        // ここで判定しているので、アンカーオブジェクトが分裂側い行くことは無い。
        if (CheckDivide(fixtures, ref breakData, damageType))
        {
            // 本体。このfixtureは残った方。fixture同士の参照が残っている

            // 自身側から呼ぶので壊した方のBodyが最後に発行される
            DeleteCombineObject(DivideObject(fixture.gameObject, fixtures, ref breakData),
                ref breakData, fixtures, damageType);
        }
        else
        {
            // With no further split, the object that still holds the seed fixture is listed too,
            // so it also gets the drop force.
            breakData.pieceCombineList.Add(fixture.PhysicsObject.GetComponent<PieceCombine>());
        }
    }

    /// <summary>
    /// 各パーツをリセットしている
    /// </summary>
    private void ResetCombineParts()
    {
        // 物理オブジェクトの積み木のデータをリセット
        ResetStaticObject();

        // ResetStaticObject runs first so that ResetParts sees the updated body type.
        ResetParts(false);
    }

    /// <summary>
    /// combineListの解除
    /// </summary>
    private void DeleteCombineList(FixtureB2D fixture)
    {
        // Each neighbour's link back is removed before this list is cleared, so no flood fill can
        // reach the broken box from either side.
        foreach (FixtureB2D fix in fixture.CombineList)
        {
            fix.DeleteCombineList(fixture);
        }

        fixture.CombineList.Clear();
    }

    /// <summary>
    /// combineListの解除
    /// </summary>
    private void CutCombineList(FixtureB2D[] fixtures, float swordY)
    {
        // Both loops run backwards because DeleteCombineList removes entries from the list being
        // walked.
        for (int i = fixtures.Length - 1; i >= 0; i--)
        {
            FixtureB2D fixture = fixtures[i];
            float posY = fixture.Original.gameObject.transform.position.y;

            for (int j = fixture.CombineList.Count - 1; j >= 0; j--)
            {
                FixtureB2D cFix = fixture.CombineList[j];

                float cPosY = cFix.Original.gameObject.transform.position.y;
                // A link is cut only when the sword's y lies strictly between the two blocks. With
                // the sword at 5, blocks at 4 and 6 are cut apart, while blocks at 4 and 4.5, or
                // one exactly at 5, stay linked.
                if (posY < swordY && cPosY > swordY ||
                    cPosY < swordY && posY > swordY)
                {
                    // 剣をまたいでいたら自分との接続を切る
                    cFix.DeleteCombineList(fixture);
                    fixture.DeleteCombineList(cFix);
                }
            }
        }

    }

    /// <summary>
    /// フィクスチャを消します。
    /// </summary>
    protected void DeleteDummyFixture(FixtureB2D fixture, FixtureB2D[] fixtures)
    {
        foreach (FixtureB2D oFixtureCs in fixtures)
        {
            // A source block can give several boxes, so every box whose source shares the broken
            // block's game object is disabled, and each one's cutWire is called.
            if (oFixtureCs.Original &&
                oFixtureCs.Original.gameObject == fixture.Original.gameObject)
            {
                oFixtureCs.enabled = false;

                // スイッチワイヤー解除
                if (oFixtureCs.cutWire != null)
                {
                    oFixtureCs.cutWire();
                }
            }
        }
    }

    /// <summary>
    /// 指定されたFixtureで生成されているフィクスチャを削除して連結オブジェクトを継続します
    /// isDoDivideで分割判定を行うかを指定する。
    /// </summary>
    public void BreakPiece(b2Fixture fixture, ref PieceBreakData breakData, Damage.Type damageType,
        bool isDoDivide = true, bool enableBreakSe = true)
    {
        FixtureB2D fixtureB2D = FixtureB2D.GetUserData(fixture);

        // A fixture with no FixtureB2D, or one already disabled or without a source, is ignored,
        // so a second hit on a broken box does nothing.
        if (fixtureB2D && fixtureB2D.enabled && fixtureB2D.Original)
        {
            PhysicsObject poCs = fixtureB2D.Original.GetComponent<PhysicsObject>();

            // 結晶
            var crystalCount = 0;
            // The crystal count is 2 for a skill chip option, 1 for a random skill chip and 0
            // otherwise. It is passed to the drop.
            if (poCs.dropPieceParam.isSkillChipOption)
            {
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CRYSTALDROP_BLOCK_L, fixtureB2D.Original.gameObject);
                crystalCount = 2;
            }
            else if (poCs.dropPieceParam.isSkillChipRandom)
            {
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CRYSTALDROP_BLOCK_S, fixtureB2D.Original.gameObject);
                crystalCount = 1;
            }

            DropPieceObject.DropPiece(fixtureB2D.Original.gameObject, null, crystalCount);
            breakData.dropObjectList.Add(poCs);

            // This holds every FixtureB2D on the combined object, the set that DeleteDummyFixture
            // and the divide check work over.
            FixtureB2D[] fixtures = fixtureB2D.GetComponents<FixtureB2D>();

            // 消したいパーツを選択したコリジョンから探して不活性にする
            DeleteDummyFixture(fixtureB2D, fixtures);
            // The links are removed after the boxes are disabled and before dividing, so the flood
            // fill treats the broken block as a gap.
            DeleteCombineList(fixtureB2D);

            if (isDoDivide)
            {
                DeleteCombineObject(fixtureB2D, ref breakData, fixtures, damageType);
            }

            if (enableBreakSe)
            {
                // The break sound uses this object's main material, not the broken block's.
                uint switchID = MaterialParam.GetWwiseMaterialID(this.physicsObject.materialParam.mainType);
                SoundManager.SetSwitch(AK.SWITCHES.LANDMATERIAL.GROUP, switchID, fixtureB2D.Original.gameObject);
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BLOCK_BREAK, fixtureB2D.Original.gameObject);
            }

			// ブロックのエフェクト。
            MeshRenderer mr = fixtureB2D.Original.GetComponent<MeshRenderer>();
            if (mr && 0 < mr.transform.childCount)
            {
                Vector3 euArg = mr.transform.GetChild(0).localEulerAngles;
                // Random.Range with ints excludes the upper bound, so the angle is 0 to 270 in
                // steps of 45.
                euArg.z = Random.Range(0, 7) * 45;
                mr.transform.GetChild(0).localEulerAngles = euArg;

                // The loop runs backwards because clearing the parent removes the child from this
                // list.
                for (int i = mr.transform.GetChild(0).childCount - 1; i >= 0; i--)
                {
                    Transform ch = mr.transform.GetChild(0).GetChild(i);
                    // Each debris child is detached to the scene root, registered as a break piece
                    // and a physics object, and given contact sounds.
                    ch.parent = null;

                    gameObjectManager.AddGameObjectHeader(ch.gameObject, SaveType.BreakPiece);

                    PhysicsObject pCs = ch.GetComponent<PhysicsObject>();
                    physicsObjectManager.AddPhysicsObject(pCs);

                    DropForce dForce = new DropForce();
                    // The x speed is an int from -5 to 4 and the upward speed is 5.
                    dForce.LinearVelocity = new b2Vec2(Random.Range(-5, 5), 5);
                    dForce.ApplyForce(pCs);

                    breakData.dropObjectList.Add(pCs);

                    ContactSoundEffect.AddContactSE(ch.gameObject);
                }

                // 破壊時プレハブの破棄
                PhysicsObject prefabPO = mr.transform.GetComponent<PhysicsObject>();
                // The PhysicsObject on the broken block itself is destroyed only when the block
                // had this debris child.
                prefabPO.DestroyPhysicsObject();
            }

            // 自分側の情報リセット
            ResetCombineParts();
        }
    }

    /// <summary>
    /// 剣によって切断する場合
    /// </summary>
    /// <param name="enableBreakSe">切断SEを鳴らすか</param>
    public void CutPiece(FixtureB2D[] fixtures, float swordY, ref PieceBreakData breakData, bool enableBreakSe = true)
    {
        if (enableBreakSe)
        {
            // fixtures[0] gives the sound position, so the array must be non-empty.
            FixtureB2D fixtureB2D = FixtureB2D.GetUserData(fixtures[0].Fixture);
            uint switchID = MaterialParam.GetWwiseMaterialID(this.physicsObject.materialParam.mainType);
            SoundManager.SetSwitch(AK.SWITCHES.LANDMATERIAL.GROUP, switchID, fixtureB2D.Original.gameObject);
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_BLOCK_CUT, fixtureB2D.Original.gameObject);
        }

        // A cut disables no boxes. It only removes the crossing links, and then the divide check
        // runs over all of this object's fixtures, starting from the first touched box.
        CutCombineList(fixtures, swordY);
        // Combineの処理に入るのでFixtureで終わらないとだめ
        DeleteCombineObject(fixtures[0], ref breakData, GetComponents<FixtureB2D>(), Damage.Type.Sword);
    }

    private static bool IsAnchor(BodyB2D body)
    {
        // When the body has no PhysicsObject assigned, its own game object is searched for one.
        var po = body.PhysicsObject;
        if (po == null)
        {
            // いちおうしらべておく
            po = body.GetComponent<PhysicsObject>();
        }
        return po.dropPieceParam.isAnchor;
    }
}
