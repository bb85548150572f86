/*
 * Tracks the GameObjects of one level area by integer unique ID and issues new IDs from two
 * counters. ResetAreaInfo seeds the normal counter, and a separate counter that starts at 10000000
 * serves joint dummies. RegistObject fills a lookup of all objects plus an editor list that leaves
 * out tile roots. CollectGameObject rebuilds the save list from every GameObjectHeader in the
 * scene, taken in ascending ID order. The AddGameObjectHeader overloads attach a header either
 * with a freshly issued ID or with the ID, parent, type and transform stored in area data, and
 * CreateEditorObject uses the second form to rebuild placed objects.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// レベル内に存在するゲームオブジェクト管理
/// (レベルファイルの保存時に使用する)
/// </summary>
public class GameObjectManager
{
	public GameObjectManager()
	{
	}

	//関連するエリアのID
	private int areaID = -1;
	public int AreaID{ get { return areaID; } }

	//最後に割り当てたuniqIDのIDを保持しておく
	//複数のオブジェクトが同じuniqIDを持つことを防ぐためのもの
	private int lastUniqID = 0;
	/// <summary>
	/// ResetAreaInfo never touches this counter, so after construction the first dummy ID is
	/// 10000001.
	/// </summary>
	private int lastDummyUniqID = 10000000;	//関節の固定用ダミーオブジェクト

	//LevelEditorから作られたオブジェクトのリスト
	//KeyにUniqID;
	private Dictionary<int, GameObject> editorObjectList = new Dictionary<int, GameObject> ();
	public Dictionary<int, GameObject> EditorObjectList
	{
		get{ return this.editorObjectList; }
		set{ this.editorObjectList = value; }
	}

	//Level内に存在する全てのObject
	//KeyにUniqID;
	private Dictionary<int, GameObject> allObjectList = new Dictionary<int, GameObject> ();

	//セーブ対象のObject
	private Dictionary<GameObject, int> saveObjectList = new Dictionary<GameObject, int> ();
	public Dictionary<GameObject, int> SaveObjectList{ get { return this.saveObjectList; } }

	/// <summary>
	/// Call this before issuing IDs for an area; the next GetNextUniqID returns lastUniqID + 1, so
	/// resetting with 42 makes the next ID 43.
	/// </summary>
	public void ResetAreaInfo(int areaID, int lastUniqID)
	{
		this.areaID = areaID;
		this.lastUniqID = lastUniqID;
	}

	/// <summary>
	/// Pre-increments the counter, so the first call on a fresh manager returns 1.
	/// </summary>
	public int GetNextUniqID()
	{
		lastUniqID++;
		return lastUniqID;
	}

	public int GetNextDummyUniqID()
	{
		lastDummyUniqID++;
		return lastDummyUniqID;
	}

	public int LastUniqID{ get { return this.lastUniqID; } }

	//タイルのPrefabのルートはparentIDが０で固定だが、保存対象はLevel直下
	//PrefabにGameObjectManangerを実装した名残り。今は必要ないのだが、一応・・・
	private bool IsTileRoot(GameObjectHeader header)
	{
		// A null header is never a tile root; only Land or Block headers whose parentID is 0
		// qualify.
		return header != null
			&& (header.type == SaveType.Land || header.type == SaveType.Block) && header.parentID == 0;
	}

	public void RegistObject(GameObject obj)
	{
		GameObjectHeader header = obj.GetComponent<GameObjectHeader> ();

		// obj must carry a GameObjectHeader; a repeated uniqueID overwrites the earlier entry, so
		// the latest object wins.
		allObjectList [header.uniqueID] = obj;

		// Tile roots go only into allObjectList and stay out of the editor list.
		if (!IsTileRoot (header))
		{
			editorObjectList [header.uniqueID] = obj;
		}
	}

	public bool IsRegistObject(int uniqID)
	{
		return allObjectList.ContainsKey (uniqID);
	}

	/// <summary>
	/// Returns null for an ID that was never registered.
	/// </summary>
	public GameObject GetRegistObject(int uniqID)
	{
		if (!IsRegistObject (uniqID))
		{
			return null;
		}
		else
		{
			return allObjectList [uniqID];
		}
	}

	public Dictionary<int, GameObject> AllObjectList{ get { return this.allObjectList; } }

	/// <summary>
	/// ヘッダーを持つ全てのオブジェクトを保存用リストに登録し直す
	/// </summary>
	public void CollectGameObject()
	{
		//全てクリア
		this.saveObjectList.Clear ();

		//ヘッダーを持つオブジェクトを取得
		GameObjectHeader[] levelObjects = UnityEngine.Object.FindObjectsOfType(typeof(GameObjectHeader)) as GameObjectHeader[];

		//ソート
		var sortedLevelObjects = new List<GameObjectHeader>(levelObjects);
		// Sorts ascending by uniqueID so entries are added to the save list in ID order, for
		// example 3, 7, 12.
		sortedLevelObjects.Sort( ( GameObjectHeader a, GameObjectHeader b) =>{ return a.uniqueID - b.uniqueID; } );

		//登録
		foreach( GameObjectHeader obj in sortedLevelObjects )
		{
			// The stored value is the uniqueID of the first GameObjectHeader on that object.
			this.saveObjectList.Add(obj.gameObject, obj.GetComponent<GameObjectHeader>().uniqueID);
		}
	}

	/// <summary>
	/// GameObjectHeaderを追加し、セーブ対象であるかどうかの情報も付加する
	/// (セーブ対象のリストには登録しない)
	/// (個々に登録していく分にはソート済みなので順番に問題ないが、一気に入れるとソートされないので構造が守れない)
	/// </summary>
	public int AddGameObjectHeader( GameObject obj, SaveType type = SaveType.BreakPiece )
	{
        // Always adds a new header component, even if one exists, and gives it parentID 0 and the
        // given type.
        GameObjectHeader header = obj.AddComponent<GameObjectHeader>();
		// JointDummy headers take IDs from the dummy counter; every other type advances the normal
		// counter.
		if (type == SaveType.JointDummy)
		{
        	header.uniqueID = GetNextDummyUniqID();
		}
		else
		{
			header.uniqueID = GetNextUniqID();
		}
        header.parentID = 0;
        header.type = type;

		return header.uniqueID;
	}

	/// <summary>
	/// ゲームオブジェクトを作成する(レベルエディタから配置したオブジェクトを再生成する場合)
	/// エディタモードで作成することを仮定しているので、セーブ対象リストには登録されない
	/// </summary>
	public GameObject CreateEditorObject(GameObject baseObject, AreaGameObjectDataBase header)
	{
		// Applies the stored header to baseObject itself rather than to a new instance, then hands
		// the full record to SetData.
		GameObject obj = AddGameObjectHeader (baseObject, header.header);
		GameObjectHeader gameObjHeader = obj.GetComponent<GameObjectHeader> ();
		gameObjHeader.SetData (header);

		return obj;
	}

	/// <summary>
	/// ゲームオブジェクトを作成する(レベルエディタから配置したオブジェクトを再生成する場合)
	/// エディタモードで作成することを仮定しているので、セーブ対象リストには登録されない
	/// </summary>
	public GameObject CreateEditorObject(string itemID, AreaGameObjectDataBase header)
	{
		// Instantiates the prefab found at the path ItemData gives for itemID, then applies the
		// stored header and data as the other overload does.
		GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(ItemData.Get(itemID).Path)) as GameObject;
		obj = AddGameObjectHeader (obj, header.header);
		GameObjectHeader gameObjHeader = obj.GetComponent<GameObjectHeader> ();
		gameObjHeader.SetData (header);

		return obj;
	}

	/// <summary>
	/// GameObjectにヘッダを付加する
	/// ヘッダーのuniqueIDをそのまま使って割り振る
	/// ※既存のレベルエディタ用にオブジェクトを作成する際に使用する
	/// </summary>
	public GameObject AddGameObjectHeader( GameObject obj, AreaObjectDataHeader header)
	{
        // Reuses an existing header and takes the stored uniqueID as is, so neither ID counter
        // advances.
        GameObjectHeader gameObjHeader = obj.GetComponent<GameObjectHeader>();
		if(!gameObjHeader)
		{
        	gameObjHeader = obj.AddComponent<GameObjectHeader>();
		}
		gameObjHeader.uniqueID = header.uniqueID;
		gameObjHeader.parentID = header.parentID;
		gameObjHeader.type = header.type;

		// Only x and y come from the stored position; z keeps the object's current local value.
		obj.transform.localPosition = new Vector3(header.pos.x, header.pos.y, obj.transform.localPosition.z);

		ObjResourceHeader resourceHeader = obj.GetComponent<ObjResourceHeader>();
		// Objects without an ObjResourceHeader always take the stored rotation and scale; the
		// isFix flags keep the prefab's own values.
		if (resourceHeader == null || resourceHeader.isFixRotation == false)
		{
			obj.transform.localEulerAngles = (Vector3)header.rot;
		}

		if (resourceHeader == null || resourceHeader.isFixScale == false)
		{
			obj.transform.localScale = (Vector3)header.scl;
		}

		return obj;
	}
}
