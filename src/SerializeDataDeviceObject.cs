/*
 * Converts data-device objects between scene GameObjects and a serializable list, in both
 * directions. Saving walks the manager's SaveObjectList and keeps objects whose header type is
 * DataDevice. For each one it copies the header data plus the DataDeviceEvent script name and flag
 * into one record. Loading creates each saved record through the GameObjectManager, restores the
 * two event fields and registers the object. When a Main Camera exists, loading also strips the
 * object's first child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class SerializeDataDeviceObject : IStageSave
{
	[Serializable]
	public class AreaGameObjectData : AreaGameObjectDataBase
	{
		/// <summary>
		/// ByValTStr with SizeConst 64 lays the string out inline as a fixed 64-element buffer when
		/// the record is marshaled as a block.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string scriptName;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string ActiveScriptFlag;
	}

	[Serializable]
	public class Save
	{
		public List<AreaGameObjectData> AreaGameObjectList = new List<AreaGameObjectData>();

		/// <summary>
		/// The copy is shallow: the new list holds the same record objects, so editing a record
		/// through either Save changes both.
		/// </summary>
		internal Save Clone()
		{
			Save save = new Save();
			foreach (AreaGameObjectData areaGameObject in AreaGameObjectList)
			{
				save.AreaGameObjectList.Add(areaGameObject);
			}
			return save;
		}
	}

	private GameObjectManager gameObjectManager;

	/// <summary>
	/// Set by CheckGameProcess at the start of each load; CreateGameObject reads it to decide
	/// whether the first child is removed.
	/// </summary>
	private bool isGameProcess;

	public SerializeDataDeviceObject(GameObjectManager gameObjectManager)
	{
		this.gameObjectManager = gameObjectManager;
	}

	private static void BinaryGameObjectArray(Dictionary<GameObject, int> saveObjectList, out List<AreaGameObjectData> objectList)
	{
		objectList = new List<AreaGameObjectData>();
		Dictionary<GameObject, int>.KeyCollection keys = saveObjectList.Keys;
		foreach (GameObject item in keys)
		{
			GameObjectHeader component = item.GetComponent<GameObjectHeader>();
			if (component.type == SaveType.DataDevice)
			{
				AreaGameObjectData areaGameObjectData = GetAreaGameObjectData(saveObjectList, item);
				objectList.Add(areaGameObjectData);
			}
		}
	}

	private static AreaGameObjectData GetAreaGameObjectData(Dictionary<GameObject, int> saveObjectList, GameObject obj)
	{
		AreaGameObjectData areaGameObjectData = new AreaGameObjectData();
		GameObjectHeader component = obj.GetComponent<GameObjectHeader>();
		component.GetData(saveObjectList, areaGameObjectData, string.Empty);
		DataDeviceEvent component2 = obj.GetComponent<DataDeviceEvent>();
		areaGameObjectData.scriptName = component2.ScriptName;
		areaGameObjectData.ActiveScriptFlag = component2.ActiveScriptFlag;
		return areaGameObjectData;
	}

	private void CheckGameProcess()
	{
		// GameObject's implicit bool conversion makes this true only when Find returned an
		// existing object named "Main Camera".
		isGameProcess = GameObject.Find("Main Camera");
	}

	public IEnumerator BuildGameObject(AreaSave save)
	{
		Save saveData = save.DataDeviceObject;
		Dictionary<int, GameObject> gameObjectList = new Dictionary<int, GameObject>();
		// The inner builder does all its work on its first step and then yields once, so this loop
		// yields a single frame before finishing.
		IEnumerator builder = BuildGameObject(saveData.AreaGameObjectList.ToArray());
		while (builder.MoveNext())
		{
			yield return null;
		}
	}

	private IEnumerator BuildGameObject(AreaGameObjectData[] list)
	{
		CheckGameProcess();
		AreaGameObjectData[] array = list;
		foreach (AreaGameObjectData data in array)
		{
			CreateGameObject(data);
		}
		yield return null;
	}

	private GameObject CreateGameObject(AreaGameObjectData data)
	{
		GameObject gameObject = gameObjectManager.CreateEditorObject(data.ItemID, data);
		DataDeviceEvent component = gameObject.GetComponent<DataDeviceEvent>();
		component.ScriptName = data.scriptName;
		component.ActiveScriptFlag = data.ActiveScriptFlag;
		gameObjectManager.RegistObject(gameObject);
		// The childCount check guards GetChild(0), which throws on an object without children;
		// DestroyImmediate removes the child at once rather than at the end of the frame.
		if (isGameProcess && gameObject.transform.childCount > 0)
		{
			GameObject gameObject2 = gameObject.transform.GetChild(0).gameObject;
			if ((bool)gameObject2)
			{
				UnityEngine.Object.DestroyImmediate(gameObject2);
			}
		}
		return gameObject;
	}

	public object GetSaveData()
	{
		Save save = new Save();
		List<AreaGameObjectData> objectList;
		BinaryGameObjectArray(gameObjectManager.SaveObjectList, out objectList);
		save.AreaGameObjectList = objectList;
		return save;
	}
}
