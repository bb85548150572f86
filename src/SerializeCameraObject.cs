/*
 * Saves and rebuilds event-camera objects of SaveType.Camera. Each record holds the EventCamera's
 * type, offset and smooth speed plus the BoxFixtureB2D size. Loading creates each object from its
 * editor item, copies those values back and registers it with the manager. Before building,
 * CheckGameProcess decides whether a Main Camera object is present. If it is, each built object
 * with children has its sprite hidden and its first child destroyed; otherwise objects stay as
 * created.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SerializeCameraObject : IStageSave
{
    private GameObjectManager gameObjectManager;
    /// <summary>
    /// Set by CheckGameProcess at the start of each build and read for every object created.
    /// </summary>
    private bool isGameProcess;

    public SerializeCameraObject(GameObjectManager gameObjectManager)
    {
        this.gameObjectManager = gameObjectManager;
    }

    private static void BinaryGameObjectArray(Dictionary<GameObject, int> saveObjectList, out List<AreaGameObjectData> objectList)
    {
        objectList = new List<AreaGameObjectData>();
        foreach (var obj in saveObjectList.Keys)
        {
            GameObjectHeader header = obj.GetComponent<GameObjectHeader>();
            if (header.type != SaveType.Camera) continue;

            AreaGameObjectData data = GetAreaGameObjectData(saveObjectList, obj);
            objectList.Add(data);
        }
    }

    private static AreaGameObjectData GetAreaGameObjectData(Dictionary<GameObject, int> saveObjectList, GameObject obj)
    {
        var data = new AreaGameObjectData();
        GameObjectHeader header = obj.GetComponent<GameObjectHeader>();
        header.GetData(saveObjectList, data, string.Empty);
        EventCamera eventCamera = obj.GetComponent<EventCamera>();
        data.type = eventCamera.type;
        data.offset = eventCamera.offset;
        data.smoothSpeed = eventCamera.smoothSpeed;
        BoxFixtureB2D boxFixture = obj.GetComponent<BoxFixtureB2D>();
        data.size = boxFixture.Size;
        return data;
    }

    private void CheckGameProcess()
    {
        // The GameObject converts to bool through Unity's Object operator, giving true when an
        // object named Main Camera exists in the scene.
        isGameProcess = GameObject.Find("Main Camera");
    }
    
    public IEnumerator BuildGameObject(AreaSave save)
    {
        var saveData = save.CameraObject;
        Dictionary<int, GameObject> gameObjectList = new Dictionary<int, GameObject>();
        var builder = BuildGameObject(saveData.AreaGameObjectList.ToArray());
        while (builder.MoveNext())
        {
            yield return null;
        }
    }

    private IEnumerator BuildGameObject(AreaGameObjectData[] list)
    {
        // Checked once per build, before any object is created, so every object in this batch is
        // treated alike.
        CheckGameProcess();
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
        GameObject go = gameObjectManager.CreateEditorObject(data.ItemID, data);
        EventCamera eventCamera = go.GetComponent<EventCamera>();
        eventCamera.type = data.type;
        eventCamera.offset = data.offset;
        eventCamera.smoothSpeed = data.smoothSpeed;
        BoxFixtureB2D boxFixture = go.GetComponent<BoxFixtureB2D>();
        boxFixture.Size = data.size;
        
        // Registration happens before the optional stripping below, so the manager gets the object
        // while its child is still attached.
        gameObjectManager.RegistObject(go);
        // Only when the flag is set and the object has children: the SpriteRenderer is disabled
        // and child 0 is destroyed immediately, so it is gone before this method returns.
        if (isGameProcess && go.transform.childCount > 0)
        {
            go.GetComponent<SpriteRenderer>().enabled = false;
            GameObject renderObject = go.transform.GetChild(0).gameObject;
            if (renderObject)
            {
                Object.DestroyImmediate(renderObject);
            }
        }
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
        public CameraType type;
        public SerializeVector3 offset;
        public float smoothSpeed;
        public SerializeVector2 size;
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
