/*
 * Saves and rebuilds block objects, which are kept as trees. A root with parentID 0 becomes an
 * empty object carrying PieceCombine, and each child is an editor prefab plus drop-piece flags.
 * Saving keeps only SaveType.Block entries of the manager's SaveObjectList and records each
 * child's parent ID and prefab name. Loading creates all objects, then parents them by ID, then
 * re-initialises PieceCombine objects, yielding whenever the frame's time budget is used up.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;

public class SerializeBlockObject : IStageSave
{
    private GameObjectManager gameObjectManager;

    public SerializeBlockObject(GameObjectManager gameObjectManager)
    {
        this.gameObjectManager = gameObjectManager;
    }

    private static void BinaryGameObjectArray(Dictionary<GameObject, int> saveObjectList, out List<AreaGameObjectData> objectList)
    {
        objectList = new List<AreaGameObjectData>();
        foreach (var obj in saveObjectList.Keys)
        {
            GameObjectHeader header = obj.GetComponent<GameObjectHeader>();
            if (header.type != SaveType.Block) continue;

            AreaGameObjectData data = GetAreaGameObjectData(saveObjectList, obj);
            objectList.Add(data);
        }
    }

    /// <summary>
    /// Builds one record. header.GetData fills the common part, and only objects with a transform
    /// parent get a parentID and prefab name, because roots are rebuilt without a prefab.
    /// </summary>
    private static AreaGameObjectData GetAreaGameObjectData(Dictionary<GameObject, int> saveObjectList, GameObject obj)
    {
        var data = new AreaGameObjectData();
        GameObjectHeader header = obj.GetComponent<GameObjectHeader>();
        header.GetData(saveObjectList, data, string.Empty);
        if (obj.transform.parent)
        {
            // The parent must itself be a key in saveObjectList, whose value is its saved ID;
            // otherwise the Dictionary indexer throws KeyNotFoundException.
            data.header.parentID = saveObjectList[obj.transform.parent.gameObject];
            TileResourceHeader tile = obj.GetComponent<TileResourceHeader>();
            data.prefabName = tile.prefabName;
        }

        // Block固有のデータを追加
        if (header.type == SaveType.Block)
        {
            // Drop-piece flags are copied only when a PhysicsObject is present; otherwise the
            // three bools keep their default false.
            PhysicsObject physicsObject = obj.GetComponent<PhysicsObject>();
            if (physicsObject)
            {
                data.isAnchor = physicsObject.dropPieceParam.isAnchor;
                data.isNanomachine = physicsObject.dropPieceParam.isNanomachine;
                data.isSkillChipOption = physicsObject.dropPieceParam.isSkillChipOption;
            }
        }
        return data;
    }

    public IEnumerator BuildGameObject(AreaSave save)
    {
        var saveData = save.BlockObject;
        Dictionary<int, GameObject> gameObjectList = new Dictionary<int, GameObject>();
        // Drains the inner builder and yields one frame for each step it yields, so the caller's
        // coroutine pauses exactly as often as the builder does.
        var builder = BuildGameObject(saveData.AreaGameObjectList.ToArray(), gameObjectList);
        while (builder.MoveNext())
        {
            yield return null;
        }
    }

    private IEnumerator BuildGameObject(AreaGameObjectData[] list, Dictionary<int, GameObject> gameObjectList)
    {
        foreach (var obj in list)
        {
            GameObject go = CreateGameObject(obj);
            GameObjectHeader goh = go.GetComponent<GameObjectHeader>();
            // Keys the map by the uniqueID the new header carries; Dictionary.Add throws if two
            // records share an ID.
            gameObjectList.Add(goh.uniqueID, go);
            // Spreads the work across frames: it yields only once FrameTimeManager reports that
            // the frame's time budget is exceeded.
            if (GameSystem.FrameTimeManager.IsOverflowFrameTime)
            {
                yield return null;
            }
        }
        // Parenting runs as a second pass, so every parent already exists whatever order the
        // records were saved in.
        foreach (var obj in gameObjectList.Values)
        {
            GameObjectHeader goh = obj.GetComponent<GameObjectHeader>();
            if (goh.parentID > 0)
            {
                // parentID is looked up among the uniqueIDs from the first pass. Passing false
                // keeps the child's transform values as they are, now read relative to the parent.
                obj.transform.SetParent(gameObjectList[goh.parentID].transform, false);
            }
            if (GameSystem.FrameTimeManager.IsOverflowFrameTime)
            {
                yield return null;
            }
        }
        // 組み合わせたPieceの各クラスがデフォルトに戻ってしまっているので、再設定を行う
        foreach (PieceCombine obj in Object.FindObjectsOfType(typeof(PieceCombine)))
        {
            // Runs after parenting, over every PieceCombine in the scene, including any that
            // existed before this load.
            obj.ResetParts(true);
            obj.NanoMachineReset();
            obj.AddDummyFixtures();
        }
    }

    /// <summary>
    /// ゲームオブジェクトの作成
    /// </summary>
    private GameObject CreateGameObject(AreaGameObjectData data)
    {
        GameObject go;
        // parentID 0 marks a root: it gets a bare GameObject with the saved header and a
        // PieceCombine instead of a prefab.
        if (data.header.parentID == 0)
        {
            go = gameObjectManager.AddGameObjectHeader(new GameObject(), data.header);
            go.AddComponent<PieceCombine>();
        }
        else
        {
            // Records naming the prefab "Block" are loaded as "BlockConc", and the rename is
            // written into the record itself.
            if(data.prefabName == "Block")
            {
                data.prefabName = "BlockConc";
            }
            go = gameObjectManager.CreateEditorObject(data.ItemID, data);
            PhysicsObject physicsObject = go.GetComponent<PhysicsObject>();
            if (physicsObject)
            {
                physicsObject.dropPieceParam.isAnchor = data.isAnchor;
                physicsObject.dropPieceParam.isNanomachine = data.isNanomachine;
                physicsObject.dropPieceParam.isSkillChipOption = data.isSkillChipOption;
            }
        }
        // Roots and children alike are registered with the manager.
        gameObjectManager.RegistObject(go);

        return go;
    }

    public object GetSaveData()
    {
        var saveData = new Save();
        List<AreaGameObjectData> list;
        BinaryGameObjectArray(gameObjectManager.SaveObjectList, out list);
        saveData.AreaGameObjectList = list;
        return saveData;
    }

    [System.Serializable]
    public class AreaGameObjectData : AreaGameObjectDataBase
    {
        /// <summary>
        /// Marshalled as a fixed 64-character inline buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string prefabName;
        public bool isAnchor;
        public bool isNanomachine;
        public bool isSkillChipOption;
    }

    [System.Serializable]
    public class Save
    {
        public List<AreaGameObjectData> AreaGameObjectList = new List<AreaGameObjectData>();

        /// <summary>
        /// Shallow copy: the new list shares the same AreaGameObjectData instances.
        /// </summary>
        internal Save Clone()
        {
            var save = new Save();
            foreach (var g in AreaGameObjectList)
            {
                save.AreaGameObjectList.Add(g);
            }
            return save;
        }
    }
}
