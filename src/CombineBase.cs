/*
 * Manages a block built from child tile transforms. It chooses each tile's texture or prefab from
 * which sides touch a sibling, and rebuilds the block's box colliders by merging adjacent tile
 * rectangles. It also recentres the parent on its children and splits the block into separate
 * objects when its tiles no longer form one connected group. Neighbour detection runs through
 * CheckLinkDirection, whose 4-bit result feeds both the part-name lookup and the flood fill in
 * CheckLinkTile. Several texture choices seed UnityEngine.Random with a tile's uniqueID so they
 * repeat for the same tile, restoring the global seed afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each direct child is one tile whose localPosition and localScale define its cell, and only
/// children with a TileResourceHeader count as neighbours. The two private lists are scratch state
/// that each call filling them clears first.
/// </summary>
public abstract class CombineBase : MonoBehaviour {

    protected PhysicsObjectManager	physicsObjectManager;
    protected PhysicsObject			physicsObject;

    /// <summary>
    /// タイルのあたり判定結合用リスト
    /// </summary>
    private List<MapTile>			tileFixtureList = new List<MapTile>();

    /// <summary>
    /// ピース分割結合リンク判定用リスト
    /// </summary>
    private List<Transform>			linkTileList = new List<Transform>();


    //タイルタイプ名リスト
    private static readonly string[] BlockPartsNameList = new string[]{
        "_URDL_", "_RDL_", "_DLU_", "_DL_", "_LUR_","_RL_", "_LU_", "_L_",
        "_URD_", "_RD_", "_UD_", "_D_", "_UR_", "_R_", "_U_", "_N_"
    };



    /// <summary>
    /// 物理オブジェクトプロパティ
    /// </summary>
    public PhysicsObject PhysicsObject {
        get {
            return physicsObject;
        }

        protected set {
            physicsObject = value;
        }
    }


    /// <summary>
    /// 判定タイプの取得
    /// </summary>
    /// <param name="bodyType">b2動的なオブジェクトのタイプ</param>
    /// <returns>判定タイプ</returns>
    protected PhysicsObject.CollisionFilterType GetCombineFilterType(Box2D.b2BodyType bodyType) {
        // A static body gets the BLOCK filter, while kinematic and dynamic bodies both get
        // DYNAMIC_BLOCK.
        return bodyType == Box2D.b2BodyType.b2_staticBody ?
            PhysicsObject.CollisionFilterType.BLOCK : PhysicsObject.CollisionFilterType.DYNAMIC_BLOCK;
    }


    /// <summary>
    /// ピースの当たり判定をリセットします
    /// </summary>
    public void ResetFixture() {
        // 現在のブロックの当たり判定削除
        BoxFixtureB2D[] fixtures = gameObject.GetComponents<BoxFixtureB2D>();
        // Old colliders are removed and the list is cleared so repeated calls never stack
        // fixtures. Destroy is deferred to the end of the frame, so the removed components can
        // still be found until then.
        for(int i = fixtures.Length - 1; i >= 0; i--) {
            Destroy(fixtures[i]);
        }
        tileFixtureList.Clear();

        // 取り込んだブロックの当たり判定を取得
        foreach(Transform child in gameObject.transform) {
            MapTile tile = new MapTile();
            // The rect gets half the child's scale as its size. Size is set before center because
            // assigning Rect.center moves the rect without resizing it, which leaves the centre on
            // the child's local position.
            tile.rect.size = child.transform.localScale * 0.5f;
            tile.rect.center = child.transform.localPosition;
            tileFixtureList.Add(tile);
        }

        // 縦結合が終わるまで
        while(MargeTileFixture(true) == true) { }

        // 横結合が終わるまで
        while(MargeTileFixture(false) == true) { }

        // 最終的な結果を元に当たり判定適用
        foreach(MapTile margedTile in tileFixtureList) {
            // Vertical merging runs until nothing changes before horizontal merging starts, so a
            // 2x2 square of tiles first becomes two columns and then one box. Each remaining rect
            // becomes one fixture with friction 1 and no bounce.
            BoxFixtureB2D fixture = gameObject.AddComponent<BoxFixtureB2D>();
            fixture.Size = margedTile.rect.size;
            fixture.Center = margedTile.rect.center;
            fixture.Friction = 1f;
            fixture.Restitution = 0f; // 反発係数を0に
        }

    }


    /// <summary>
    /// タイルの当たり判定を結合する
    /// </summary>
    /// <param name="isVertical">縦向きならtrue、横方向ならfalse</param>
    /// <returns>処理が発生した:true、ない:false</returns>
    private bool MargeTileFixture(bool isVertical) {

        // 結合できるタイルがないか検索
        for(int tileNum = tileFixtureList.Count - 1; tileNum > 0; tileNum--) {
            // The scan runs from the last tile and stops at the first merge, because a merge
            // removes an entry and shifts indices. The caller's while loop restarts it until a
            // full pass finds nothing. Index 0 is never a base tile but can still be a partner of
            // a later one.
            if(MargeTileFixture(tileNum, isVertical) == true) {
                return true;
            }
        }

        // 結合がなかった場合はfalse
        return false;
    }



    /// <summary>
    /// 指定タイルと別のタイル当たり判定を結合できるならする
    /// </summary>
    /// <param name="tileNum">タイルのインデックス</param>
    /// <param name="isVertical">結合判定をする方向(縦:true横:false)</param>
    /// <returns>結合の有無</returns>
    private bool MargeTileFixture(int tileNum, bool isVertical) {
        // checkMargin is both the 1% growth used for the overlap probe and the absolute tolerance
        // for centre and size differences, in the rects' local units.
        float		checkMargin		= 0.01f;
        MapTile		tile			= tileFixtureList[tileNum];
        Rect		baseRect		= tile.rect;

        // mergin分だけ大きい判定領域
        Rect		higherRect		= baseRect;
        // Assigning size keeps the rect's min corner, which pushes its centre out by half the
        // growth, and the next statement pulls it back so the probe stays centred on the tile.
        // Example: a 1x1 rect centred at (0,0) becomes 1.01 wide with centre 0.005 and is then
        // moved back to 0.
        higherRect.size				= baseRect.size * (1 + checkMargin);
        higherRect.center			= new Vector2(
                                        higherRect.center.x - ((higherRect.size.x - baseRect.size.x) / 2),
                                        higherRect.center.y - ((higherRect.size.y - baseRect.size.y) / 2));

        // 指定タイルの前からチェック
        for(int i = tileNum - 1; i >= 0; i--) {

            // Only earlier tiles are candidates, so each pair is tested once per pass, from the
            // higher index.
            Rect nextRect = tileFixtureList[i].rect;

            // 先に大きい判定領域で当たり判定
            if(nextRect.Overlaps(higherRect) == true) {

                // 適用方向垂直で中心位置のずれが小さい、かつ、高さが同じなら結合する
                float pivotDeference = isVertical == true ?
                    ((baseRect.center.x - nextRect.center.x)) : ((baseRect.center.y - nextRect.center.y));

                // A vertical merge needs matching x-centre and width within the margin, and a
                // horizontal merge needs matching y-centre and height. Whether the tiles touch is
                // decided by the overlap test above, not by these differences.
                float sizeDeference = isVertical == true ?
                    ((baseRect.size.x - nextRect.size.x)) : ((baseRect.size.y - nextRect.size.y));

                if(
                    Mathf.Abs(pivotDeference) < checkMargin &&
                    Mathf.Abs(sizeDeference) < checkMargin
                  )
                {
                    MapTile tmpTile = tileFixtureList[i];

                    if(isVertical == true) {
                        // The earlier tile absorbs the later one. Growing the height keeps its min
                        // corner, so when the removed tile lies below, the centre moves down by
                        // that tile's height. Example: a partner spanning y 1..2 and a base
                        // spanning 0..1 first give height 2 spanning 1..3, which is then shifted
                        // to 0..2.
                        tmpTile.rect.size = new Vector2(nextRect.size.x, nextRect.size.y + baseRect.size.y);
                        if(baseRect.center.y < nextRect.center.y) {
                            tmpTile.rect.center = new Vector2(tmpTile.rect.center.x, tmpTile.rect.center.y - baseRect.size.y);
                        }

                    }
                    else {
                        // Widths add by the same rule, and a base tile on the left moves the
                        // merged centre left by its width.
                        tmpTile.rect.size = new Vector2(nextRect.size.x + baseRect.size.x, nextRect.size.y);
                        if(baseRect.center.x < nextRect.center.x) {
                            tmpTile.rect.center = new Vector2(tmpTile.rect.center.x - baseRect.size.x, tmpTile.rect.center.y);
                        }
                    }

                    // MapTile is a struct, so the modified copy must be written back before the
                    // absorbed tile is removed.
                    tileFixtureList[i] = tmpTile;
                    tileFixtureList.RemoveAt(tileNum);

                    return true;
                }
            }
        }

        return false;
    }


    /// <summary>
    /// 子タイルを取得してピースを配置して行きます
    /// </summary>
    public void ResetParts(bool doResetPos = false) {

        // 座標リセット
        foreach(Transform child in transform) {

            // Children with a TileResourceHeader but no MeshRenderer get a prefab chosen from
            // their neighbour bits, and those with both get textures applied in place. Other
            // children are left untouched.
            MeshRenderer		meshRender	= child.GetComponent<MeshRenderer>();
            TileResourceHeader	resHeader	= child.GetComponent<TileResourceHeader>();

            // タイルのGameObjectにプレハブ挿入
            if(resHeader && !meshRender) {
                // もし子オブジェクトが存在していれば削除する
                if(0 < child.childCount) {
                    // DestroyImmediate removes the old piece at once, so it is gone before the
                    // replacement is parented to the same child.
                    DestroyImmediate(child.GetChild(0).gameObject);
                }

                // プレハブをInstantiateして追加
                string path = "Prefabs/Application/MapEditor/Mapchip/" +
                                resHeader.prefabName +
                                "/" + resHeader.prefabName + GetBlockPartsName(GetBlockPartsID(child, gameObject)) + "00";

                // The prefab name is the part name for the neighbour bits plus "00". For example,
                // a tile with neighbours above and to the right has bits 3, which selects "_DL_".
                var newPiece = (GameObject)Instantiate(Resources.Load(path), Vector3.zero, Quaternion.identity);
                // SetParent with worldPositionStays false keeps the prefab's zero local position,
                // so it sits on the tile.
                newPiece.transform.SetParent(child, false);
            }
            // タイルのGameObjectにテクスチャの適用
            else if(resHeader && meshRender) {

                // Material slot 0 gets the texture for this tile's neighbour pattern, with a
                // variant that is fixed per uniqueID.
                meshRender.materials[0].SetTexture("_MainTex",
                    GetBlockPartsSprite(child.gameObject, GetBlockPartsID(child, gameObject)));


                PhysicsObject physicsObject = child.GetComponent<PhysicsObject>();
                if(physicsObject) {
                    // スキルチップ用フラグチェック
                    int uniqID = child.GetComponent<GameObjectHeader>().uniqueID;
                    physicsObject.dropPieceParam.isSkillChipRandom = IsSkillChipRandom(uniqID);
                }


                // タイルのGameObjectのピース部分に色適用
                if(0 < child.childCount) {

                    // Pieces under the first grandchild are numbered 0 upward in iteration order,
                    // and each gets the piece texture with its number.
                    string spriteName = resHeader.spriteName;
                    int pieceNum = 0;
                    foreach(Transform piece in child.GetChild(0)) {
                        MeshRenderer	pieceMeshRender = piece.GetComponent<MeshRenderer>();
                        pieceMeshRender.materials[0].SetTexture("_MainTex", GetBlockPieceSprite(spriteName, pieceNum++));
                    }
                }
            }
        }

        // ピースサイズに応じて結合位置をサイズの中心に持っていく
        if(doResetPos == true) {
            // With doResetPos false the parent transform is left where it is.
            ResetPosition();
        }

    }


    /// <summary>
    /// ブロック座標を中心に
    /// </summary>
    /// <returns>中心のベクトル</returns>
    public Vector2 GetBlockCenter() {

        // Takes the axis-aligned bounds of the children's world positions, ignoring their sizes,
        // and returns the midpoint. With no children it returns zero.
        Vector2 min = Vector3.zero;
        Vector2 max = Vector3.zero;
        bool first = true;

        foreach(Transform child in transform) {

            Vector2 childPos = child.transform.position;

            if(first == true) {
                min = childPos;
                max = childPos;
                first = false;
            }
            else {
                min.x = GetLower(min.x, childPos.x);
                min.y = GetLower(min.y, childPos.y);
                max.x = GetUpper(max.x, childPos.x);
                max.y = GetUpper(max.y, childPos.y);
            }

        }

        return (min + max) / 2;
    }

	/// <summary>
    /// タイルの座標を中心に
	/// </summary>
	public void ResetPosition() {

		// Uses the same bounds calculation as GetBlockCenter, kept in Vector3 with z left at 0.
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		bool first = true;

		foreach(Transform child	in transform) {

			Vector2 childPos = child.transform.position;

			if(first == true) {
				min = childPos;
				max = childPos;
				first = false;
			}
			else {
				min.x = GetLower(min.x, childPos.x);
				min.y = GetLower(min.y, childPos.y);
				max.x = GetUpper(max.x, childPos.x);
				max.y = GetUpper(max.y, childPos.y);
			}

		}

        // 位置を変更した後の子タイルを戻すリスト
		var childList = new List<Transform>();
		// Children are detached in reverse index order because each detach shifts later indices.
		// Setting parent to null keeps each child's world position.
		for(int i = transform.childCount - 1; i >= 0; i--) {
			Transform child = transform.GetChild(i);
			childList.Add(child);
			child.transform.parent = null;
		}

		// 位置を再計算
		transform.localPosition = (min + max) / 2;

		// 子オブジェクトとしてタイルを戻す
		foreach(Transform child in childList) {
			// Reattaching through the parent setter also keeps world positions, so the tiles stay
			// in place while the parent's origin moves under them.
			child.transform.parent = transform;
		}
	}



    private float GetUpper(float a, float b){
        return( (a > b)? a:b );
    }

    private float GetLower(float a, float b){
        return( (a < b)? a:b );
    }


    /// <summary>
    /// 子オブジェクトのナノマシンテクスチャリセット
    /// </summary>
    public void NanoMachineReset()
    {
        // Only direct children are processed, not the parent itself.
        foreach (Transform child in transform)
        {
            SetNanoMachineTexture(child.gameObject);
        }
    }


    /// <summary>
    /// 指定したオブジェクトにナノマシンテクスチャの適用
    /// </summary>
    /// <param name="obj">対象オブジェクト(タイル、ピース)</param>
    public static void SetNanoMachineTexture(GameObject obj)
    {
        // Only objects with a PhysicsObject and at least two materials are changed, and material
        // slot 1 holds the decal.
        PhysicsObject physicsObject = obj.GetComponent<PhysicsObject>();

        if (physicsObject)
        {
            // タイルのMeshRendererを取得
            MeshRenderer meshRender = obj.GetComponent<MeshRenderer>();

            // タイルのMeshRederが存在し、マテリアルのリストの数が複数いれば
            if (meshRender && 1 < meshRender.materials.Length)
            {
                // タイル
                {
                    // テクスチャのセット
                    Texture nanoTex = physicsObject.dropPieceParam.isNanomachine ? 
                                                             GetNanoPartsSprite("M") : null;
                    // A null texture clears the decal when the nanomachine flag is off.
                    meshRender.materials[1].SetTexture("_DecalTex", nanoTex);
                }

                // ピース（整形後のドロップ専用!!）
                Transform pieces = obj.transform.FindChild("Pieces");
                if (pieces)
                {
                    // Each piece calls GetNanoPartsSprite on its own, and that picks an unseeded
                    // random variant, so pieces of one tile can differ. Each piece needs a
                    // MeshRenderer with a second material.
                    foreach (Transform piece in pieces)
                    {
                        // 各ピースのMeshRendererを取得
                        Texture nanoTex = physicsObject.dropPieceParam.isNanomachine ? 
                                                                 GetNanoPartsSprite("S") : null;
                        MeshRenderer pieceMesh = piece.GetComponent<MeshRenderer>();
                        pieceMesh.materials[1].SetTexture("_DecalTex", nanoTex);
                    }
                }

                // スキルチップ
                Transform skillChipParts = obj.transform.FindChild("Skill");
                
                // Requires a GameObjectHeader, and the random skill-chip flag is refreshed from
                // its uniqueID before a sprite is chosen.
                int uniqID = obj.GetComponent<GameObjectHeader>().uniqueID;
                physicsObject.dropPieceParam.isSkillChipRandom = IsSkillChipRandom(uniqID);

                // A sprite is shown when either flag is set, and the option chip takes priority
                // over the random one. With neither flag set, the renderer's sprite is cleared to
                // null.
                bool isSpriteEnabled = physicsObject.dropPieceParam.isSkillChipOption ||
                                       physicsObject.dropPieceParam.isSkillChipRandom;

                if (skillChipParts)
                {
                    Sprite sprite = null;
                    if (isSpriteEnabled)
                    {
                        sprite = physicsObject.dropPieceParam.isSkillChipOption ? 
                                                GetSkillChipPartsSprite(true, 0) :
                                                GetSkillChipPartsSprite(false, uniqID);
                    }

                    SpriteRenderer spriteRender = skillChipParts.GetComponent<SpriteRenderer>();
                    spriteRender.sprite = sprite;
                }

            }
        }

    }


    /// <summary>
    /// 指定ユニークIDがスキルチップ付きかどうか判定
    /// </summary>
    /// <param name="uniqID">ユニークID</param>
    /// <returns>スキルチップ付き：true 普通：false</returns>
    private static bool IsSkillChipRandom(int uniqID) {
        bool ret = false;

        // The global generator is seeded with the ID so the same uniqueID always gives the same
        // answer, and the old seed is restored so other users keep their sequence. Integer
        // Range(0, 9) returns 0 to 8, so about one ID in nine is flagged.
        int randSeedOld = UnityEngine.Random.seed;
        UnityEngine.Random.seed = uniqID;

        // ランダムブロック判定
        ret = UnityEngine.Random.Range(0, 9) == 0;

        UnityEngine.Random.seed = randSeedOld;

        return ret;
    }


    /// <summary>
    /// タイルIDに対応するテクスチャを取得
    /// </summary>
    /// <param name="obj">テクスチャ取得対象オブジェクト</param>
    /// <param name="id">タイルID</param>
    /// <returns>適用するテクスチャ</returns>
    public Texture GetBlockPartsSprite(GameObject obj, int id){
        var resHeader = obj.GetComponent<TileResourceHeader>();

        //パターン番号をuniqueIDからランダムに生成して決定
        int randSeedOld = UnityEngine.Random.seed;
        // Seeding with uniqueID keeps the pattern stable per tile across rebuilds, and
        // PatternNum[id] is the variant count for this neighbour pattern. The pattern is padded to
        // two digits, so pattern 3 loads spriteName plus the part name plus "03".
        UnityEngine.Random.seed = obj.GetComponent<GameObjectHeader>().uniqueID;
		int pattern = UnityEngine.Random.Range(0, resHeader.PatternNum[id]);
        UnityEngine.Random.seed = randSeedOld;

        return Resources.Load<Texture>("Sprites/Field/" + resHeader.spriteName + GetBlockPartsName(id) + pattern.ToString("D2"));
    }


    /// <summary>
    /// ピースIDに対応するテクスチャを取得
    /// </summary>
    /// <param name="spriteName">元テクスチャの名前</param>
    /// <param name="id">ID</param>
    /// <returns>適用するテクスチャ</returns>
    public Texture GetBlockPieceSprite(string spriteName, int id){
        // The id follows a literal "0", so names have two digits only for ids 0 to 9.
        return 	Resources.Load<Texture>("Sprites/Field/" + spriteName + "Piece_0" + id);
    }

    /// <summary>
    /// ナノマシンピースに指定サイズのテクスチャを取得
    /// </summary>
    /// <param name="size">備考で指定しているサイズ指定文字(M:タイルS:ピース)</param>
    /// <returns>適用するテクスチャ</returns>
    public static Texture GetNanoPartsSprite(string size = "M"){
        return Resources.Load<Texture>("Sprites/Field/Nano/" + GetNanoPartsName(size));
    }


    /// <summary>
    /// スキルチップ用テクスチャ取得
    /// </summary>
    /// <param name="isOption">オプション時指定true 他false</param>
    /// <param name="uniqID">ユニークID</param>
    /// <returns>スキルチップスプライト</returns>
    public static Sprite GetSkillChipPartsSprite(bool isOption = true, int uniqID = 0) {
        // Option chips take one of three sprites at random on each call, while random chips take
        // one fixed by uniqID.
        return Resources.Load<Sprite>("Sprites/Field/Item/SkillChip/" +
                                        (isOption == true? GetSkillChipPartsName() : GetSkillChipPartsName(uniqID)));
    }





    /// <summary>
    /// 結合情報から隣接したピース同士を分割し新しいブロックを立ち上げる
    /// </summary>
    /// <returns>分割されて生成されたゲームオブジェクト</returns>
    public List<GameObject> CheckLinkAndDivide() {

        // Precondition: the block has at least one child, since the flood fill starts from child
        // 0.
        List<GameObject> ret = new List<GameObject>();

        // 接続しているピースをチェック
        linkTileList.Clear();
        // CheckLinkTile recurses depth-first through edge neighbours and skips tiles already
        // listed, so each reachable tile is added once. The recursion can go as deep as the tile
        // count.
        linkTileList.Add(gameObject.transform.GetChild(0));
        CheckLinkTile(linkTileList[0]);

        // もし接続しているピースが全体よりも少なければ
        if(linkTileList.Count != gameObject.transform.childCount) {
            // 新しいゲームオブジェクト
            var otherBlock	= new GameObject();	
            // The new object is created at the scene root and takes this block's local position,
            // rotation and scale values. It gets a LandCombine if this block has one, otherwise a
            // PieceCombine.
            ret.Add(otherBlock);

            // 場所を合わせる
            otherBlock.transform.localPosition	= gameObject.transform.localPosition;
            otherBlock.transform.localRotation	= gameObject.transform.localRotation;
            otherBlock.transform.localScale		= gameObject.transform.localScale;

            // 新しい方にCombineコンポーネントをくっつける
            var newCombine	= 
                ((gameObject.GetComponent<LandCombine>() != null) ? 
                    (CombineBase)otherBlock.AddComponent<LandCombine>() : 
                    (CombineBase)otherBlock.AddComponent<PieceCombine>());

            // リンクしているピースを新しいゲームオブジェクトへ移動
            foreach(Transform otherBlockTile in linkTileList) {
                // The group containing child 0 moves to the new object with world positions kept,
                // and the remaining tiles stay. The following recursive call splits off one more
                // group, and the loop over linkTileList has finished before that call clears it.
                otherBlockTile.parent = otherBlock.transform;
            }

            // 新しく分かれたピースを再配置
            newCombine.ResetParts(true);

            // 再帰的に他にも分割がいるブロックがないか検出していく
            ret.AddRange(CheckLinkAndDivide());

        }

        // オリジナルの方を再配置
        ResetParts(true);

        // ret lists the new objects in split order and is empty when all tiles were connected.
        // Each recursion level calls ResetParts(true) on this block, so k splits rebuild it k+1
        // times.
        return ret;
    }


    /// <summary>
    /// ブロックのすでに調べられたリンクしているピースを抽出[再帰]
    /// </summary>
    /// <param name="start">調査を始めるピース</param>
    private void CheckLinkTile(Transform start) {

        // ブロック内のすべてのピースに対して
        foreach(Transform BlockArea in this.transform) {

            // ブロック外のピースなら除外
            if(CheckLinkDirection(start, BlockArea, 0.01f) != 0) {

                // もし調べ済みのリストにピースがまだ含まれていなかったら
                if(!linkTileList.Contains(BlockArea)) {

                    // リストに追加
                    linkTileList.Add(BlockArea);

                    // 再帰
                    CheckLinkTile(BlockArea);
                }
            }
        }
    }



    /// <summary>
    /// 指定ピースの周りに他のゲームオブジェクトなどがあるか探索して接続タイプを返す
    /// </summary>
    /// <param name="tile">ブロックのゲームオブジェクト</param>
    /// <param name="parent">ブロックの親</param>
    /// <returns>設置ビット</returns>
    private int GetBlockPartsID(Transform tile, GameObject parent) {

        // The result ORs the direction bits against every sibling, including the tile itself,
        // which CheckLinkDirection ignores. The bits are 1 up, 2 right, 4 down and 8 left, so the
        // result runs from 0 to 15.
        int linkBit = 0;

        // 親の子タイル分調べて自身のタイルとピースが周囲にあるか調べる
        foreach(Transform brock in parent.transform) {
            linkBit |= CheckLinkDirection(tile, brock, 0.01f);
        }

        return linkBit;
    }


    /// <summary>
    /// 接続している方向のビットを取得
    /// </summary>
    /// <returns>接続している方向のビット</returns>
    public static int CheckLinkDirection(Transform from, Transform to, float margin = 0.01f) {

        // 接続している方向のビット
        int linkBit = 0;

        // 同じでなくブロック座標を持っていたら
        if(from != to && to.GetComponent<TileResourceHeader>()) {

            // The threshold is half the source tile's x scale plus the margin, used for both axes.
            // Example: scale 1 and margin 0.01 give 0.51, so a sibling 0.5 above counts but one
            // 1.0 above does not.
            float margined			= ((from.localScale.x * 0.5f) + margin);
            // Positions are compared in local space, which matches only when both transforms share
            // a parent.
            Vector2 relativePos		= to.localPosition - from.localPosition;

            //接続座標判定
            if(Mathf.Abs(relativePos.y) > 0 && Mathf.Abs(relativePos.y) < margined && Mathf.Abs(relativePos.x) < margin) {
                // A neighbour must be offset along one axis by more than zero and less than the
                // threshold, and aligned within the margin on the other axis. The vertical case is
                // tested first, so a pair sets at most one bit.
                if(relativePos.y > 0) {
                    linkBit |= (1 << 0);
                }
                else {
                    linkBit |= (1 << 2);
                }
            }
            else if(Mathf.Abs(relativePos.x) > 0 && Mathf.Abs(relativePos.x) < margined && Mathf.Abs(relativePos.y) < margin) {
                if(relativePos.x > 0) {
                    linkBit |= (1 << 1);
                }
                else {
                    linkBit |= (1 << 3);
                }
            }
        }

        return linkBit;
    }


    /// <summary>
    /// ブロックタイルIDのテクスチャ名取得
    /// </summary>
    /// <param name="id">ブロックタイルID</param>
    /// <returns>テクスチャ名</returns>
    public static string GetBlockPartsName(int id){
        // Ids above 15 fall back to index 0. Each name lists the sides with no neighbour: id 0 is
        // "_URDL_", id 5 (up and down) is "_RL_" and id 15 is "_N_".
        int index = (id > BlockPartsNameList.Length - 1)? 0 : id;
        return BlockPartsNameList[index];
    }


    /// <summary>
    /// ナノマシンタイルの指定サイズのテクスチャ名取得
    /// </summary>
    /// <param name="size">指定サイズ</param>
    /// <returns>テクスチャ名</returns>
    public static string GetNanoPartsName(string size) {

        // Example: size "M" yields "Nano_M/Nano_M_0" followed by an unseeded digit from 0 to 7.
        string baseName = "Nano_" + size;

        return baseName + "/" + baseName + "_0" + Random.Range(0, 8);
    }



    /// <summary>
    /// スキルチップのテクスチャ読み込み
    /// </summary>
    /// <returns>スキルチップのスプライト</returns>
    public static string GetSkillChipPartsName() {
        // The draw is unseeded, so each call may pick a different index from 0 to 2.
        return "SkillChipOption_0" + Random.Range(0, 3);
    }


    /// <summary>
    /// スキルチップのテクスチャ読み込み
    /// </summary>
    /// <param name="uniqID">ユニークID</param>
    /// <returns>スキルチップのスプライト</returns>
    public static string GetSkillChipPartsName(int uniqID) {
        // Uses the same save, seed and restore pattern as IsSkillChipRandom, so a uniqueID always
        // maps to the same chip index from 0 to 2.
        int randSeedOld = UnityEngine.Random.seed;
        UnityEngine.Random.seed = uniqID;

        int chipNum = UnityEngine.Random.Range(0, 3);
        UnityEngine.Random.seed = randSeedOld;

        return "SkillChipRandom_0" + chipNum;
    }




    #region サブクラス

    /// <summary>
    /// ブロックの当たり判定結合用構造体
    /// </summary>
    public struct MapTile {
        /// <summary>
        /// 当たり判定
        /// </summary>
        public Rect rect;
    }

    #endregion

}
