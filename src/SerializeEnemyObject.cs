/*
 * Saves and restores the enemies of a stage area. GetSaveData walks the manager's SaveObjectList
 * and keeps objects whose GameObjectHeader type is Enemy and whose EnemyBase is not dead. Each one
 * becomes an AreaGameObjectData holding the header data and the prefab name, plus the broken part
 * indices and ExtraPieceTimes when it is damaged. BuildGameObject reads the EnemyObject list of an
 * AreaSave, creates each object by ItemID through the manager, puts the damage state back on its
 * EnemyBase, and then registers it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;

public class SerializeEnemyObject : IStageSave
{
	[System.Serializable]
	public class AreaGameObjectData : AreaGameObjectDataBase
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string prefabName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
		public string damaged;
		/// <summary>
		/// Both part arrays are stored with a fixed length of 8, matching the marshal size. Each
		/// slot holds a broken part index, or -1 for an unused slot.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public int[] guardPartsBroken;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public int[] optionPartsBroken;
		public int extraPieceTimes;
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
			// The same data instances are added to the new list, so the returned Save shares its
			// entries with this one; only the list is new.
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
	public SerializeEnemyObject(GameObjectManager gameObjectManager)
	{
		this.gameObjectManager = gameObjectManager;
	}

	/// <summary>
	/// Marker written into the damaged field. On load, damage state is restored only when the field
	/// equals this exact string.
	/// </summary>
	private static readonly string isDamaged = "Damaged";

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
			if (header.type == SaveType.Enemy)
			{
				EnemyBase enemy = obj.GetComponent<EnemyBase>();
				// Dead enemies are left out, so they are not recreated when the area is loaded.
				if (!enemy.IsDead)
				{
					AreaGameObjectData data = GetAreaGameObjectData(saveObjectList, obj);
					objectList.Add(data);
				}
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

		ObjResourceHeader tileRes = obj.GetComponent<ObjResourceHeader>();
		data.prefabName = tileRes.prefabName;

		// Both arrays get 8 slots even for undamaged enemies. Those stay all zero, and load
		// ignores them because damaged is not set.
		data.guardPartsBroken = new int[8];
		data.optionPartsBroken = new int[8];
		EnemyBase enemyBase = obj.GetComponent<EnemyBase>();
		if (enemyBase.IsDamaged)
		{
			// Fill with -1 first so that slots past the end of a shorter list read as empty. For
			// GuardPartsBroken [2, 5] the result is [2, 5, -1, -1, -1, -1, -1, -1].
			for (int i = 0; i < 8; i++)
			{
				data.guardPartsBroken[i] = -1;
				data.optionPartsBroken[i] = -1;
			}
			
			// Each list must hold at most 8 entries to fit the fixed array.
			for (int i = 0; i < enemyBase.GuardPartsBroken.Count; i++)
			{
				data.guardPartsBroken[i] = enemyBase.GuardPartsBroken[i];
			}

			for (int i = 0; i < enemyBase.OptionPartsBroken.Count; i++)
			{
				data.optionPartsBroken[i] = enemyBase.OptionPartsBroken[i];
			}

			data.extraPieceTimes = enemyBase.ExtraPieceTimes;

			data.damaged = isDamaged;
		}
		return data;
	}


	public IEnumerator BuildGameObject(AreaSave save)
	{
		Save saveData = save.EnemyObject;

		Dictionary<int, GameObject> gameObjectList = new Dictionary<int, GameObject>();
		// The inner enumerator creates every object on its first step. This loop then yields one
		// null per step, so the caller resumes a frame after creation.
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

		EnemyBase enemyBase = go.GetComponent<EnemyBase>();
		// Only data saved with the Damaged marker carries meaningful part arrays.
		if (data.damaged == SerializeEnemyObject.isDamaged)
		{
            for (int i = 0; i < data.guardPartsBroken.Length; i++ )
            {
                // -1 marks an empty slot. The saved indices are appended to the lists in their
                // stored order and the padding is dropped.
                if (data.guardPartsBroken[i] != -1)
                {
                    enemyBase.GuardPartsBroken.Add(data.guardPartsBroken[i]);
                }
            }

			for (int i = 0; i < data.optionPartsBroken.Length; i++)
			{
				if (data.optionPartsBroken[i] != -1)
				{
					enemyBase.OptionPartsBroken.Add(data.optionPartsBroken[i]);
				}
			}

			enemyBase.ExtraPieceTimes = data.extraPieceTimes;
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
		SerializeEnemyObject.BinaryGameObjectArray(this.gameObjectManager.SaveObjectList, out objList);
		ret.AreaGameObjectList = objList;

		return ret;
	}
}
