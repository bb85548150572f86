/*
 * Serializes door-switch objects, each of which names up to four doors it acts on. Saving reads
 * the DoorSwitchEvent fields and turns each target door name into a unique ID through a map of
 * scene doors. It stores at most four targets in a fixed-size array with a separate count. Loading
 * builds the reverse map with SerializeDoorObject.GetDoors, recreates each switch, restores its
 * targets by name, sets its animation from execTimes and registers it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class SerializeDoorSwitchObject : IStageSave
{
	[Serializable]
	public class AreaGameObjectData : AreaGameObjectDataBase
	{
		/// <summary>
		/// Number of valid leading slots in execDoorInfo, from 0 to 4; slots past it keep default
		/// values.
		/// </summary>
		public int execDoorCount;

		/// <summary>
		/// ByValArray with SizeConst 4 lays the array out inline as exactly four elements when
		/// marshaled, and saving always allocates it at length 4 to match.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public DoorSwitchData[] execDoorInfo;

		public int execTimes;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string beforeScript;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string afterScript;
	}

	[Serializable]
	public struct DoorSwitchData
	{
		public int execDoorUniqID;

		public bool cameraFocus;
	}

	[Serializable]
	public class Save
	{
		public List<AreaGameObjectData> AreaGameObjectList = new List<AreaGameObjectData>();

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

	private const int execDoorMax = 4;

	private GameObjectManager gameObjectManager;

	private StageBuilder stageBuilder;

	public SerializeDoorSwitchObject(GameObjectManager gameObjectManager, StageBuilder stageBuilder)
	{
		this.gameObjectManager = gameObjectManager;
		this.stageBuilder = stageBuilder;
	}

	/// <summary>
	/// Scene-only name-to-ID map built from every live DoorEvent. The first door found keeps a
	/// duplicated name, and empty names are included, unlike in SerializeDoorObject.GetDoors.
	/// </summary>
	public static Dictionary<string, int> GetDoors()
	{
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		DoorEvent[] array = UnityEngine.Object.FindObjectsOfType<DoorEvent>();
		foreach (DoorEvent doorEvent in array)
		{
			if (!dictionary.ContainsKey(doorEvent.DoorName))
			{
				dictionary.Add(doorEvent.DoorName, doorEvent.GetComponent<GameObjectHeader>().uniqueID);
			}
		}
		return dictionary;
	}

	private static void BinaryGameObjectArray(Dictionary<GameObject, int> saveObjectList, out List<AreaGameObjectData> objectList, Dictionary<string, int> doorList)
	{
		objectList = new List<AreaGameObjectData>();
		Dictionary<GameObject, int>.KeyCollection keys = saveObjectList.Keys;
		foreach (GameObject item in keys)
		{
			GameObjectHeader component = item.GetComponent<GameObjectHeader>();
			if (component.type == SaveType.DoorSwitch)
			{
				AreaGameObjectData areaGameObjectData = GetAreaGameObjectData(saveObjectList, item, doorList);
				objectList.Add(areaGameObjectData);
			}
		}
	}

	private static AreaGameObjectData GetAreaGameObjectData(Dictionary<GameObject, int> saveObjectList, GameObject obj, Dictionary<string, int> doorList)
	{
		AreaGameObjectData areaGameObjectData = new AreaGameObjectData();
		GameObjectHeader component = obj.GetComponent<GameObjectHeader>();
		component.GetData(saveObjectList, areaGameObjectData, string.Empty);
		DoorSwitchEvent component2 = obj.GetComponent<DoorSwitchEvent>();
		areaGameObjectData.execTimes = component2.execTimes;
		areaGameObjectData.beforeScript = component2.beforeScript;
		areaGameObjectData.afterScript = component2.afterScript;
		// Caps the stored count at 4. Example: a switch with 6 targets saves count 4 and only its
		// first four targets; with 2 targets, slots 2 and 3 stay at ID 0 with cameraFocus false.
		areaGameObjectData.execDoorCount = ((component2.execDoorInfo.Count > 4) ? 4 : component2.execDoorInfo.Count);
		areaGameObjectData.execDoorInfo = new DoorSwitchData[4];
		int num = 0;
		List<DoorSwitchEvent.ExecDoorInfo>.Enumerator enumerator = component2.execDoorInfo.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (num >= execDoorMax)
			{
				break;
			}
			DoorSwitchEvent.ExecDoorInfo current = enumerator.Current;
			// A target name missing from doorList is stored as ID 0.
			areaGameObjectData.execDoorInfo[num].execDoorUniqID = SerializeDoorObject.GetUniqIdFromDoorName(current.doorName, doorList);
			areaGameObjectData.execDoorInfo[num].cameraFocus = current.cameraFocus;
			num++;
		}
		return areaGameObjectData;
	}

	public IEnumerator BuildGameObject(AreaSave save)
	{
		Save saveData = save.DoorSwitchObject;
		Dictionary<int, GameObject> gameObjectList = new Dictionary<int, GameObject>();
		IEnumerator builder = BuildGameObject(saveData.AreaGameObjectList.ToArray());
		while (builder.MoveNext())
		{
			yield return null;
		}
	}

	private IEnumerator BuildGameObject(AreaGameObjectData[] list)
	{
		// Loading resolves IDs against saved areas plus scene doors, whereas GetSaveData maps
		// names using scene doors only.
		Dictionary<string, int> doorList = SerializeDoorObject.GetDoors(stageBuilder.CurrentStageData);
		AreaGameObjectData[] array = list;
		foreach (AreaGameObjectData data in array)
		{
			CreateGameObject(data, doorList);
		}
		yield return null;
	}

	private GameObject CreateGameObject(AreaGameObjectData data, Dictionary<string, int> doorList)
	{
		GameObject gameObject = gameObjectManager.CreateEditorObject(data.ItemID, data);
		DoorSwitchEvent component = gameObject.GetComponent<DoorSwitchEvent>();
		if ((bool)component)
		{
			component.execTimes = data.execTimes;
			component.beforeScript = data.beforeScript;
			component.afterScript = data.afterScript;
			// Only the first execDoorCount slots are read, and an ID with no matching door becomes
			// the name "NotFound". Targets are appended to whatever list the new component already
			// holds.
			for (int i = 0; i < data.execDoorCount; i++)
			{
				DoorSwitchEvent.ExecDoorInfo execDoorInfo = default(DoorSwitchEvent.ExecDoorInfo);
				execDoorInfo.doorName = SerializeDoorObject.GetDoorNameFromUniqId(data.execDoorInfo[i].execDoorUniqID, doorList);
				execDoorInfo.cameraFocus = data.execDoorInfo[i].cameraFocus;
				component.execDoorInfo.Add(execDoorInfo);
			}
		}
		Animator component2 = gameObject.GetComponent<Animator>();
		// An execTimes of 0 selects the off state; any other value selects on.
		component2.Play((component.execTimes == 0) ? "Door_00_Switch_Off" : "Door_00_Switch_On", 0, 0f);
		gameObjectManager.RegistObject(gameObject);
		return gameObject;
	}

	public object GetSaveData()
	{
		Dictionary<string, int> doors = GetDoors();
		Save save = new Save();
		List<AreaGameObjectData> objectList;
		BinaryGameObjectArray(gameObjectManager.SaveObjectList, out objectList, doors);
		save.AreaGameObjectList = objectList;
		return save;
	}
}
