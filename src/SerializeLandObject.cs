/*
 * Saves and restores the land objects of a stage area as a parent–child hierarchy. Saving keeps
 * the Land entries of SaveObjectList. Children also record their parent's ID and tile prefab name,
 * while parentless roots record only the header. Loading runs in passes. It creates every object
 * and indexes them by uniqueID, then reattaches each child to its parent, then calls ResetParts on
 * every LandCombine in the scene. When the frame time budget overflows, the work pauses until the
 * next frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;

public class SerializeLandObject : IStageSave
{
	[System.Serializable]
	public class AreaGameObjectData : AreaGameObjectDataBase
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string prefabName;
	}

	[System.Serializable]
	public class Save
	{
		public List<AreaGameObjectData> AreaGameObjectList = new List<AreaGameObjectData>();

		/// <summary>
		/// 独自～
		/// </summary>
		/// <returns></returns>
		internal Save Clone()
		{
			Save ret = new Save();
			foreach (var data in this.AreaGameObjectList)
			{
				// Entries are shared with the source Save rather than copied.
				ret.AreaGameObjectList.Add(data);
			}
			return ret;
		}
	}


	/// <summary>
	/// ゲームオブジェクトマネージャ
	/// </summary>
	private GameObjectManager gameObjectManager;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="gameObjectManager"></param>
	public SerializeLandObject(GameObjectManager gameObjectManager)
	{
		this.gameObjectManager = gameObjectManager;
	}

	/// <summary>
	/// ゲームオブジェクトの一覧をバイナリデータに変換する
	/// </summary>
	/// <param name="saveObjectList"></param>
	/// <param name="objectList"></param>
	private static void BinaryGameObjectArray(Dictionary<GameObject, int> saveObjectList, out List<AreaGameObjectData> objectList)
	{
		objectList = new List<AreaGameObjectData>();

		foreach (GameObject obj in saveObjectList.Keys)
		{
            GameObjectHeader header = obj.GetComponent<GameObjectHeader>();

			if (header.type == SaveType.Land)
			{
				AreaGameObjectData data = GetAreaGameObjectData(saveObjectList, obj);
				objectList.Add(data);
			}
		}
	}

	///// <summary>
	///// ゲームオブジェクトをバイナリデータに変換する
	///// </summary>
	///// <param name="obj"></param>
	///// <returns></returns>
	private static AreaGameObjectData GetAreaGameObjectData(Dictionary<GameObject, int> saveObjectList, GameObject obj)
	{
		AreaGameObjectData data = new AreaGameObjectData();

		GameObjectHeader header = obj.GetComponent<GameObjectHeader>();
		header.GetData(saveObjectList, data, string.Empty);

		// Only children store a prefab name. Roots are rebuilt as empty LandCombine holders.
		if (obj.transform.parent != null)
		{
			// The parent must itself be a key of saveObjectList. Its value becomes the saved
			// parentID and overrides whatever GetData wrote.
			data.header.parentID = saveObjectList[obj.transform.parent.gameObject];
			TileResourceHeader tileRes = obj.GetComponent<TileResourceHeader>();
			data.prefabName = tileRes.prefabName;
		}

		return data;
	}

	public IEnumerator BuildGameObject(AreaSave save)
	{
		Save saveData = save.LandObject;

		Dictionary<int, GameObject> gameObjectList = new Dictionary<int, GameObject>();
		IEnumerator buildEnumerator = BuildGameObject(saveData.AreaGameObjectList.ToArray(), gameObjectList);

		while (buildEnumerator.MoveNext())
			yield return null;
	}

	/// <summary>
	/// 保存されたデータからオブジェクトを生成する
	/// </summary>
	/// <param name="list"></param>
	/// <param name="gameObjectList"></param>
	/// <returns></returns>
	private IEnumerator BuildGameObject(AreaGameObjectData[] list, Dictionary<int, GameObject> gameObjectList)
	{
		// First pass: create everything before any parenting, so every parent ID can be found in
		// the dictionary in the next pass.
		foreach (AreaGameObjectData data in list)
		{
			GameObject go = CreateGameObject(data);
			GameObjectHeader goh = go.GetComponent<GameObjectHeader>();
			// Dictionary.Add throws on a repeated uniqueID, so saved IDs must be distinct.
			gameObjectList.Add(goh.uniqueID, go);
			// Yields whenever the frame time budget is exceeded, spreading a large area over
			// several frames.
			if (GameSystem.FrameTimeManager.IsOverflowFrameTime)
				yield return null;
		}

		foreach (GameObject obj in gameObjectList.Values)
		{
			GameObjectHeader goh = obj.GetComponent<GameObjectHeader>();
			// A parentID of 0 marks a root, which stays unparented.
			if (goh.parentID > 0)
			{
				// worldPositionStays is false, so the child keeps its saved local transform under
				// the parent.
				obj.transform.SetParent(gameObjectList[goh.parentID].transform, false);
			}
			if (GameSystem.FrameTimeManager.IsOverflowFrameTime)
				yield return null;
		}

		//コンバイン親に対してのリセット、コンポーネント有効化の為、完了後1フレーム処理
		foreach (LandCombine lc in GameObject.FindObjectsOfType(typeof(LandCombine)))
		{
			// Every active LandCombine in the scene is reset, including any that existed before
			// this load.
			lc.ResetParts(true);
		}
		yield return null;
	}

	private GameObject CreateGameObject(AreaGameObjectData data)
	{
		GameObject go;
		// A parentID of 0 selects the root path: a bare GameObject carrying the header and a
		// LandCombine component.
		if (data.header.parentID == 0)
		{
			go = gameObjectManager.AddGameObjectHeader(new GameObject(), data.header);
			go.AddComponent<LandCombine>();
		}
		else
		{
			// The prefab is looked up by name first. If that finds nothing, an empty ItemID loads
			// the editor resource by prefab name and anything else creates it by ItemID.
			GameObject prefab = GameSystem.LandObjectManager.GetInstance(data.prefabName);
			if (!prefab)
			{
				if (string.IsNullOrEmpty(data.ItemID))
				{
					prefab = (GameObject)MonoBehaviour.Instantiate(MapEditorApplication.LoadEditorResource(data.prefabName));
				}
				else
				{
					prefab = gameObjectManager.CreateEditorObject(data.ItemID, data);
				}
			}
			// The final object is built from the resolved prefab together with the saved data.
			go = gameObjectManager.CreateEditorObject(prefab, data);
		}

		this.gameObjectManager.RegistObject(go);

		return go;
	}

	/// <summary>
	/// シリアライズに使用するデータを返す
	/// </summary>
	/// <returns></returns>
	public object GetSaveData()
	{
		Save ret = new Save();

		List<AreaGameObjectData> objList;
		SerializeLandObject.BinaryGameObjectArray(this.gameObjectManager.SaveObjectList, out objList);
		ret.AreaGameObjectList = objList;

		return ret;
	}
}
