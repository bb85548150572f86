/*
 * Saves and rebuilds loose break pieces of SaveType.BreakPiece, identified by the name of their
 * main texture. Saving stores that name, a merged nanomachine flag and the box fixture's size.
 * Loading picks the source from the name's prefix (an enemy prefab, an ExtraPiece texture or a
 * field block texture), reapplies the nanomachine state and sets or clears the decal. All pieces
 * are created within one step, followed by a single yield.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections;

public class SerializeBreakPieceObject : IStageSave
{
    private GameObjectManager gameObjectManager;

    public SerializeBreakPieceObject(GameObjectManager gameObjectManager)
    {
        this.gameObjectManager = gameObjectManager;
    }

    private void BinaryGameObjectArray(Dictionary<GameObject, int> saveObjectList, out List<AreaGameObjectData> objectList)
    {
        objectList = new List<AreaGameObjectData>();
        foreach (var obj in saveObjectList.Keys)
        {
            GameObjectHeader header = obj.GetComponent<GameObjectHeader>();
            if (header.type != SaveType.BreakPiece) continue;

            AreaGameObjectData data = GetAreaGameObjectData(saveObjectList, obj);
            objectList.Add(data);
        }
    }

    private AreaGameObjectData GetAreaGameObjectData(Dictionary<GameObject, int> saveObjectList, GameObject obj)
    {
        var data = new AreaGameObjectData();
        GameObjectHeader header = obj.GetComponent<GameObjectHeader>();
        header.GetData(saveObjectList, data, string.Empty);

        // The texture name is the key that CreateGameObject later parses, so it must follow one of
        // the naming patterns handled there.
        MeshRenderer renderer = obj.GetComponent<MeshRenderer>();
        Texture texture = renderer.material.GetTexture("_MainTex");
        data.spriteName = texture.name;

        // Block固有のデータを追加
        {
            PhysicsObject physicsObject = obj.GetComponent<PhysicsObject>();
            // Sticking and faint are merged into one flag; on load it is restored only as
            // IsSticking, so a faint piece comes back sticking.
            data.isNanomachine = physicsObject.stockParam.nanomachine.IsSticking || physicsObject.stockParam.nanomachine.IsFaint;
            data.size = obj.GetComponent<BoxFixtureB2D>().Size;
        }
        return data;
    }

    public IEnumerator BuildGameObject(AreaSave save)
    {
        var saveData = save.BreakPieceObject;
        Dictionary<int, GameObject> gameObjectList = new Dictionary<int, GameObject>();
        var builder = BuildGameObject(saveData.AreaGameObjectList.ToArray());
        while (builder.MoveNext())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Creates every piece without yielding in between and then yields once, unlike the block
    /// builder.
    /// </summary>
    private IEnumerator BuildGameObject(AreaGameObjectData[] list)
    {
        foreach (var obj in list)
        {
            CreateGameObject(obj);
        }
        yield return null;
    }

    /// <summary>
    /// ゲームオブジェクトの作成
    /// </summary>
    private GameObject CreateGameObject(AreaGameObjectData data)
    {
        GameObject go = null;
        MeshRenderer renderer = null;
        // Enemy pieces load a character prefab whose folder is the name minus its last two
        // characters, so "EnemyAbc01" loads Prefabs/Character/EnemyAbc/EnemyAbc01. A name shorter
        // than five characters makes Substring throw.
        if (data.spriteName.Substring(0, 5) == "Enemy")
        {
            int path = data.spriteName.Length - 2;
            go = gameObjectManager.AddGameObjectHeader((GameObject.Instantiate(Resources.Load("Prefabs/Character/" + data.spriteName.Substring(0, path) + "/" + data.spriteName)) as GameObject), data.header);
            renderer = go.GetComponent<MeshRenderer>();
        }
        else
        {
            go = gameObjectManager.AddGameObjectHeader(GameObject.Instantiate(MapEditorApplication.LoadEditorResource("BreakPiece")), data.header);
            renderer = go.GetComponent<MeshRenderer>();
            // Names starting with ExtraPiece load their texture from Sprites/ExtraPiece under the
            // full name. A non-enemy name of five to nine characters reaches this Substring and
            // throws.
            if (data.spriteName.Substring(0, ("ExtraPiece").Length) == "ExtraPiece")
            {
                renderer.materials[0].SetTexture("_MainTex", Resources.Load<Texture>("Sprites/ExtraPiece/" + data.spriteName));
            }
            else
            {
                // Other names use the name minus its last eight characters as the folder, so
                // "Rock_a01_b02" (12 characters) gives Sprites/Field/Block/Rock/Rock_a01_b02.
                int path = data.spriteName.Length - 8;
                renderer.materials[0].SetTexture("_MainTex", Resources.Load<Texture>("Sprites/Field/Block/" + data.spriteName.Substring(0, path) + "/" + data.spriteName));
            }
            // Size is restored only for these non-enemy pieces; enemy prefabs keep their own
            // fixture size.
            go.GetComponent<BoxFixtureB2D>().Size = data.size;
        }
        PhysicsObject physicsObject = go.GetComponent<PhysicsObject>();
        physicsObject.stockParam.nanomachine.IsSticking = data.isNanomachine;
        // The decal on the second material is the sprite from CombineBase.GetNanoPartsSprite("S")
        // when the flag is set, and otherwise null, which clears any decal.
        Texture decal = data.isNanomachine ? CombineBase.GetNanoPartsSprite("S") : null;
        renderer.materials[1].SetTexture("_DecalTex", decal);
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
        public SerializeVector2 size;
        public bool isNanomachine;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string spriteName;
    }

    [System.Serializable]
    public class Save
    {
        public List<AreaGameObjectData> AreaGameObjectList = new List<AreaGameObjectData>();

        /// <summary>
        /// Shallow copy sharing the same record instances.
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
