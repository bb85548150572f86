/*
 * Saves and restores signboard objects, storing only the common header data and the script name of
 * each SignBoardEvent component. Saving keeps the SignBoard entries of the manager's
 * SaveObjectList. Loading reads the SignBoardObject list of an AreaSave, creates each object by
 * ItemID, writes the script name back and registers it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;

public class SerializeSignBoardObject : IStageSave
{
	[System.Serializable]
	public class AreaGameObjectData : AreaGameObjectDataBase
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string scriptName;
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
			// Entries are shared with the source Save rather than copied.
			foreach (var data in this.AreaGameObjectList)
			{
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
	public SerializeSignBoardObject(GameObjectManager gameObjectManager)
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
			// Only SignBoard objects are saved; other types are skipped.
			if (header.type == SaveType.SignBoard)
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

		SignBoardEvent script = obj.GetComponent<SignBoardEvent>();
		// Only the script name is stored beyond the header.
		data.scriptName = script.ScriptName;

		return data;
	}

	public IEnumerator BuildGameObject(AreaSave save)
	{
		Save saveData = save.SignBoardObject;

		Dictionary<int, GameObject> gameObjectList = new Dictionary<int, GameObject>();
		// The inner enumerator creates every object on its first step. This loop then yields one
		// null per step, so the caller resumes a frame later.
		IEnumerator buildEnumerator = BuildGameObject(saveData.AreaGameObjectList.ToArray());

		while (buildEnumerator.MoveNext())
			yield return null;
	}

	/// <summary>
	/// 保存されたデータからオブジェクトを生成する
	/// </summary>
	/// <param name="list"></param>
	/// <returns></returns>
	private IEnumerator BuildGameObject(AreaGameObjectData[] list)
	{
		foreach (AreaGameObjectData data in list)
		{
			CreateGameObject(data);
		}

		yield return null;
	}

	private GameObject CreateGameObject(AreaGameObjectData data)
	{
		GameObject go = this.gameObjectManager.CreateEditorObject(data.ItemID, data);

		SignBoardEvent script = go.GetComponent<SignBoardEvent>();
		// The script name is set before registration.
		script.ScriptName = data.scriptName;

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
		// Built from the manager's current SaveObjectList, so the result reflects the signboards
		// present at the time of the call.
		SerializeSignBoardObject.BinaryGameObjectArray(this.gameObjectManager.SaveObjectList, out objList);
		ret.AreaGameObjectList = objList;

		return ret;
	}
}
