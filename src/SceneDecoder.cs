/*
 * Collects scene components by type over several frames and defines the save-data model: area
 * records, per-slot game saves kept as JSON files, and their helpers. SceneDecoder takes its types
 * from AddCollectType; each DecodeScene call then advances one step, which first creates one empty
 * list per type and then sorts one GameObject per step until IsEnd is set. SaveData is reset on
 * construction, written by Save or read by Load, each of which only registers a coroutine that
 * MoveNext then drives. Door, switch and break states are stored under objects' unique IDs and
 * written back onto scene objects by SetSaveObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using UnityEngine;


/// <summary>
/// オブジェクト収集クラス
/// </summary>
public class SceneDecoder
{
    /// <summary>
    /// This maps each registered type to the components found for it; the lists are created on the
    /// first DecodeScene step.
    /// </summary>
    private Dictionary<Type, List<Component>> collectObjectList;

    /// <summary>
    /// 収集リスト
    /// </summary>
    private Dictionary<Type, List<Component>> CollectObjectList {
        get { return collectObjectList; }
        set { collectObjectList = value; }
    }

    /// <summary>
    /// 収集タイプリスト
    /// </summary>
    private HashSet<Type> collectTypeHastSet = new HashSet<Type>();

    /// <summary>
    /// 収集終了する
    /// </summary>
    public bool IsEnd { get; private set; }

    /// <summary>
    /// 収集リストを取得します
    /// </summary>
    /// <returns>収集リスト</returns>
    public Dictionary<Type, List<Component>> GetCollectObjectList()
    {
        // This returns the live dictionary, not a copy, so its lists keep growing while decoding
        // is still in progress.
        return CollectObjectList;
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public SceneDecoder()
    {
        collectObjectList = new Dictionary<Type, List<Component>>();
        // Creating the iterator runs none of its body; nothing happens until the first DecodeScene
        // call.
        decoder = Decoder();
    }

    /// <summary>
    /// 収集
    /// </summary>
    /// <returns>収集情報</returns>
    public IEnumerator Decoder()
    {
        // The types are read here on the first step, so every type must be added before the first
        // DecodeScene call; a type added later has no list, and SortCollectObject's indexer would
        // throw.
        InitializeCollectObjectList();
        yield return null;

        // The scene is captured once at this step, so objects created later are not collected.
        GameObject[] objectList = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];

        // One GameObject per step. With 3 objects, DecodeScene returns true four times (the
        // initialization step plus one per object), and the fifth call sets IsEnd and returns
        // false.
        foreach (var obj in objectList)
        {
            SortCollectObject(obj);
            yield return null;

        }

        IsEnd = true;
    }

    /// <summary>
    /// オブジェクト仕分け
    /// </summary>
    /// <param name="obj">仕分け対象オブジェクト</param>
    private void SortCollectObject(GameObject obj)
    {
        foreach (Type t in collectTypeHastSet)
        {
            // GetComponents(t) also returns components of types derived from t, so one component
            // can be added to several lists when related types are registered.
            var components = obj.GetComponents(t);

            foreach (var component in components)
            {
                // Unity's implicit bool skips components that were destroyed between steps.
                if (component)
                {
                    CollectObjectList[t].Add(component);
                }
            }
        }
    }

    /// <summary>
    /// 収集リスト初期化
    /// </summary>
    private void InitializeCollectObjectList()
    {
        foreach (var type in collectTypeHastSet)
        {
            // Any existing list for the type is replaced, so earlier results are dropped.
            CollectObjectList[type] = new List<Component>();
        }
    }

    /// <summary>
    /// Decodeを行います
    /// </summary>
    /// <returns>true(進んだ) / false(最後)</returns>
    public bool DecodeScene()
    {
        // This returns false once the iterator has finished, and from then on IsEnd is true.
        return decoder.MoveNext();
    }

    /// <summary>
    /// 収集するタイプを追加する
    /// </summary>
    /// <param name="types">追加する値</param>
    public void AddCollectType(Type[] types)
    {
        // A null array is ignored, and the HashSet drops types that are already registered.
        if (types == null)
        {
            return;
        }

        foreach (var type in types)
        {
            collectTypeHastSet.Add(type);
        }
    }

    /// <summary>
    /// 収集するタイプを追加する
    /// </summary>
    /// <param name="type">追加する値</param>
    private void AddCollectType(Type type)
    {
        if (type == null)
        {
            return;
        }

        collectTypeHastSet.Add(type);
    }

    /// <summary>
    /// 収集処理のコルーチン
    /// </summary>
    private IEnumerator decoder;
}

/// <summary>
/// オブジェクトのヘッダー情報
/// </summary>
[Serializable]
public struct AreaObjectDataHeader
{
    /// <summary>
    /// ID
    /// </summary>
    public Int32 areaID;

    /// <summary>
    /// ユニークID
    /// </summary>
    public Int32 uniqueID;

    /// <summary>
    /// 親ユニークID
    /// </summary>
    public Int32 parentID;

    /// <summary>
    /// 保存方式の形式
    /// </summary>
    public SaveType type;

    /// <summary>
    /// 座標
    /// </summary>
    public SerializeVector3 pos;

    /// <summary>
    /// 回転
    /// </summary>
    public SerializeVector3 rot;

    /// <summary>
    /// 拡縮
    /// </summary>
    public SerializeVector3 scl;

    /// <summary>
    /// Transform情報をセットする
    /// </summary>
    /// <param name="transform">トランスフォーム</param>
    public void SetTransform(Transform transform)
    {
        // Local values are used, so the stored transform is relative to the parent.
        SetTransform(transform.localPosition, transform.localEulerAngles, transform.localScale);
    }

    /// <summary>
    /// トランスフォーム情報をセットする
    /// </summary>
    /// <param name="position">座標</param>
    /// <param name="angle">角度</param>
    /// <param name="scale">拡縮</param>
    public void SetTransform(Vector3 position, Vector3 angle, Vector3 scale)
    {
        // The header is a struct, so this changes only the instance it is called on; a copy taken
        // from a list or array has to be written back.
        pos = position;
        rot = angle;
        scl = scale;
    }
}

/// <summary>
/// 保存するエリアの情報
/// </summary>
[Serializable]
public class AreaSave
{
    public byte[] serializeData { get; set; }
    public bool isChanged { get; set; }

    /// <summary>
    /// 初期化をする
    /// </summary>
    public void Clear()
    {
    }

    /// <summary>
    /// ゲームとして実行するのに不要なデータを削除する
    /// </summary>
    internal void RemoveRootUnusedData()
    {
        // エリアビルダーと連動した変数のクリア
        lastUniqID = 0;
        // areaName, areaID, version and the object groups are left as they are.
        themeName = string.Empty;
    }

    /// <summary>
    /// ヘッダーデータのコピーを行います
    /// </summary>
    /// <param name="src">コピー元</param>
    /// <returns>(自分自身)コピー先</returns>
    public AreaSave CopyHeaderData(AreaSave src)
    {
        // Only these four header fields are copied; the object groups, serializeData, isChanged
        // and version are not. The method returns this so that calls can be chained.
        areaName = src.areaName;
        lastUniqID = src.lastUniqID;
        areaID = src.areaID;
        themeName = src.themeName;
        return this;
    }

    /// <summary>
    /// 初期化を行います
    /// </summary>
    /// <param name="org">初期化に仕様するクラス</param>
    /// <returns>初期化を行ったクラス</returns>
    public AreaSave Initialize(AreaSave org)
    {
        // This is the same as CopyHeaderData.
        CopyHeaderData(org);
        return this;
    }

    /// <summary>
    /// クローンを生成します
    /// </summary>
    /// <returns>クローン</returns>
    public AreaSave Clone()
    {
        AreaSave ret = new AreaSave();
        // The header copy comes first; the object groups are then replaced below.
        ret.Initialize(this);

        ret.areaID = areaID;
        ret.themeName = themeName;

        // Each group receives the result of its own Clone call, so every group field of the source
        // must be non-null.
        ret.LandObject = LandObject.Clone();
        ret.BlockObject = BlockObject.Clone();
        ret.StaticObject = StaticObject.Clone();
        ret.DoorObject = DoorObject.Clone();
        ret.EnemyObject = EnemyObject.Clone();
        ret.CameraObject = CameraObject.Clone();
        ret.JointObject = JointObject.Clone();
        ret.BreakPieceObject = BreakPieceObject.Clone();
        ret.ScriptEventObject = ScriptEventObject.Clone();
        ret.DataDeviceObject = DataDeviceObject.Clone();
        ret.DoorSwitchObject = DoorSwitchObject.Clone();
        ret.SignBoardObject = SignBoardObject.Clone();
        ret.TutorialDataDeviceObject = TutorialDataDeviceObject.Clone();
        ret.BeamCannonObject = BeamCannonObject.Clone();
        ret.LazerCannonObject = LazerCannonObject.Clone();

        // Array.Clone copies the bytes into a new array, so the two buffers are independent; a
        // null source leaves the clone's buffer null.
        if (serializeData != null)
        {
            ret.serializeData = (byte[])serializeData.Clone();
        }

        // version is not among the copied fields, so the clone keeps its default of 0.
        ret.isChanged = isChanged;

        return ret;
    }

    /// <summary>
    /// Field initializers give a new AreaSave empty groups rather than null ones, which Clone
    /// relies on.
    /// </summary>
    public SerializeLandObject.Save LandObject = new SerializeLandObject.Save( );
    public SerializeBlockObject.Save BlockObject = new SerializeBlockObject.Save( );
    public SerializeStaticObject.Save StaticObject = new SerializeStaticObject.Save( );
    public SerializeDoorObject.Save DoorObject = new SerializeDoorObject.Save( );
    public SerializeEnemyObject.Save EnemyObject = new SerializeEnemyObject.Save( );
    public SerializeCameraObject.Save CameraObject = new SerializeCameraObject.Save( );
    public SerializeJointObject.Save JointObject = new SerializeJointObject.Save( );
    public SerializeBreakPieceObject.Save BreakPieceObject = new SerializeBreakPieceObject.Save( );
    public SerializeScriptEventObject.Save ScriptEventObject = new SerializeScriptEventObject.Save();
    public SerializeDataDeviceObject.Save DataDeviceObject = new SerializeDataDeviceObject.Save( );
    public SerializeDoorSwitchObject.Save DoorSwitchObject = new SerializeDoorSwitchObject.Save( );
    public SerializeSignBoardObject.Save SignBoardObject = new SerializeSignBoardObject.Save( );
    public SerializeTutorialDataDeviceObject.SaveClass TutorialDataDeviceObject = new SerializeTutorialDataDeviceObject.SaveClass( );
    public SerializeBeamCannon.SaveClass BeamCannonObject = new SerializeBeamCannon.SaveClass( );
    public SerializeLazerCannon.SaveClass LazerCannonObject = new SerializeLazerCannon.SaveClass( );
    public string areaName;

    /// <summary>
    /// 最終登録されたユニークID
    /// </summary>
    public int lastUniqID;

    /// <summary>
    /// エリアのID
    /// </summary>
    public int areaID;

    /// <summary>
    /// テーマ名
    /// </summary>
    public string themeName;

    /// <summary>
    /// セーブデータのバージョン
    /// </summary>
    public int version;
}

/// <summary>
/// エリアのセーブ情報
/// </summary>
[Serializable]
public class AreaSaveInfo
{
    /// <summary>
    /// 各エリアの名称
    /// </summary>
    public string areaName;

    /// <summary>
    /// 元のステージの名称
    /// </summary>
    public string stageName;

    /// <summary>
    /// セーブデータのバージョン
    /// </summary>
    public int version;

    /// <summary>
    /// 各エリアID
    /// </summary>
    public int areaID;

    /// <summary>
    /// 各エリア情報のクローンを返します
    /// </summary>
    /// <returns>クローン</returns>
    internal AreaSaveInfo Clone()
    {
        // string.Copy throws ArgumentNullException on null, so areaName and stageName must be set
        // before cloning.
        return new AreaSaveInfo() { areaName = string.Copy(this.areaName), stageName = string.Copy(this.stageName), version = this.version, areaID = this.areaID };
    }
}

/// <summary>
/// ランタイムJSONマッパー
/// </summary>
public class JsonMapper {
    /// <summary>
    /// The static constructor runs once, before ToObject or ToJson first runs. The registrations go
    /// to LitJson's static mapper, so they apply to every LitJson call in the process.
    /// </summary>
    static JsonMapper() {
        // Floats are written through the double overload of the writer.
        LitJson.JsonMapper.RegisterExporter<float>((obj, writer) => {
            writer.Write(Convert.ToDouble(obj));
        });

        // JSON numbers that arrive as double are narrowed to float when the target field is a
        // float, so 0.5 becomes 0.5f.
        LitJson.JsonMapper.RegisterImporter<double, float>((input) => {
            return Convert.ToSingle(input);
        });

        // Integers that arrive as int are widened to long for long targets.
        LitJson.JsonMapper.RegisterImporter<int, long>((input) => {
            return Convert.ToInt64(input);
        });
    }

    public static T ToObject<T>(string json) {
        return LitJson.JsonMapper.ToObject<T>(json);
    }

    public static string ToJson(object obj) {
        return LitJson.JsonMapper.ToJson(obj);
    }
}

/// <summary>
/// セーブするデータ
/// </summary>
[Serializable]
public class SaveData : SaveDataBase {
    /// <summary>
    /// スタートするエリアのID
    /// </summary>
    public Int32 startAreaId;

    /// <summary>
    /// スタートする座標 X
    /// </summary>
    public Single startPositionX;

    /// <summary>
    /// スタートする座標 Y
    /// </summary>
    public Single startPositionY;

    /// <summary>
    /// スタートするタキオン情報 X
    /// </summary>
    public Single startTachyonPositionX;

    /// <summary>
    /// スタートするタキオン情報 Y
    /// </summary>
    public Single startTachyonPositionY;

    /// <summary>
    /// ファクトリ制御情報
    /// </summary>
    public Int32 factorySoundLevel;

    /// <summary>
    /// 現在の所持ポイント
    /// </summary>
    public Int32 skillPoint;

    /// <summary>
    /// チュートリアルモード
    /// </summary>
    public Player.TutorialMode tutorialMode;

    /// <summary>
    /// 最後に使用したセーブ地点
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public String savePosName = string.Empty;

    /// <summary>
    /// 壊れたオブジェクト
    /// </summary>
    public List<Int32> breakObjectList = new List<Int32>();

    /// <summary>
    /// スクリプトフラグ
    /// </summary>
    public List<SerializeFlags.FlagData> scriptFlags = new List<SerializeFlags.FlagData>();

    /// <summary>
    /// スキルフラグ
    /// </summary>
    public List<SerializeFlags.FlagData> skillFlags = new List<SerializeFlags.FlagData>();
    /// <summary>
    /// ドアを通過した回数
    /// </summary>
    public SerializeValuePear doorThroughTimes = new SerializeValuePear();

    /// <summary>
    /// ドアのロック情報
    /// </summary>
    public SerializeValuePear doorLocked = new SerializeValuePear();

    /// <summary>
    /// ドアスイッチの残り稼働数
    /// </summary>
    public SerializeValuePear doorSwitchRemainingNumber = new SerializeValuePear();

    /// <summary>
    /// 現在ステージ名
    /// </summary>
    /// <description>
    /// ゲームデータロード中にstageNameが入るため、セーブ／ロード両方に使用する
    /// </description>
    public string currentStageName = "EditorSave";

    /// <summary>
    /// ステージ情報のセーブデータ
    /// </summary>
    public SaveStageInfo saveStageInfo = new SaveStageInfo();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public SaveData()
    {
        // The field initializers have already run; ClearSave sets the same defaults again through
        // one shared path.
        ClearSave();
    }

    /// <summary>
    /// セーブデータの情報をクリアする
    /// </summary>
    public override void ClearSave()
    {
        // currentStageName and the base fields isSaved, isBreak and version are not reset here.
        this.startAreaId = 0;
        this.startPositionX = 0.0f;
        this.startPositionY = 0.0f;
        this.startTachyonPositionX = 0.0f;
        this.startTachyonPositionY = 0.0f;
        this.skillPoint = 0;
        this.factorySoundLevel = 0;
        this.savePosName = string.Empty;
        this.breakObjectList = new List<int>();
        this.scriptFlags = new List<SerializeFlags.FlagData>();
        this.skillFlags = new List<SerializeFlags.FlagData>();
        this.tutorialMode = Player.TutorialMode.None;
        this.doorThroughTimes = new SerializeValuePear();
        this.doorLocked = new SerializeValuePear();
        this.doorSwitchRemainingNumber = new SerializeValuePear();
        this.saveStageInfo = new SaveStageInfo();
    }

    /// <summary>
    /// データのコピーを行います
    /// </summary>
    /// <param name="data">セーブデータ</param>
    private void SetSaveData(SaveData data) {
        // Clearing first gives fresh lists and pear sets, which are then filled from data.
        // currentStageName, isSaved, isBreak and version are not copied.
        this.ClearSave();

        this.startAreaId = data.startAreaId;
        // string.Copy throws on null, so data.savePosName must be non-null.
        this.savePosName = string.Copy(data.savePosName);
        this.startPositionX = data.startPositionX;
        this.startPositionY = data.startPositionY;
        this.startTachyonPositionX = data.startTachyonPositionX;
        this.startTachyonPositionY = data.startTachyonPositionY;
        this.skillPoint = data.skillPoint;
        this.factorySoundLevel = data.factorySoundLevel;
        // The clone produces new AreaSaveInfo entries, so the area lists are independent.
        this.saveStageInfo = data.saveStageInfo.Clone();
        this.tutorialMode = data.tutorialMode;

        // The lists are new, so adding to or removing from one SaveData's list does not affect the
        // other's.
        foreach (int value in data.breakObjectList)
        {
            breakObjectList.Add(value);
        }

        foreach (var p in data.scriptFlags)
        {
            this.scriptFlags.Add(p);
        }

        foreach (var p in data.skillFlags)
        {
            this.skillFlags.Add(p);
        }

        // ドア周りのステータス
        foreach (var p in data.doorThroughTimes.pearList) {
            // Set replaces any value already stored under the key, so duplicate keys collapse to
            // the last value: source pears (5,1),(5,3) become a single (5,3).
            doorThroughTimes.Set(p.key, p.val);
        }

        foreach (var p in data.doorLocked.pearList) {
            doorLocked.Set(p.key, p.val);
        }

        foreach (var p in data.doorSwitchRemainingNumber.pearList) {
            doorSwitchRemainingNumber.Set(p.key, p.val);
        }
    }

    /// <summary>
    /// セーブデータのクローンを作成します
    /// </summary>
    /// <returns>セーブデータのクローン</returns>
    public SaveData Clone() {
        // The new instance is already cleared by its constructor; SetSaveData clears it again
        // before copying.
        SaveData ret = new SaveData();
        ret.SetSaveData(this);

        return ret;
    }

    /// <summary>
    /// セーブデータを取得します
    /// </summary>
    /// <param name="gameObjectManager">ゲームオブジェクトマネージャ</param>
    public void SetSaveObject(GameObjectManager gameObjectManager)
    {
        // Saved states are pushed onto the objects the manager has registered, and IDs that find
        // no object are skipped.
        this.SetBreakObject(gameObjectManager);
        this.SetDoorLocked(gameObjectManager);
        this.SetDoorSwitchRemainingNumber(gameObjectManager);
    }

    /// <summary>
    /// 壊れた情報があるオブジェクト
    /// </summary>
    /// <param name="obj">追加オブジェクト</param>
    public void AddBreakObjectList(GameObject obj)
    {
        // obj must carry a GameObjectHeader, otherwise reading uniqueID throws.
        var gameObjectHeader = obj.GetComponent<GameObjectHeader>();
        // The Contains check keeps each ID in the list only once.
        if (!breakObjectList.Contains(gameObjectHeader.uniqueID))
        {
            breakObjectList.Add(gameObjectHeader.uniqueID);
        }
    }

    /// <summary>
    /// 壊れた情報を設定する
    /// </summary>
    /// <param name="gameObjectManager">ゲームマネージャー</param>
    private void SetBreakObject(GameObjectManager gameObjectManager)
    {
        foreach (int uniqueId in breakObjectList)
        {
            GameObject o = gameObjectManager.GetRegistObject(uniqueId);
            if (o)
            {
                // This is compared with != null because an interface-typed variable cannot use
                // UnityEngine.Object's implicit bool.
                IBreakObject breakObject = o.GetComponent<IBreakObject>();
                if (breakObject != null)
                {
                    breakObject.IsBroken = true;
                }
            }
        }
    }

    /// <summary>
    /// ドアを通過した情報を追加する
    /// </summary>
    /// <param name="obj">追加オブジェクト</param>
    public void AddDoorThroughTimes (GameObject obj) {
        AddDoorThroughTimes(obj.GetComponent<GameObjectHeader>().uniqueID);
    }

    /// <summary>
    /// ドアを通過した情報を追加する
    /// </summary>
    /// <param name='uniqueID'>
    /// 追加オブジェクトの<see cref="System.Int32"/>
    /// </param>
    public void AddDoorThroughTimes(int uniqueID)
    {
        int data = GetDoorThroughTimes(uniqueID);
        // The count is capped at 9999: a stored 9999 increments to 10000 and is set back to 9999.
        // An unknown door starts from 0 and becomes 1.
        if ( ++data > 9999 ) {
            data = 9999;
        }
        doorThroughTimes.Set(uniqueID, data);
    }

    /// <summary>
    /// ドアを通過した情報を返す
    /// </summary>
    /// <param name="uniqueID">ドアのUniqueID</param>
    /// <returns>通過した回数</returns>
    private int GetDoorThroughTimes(int uniqueID)
    {
        return doorThroughTimes.Get( uniqueID );
    }

    /// <summary>
    /// ドアを通過した情報を返す
    /// </summary>
    /// <param name='obj'>
    /// オブジェクト
    /// </param>
    /// <returns>
    /// 通過した回数
    /// </returns>  
    public int GetDoorThroughTimes( GameObject obj ) {
        // obj must carry a GameObjectHeader.
        return GetDoorThroughTimes(obj.GetComponent<GameObjectHeader>().uniqueID);
    }

    /// <summary>
    /// ドアを通過した割合をかえす
    /// </summary>
    /// <param name='stageInterFace'>
    /// 今回通行しているステージ情報
    /// </param>
    public float GetDoorThroughRatio( StageInterFace stageInterFace ) {
        Dictionary<string,SerializeDoorObject.DoorInfo> doors = SerializeDoorObject.GetDoorsInfo( stageInterFace );
        // A stage without doors reports a ratio of 1.0, and this also avoids dividing by zero.
        if ( doors.Count <= 0 ) {
            return 1.0f;
        }

        // 今のステージにあるドアの情報と比較し、ドアを通過した回数を返す
        int count = 0;
        foreach ( KeyValuePair<string,SerializeDoorObject.DoorInfo> doorInfo in doors ) {
            int log = GetDoorThroughTimes(doorInfo.Value.uniqId);
            // Doors passed at least once are counted, not the total number of passes. Four doors
            // with pass counts 3, 0, 1, 0 give 2/4 = 0.5.
            if ( 0 < log ) {
                ++count;
            }
        }

        float ret = (float)count / (float)doors.Count;

        return ret;
    }

    /// <summary>
    /// ドアロック情報をセーブ情報に追加する
    /// </summary>
    /// <param name="obj">対象</param>
    public void AddDoorLocked (GameObject obj) {
        GameObjectHeader gameObjectHeader = obj.GetComponent<GameObjectHeader>();
        // A lock is stored as 1 and an unlock as 0; obj needs both a GameObjectHeader and a
        // DoorEvent.
        doorLocked.Set(gameObjectHeader.uniqueID, (( obj.GetComponent<DoorEvent>().Locked ) ? 1 : 0));
    }

    /// <summary>
    /// ドアのロック情報を反映する
    /// </summary>
    /// <param name="gameObjectManager">ゲームオブジェクトマネージャ</param>
    private void SetDoorLocked(GameObjectManager gameObjectManager)
    {
        foreach( SerializeValuePear.PearData pear in doorLocked.pearList )
        {
            GameObject o = gameObjectManager.GetRegistObject(pear.key);
            if(o) {
                DoorEvent door = o.GetComponent<DoorEvent>();
                if(door) {
                    // Any nonzero stored value restores the door as locked.
                    door.Locked = ((pear.val == 0) ? false : true );
                }
            }
        }
    }

    public void AddDoorSwitchRemainingNumber(GameObject obj)
    {
        GameObjectHeader gameObjectHeader = obj.GetComponent<GameObjectHeader>();
        // The switch's current execTimes is stored under the object's unique ID, replacing any
        // earlier entry.
        doorSwitchRemainingNumber.Set(gameObjectHeader.uniqueID, obj.GetComponent<DoorSwitchEvent>().execTimes);
    }

    private void SetDoorSwitchRemainingNumber(GameObjectManager gameObjectManager)
    {
        foreach(SerializeValuePear.PearData pear in doorSwitchRemainingNumber.pearList)
        {
            GameObject o = gameObjectManager.GetRegistObject(pear.key);
            if(o) {
                DoorSwitchEvent door = o.GetComponent<DoorSwitchEvent>();
                if(door) {
                    // The stored count is written back as the switch's execTimes.
                    door.execTimes = pear.val;
                }
            }
        }
    }

    /// <summary>
    /// セーブデータの存在確認
    /// </summary>
    /// <param name="index">確認するセーブデータのファイル</param>
    /// <returns>true(あり) / false(なし)</returns>
    public static bool SaveGameDataExists(int index)
    {
        // The path is built by plain concatenation, so GameDataFolderPath must already end in a
        // path separator.
        return System.IO.File.Exists(GameDataFolderPath + GetSaveGameFileName(index));
    }

    /// <summary>
    /// ステージ保存データフォルダの存在確認
    /// </summary>
    /// <param name="index">確認するセーブデータのファイル</param>
    /// <returns>true(あり) / false(なし)</returns>
    public static bool SaveStageDataFolderExists(int index)
    {
        return System.IO.Directory.Exists(GameDataFolderPath + GetSaveStageFolderName(index));
    }

    /// <summary>
    /// セーブデータの削除
    /// </summary>
    /// <param name="index">削除するセーブデータのファイル</param>
    public static void DeleteSaveData(int index)
    {
        if (SaveGameDataExists(index))
        {
            System.IO.File.Delete(GameDataFolderPath + GetSaveGameFileName(index));
        }
        if (SaveStageDataFolderExists(index))
        {
            // The recursive flag removes the slot's stage folder together with all of its
            // contents.
            System.IO.Directory.Delete(GameDataFolderPath + GetSaveStageFolderName(index), true);
        }
    }

    /// <summary>
    /// データのセーブを行う
    /// </summary>
    /// <param name="index">保存するセーブのファイル数</param>
    public void Save(int index)
    {
        // Nothing is written until MoveNext runs. After Save(0), the first MoveNext writes
        // GameData_01.save and returns true at the yield, and the second returns false.
        SetNext( this.SaveGameData(index));
    }

    /// <summary>
    /// データのロードを行う
    /// </summary>
    /// <param name="index">読み込むセーブデータのファイル数</param>
    public void Load(int index)
    {
        // As with Save, the file is read only when MoveNext runs the registered coroutine.
        SetNext( this.LoadGameData(index));
    }

    /// <summary>
    /// ゲームデータのセーブを行う
    /// </summary>
    /// <returns>IEnumerator</returns>
    /// <param name="index">読み込むセーブデータのファイル数</param>
    public System.Collections.IEnumerator SaveGameData(int index)
    {
        // FileMode.Create replaces an existing file of the same name.
        System.IO.FileStream fs = System.IO.File.Open(GameDataFolderPath + GetSaveGameFileName(index), System.IO.FileMode.Create);

        System.IO.MemoryStream stream = this.GetBinaryStream();

        // ToArray returns the whole buffer, even though the stream's position is at its end after
        // GetBinaryStream.
        fs.Write(stream.ToArray(), 0, (int)stream.Length);

        stream.Close();
        fs.Close();

        yield return null;
    }

    /// <summary>
    /// ゲームデータのロードを行う
    /// </summary>
    /// <param name="index"> セーブデータのファイル数</param>
    /// <returns>IEnumerator</returns>
    public System.Collections.IEnumerator LoadGameData(int index)
    {
        System.IO.FileStream fs = System.IO.File.OpenRead(GameDataFolderPath + GetSaveGameFileName(index));
        byte[] buffer = new byte[fs.Length];
        fs.Read(buffer, 0, buffer.Length);

        // The stream's position is left at the end; DeserializeSaveStream seeks back to the start
        // itself.
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        stream.Write(buffer, 0, buffer.Length);

        // Loaded values replace this object's state through SetSaveData instead of replacing the
        // object, so existing references to it see the loaded data.
        this.SetSaveData( SaveData.DeserializeSaveStream(stream));
        stream.Close();
        fs.Close();

        yield return null;
    }

    /// <summary>
    /// System.IO.Streamからデシリアライズを行う
    /// </summary>
    /// <param name="st">ストリーム</param>
    /// <returns>SaveData</returns>
    public static SaveData DeserializeSaveStream(System.IO.Stream st)
    {
        SaveData saveData = null;

        try
        {
            byte[] buffer = new byte[st.Length];
            // The stream is read from its start, whatever its position was.
            st.Seek(0, System.IO.SeekOrigin.Begin);
            st.Read(buffer, 0, (int)st.Length);

            string sgText = System.Text.Encoding.UTF8.GetString(buffer);
            saveData = UnityEngine.JsonUtility.FromJson<SaveData>(sgText);

        }
        catch (Exception e)
        {
            Debug.LogError(e);
            // Any read or parse failure is logged and returns null, so callers must check the
            // result.
            return null;
        }

        return saveData;
    }

    /// <summary>
    /// スキルポイント取得
    /// </summary>
    /// <returns>ポイント数</returns>
    public Int32 GetSkillPoint()
    {
        // skillPoint holds raw units of 200 per point. A value of 650 gives 3 points here, and 650
        // % 200 = 50 from GetNanoCrystal.
        return skillPoint / SkillPoint.OneSkillPointVal;
    }

    /// <summary>
    /// スキルポイントを増やす
    /// </summary>
    /// <param name="val">XPOINT分</param>
    public Int32 AddSkillPoint(Int32 val)
    {
        skillPoint += val * SkillPoint.OneSkillPointVal;
        // The cap is 999 points, which is 199800 units. 199700 plus 1 point gives 199900, which is
        // capped to 199800, and that leaves a crystal remainder of 0.
        skillPoint = Mathf.Min(skillPoint, 999 * SkillPoint.OneSkillPointVal);
        return skillPoint;
    }

    /// <summary>
    /// スキルポイントを減らす
    /// </summary>
    /// <param name="val">XPOINT分</param>
    public Int32 SubSkillPoint(Int32 val)
    {
        skillPoint -= val * SkillPoint.OneSkillPointVal;
        // The total is floored at 0, so 50 minus 1 point gives -150, which is clamped to 0.
        skillPoint = Mathf.Max(skillPoint, 0);
        return skillPoint;
    }
    public void AddNanoCrystal(Int32 val)
    {
        // Raw units are added without a cap, and crystals roll over into points: 150 + 60 = 210
        // gives 1 point and 10 crystals.
        skillPoint += val;
    }

    /// <summary>
    /// ナノクリスタル数の取得
    /// </summary>
    public Int32 GetNanoCrystal()
    {
        return skillPoint % SkillPoint.OneSkillPointVal;
    }
}

/// <summary>
/// セーブデータのバージョン情報
/// </summary>
[Serializable]
public class SaveDataInfo
{
    /// <summary>
    /// セーブデータのバージョン
    /// </summary>
    public const int SaveDataVersion = 1234;
}

/// <summary>
/// セーブデータのベースクラス
/// </summary>
[Serializable]
public abstract class SaveDataBase
{
    public bool isSaved;    // セーブしたかどうか
    public bool isBreak;    // あの事件起きてゲームオーバーになったかどうか
    /// <summary>
    /// New instances carry the current version constant, and because this is a public field it is
    /// written into the saved JSON.
    /// </summary>
    public int version = SaveDataInfo.SaveDataVersion;

    /// <summary>
    /// コルーチン用
    /// </summary>
    private IEnumerator builder;

    /// <summary>
    /// 次に行う動作を登録する
    /// </summary>
    /// <param name="next">IEnumerator</param>
    public void SetNext(IEnumerator next) { builder = next; }

    /// <summary>
    /// 次に進める
    /// </summary>
    /// <returns>true:True / false:False</returns>
    public bool MoveNext() { return builder.MoveNext(); }

    /// <summary>
    /// セーブデータの場所
    /// </summary>
    protected static readonly string GameDataFolderPath = StageBuilder.stageSaveFolderPath;

    /// <summary>
    /// Jsonからストリーム
    /// </summary>
    /// <returns>ストリーム</returns>
    public System.IO.MemoryStream GetBinaryStream()
    {
        // ToJson serializes the runtime object, so a SaveData writes its own public fields along
        // with these, as indented JSON.
        var stream = new System.IO.MemoryStream();
        var jsonText = UnityEngine.JsonUtility.ToJson(this, true);
        // Encoding.UTF8.GetBytes adds no byte-order mark.
        var textBytes = System.Text.Encoding.UTF8.GetBytes(jsonText);

        // The stream's position is left at the end; readers must seek or use ToArray.
        stream.Write(textBytes, 0, textBytes.Length);

        return stream;
    }

    /// <summary>
    /// システムファイル名を返します
    /// </summary>
    /// <returns>システムファイル名</returns>
    public static string GetSaveSystemFileName()
    {
        return "SystemData" + ".save";
    }

    /// <summary>
    /// ゲームデータファイル名を返します
    /// </summary>
    /// <returns>ゲームデータファイル名</returns>
    public static string GetSaveGameFileName(int index)
    {
        // Slots are numbered from 1 with at least two digits: index 0 gives GameData_01.save, 9
        // gives GameData_10.save and 99 gives GameData_100.save.
        return "GameData_" + (index + 1).ToString("00") + ".save";
    }

    /// <summary>
    /// ステージデータファイル名を返します
    /// </summary>
    /// <returns>ステージデータファイル名</returns>
    public static string GetSaveStageFileName(int index)
    {
        return "StageData_" + (index + 1).ToString("00") + ".save";
    }

    /// <summary>
    /// ステージデータの保存フォルダ名を返します
    /// </summary>
    /// <returns>ステージデータファイル名</returns>
    public static string GetSaveStageFolderName(int index)
    {
        // This is the same numbering as the stage file name, without the extension.
        return "StageData_" + (index + 1).ToString("00");
    }

    /// <summary>
    /// 初期化を行います
    /// </summary>
    /// <param name="saveName">実ファイルのネーム</param>
    /// <param name="saveDisplayName">ゲーム中に表示されるネーム</param>
    /// <param name="saveDetail">説明文</param>
    public void Initialize(string saveName, string saveDisplayName, string saveDetail)
    {
        // Only the subclass's ClearSave runs here.
        this.ClearSave();
    }

    /// <summary>
    /// 何らかの事件で異常が発生して戻せない状態
    /// </summary>
    public void SetBreak()
    {
        // SaveData.ClearSave leaves isBreak untouched, so the flag stays set across resets.
        this.isBreak = true;
    }

    /// <summary>
    /// セーブデータを初期化を行います
    /// </summary>
    public abstract void ClearSave();
}

/// <summary>
/// ステージ情報のセーブデータ
/// </summary>
[Serializable]
public class SaveStageInfo
{
    /// <summary>
    /// バージョン情報
    /// </summary>
    public int version;

    /// <summary>
    /// エリアデータ
    /// </summary>
    public List<AreaSaveInfo> areaData = new List<AreaSaveInfo>();

    /// <summary>
    /// ステージ情報のクローンを返します
    /// </summary>
    /// <returns>ステージ情報のセーブデータ</returns>
    internal SaveStageInfo Clone()
    {
        SaveStageInfo clone = new SaveStageInfo();
        clone.version = this.version;

        foreach (var area in areaData)
        {
            // Each entry is cloned, so changes to one SaveStageInfo's areas do not reach the
            // other.
            clone.areaData.Add(area.Clone());
        }

        return clone;
    }

    /// <summary>
    /// エリアのデータを登録する
    /// </summary>
    /// <param name="stageName">ステージ名</param>
    /// <param name="areaList">エリアのリスト</param>
    public void RegistAreaData(string stageName, List<AreaSaveInfo> areaList)
    {
        // 指定のステージのデータを検索して削除
        areaData.RemoveAll(delegate(AreaSaveInfo area) { return area.stageName == stageName; });

        // 新しく登録しなおす
        areaData.AddRange(areaList);
    }

    /// <summary>
    /// 指定のステージのエリアのデータを返す
    /// </summary>
    /// <param name="stageName">ステージ名</param>
    /// <returns>指定のステージのエリアのデータ</returns>
    public List<AreaSaveInfo> GetTargetArea(string stageName)
    {
        // The returned list is new but holds the stored entries themselves, so editing an entry
        // changes the saved data. It is empty when no stage matches.
        List<AreaSaveInfo> ret = new List<AreaSaveInfo>();

        foreach (var area in areaData)
        {
            if (area.stageName == stageName)
            {
                ret.Add(area);
            }
        }

        return ret;
    }
}

/// <summary>
/// セーブの”キー“と”値“
/// </summary>
/// <description>
/// map がUnityのjsonUtilityで配列化できないため作成
/// </description>
[Serializable]
public class SerializeValuePear {
    /// <summary>
    /// A list of key/value structs stands in for a dictionary so that the data can be serialized.
    /// </summary>
    public System.Collections.Generic.List<PearData> pearList = new System.Collections.Generic.List<PearData>();

    /// <summary>
    /// 値をセットする。
    /// もし存在しなければ作成する。
    /// </summary>
    /// <param name="key">キー</param>
    /// <param name="val">値</param>
    public void Set( int key , int val ) {
        // This is a linear search over the list, so each Set or Get costs time proportional to the
        // number of pairs.
        for ( int i=0; i<pearList.Count; ++i ) {
            if ( pearList[i].key == key ) {
                // PearData is a struct, so the indexer returns a copy; the copy is changed and
                // written back, because otherwise the stored pair would stay as it was.
                PearData data = pearList[i];
                data.key = key;
                data.val = val;
                pearList[i] = data;
                return;
            }
        }

        // A key is appended only when it is not found, so keys stay unique as long as pairs are
        // added through Set.
        PearData pear = new PearData();
        pear.key = key;
        pear.val = val;
        pearList.Add(pear);
    }

    /// <summary>
    /// keyに対応する値を返す
    /// keyが存在しなければ 0 を返す
    /// </summary>
    /// <param name="key">キー</param>
    /// <returns>値</returns>
    public int Get( int key ) {
        for ( int i=0; i<pearList.Count; ++i ) {
            if ( pearList[i].key == key) {
                return pearList[i].val;
            }
        }
        // A missing key and a stored 0 cannot be told apart.
        return 0;
    }


    /// <summary>
    /// The struct is marked Serializable so that the pairs inside pearList are serialized along
    /// with it.
    /// </summary>
    [Serializable]
    public struct PearData {
        public int key;
        public int val;
    }
}

/// <summary>
/// スキルポイント関連の定数やメソッドを管理
/// </summary>
public class SkillPoint
{
    /// <summary>
    /// スキルポイント1あたりの値
    /// </summary>
    public const int OneSkillPointVal = 200;
}
