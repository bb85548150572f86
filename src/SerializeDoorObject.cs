/*
 * Serializes door objects and resolves door-to-door links across all areas of a stage. Saved
 * records store each door's exit as the exit door's unique ID, while live DoorEvent components
 * hold the exit by name. Saving and loading therefore translate through a name-to-ID map that
 * GetDoors builds from the stage's saved areas, overlaid with the doors currently in the scene.
 * Static helpers gather per-door info across areas, report broken or duplicated links as text, and
 * rewrite pairings in both saved area data and live components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class SerializeDoorObject : IStageSave
{
	[Serializable]
	public class AreaGameObjectData : AreaGameObjectDataBase
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string doorName;

		/// <summary>
		/// Unique ID of the door this one leads to; it is 0 when the exit name did not resolve on
		/// save or when ClearDoorExit unlinks it.
		/// </summary>
		public int exitDoorUniqID;

		public bool locked;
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

	/// <summary>
	/// Flattened view of one saved door; areaId is the zero-based position of its area in the
	/// stage's areaArray, as counted by GetDoorsInfo.
	/// </summary>
	public struct DoorInfo
	{
		public int areaId;

		public int uniqId;

		public Vector2 pos;

		public int exitUniqId;

		public bool locked;
	}

	private GameObjectManager gameObjectManager;

	private StageBuilder stageBuilder;

	public SerializeDoorObject(GameObjectManager gameObjectManager, StageBuilder stageBuilder)
	{
		this.gameObjectManager = gameObjectManager;
		this.stageBuilder = stageBuilder;
	}

	private static void BinaryGameObjectArray(Dictionary<GameObject, int> saveObjectList, out List<AreaGameObjectData> objectList, Dictionary<string, int> doorList)
	{
		objectList = new List<AreaGameObjectData>();
		Dictionary<GameObject, int>.KeyCollection keys = saveObjectList.Keys;
		foreach (GameObject item in keys)
		{
			GameObjectHeader component = item.GetComponent<GameObjectHeader>();
			if (component.type == SaveType.Door)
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
		DoorEvent component2 = obj.GetComponent<DoorEvent>();
		areaGameObjectData.doorName = component2.DoorName;
		// Names not in doorList come back as 0, so an unknown or empty exit name is saved as ID 0.
		areaGameObjectData.exitDoorUniqID = GetUniqIdFromDoorName(component2.ExitDoorName, doorList);
		areaGameObjectData.locked = component2.Locked;
		return areaGameObjectData;
	}

	public IEnumerator BuildGameObject(AreaSave save)
	{
		Save saveData = save.DoorObject;
		Dictionary<int, GameObject> gameObjectList = new Dictionary<int, GameObject>();
		IEnumerator builder = BuildGameObject(saveData.AreaGameObjectList.ToArray());
		while (builder.MoveNext())
		{
			yield return null;
		}
	}

	private IEnumerator BuildGameObject(AreaGameObjectData[] list)
	{
		// Built once per load so that every door's exit ID is translated against the same map of
		// saved and scene doors.
		Dictionary<string, int> doorList = GetDoors(stageBuilder.CurrentStageData);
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
		DoorEvent component = gameObject.GetComponent<DoorEvent>();
		if ((bool)component)
		{
			component.DoorName = data.doorName;
			// Reverses the save mapping. An ID with no matching entry sets the exit name to the
			// literal "NotFound", which CheckDoor and CheckDoorConnection treat as an unlinked
			// exit.
			component.ExitDoorName = GetDoorNameFromUniqId(data.exitDoorUniqID, doorList);
			component.Locked = data.locked;
			Animator component2 = gameObject.GetComponent<Animator>();
			if ((bool)component2)
			{
				// The starting animation state follows the restored Locked flag and plays from its
				// first frame on layer 0.
				component2.Play((!component.Locked) ? "Door_00_Normal_Close" : "Door_00_Lock_Close", 0, 0f);
			}
		}
		gameObjectManager.RegistObject(gameObject);
		return gameObject;
	}

	public static int GetUniqIdFromDoorName(string doorName, Dictionary<string, int> doorList)
	{
		return (!doorList.ContainsKey(doorName)) ? 0 : doorList[doorName];
	}

	/// <summary>
	/// Linear search over the values that returns the first key, in dictionary enumeration order,
	/// whose ID matches, or "NotFound". Example: with {"A":3,"B":7}, ID 7 gives "B" and ID 9 gives
	/// "NotFound".
	/// </summary>
	public static string GetDoorNameFromUniqId(int uniqId, Dictionary<string, int> doorList)
	{
		Dictionary<string, int>.Enumerator enumerator = doorList.GetEnumerator();
		while (enumerator.MoveNext())
		{
			KeyValuePair<string, int> current = enumerator.Current;
			if (current.Value == uniqId)
			{
				return current.Key;
			}
		}
		return "NotFound";
	}

	public static Dictionary<string, int> GetDoorNameList(Save data, DoorEvent.DoorType doorType = DoorEvent.DoorType.None)
	{
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		AreaGameObjectData[] array = data.AreaGameObjectList.ToArray();
		foreach (AreaGameObjectData areaGameObjectData in array)
		{
			DoorEvent.DoorType doorTypeFromItemID = DoorEvent.GetDoorTypeFromItemID(areaGameObjectData.ItemID);
			// DoorType.None disables the type filter; among records sharing a door name, only the
			// first one in list order is kept.
			if ((doorType == DoorEvent.DoorType.None || doorType == doorTypeFromItemID) && !dictionary.ContainsKey(areaGameObjectData.doorName))
			{
				dictionary.Add(areaGameObjectData.doorName, areaGameObjectData.header.uniqueID);
			}
		}
		return dictionary;
	}

	public static Dictionary<string, DoorInfo> GetDoorInfoList(Save save, int areaId)
	{
		Dictionary<string, DoorInfo> dictionary = new Dictionary<string, DoorInfo>();
		AreaGameObjectData[] list = save.AreaGameObjectList.ToArray();
		GetDoorInfoList(areaId, dictionary, list);
		return dictionary;
	}

	private static void GetDoorInfoList(int areaId, Dictionary<string, DoorInfo> doors, AreaGameObjectData[] list)
	{
		AreaGameObjectData[] array = list;
		foreach (AreaGameObjectData areaGameObjectData in array)
		{
			// Fields are copied from the saved record; for duplicate names within one area, only
			// the first record is added.
			DoorInfo value = default(DoorInfo);
			value.uniqId = areaGameObjectData.header.uniqueID;
			value.pos = areaGameObjectData.header.pos;
			value.areaId = areaId;
			value.exitUniqId = areaGameObjectData.exitDoorUniqID;
			value.locked = areaGameObjectData.locked;
			if (!doors.ContainsKey(areaGameObjectData.doorName))
			{
				doors.Add(areaGameObjectData.doorName, value);
			}
		}
	}

	/// <summary>
	/// Saved area doors are gathered first, and then each DoorEvent in the scene overrides them.
	/// Any entry already mapped to that door's ID is dropped, and the door's current name is added
	/// if it is non-empty and not taken. Example: saved {"A":5} plus a scene door with ID 5 now
	/// named "B" yields {"B":5}.
	/// </summary>
	public static Dictionary<string, int> GetDoors(StageInterFace stageData, DoorEvent.DoorType doorType = DoorEvent.DoorType.None)
	{
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		if (stageData.areaArray.Count > 0)
		{
			foreach (AreaSave areaArray in stageData.areaArray)
			{
				GetDoors(ref dictionary, areaArray, doorType);
			}
		}
		DoorEvent[] array = UnityEngine.Object.FindObjectsOfType<DoorEvent>();
		foreach (DoorEvent doorEvent in array)
		{
			GameObjectHeader component = doorEvent.GetComponent<GameObjectHeader>();
			RemoveListFromValue(component.uniqueID, dictionary);
			if (!dictionary.ContainsKey(doorEvent.DoorName) && doorEvent.DoorName != string.Empty)
			{
				dictionary.Add(doorEvent.DoorName, component.uniqueID);
			}
		}
		return dictionary;
	}

	private static void RemoveListFromValue(int id, Dictionary<string, int> list)
	{
		if (list.ContainsValue(id))
		{
			// Stops after the first removal because changing a Dictionary while enumerating it
			// makes the enumerator throw on its next step; only one key per ID is removed per
			// call.
			foreach (KeyValuePair<string, int> item in list)
			{
				if (item.Value == id)
				{
					list.Remove(item.Key);
					break;
				}
			}
		}
	}

	private static void GetDoors(ref Dictionary<string, int> list, AreaSave area, DoorEvent.DoorType doorType = DoorEvent.DoorType.None)
	{
		Dictionary<string, int> doorNameList = GetDoorNameList(area.DoorObject, doorType);
		Dictionary<string, int>.Enumerator enumerator = doorNameList.GetEnumerator();
		while (enumerator.MoveNext())
		{
			KeyValuePair<string, int> current = enumerator.Current;
			// Empty names are skipped, and a name added by an earlier area is kept, so a later
			// area cannot rebind it.
			if (current.Key != string.Empty && !list.ContainsKey(current.Key))
			{
				list.Add(current.Key, current.Value);
			}
		}
	}

	public static Dictionary<string, DoorInfo> GetDoorsInfo(StageInterFace stageData)
	{
		Dictionary<string, DoorInfo> dictionary = new Dictionary<string, DoorInfo>();
		if (stageData.areaArray.Count > 0)
		{
			// areaId starts at 0 and GetDoorInfo post-increments it once per area, even for areas
			// without doors, so it stays equal to the area's index.
			int areaId = 0;
			foreach (AreaSave areaArray in stageData.areaArray)
			{
				GetDoorInfo(dictionary, ref areaId, areaArray);
			}
		}
		return dictionary;
	}

	private static void GetDoorInfo(Dictionary<string, DoorInfo> list, ref int areaId, AreaSave area)
	{
		Dictionary<string, DoorInfo> doorInfoList = GetDoorInfoList(area.DoorObject, areaId++);
		Dictionary<string, DoorInfo>.Enumerator enumerator = doorInfoList.GetEnumerator();
		while (enumerator.MoveNext())
		{
			KeyValuePair<string, DoorInfo> current = enumerator.Current;
			if (!list.ContainsKey(current.Key))
			{
				list.Add(current.Key, current.Value);
			}
		}
	}

	/// <summary>
	/// Returns human-readable problem lines, one per finding, or an empty list when nothing is
	/// found. Names are re-resolved from IDs through GetDoors so scene renames are reflected, and
	/// areaId is used as an index into GetAreaNameList.
	/// </summary>
	public static List<string> CheckDoor(StageBuilder stageBuilder)
	{
		List<string> list = new List<string>();
		List<string> areaNameList = stageBuilder.GetAreaNameList();
		Dictionary<string, int> doors = GetDoors(stageBuilder.CurrentStageData);
		Dictionary<string, DoorInfo> doorsInfo = GetDoorsInfo(stageBuilder.CurrentStageData);
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		Dictionary<int, DoorInfo> dictionary2 = new Dictionary<int, DoorInfo>();
		foreach (DoorInfo value2 in doorsInfo.Values)
		{
			string doorNameFromUniqId = GetDoorNameFromUniqId(value2.uniqId, doors);
			string doorNameFromUniqId2 = GetDoorNameFromUniqId(value2.exitUniqId, doors);
			// An exit ID with no name in the map, including 0, means the door has no usable exit.
			if (doorNameFromUniqId2 == "NotFound")
			{
				list.Add(" -- NoExit Door Exist : in " + areaNameList[value2.areaId] + " : " + doorNameFromUniqId);
			}
			// The first area seen for each name and each ID is recorded so that a later duplicate
			// can report both areas.
			if (dictionary.ContainsKey(doorNameFromUniqId))
			{
				list.Add(" -- Same DoorName Exist : in " + areaNameList[value2.areaId] + " -- " + areaNameList[dictionary[doorNameFromUniqId]] + " : " + doorNameFromUniqId);
			}
			else
			{
				dictionary.Add(doorNameFromUniqId, value2.areaId);
			}
			if (dictionary2.ContainsKey(value2.uniqId))
			{
				list.Add(" -- Same UniqID Exist : in " + areaNameList[value2.areaId] + " -- " + areaNameList[dictionary2[value2.uniqId].areaId] + " : " + doorNameFromUniqId + " (" + value2.uniqId + ")");
			}
			else
			{
				dictionary2.Add(value2.uniqId, value2);
			}
			// Pair check: if the exit door's own exit does not resolve back to this door's name,
			// the link is one-way. Example: A exits to B but B exits to C, so A reports "No Pair".
			if (doorsInfo.ContainsKey(doorNameFromUniqId2))
			{
				DoorInfo doorInfo = doorsInfo[doorNameFromUniqId2];
				if (doorNameFromUniqId != GetDoorNameFromUniqId(doorInfo.exitUniqId, doors))
				{
					list.Add(" -- No Pair Door Exist : in " + areaNameList[value2.areaId] + " : " + doorNameFromUniqId + " -> " + areaNameList[doorInfo.areaId] + " : " + doorNameFromUniqId2);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Links a door to the named exit door. First, in every area, saved exits pointing at either
	/// door are cleared. Then the saved record named exitDoorName gets uniqueID as its exit, and
	/// finally each scene door with that name gets this door's name as its exit. Does nothing when
	/// the stage has no areas.
	/// </summary>
	public static void SetPairDoor(StageBuilder stageBuilder, int uniqueID, string exitDoorName)
	{
		StageInterFace currentStageData = stageBuilder.CurrentStageData;
		Dictionary<string, int> doors = GetDoors(stageBuilder.CurrentStageData);
		if (currentStageData.areaArray.Count > 0)
		{
			foreach (AreaSave areaArray in currentStageData.areaArray)
			{
				ClearDoorExit(uniqueID, doors, areaArray, uniqueID);
				// Clears every other door that pointed at the new exit door, so after pairing only
				// this door leads into it.
				ClearDoorExit(GetUniqIdFromDoorName(exitDoorName, doors), doors, areaArray, uniqueID);
			}
			foreach (AreaSave areaArray2 in currentStageData.areaArray)
			{
				SetPairDoor(uniqueID, exitDoorName, doors, areaArray2);
			}
			DoorEvent[] array = UnityEngine.Object.FindObjectsOfType<DoorEvent>();
			foreach (DoorEvent doorEvent in array)
			{
				if (doorEvent.DoorName == exitDoorName)
				{
					doorEvent.ExitDoorName = GetDoorNameFromUniqId(uniqueID, doors);
				}
			}
		}
	}

	private static void ClearDoorExit(int exitDoorId, Dictionary<string, int> doorList, AreaSave area, int myId)
	{
		AreaGameObjectData[] array = area.DoorObject.AreaGameObjectList.ToArray();
		string doorNameFromUniqId = GetDoorNameFromUniqId(myId, doorList);
		string doorNameFromUniqId2 = GetDoorNameFromUniqId(exitDoorId, doorList);
		for (int i = 0; i < array.Length; i++)
		{
			AreaGameObjectData areaGameObjectData = array[i];
			// ToArray copies the list but not the records, so writing to the element changes the
			// saved area data directly.
			if (areaGameObjectData.exitDoorUniqID == exitDoorId)
			{
				areaGameObjectData.exitDoorUniqID = 0;
			}
		}
		DoorEvent[] array2 = UnityEngine.Object.FindObjectsOfType<DoorEvent>();
		foreach (DoorEvent doorEvent in array2)
		{
			// Scene doors other than myId's door that name the cleared door as their exit are set
			// to an empty exit name.
			if (doorNameFromUniqId != doorEvent.DoorName && doorEvent.ExitDoorName == doorNameFromUniqId2)
			{
				doorEvent.ExitDoorName = string.Empty;
			}
		}
	}

	private static void SetPairDoor(int uniqueID, string exitDoorName, Dictionary<string, int> doorList, AreaSave area)
	{
		bool flag = false;
		AreaGameObjectData[] array = area.DoorObject.AreaGameObjectList.ToArray();
		List<AreaGameObjectData> list = new List<AreaGameObjectData>();
		for (int i = 0; i < array.Length; i++)
		{
			AreaGameObjectData areaGameObjectData = array[i];
			if (areaGameObjectData.doorName == exitDoorName)
			{
				areaGameObjectData.exitDoorUniqID = uniqueID;
				flag = true;
			}
			list.Add(areaGameObjectData);
		}
		// The list is reassigned only when a record with the target name was found in this area;
		// it holds the same records in the same order.
		if (flag)
		{
			area.DoorObject.AreaGameObjectList = list;
		}
	}

	public static List<int> CheckDoorConnection(StageBuilder stageBuilder)
	{
		List<int> list = new List<int>();
		Dictionary<string, int> doors = GetDoors(stageBuilder.CurrentStageData);
		Dictionary<string, DoorInfo> doorsInfo = GetDoorsInfo(stageBuilder.CurrentStageData);
		// Stops at the first door whose exit does not resolve and adds a single entry, so the
		// result has at most one element.
		foreach (DoorInfo value in doorsInfo.Values)
		{
			string doorNameFromUniqId = GetDoorNameFromUniqId(value.exitUniqId, doors);
			if (doorNameFromUniqId == "NotFound")
			{
				list.Add(10);
				break;
			}
		}
		return list;
	}

	public object GetSaveData()
	{
		Save save = new Save();
		List<AreaGameObjectData> objectList;
		// Exits are stored as IDs from this combined map, so a door whose exit name is absent from
		// it is saved with exit ID 0.
		Dictionary<string, int> doors = GetDoors(stageBuilder.CurrentStageData);
		BinaryGameObjectArray(gameObjectManager.SaveObjectList, out objectList, doors);
		save.AreaGameObjectList = objectList;
		return save;
	}
}
