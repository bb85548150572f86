/*
 * Builds a scaled-down map of the current stage that the player can pan and zoom. Setup
 * instantiates the canvas and camera, then scans the scene's root objects and classifies each by
 * its components or resource header into a BlockType. For each one it creates a matching sprite
 * prefab at the same position under one parent, blockRoot. Zooming only rescales blockRoot and
 * moves the camera by the same ratio, so the viewed point stays put. The input module calls back
 * through the delegates registered in SetInputModule; panning or zooming marks the view
 * resettable, and OK then returns it to scale 1 centred on the player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;

public class NavigationSystemApplication : GUIApplication
{
    // MEMO:マップ用定数.
    private enum BlockType
    {
        /// <summary>
        /// Order matters: LoadPrefabs lists one prefab per value from Player through GoalPoint in
        /// this same order, starting at PrefabsID.Texture, and CreateBlock picks prefabs[Texture +
        /// value], so Player is prefabs[4] and GoalPoint prefabs[24]. Max and None have no prefab;
        /// None marks an object that gets no map block.
        /// </summary>
        Player,
        Arrow,
        Block,
        Land_S,
        Land_M,
        Land_L,
        Thru,
        WireLand,
        Save,
        Lift,
        Reset,
        Rubber,
        Switch,
        Door,
        Door_01,
        Door_02,
        Data_00,
        Data_01,
        PortalClose,
        PortalOpen,
        GoalPoint,

        Max,
        None,
    }

    // MEMO:ウィンドウ番号用定義.
    private enum WindowType
    {
        /// <summary>
        /// Values index the windows array and follow the order of the names passed to AttachWindow
        /// in Setup.
        /// </summary>
        Title,
        Information,
        Max,
    }

    /// <summary>
    /// Indices into prefabs as loaded by LoadPrefabs: NormalMax is the count of leading prefabs
    /// that Setup instantiates (the canvas at 0 and the camera at 1), and Texture is where the
    /// per-BlockType sprite prefabs begin, after the system and NavigationBlock entries.
    /// </summary>
    private enum PrefabsID
    {
        Camera = 1,
        NormalMax,

        System = 2,
        Block,
        Texture,
    }

    /// <summary>
    /// Map blocks in creation order; SetupPlayer adds the player first so the player property can
    /// read index 0, and SetupBlock then moves every entry under blockRoot.
    /// </summary>
    private List<GameObject> blocks;    //!< ブロック.
    /// <summary>
    /// Scale per zoom level, indexed by current; index 0 (scale 1) is the closest view and the last
    /// index the fully zoomed-out one.
    /// </summary>
    private float[] blockScales;        //!< ブロックの拡縮値.
    /// <summary>
    /// Index into blockScales of the zoom level shown; it starts at 0 and changes only at the end
    /// of ResetNavigationMap, which first reads it as the old level.
    /// </summary>
    private int current;                //!< 現在のブロックのインデックス番号.
    /// <summary>
    /// Common parent of all blocks, left at the world origin; zoom is applied by setting its
    /// uniform scale, which shrinks every block and its distance from the origin.
    /// </summary>
    private GameObject blockRoot;       //!< ブロックの親情報.
    /// <summary>
    /// Arrow above the player, kept outside blockRoot so it stays the same size at every zoom
    /// level; ResetNavigationMap repositions it.
    /// </summary>
    private GameObject mark;            //!< マップマーク.
    private SaveData saveGameData;
    private StageBuilder stageBuilder;
    private int areaID;
    /// <summary>
    /// Set once the view has been panned or zoomed; OnOk acts, and so its sound plays, only while
    /// this is true.
    /// </summary>
    private bool resettable;

    /// <summary>
    /// カメラを取得.
    /// </summary>
    private Camera camera { get { return gameobject[(int)PrefabsID.Camera].GetComponent<Camera>(); } }

    /// <summary>
    /// プレイヤー情報を取得.
    /// </summary>
    private GameObject player { get { return blocks[0]; } }

    /// <summary>
    /// ブロックの描画サイズを取得.
    /// </summary>
    private float blockSize { get { return 128.0f; } }

    /// <summary>
    /// ステージデータの進捗率を取得.
    /// </summary>
    private float stageRate
    {
        // Reads the stage through the shared MainGameProcess and the global save data rather than
        // through the fields set in the constructor, and returns a percentage: a ratio of 0.423
        // gives 42.3, which SetupWindow rounds up to 43.
        get
        {
			StageInterFace data = MainGamePersistData.MainGameProcess.StageBuilder.CurrentStageData;
            return GameData.saveGameData.GetDoorThroughRatio(data) * 100.0f;
        }
    }


    /// <summary>
    /// Copies the save data, stage builder and area id from the game process once; the three scales
    /// give zoom levels of full size, half and quarter.
    /// </summary>
    public NavigationSystemApplication(string processName, ProcessBase parentProcess, MainGameProcess mainGameProcess)
        : base(processName, parentProcess)
    {
		saveGameData = mainGameProcess.SaveGameData;
		stageBuilder = mainGameProcess.StageBuilder;
		areaID = mainGameProcess.AreaId;
        blocks = new List<GameObject>();
		blockScales = new float[] { 1.0f, 0.5f, 0.25f };   // 1ブロックの値(rateごとの値).
    }

    /// <summary>
    /// 入力モジュールのセット.
    /// </summary>
    /// <param name="module">モジュール</param>
    public override void SetInputModule(BaseInputModule module)
    {
        // The module must be a NavigationSystemInputModule; with any other type the as-cast yields
        // null and the next line throws.
        NavigationSystemInputModule naviModule = module as NavigationSystemInputModule;
        // The input module fetches these by delegate type and position, so the order is fixed:
        // Func<bool> slot 0 is OK, 1 is zoom in and 2 is zoom out, matching its InputType values,
        // while slot 0 of the Action group is cancel and slot 0 of the direction group is panning.
        naviModule.commands = new GUICommand(
            new GUICommandParameter<Action>(() => OnCancel()),
            new GUICommandParameter<Func<bool>>(() => OnOk(), () => OnZoomIn(), () => OnZoomOut()),
            new GUICommandParameter<Func<InputDir, bool>>(inputDir => OnMoveCamera(inputDir))
            );
    }

    /// <summary>
    /// Classifies a Land object by its first child tile, so the object needs at least one child
    /// carrying a TileResourceHeader. A through tile wins over size; otherwise the child's x scale
    /// picks the prefab: 6 gives Land_M, 8 or more gives Land_L, and anything below 4 gives Land_S.
    /// </summary>
    private BlockType GetLandType(Transform transform)
    {
		Transform firstChild = transform.GetChild(0);
        TileResourceHeader header = firstChild.gameObject.GetComponent<TileResourceHeader>();

        if (header.isThrough)
        {
            return BlockType.Thru;
        }
        else if(firstChild.localScale.x >= 8)
        {
            return BlockType.Land_L;
        }
        else if (firstChild.localScale.x >= 4)
        {
            return BlockType.Land_M;
        }

        return BlockType.Land_S;
    }
    /// <summary>
    /// Portals are tested first, so they show open or closed by their lock and never the
    /// passed-door look. For other doors, any pass recorded in the save data shows Door_01 even
    /// when the door is locked; only doors not yet passed fall back to Door_02 when locked or Door
    /// otherwise.
    /// </summary>
    private BlockType GetDoorType(Transform transform)
    {
        DoorEvent header = transform.GetComponent<DoorEvent>();
        if(header == null)
        {
            return BlockType.Door;
        }
        // ポータルの場合
        if (header is PortalEvent)
        {
            return header.Locked ? BlockType.PortalClose : BlockType.PortalOpen;
        }

        // すでに開けたか
        if (saveGameData.GetDoorThroughTimes(transform.gameObject) > 0)
        {
            return BlockType.Door_01;
        }

        // ロックされているか
        return header.Locked ? BlockType.Door_02 : BlockType.Door;
    }

    /// <summary>
    /// A missing component and a device that is not awake both give Data_01; only an awake device
    /// shows Data_00.
    /// </summary>
    private BlockType GetDataType(Transform transform)
    {
        DataDeviceEvent header = transform.GetComponent<DataDeviceEvent>();
        if (header == null)
        {
            return BlockType.Data_01;
        }

        return header.IsWakeUp ? BlockType.Data_00 : BlockType.Data_01;
    }

    /// <summary>
    /// Same rule as GetDataType, applied to the tutorial device component.
    /// </summary>
    private BlockType GetData2Type(Transform transform)
    {
        TutorialDataDeviceEvent header = transform.GetComponent<TutorialDataDeviceEvent>();
        if (header == null)
        {
            return BlockType.Data_01;
        }

        return header.IsWakeUp ? BlockType.Data_00 : BlockType.Data_01;
    }

    /// <summary>
    /// Checks components in a fixed precedence, goal before save point before lift, and returns
    /// None when none is present, so GetStaticObjType falls back to the resource name.
    /// </summary>
    private BlockType GetStaticObjTypeFromComponent(Transform transform)
    {
        GoalEvent goalHeader = transform.GetComponent<GoalEvent>();
        if (goalHeader != null)
        {
            return BlockType.GoalPoint;
        }
        SavePointEvent saveHeader = transform.GetComponent<SavePointEvent>();
        if (saveHeader != null)
        {
            return BlockType.Save;
        }
        GimmickLift liftHeader = transform.GetComponent<GimmickLift>();
        return liftHeader != null ? BlockType.Lift : BlockType.None;
    }

    private BlockType GetStaticObjType(Transform transform)
    {
        BlockType ret = GetStaticObjTypeFromComponent(transform);
        if (ret != BlockType.None)
        {
            return ret;
        }

        // Reached only for objects with none of those components; the object must carry an
        // ObjResourceHeader, and any prefab name not listed below yields None, so no block is
        // drawn.
        ObjResourceHeader header = transform.gameObject.GetComponent<ObjResourceHeader>();

        // Both names map to WireLand here; CreateStaticObj later tells them apart by the same name
        // to choose the tile sprite.
        if (header.prefabName == "BeamSteel" || header.prefabName == "WireLand_00")
        {
            return BlockType.WireLand;
        }
        else if (header.prefabName == "ResetPoint")
        {
            return BlockType.Reset;
        }
        else if (header.prefabName == "RubberFall")
        {
            return BlockType.Rubber;
        }
        return BlockType.None;
    }

    // 様式美を壊すがまたメソッドにしたくないしといって一々ここの異質な分岐構文書きたくねえしでこう.
    private GameObject SetupBlock(SaveType type, GameObject rootObject)
    {
        // Each call builds a fresh table from save category to creator; the creators return null
        // for objects that should not appear, such as static objects typed None or excluded doors.
        Dictionary<SaveType, Func<Transform, GameObject>> dic = new Dictionary<SaveType, Func<Transform, GameObject>>();

        dic[SaveType.Block] = ((transform) => CreateBlocks(BlockType.Block, transform));
        dic[SaveType.Land] = ((transform) => CreateBlocks(GetLandType(transform), transform));
        dic[SaveType.StaticObj] = ((transform) => CreateStaticObj(GetStaticObjType(transform), transform));
        dic[SaveType.DoorSwitch] = ((transform) => CreateStaticBlock(BlockType.Switch, transform));
        dic[SaveType.Door] = ((transform) => CreateDoorObject(transform));
        dic[SaveType.DataDevice] = ((transform) => CreateStaticBlock(GetDataType(transform), transform));
        dic[SaveType.TutorialDataDevice] = ((transform) => CreateStaticBlock(GetData2Type(transform), transform));

        // Objects of a category absent from the table get no block, and the caller skips the null.
        if (!dic.ContainsKey(type))
        {
            return null;
        }

        return dic[type](rootObject.transform);
    }

    private GameObject CreateDoorObject(Transform transform)
    {
        DoorEvent doorEvent = transform.GetComponent<DoorEvent>();
        // Only objects with a DoorEvent whose type is neither None nor PortalExit get a block, so
        // portal exits are left off the map.
        if (doorEvent && doorEvent.doorType != DoorEvent.DoorType.None && doorEvent.doorType != DoorEvent.DoorType.PortalExit)
        {
            return CreateStaticBlock(GetDoorType(transform), transform);
        }
        return null;
    }

    /// <summary>
    /// ブロックのセットアップ.
    /// </summary>
    private void SetupBlock()
    {
        // Only active objects are found, and only root objects with a GameObjectHeader are used,
        // so child parts of a stage object are never mapped on their own.
        GameObject[] gameObjects = UnityEngine.Object.FindObjectsOfType<GameObject>();
        foreach (var obj in gameObjects)
        {
            if (obj.transform.parent != null)
            {
                continue;
            }

            GameObjectHeader header = obj.GetComponent<GameObjectHeader>();
            if (header == null)
            {
                continue;
            }

            GameObject block = SetupBlock(header.type, obj);
            if (block == null)
            {
                continue;
            }

            blocks.Add(block);
        }

        // 親も用意.
        blockRoot = CreateObject();
        blockRoot.name = "blockRoot";
        blockRoot.transform.localScale = Vector3.one;
        foreach (var block in blocks)
        {
            block.transform.SetParent(blockRoot.transform);
        }
    }

    /// <summary>
    /// プレイヤーのセットアッパー.
    /// </summary>
    private void SetupPlayer()
    {
        // Uses only the first root object found with a Player component.
        GameObject[] gameObjects = UnityEngine.Object.FindObjectsOfType<GameObject>();
        foreach (var obj in gameObjects)
        {
            if (obj.transform.parent != null)
            {
                continue;
            }

            Player header = obj.GetComponent<Player>();
            if (header == null)
            {
                continue;
            }

            blocks.Add(CreateStaticBlock(BlockType.Player, obj.transform, new Vector2(0.5f, 0.0f)));
            // The arrow is not added to blocks, so SetupBlock leaves it outside blockRoot.
            mark = CreateStaticBlock(BlockType.Arrow, obj.transform, new Vector2(0.5f, 0.0f));
            break;
        }
    }

    /// <summary>
    /// カメラの位置をリセット.
    /// </summary>
    private void ResetNavigationCamera()
    {
        // Centres the camera on the player's current world position, which already includes
        // blockRoot's scale, and keeps the camera's depth.
        camera.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, camera.transform.position.z);
    }

    /// <summary>
    /// マップをズームリセット.
    /// </summary>
    /// <param name="index">ズームindex</param>
    private void ResetNavigationMap(int index)
    {
        float scale = blockScales[index];
        blockRoot.transform.localScale = new Vector3(scale, scale, scale);
        // The arrow goes 1.5 scaled units above the player, whose world position already includes
        // the new blockRoot scale.
        mark.transform.position = player.transform.position + new Vector3(0.0f, 1.5f * scale);

        // カメラ位置をズームの前後に合わせる.
        float before = blockScales[current];
        // Because the map is scaled about the origin, multiplying by new over old scale keeps the
        // same map point centred: going from index 0 to 1, a camera at x 10 moves to 10 × 0.5 /
        // 1.0 = 5. In Setup, current and index are both 0, so the ratio is 1.
        camera.transform.position = new Vector3(camera.transform.position.x * (scale / before), camera.transform.position.y * (scale / before), camera.transform.position.z);

        // 現在の位置を更新.
        current = index;
    }

    /// <summary>
    /// ウィンドウセットアッパー.
    /// </summary>
    private void SetupWindow()
    {
        // The window prefabs must contain children named Text, StageTitle and Stage, and areaID
        // must be a valid index into the area name list.
        Transform stageNameObj = windows[(int)WindowType.Title].transform.FindChild("Text");
        var stageName = stageNameObj.gameObject.GetComponent<UnityEngine.UI.Text>();
		List<string> areaNameList = stageBuilder.GetAreaNameList();
		stageName.text = ConvertString("NB_AREA") + ":" + GetAreaName(stageBuilder.CurrentStageData.stageName, areaNameList[areaID]);

        Transform stageTitleObj = windows[(int)WindowType.Information].transform.FindChild("StageTitle");
        var rateTitle = stageTitleObj.gameObject.GetComponent<UnityEngine.UI.Text>();
        rateTitle.text = ConvertString("NB_STAGE") + ":";

        Transform stageObj = windows[(int)WindowType.Information].transform.FindChild("Stage");
        var rate = stageObj.gameObject.GetComponent<UnityEngine.UI.Text>();
        // Rounds up, so any fraction shows as the next whole percent, e.g. 42.1 shows 43%.
        rate.text = Mathf.Ceil(stageRate).ToString() + "%";
    }

    /// <summary>
    /// プレファブの一括読み込み管理.
    /// </summary>
    /// <returns>The prefabs.</returns>
    public override IEnumerator LoadPrefabs()
    {
        // After the four fixed entries, the order below must follow BlockType from Player onward,
        // since CreateBlock indexes prefabs by Texture plus the enum value. Names that already end
        // in a number, Door_01 to Data_01, take no _00 suffix, and the two portal entries sit
        // where PortalClose and PortalOpen fall.
        string navi = "Prefabs/Application/NavigationSystem/Navi_";
        string staticNaviBase = navi;
        string naviBase = "_00";

        return LoadPrefabs(new string[]{
            "Prefabs/Application/NavigationSystem/NavigationSystemCanvas",
            "Prefabs/Application/NavigationSystem/NavigationSystemCamera",
            "Prefabs/Application/UI/system",
            "Prefabs/Application/NavigationSystem/NavigationBlock",
            staticNaviBase + NavigationSystemApplication.BlockType.Player.ToString() + naviBase,
            staticNaviBase + NavigationSystemApplication.BlockType.Arrow.ToString() + naviBase,
            staticNaviBase + NavigationSystemApplication.BlockType.Block.ToString() + naviBase,
            staticNaviBase + NavigationSystemApplication.BlockType.Land_S.ToString() + naviBase,
            staticNaviBase + NavigationSystemApplication.BlockType.Land_M.ToString() + naviBase,
            staticNaviBase + NavigationSystemApplication.BlockType.Land_L.ToString() + naviBase,
            staticNaviBase + NavigationSystemApplication.BlockType.Thru.ToString() + naviBase,
            staticNaviBase + NavigationSystemApplication.BlockType.WireLand.ToString() + naviBase,
            staticNaviBase + NavigationSystemApplication.BlockType.Save.ToString() + naviBase,
            staticNaviBase + NavigationSystemApplication.BlockType.Lift.ToString() + naviBase,
            staticNaviBase + NavigationSystemApplication.BlockType.Reset.ToString() + naviBase,
            staticNaviBase + NavigationSystemApplication.BlockType.Rubber.ToString() + naviBase,
            staticNaviBase + NavigationSystemApplication.BlockType.Switch.ToString() + naviBase,
            staticNaviBase + NavigationSystemApplication.BlockType.Door.ToString() + naviBase,
            staticNaviBase + NavigationSystemApplication.BlockType.Door_01.ToString(),
            staticNaviBase + NavigationSystemApplication.BlockType.Door_02.ToString(),
            staticNaviBase + NavigationSystemApplication.BlockType.Data_00.ToString(),
            staticNaviBase + NavigationSystemApplication.BlockType.Data_01.ToString(),
            staticNaviBase + "PortaL_00", 
            staticNaviBase + "PortaL_01",
            staticNaviBase + NavigationSystemApplication.BlockType.GoalPoint.ToString() + naviBase,
        });
    }

    /// <summary>
    /// セットアップ.
    /// </summary>
    /// <returns>The setup.</returns>
    public override IEnumerator Setup()
    {
        // ゲームの生成.
        gameobject = new GameObject[(int)PrefabsID.NormalMax];
        // Instantiates the first NormalMax prefabs, the canvas and the camera, so
        // gameobject[Camera] exists before the camera property is read.
        for (int i = 0; i < gameobject.Length; ++i)
        {
            GameObject obj = UnityEngine.Object.Instantiate(prefabs[i]) as GameObject;
            obj.SetActive(true);
            gameobject[i] = obj;
        }
        camera.enabled = true;

        // ウィンドウ生成.
        AttachWindow(canvas, new string[]{
            "Title", "Information",
        });

        // 背景の生成.
        SetupPlayer();
        // Must follow SetupPlayer: the player marker has to be blocks[0] before SetupBlock appends
        // the map and reparents everything under blockRoot.
        SetupBlock();

        // ウィンドウのセットアップ.
        SetupWindow();

        // MEMO:カメラと位置をリセット.
        ResetNavigationMap(0);
        // Runs after the map reset, so the camera ends centred on the player at scale 1.
        ResetNavigationCamera();

        // A fresh view has nothing to reset, so OK does nothing until the player pans or zooms.
        resettable = false;
        yield return null;
    }

    /// <summary>
    /// 後始末.
    /// </summary>
    public override void Dispose()
    {
        // The mark lives outside blockRoot and is destroyed separately; destroying blockRoot takes
        // every block, player included, with it.
        UnityEngine.Object.Destroy(mark);
        UnityEngine.Object.Destroy(blockRoot);
        base.Dispose();
    }

    /// <summary>
    /// 空のオブジェクトを生成.
    /// </summary>
    /// <returns>生成したブロック</returns>
    private GameObject CreateObject()
    {
        // Only this parent object is put on the UIApplication layer; instantiated prefab tiles
        // keep the layers set in their prefabs.
        return new GameObject
        {
            layer = LayerMask.NameToLayer("UIApplication"),
        };
    }

    /// <summary>
    /// ブロックの生成.
    /// </summary>
    /// <returns>生成したブロック</returns>
    /// <param name="type">ブロックの種類</param>
    /// <param name="position">ブロックの場所</param>
    /// <param name="parent">親 Transform</param>
    /// <param name="name">名前</param>
    private GameObject CreateBlock(BlockType type, Vector3 position, Transform parent, Vector2 pivot, string name = "block")
    {
        // Picks the sprite prefab at Texture plus the enum value; for example, Land_M (4) uses
        // prefabs[8], the Navi_Land_M_00 entry.
        GameObject obj = UnityEngine.Object.Instantiate(prefabs[(int)PrefabsID.Texture + (int)type]) as GameObject;
        obj.transform.SetParent(parent);
        obj.transform.localPosition = position;

        obj.SetActive(true);
        return obj;
    }

    private GameObject CreateBlock(BlockType type, Vector3 position, Quaternion rotation, Transform parent, Vector2 pivot, string name = "block")
    {
        // Same as the overload above, but also sets the given local rotation.
        GameObject obj = UnityEngine.Object.Instantiate(prefabs[(int)PrefabsID.Texture + (int)type]) as GameObject;
        obj.transform.SetParent(parent);
        obj.transform.localPosition = position;
        obj.transform.localRotation = rotation;
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// ブロックの生成.
    /// </summary>
    /// <returns>生成したブロック</returns>
    /// <param name="type">ブロックの種類</param>
    /// <param name="position">ブロックの場所</param>
    /// <param name="parent">親 Transform</param>
    /// <param name="name">名前</param>
    private GameObject CreateBlock(BlockType type, Vector3 position, Transform parent, string name = "block")
    {
        return CreateBlock(type, position, parent, new Vector2(0.5f, 0.5f), name);
    }

    private GameObject CreateBlock(BlockType type, Vector3 position, Quaternion rotation, Transform parent, string name = "block")
    {
        return CreateBlock(type, position, rotation, parent, new Vector2(0.5f, 0.5f), name);
    }

    private GameObject CreateBlock(BlockType type, Transform transform, Transform parent, string name = "block")
    {
        // Copies a source child's local position and rotation, so tiles keep their layout relative
        // to the new root; the child's scale is not copied.
        GameObject obj = UnityEngine.Object.Instantiate(prefabs[(int)PrefabsID.Texture + (int)type]) as GameObject;
        obj.transform.SetParent(parent);
        obj.transform.localPosition = transform.localPosition;
        obj.transform.localRotation = transform.localRotation;

        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// ワイヤー床を生成.
    /// </summary>
    /// <returns>床ブロック全体</returns>
    /// <param name="type">ブロックの種類</param>
    /// <param name="transform">地形のTransform</param>
    /// <param name="parent">親情報</param>
    private GameObject CreateWireLands(BlockType type, Transform transform, Transform parent = null)
    {
        // The root copies the object's position and rotation at unit scale, so the tile grid turns
        // with the object.
        GameObject root = CreateObject();
        if (parent != null)
        {
            root.transform.SetParent(parent);
        }
        root.transform.localPosition = transform.localPosition;
        root.transform.localScale = Vector3.one;
        root.transform.localRotation = transform.localRotation;

        // Draws a fixed 8 by 2 grid of tiles centred on the object, whatever its real size.
        for (int x = -4; x < 4; x++)
        {
            for (int y = -1; y < 1; y++)
            {
                // Tile centres run from -3.5 to 3.5 in x and from -0.5 to 0.5 in y, giving 16
                // tiles.
                CreateBlock(type, new Vector3(x + 0.5f, y + 0.5f), Quaternion.identity, root.transform);
            }
        }

        return root;
    }

    /// <summary>
    /// 静的ブロックを生成.
    /// </summary>
    /// <returns>静的ブロック全体</returns>
    /// <param name="type">ブロックの種類</param>
    /// <param name="position">ブロックの場所</param>
    /// <param name="pivot">ピボット位置</param>
    /// <param name="parent">親情報</param>
    private GameObject CreateStaticBlock(BlockType type, Vector3 position, Vector2 pivot, Transform parent = null)
    {
        // Builds a single tile at the root's origin; the root takes only a position, with unit
        // scale and no rotation.
        GameObject root = CreateObject();
        if (parent != null)
        {
            root.transform.SetParent(parent);
        }
        root.transform.localPosition = position;
        root.transform.localScale = Vector3.one;

        CreateBlock(type, Vector3.zero, root.transform, pivot, "block");

        return root;
    }

    private GameObject CreateStaticBlock(BlockType type, Transform transform, Vector2 pivot, Transform parent = null)
    {
        // Same single-tile build, placed at the source object's local position; the source's
        // rotation and scale are not copied.
        GameObject root = CreateObject();
        if (parent != null)
        {
            root.transform.SetParent(parent);
        }

        root.transform.localPosition = transform.localPosition;
        root.transform.localScale = Vector3.one;

        CreateBlock(type, Vector3.zero, root.transform, pivot, "block");

        return root;
    }

    /// <summary>
    /// 静的ブロックを生成(ピボット情報なし).
    /// </summary>
    /// <returns>静的ブロック全体</returns>
    /// <param name="type">ブロックの種類</param>
    /// <param name="transform">ブロックのTransform</param>
    /// <param name="parent">親情報</param>
    private GameObject CreateStaticBlock(BlockType type, Transform transform, Transform parent = null)
    {
        GameObject root = CreateObject();
        if (parent != null)
        {
            root.transform.SetParent(parent);
        }

        root.transform.localPosition = transform.localPosition;
        root.transform.localScale = Vector3.one;
        CreateBlock(type, Vector3.zero, root.transform, "block");
        return root;
    }

    private GameObject CreateStaticObj(BlockType type, Transform transform, Transform parent = null)
    {
        // None means the object is not mapped; returning null makes SetupBlock skip it.
        if (type == BlockType.None)
        {
            return null;
        }
        if (type == BlockType.WireLand)
        {
            ObjResourceHeader header = transform.gameObject.GetComponent<ObjResourceHeader>();
            // Only WireLand_00 uses the wire sprite; BeamSteel, which GetStaticObjType also mapped
            // to WireLand, is drawn as a grid of Land_S tiles.
            return CreateWireLands(header.prefabName == "WireLand_00" ? type : BlockType.Land_S, transform, parent);
        }
        return CreateStaticBlock(type, transform, parent);
    }

    /// <summary>
    /// 床一覧を生成.
    /// </summary>
    /// <returns>床ブロック全体</returns>
    /// <param name="type">ブロックの種類</param>
    /// <param name="transform">地形のTransform</param>
    /// <param name="parent">親情報</param>
    private GameObject CreateBlocks(BlockType type, Transform transform, Transform parent = null)
    {
        // Creates one tile per child of the source object, at that child's local pose, under a
        // root that copies the source's position and rotation; a source with no children yields an
        // empty root, which is still added to the map.
        GameObject root = CreateObject();
        if (parent != null)
        {
            root.transform.SetParent(parent);
        }
        root.transform.localPosition = transform.localPosition;
        root.transform.localScale = Vector3.one;
        root.transform.localRotation = transform.localRotation;

        for (int i = 0; i < transform.childCount; ++i)
        {
            var trans = transform.GetChild(i);
            CreateBlock(type, trans, root.transform, "block");
        }

        return root;
    }

    /// <summary>
    /// カメラ移動コマンド.
    /// </summary>
    /// <param name="inputDir">方向を示す入力デバイス</param>
    private bool OnMoveCamera(InputDir inputDir)
    {
        // Moves half a unit per call; the input module calls this every frame a direction is held,
        // so the map pans continuously. The result is always false, and the caller does not use
        // it.
        float size = 0.5f;
        if (inputDir == InputDir.Up)
        {
            camera.transform.localPosition += new Vector3(0.0f, size);
            resettable = true;
        }
        else if (inputDir == InputDir.Down)
        {
            camera.transform.localPosition += new Vector3(0.0f, -size);
            resettable = true;
        }
        else if (inputDir == InputDir.Left)
        {
            camera.transform.localPosition += new Vector3(-size, 0.0f);
            resettable = true;
        }
        else if (inputDir == InputDir.Right)
        {
            camera.transform.localPosition += new Vector3(size, 0.0f);
            resettable = true;
        }

        return false;
    }

    /// <summary>
    /// リセットなどの処理.
    /// </summary>
    /// <returns>リセットしたか</returns>
    private bool OnOk()
    {
        // Returning false when nothing has changed keeps the input module from playing the OK
        // sound.
        if (!resettable)
        {
            return false;
        }
        resettable = false;

        // カメラと位置をリセット.
        ResetNavigationMap(0);
        ResetNavigationCamera();

        return true;
    }

    /// <summary>
    /// キャンセル時の処理.
    /// </summary>
    private void OnCancel()
    {
        // Cancel only calls SetFinalizeRequest; the input module plays the cancel sound after it
        // in every case.
        SetFinalizeRequest();
    }

    /// <summary>
    /// ズームイン処理.
    /// </summary>
    private bool OnZoomIn()
    {
        // Already at the smallest scale: return false so that no sound plays.
        if (current == blockScales.Length - 1)
        {
            return false;
        }

        resettable = true;

        // Moves one step to a smaller scale, e.g. from 1.0 to 0.5; the guard above already keeps
        // current + 1 in range.
        ResetNavigationMap(Math.Min(current + 1, blockScales.Length - 1));
        return true;
    }

    /// <summary>
    /// ズームアウト処理.
    /// </summary>
    private bool OnZoomOut()
    {
        // Already at the largest scale: return false so that no sound plays.
        if (current == 0)
        {
            return false;
        }

        resettable = true;

        // Moves one step back toward scale 1.0, e.g. from 0.25 to 0.5.
        ResetNavigationMap(Math.Max(current - 1, 0));
        return true;
    }
}
