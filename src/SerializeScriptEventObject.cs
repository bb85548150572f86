/*
 * Saves and restores script event trigger objects. Saving keeps the ScriptEvent entries of
 * SaveObjectList. It stores the header data, the script name, the vanish flag name and the event
 * bar flag from the ScriptEvent component, plus the box size from its BoxFixtureB2D. Loading
 * creates each object by ItemID, writes those values back and registers it. In a running game it
 * also hides the sprite and removes the first child.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;

public class SerializeScriptEventObject : IStageSave
{
	[System.Serializable]
	public class AreaGameObjectData : AreaGameObjectDataBase
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string scriptName;
		public SerializeVector2 size;
		public bool isDisableEventBar;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string VanishFlagName;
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
	public SerializeScriptEventObject(GameObjectManager gameObjectManager)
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
			// Only objects whose header type is ScriptEvent are saved; the others are skipped.
			if (header.type == SaveType.ScriptEvent)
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

		ScriptEvent script = obj.GetComponent<ScriptEvent>();
		data.scriptName = script.ScriptName;
		data.VanishFlagName = script.VanishFlagName;
		data.isDisableEventBar = script.isDisableEventBar;

		BoxFixtureB2D boxFix = obj.GetComponent<BoxFixtureB2D>();
		// The trigger area is saved through the fixture's Size, so the restored box matches the
		// saved one.
		data.size = boxFix.Size;

		return data;
	}



	/// <summary>
	/// Set by CheckGameProcess at the start of each build: true when an active object named Main
	/// Camera exists.
	/// </summary>
	private bool isGameProcess;

	private void CheckGameProcess()
	{
		this.isGameProcess = GameObject.Find("Main Camera") != null;
	}

	public IEnumerator BuildGameObject(AreaSave save)
	{
		Save saveData = save.ScriptEventObject;

		Dictionary<int, GameObject> gameObjectList = new Dictionary<int, GameObject>();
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
		CheckGameProcess();
		foreach (AreaGameObjectData data in list)
		{
			// All objects are created in one step, and the enumerator yields only once afterwards.
			CreateGameObject(data);
		}

		yield return null;
	}

	private GameObject CreateGameObject(AreaGameObjectData data)
	{
		GameObject go = this.gameObjectManager.CreateEditorObject(data.ItemID, data);

		ScriptEvent script = go.GetComponent<ScriptEvent>();
		script.ScriptName = data.scriptName;
		script.VanishFlagName = data.VanishFlagName;
		script.isDisableEventBar = data.isDisableEventBar;
		BoxFixtureB2D boxFix = go.GetComponent<BoxFixtureB2D>();
		// Size is restored before registration.
		boxFix.Size = data.size;

		this.gameObjectManager.RegistObject(go);

		// 危険ゾーンの表示を削除
		if (this.isGameProcess && go.transform.childCount > 0)
		{
			SpriteRenderer render = go.GetComponent<SpriteRenderer>();
			render.enabled = false;

			// The first child is taken as the box to remove, whatever its name.
			GameObject box = go.transform.GetChild(0).gameObject;

			if (box != null)
				Object.DestroyImmediate(box);
		}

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
		// Built from the manager's current SaveObjectList.
		SerializeScriptEventObject.BinaryGameObjectArray(this.gameObjectManager.SaveObjectList, out objList);
		ret.AreaGameObjectList = objList;

		return ret;
	}
}
