/*
 * A generic save/load routine for gimmick types whose data is the common header plus a few fields.
 * Saving filters SaveObjectList by the subclass's saveType, fills a new SaveClass through
 * GameObjectHeader.GetData, then lets SetUniqueData add the type's own fields. Loading takes the
 * array from the AreaSave via two hooks and creates each object by ItemID. SetComponentData
 * applies the fields, the object is registered, and in a running game its AreaBox child is
 * removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 保存クラスのベース
/// </summary>
/// <typeparam name="SaveClass"></typeparam>
/// <typeparam name="SaveClassType"></typeparam>
/// <typeparam name="ComponentType"></typeparam>
public abstract class SerializeSaveBase<SaveClass, SaveClassType,ComponentType> : IStageSave
	where SaveClass : AreaGameObjectDataBase, new()
	where SaveClassType : class
	where ComponentType:MonoBehaviour
{
	protected GameObjectManager gameObjectManager;
	private bool isGameProcess;

	protected abstract SaveType saveType { get; }
	protected abstract AreaObjectDataHeader GetAreaGameObjectData(SaveClass data);
	/// <summary>
	/// Passed by ref, so an override may either fill the instance or replace it. The caller returns
	/// whichever instance the reference holds afterwards.
	/// </summary>
	protected abstract void SetUniqueData(ref SaveClass s, GameObject obj);
	protected abstract void SetComponentData(GameObject gameObject, SaveClass data);

	protected abstract SaveClassType GetSaveDataFromAreaSave(AreaSave save);
	protected abstract SaveClass[] GetSaveStructDataFromSave(SaveClassType save);
	public abstract object GetSaveData();
	

	public SerializeSaveBase(SaveType saveType, GameObjectManager gameObjectManager)
	{
		this.gameObjectManager = gameObjectManager;
	}

	protected void BinaryGameObjectArray(Dictionary<GameObject, int> saveObjectList, out List<SaveClass> objectList)
	{
		objectList = new List<SaveClass>();

		foreach (GameObject obj in saveObjectList.Keys)
		{
			GameObjectHeader header = obj.GetComponent<GameObjectHeader>();
			// Compared against the abstract property, which each subclass supplies.
			if (header.type == saveType)
			{
				SaveClass data = GetSaveStruct(saveObjectList, obj);
				objectList.Add(data);
			}
		}
	}

	private SaveClass GetSaveStruct(Dictionary<GameObject, int> saveObjectList, GameObject obj)
	{
		SaveClass ret = new SaveClass();

		GameObjectHeader header = obj.GetComponent<GameObjectHeader>();
		header.GetData(saveObjectList, ret, string.Empty);

		// Runs after GetData, so subclass fields are written after the common header.
		SetUniqueData(ref ret, obj);

		return ret;
	}

	private void CheckGameProcess()
	{
		this.isGameProcess = GameObject.Find("Main Camera") != null;
	}

	public IEnumerator BuildGameObject(AreaSave save)
	{
		SaveClassType saveData = GetSaveDataFromAreaSave(save);

		Dictionary<int, GameObject> gameObjectList = new Dictionary<int, GameObject>();
		IEnumerator buildEnumerator = BuildGameObject(GetSaveStructDataFromSave(saveData));

		while (buildEnumerator.MoveNext())
			yield return null;
	}

	private IEnumerator BuildGameObject(SaveClass[] list)
	{
		// Evaluated once per build: true when an active object named Main Camera exists.
		CheckGameProcess();
		foreach (SaveClass data in list)
		{
			CreateGameObject(data);
		}

		yield return null;
	}

	private GameObject CreateGameObject(SaveClass data)
	{
		GameObject go;

		AreaObjectDataHeader header = GetAreaGameObjectData(data);
		go = this.gameObjectManager.CreateEditorObject(data.ItemID, data);
        // Component data is applied before registration.
        SetComponentData(go, data);
     
		this.gameObjectManager.RegistObject(go);

		// 危険ゾーンの表示を削除
		if (this.isGameProcess && go.transform.childCount > 0)
		{
			Transform box = go.transform.FindChild("AreaBox");

			if (box != null)
				Object.DestroyImmediate(box.gameObject);
		}

		return go;
	}
}
