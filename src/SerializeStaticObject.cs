/*
 * Saves and restores an area's static placed objects. GetSaveData walks the manager's
 * SaveObjectList, keeps objects whose header type is StaticObj, and turns each one into an
 * AreaGameObjectData holding its prefab name and transform. BuildGameObject turns a saved list
 * back into objects through the manager and registers them. Before any object is created,
 * BuildGameObject sets isGameProcess by looking for a "Main Camera" object, and CreateGameObject
 * reads it. The static helpers scan a stage's areas for records named "StartPoint" and
 * "GoalPoint", either to set the start position or to report which of the two is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class SerializeStaticObject : IStageSave
{
	[Serializable]
	public class AreaGameObjectData : AreaGameObjectDataBase
	{
		/// <summary>
		/// When marshalled as a fixed-size structure, the name occupies an inline 64-character
		/// buffer.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string prefabName;
	}

	[Serializable]
	public class Save
	{
		public List<AreaGameObjectData> AreaGameObjectList = new List<AreaGameObjectData>();

		/// <summary>
		/// Builds a new list holding the same record references, so adding to or removing from the
		/// copy's list leaves this one alone, but editing a record shows in both.
		/// </summary>
		internal Save Clone()
		{
			var data = new Save();

			foreach(AreaGameObjectData obj in AreaGameObjectList)
			{
				data.AreaGameObjectList.Add(obj);
			}

			return data;
		}
	}

	GameObjectManager	 	gameObjectManager;
	/// <summary>
	/// Set by CheckGameProcess and read by CreateGameObject to show or hide the AreaBox child of
	/// particle objects.
	/// </summary>
	bool 					isGameProcess;

	public SerializeStaticObject(GameObjectManager gameObjectManager)
	{
		this.gameObjectManager = gameObjectManager;
	}

	/// <summary>
	///  バイナリファイルに出力をする為の関数
	/// </summary>
	static void BinaryGameObjectArray(Dictionary<GameObject, int> saveObjectList, out List<AreaGameObjectData> objectList)
	{
		objectList = new List<AreaGameObjectData>();

		foreach(GameObject obj in saveObjectList.Keys)
		{
            var header = obj.GetComponent<GameObjectHeader>();
            // Every key must carry a GameObjectHeader, and only StaticObj objects are saved by
            // this class.
            if (header.type != SaveType.StaticObj)
                continue;

			var data = GetAreaGameObjectData(saveObjectList, obj);
			objectList.Add(data);
		}
	}

	static AreaGameObjectData GetAreaGameObjectData(Dictionary<GameObject, int> saveObjectList, GameObject obj)
	{
		var data = new AreaGameObjectData();
        var header = obj.GetComponent<GameObjectHeader>();
		header.GetData(saveObjectList, data, string.Empty);

        var scrollObj = obj.GetComponent<BGObjectScroll>();
        // For scrolling background objects, PutPosition is saved in place of the current scrolled
        // position, with unit scale. On load, CreateGameObject copies the restored position back
        // into PutPosition.
        if (scrollObj)
        {
            data.header.SetTransform(scrollObj.PutPosition, obj.transform.localEulerAngles, Vector3.one);
        }
        else
        {
            data.header.SetTransform(obj.transform);
        }

        var resourceHeader = obj.GetComponent<ObjResourceHeader>();
        // Each saved object needs an ObjResourceHeader; the start and goal scans below match on
        // this prefabName.
        data.prefabName = resourceHeader.prefabName;
		return data;
	}

    void CheckGameProcess()
    {
        // A UnityEngine.Object converts to true only when it is non-null and alive, so this is
        // true only while a "Main Camera" object exists.
        isGameProcess = GameObject.Find("Main Camera");
    }

	public IEnumerator BuildGameObject(AreaSave save)
	{
		var saveData = save.StaticObject;

		var gameObjectList = new Dictionary<int, GameObject>();

		IEnumerator builder = BuildGameObject(saveData.AreaGameObjectList.ToArray());

		// The inner builder creates every object on its first step and then yields once, so this
		// loop yields a single null frame and ends.
		for (; builder.MoveNext();)
		{
			yield return null;
		}
	}

	IEnumerator BuildGameObject(AreaGameObjectData[] list)
	{
        // Must run before the loop so that each CreateGameObject call sees the current
        // isGameProcess.
        CheckGameProcess();

		foreach (AreaGameObjectData obj in list)
		{
			CreateGameObject(obj);
		}

		yield return null;
	}

	GameObject CreateGameObject(AreaGameObjectData data)
	{
		var obj = gameObjectManager.CreateEditorObject(data.ItemID, data);
        var scrollObj = obj.GetComponent<BGObjectScroll>();
        if (scrollObj)
        {
            // Reverses the save step, which stored PutPosition as the transform position.
            scrollObj.PutPosition = obj.transform.position;
        }
		gameObjectManager.RegistObject(obj);
		var scripteFall = obj.GetComponent<GimmickRubberFall>();

		// Rubber-fall gimmicks recompute their fall length against the manager's AllObjectList.
		if (scripteFall)
		{
			scripteFall.ResetFallLength(gameObjectManager.AllObjectList);
		}
		if (obj.GetComponent<ObjResourceHeader>().isParticleObject)
		{
			// The AreaBox child of particle objects is shown when no Main Camera was found and
			// hidden otherwise.
			obj.transform.FindChild("AreaBox").gameObject.SetActive(!isGameProcess);
		}
		 
		return obj;
	}

	/// <summary>
	/// 開始位置を探し、その地点を開始するように再設定します
	/// </summary>
	public static void ResetStartInfoFromStartPoint(StageBuilder stageBuilder)
	{
		StageInterFace data = stageBuilder.CurrentStageData;
		//初期位置をセット
		stageBuilder.SetStartInfo(0, 0, 0);

		if (data.areaArray.Count > 0)
		{
			int areaId = 0;
			// areaId is the area's index in areaArray, and the first area with a StartPoint wins;
			// for example, a StartPoint only in the third area gives areaId 2.
			foreach (AreaSave area in data.areaArray)
			{
				//スタートポイントがあればそこに変更
				if (SetStartInfo(stageBuilder, areaId, area))
				{
					return;
				}
				areaId++;
			}
		}
	}

	/// <summary>
	/// エリアセーブデータから開始地点を探し、見つかった時点でtrueを返します
	/// </summary>
	static bool SetStartInfo(StageBuilder stageBuilder, int areaId, AreaSave area)
	{
		foreach (AreaGameObjectData obj in area.StaticObject.AreaGameObjectList)
		{
			if (obj.prefabName == "StartPoint")
			{
				// Uses the first StartPoint record in list order and passes only the x and y of
				// its saved position.
				stageBuilder.SetStartInfo(areaId, obj.header.pos.x, obj.header.pos.y);
				return true;
			}
		}
		return false;
	}

	public static List<int> CheckStartGoalPoint(StageBuilder stageBuilder)
	{
		List<int> ret = new List<int>();

		bool exist_startPoint = false;
		bool exist_goalPoint = false;

		// Also resets the start to area 0 at (0, 0) as a side effect.
		stageBuilder.SetStartInfo(0, 0, 0);

		// nowEditAreaId keeps its default here, so every area's saved records are scanned.
		CheckStartGoalPoint(ref exist_startPoint, ref exist_goalPoint, stageBuilder.CurrentStageData);

		// Adds 6 when no StartPoint is found and 9 when no GoalPoint is found; an empty list means
		// both exist.
		if(exist_startPoint == false)
		{
			ret.Add(6);
		}

		if (exist_goalPoint == false)
		{
			ret.Add(9);
		}

		return ret;
	}

	/// <summary>
	/// The flags are only ever set to true here, so callers should pass them in as false.
	/// </summary>
	public static void CheckStartGoalPoint(ref bool startPointExist, ref bool goalPointExist, StageInterFace stageData,int nowEditAreaId = 9999)
	{
		if (stageData.areaArray.Count > 0)
		{
			int areaId = 0;
			foreach (AreaSave area in stageData.areaArray)
			{
                // Skips the saved records of the area whose index equals nowEditAreaId; with the
                // default 9999, no area is skipped unless the stage has that many.
                if (areaId == nowEditAreaId)
                {
                    //編集中は外す
                }
                else
                {
					foreach (AreaGameObjectData obj in area.StaticObject.AreaGameObjectList)
					{
						if (obj.prefabName == "StartPoint")
						{
							startPointExist = true;
						}
						else if(obj.prefabName == "GoalPoint")
						{
							goalPointExist = true;
						}
					}
                }
                areaId++;
			}
		}

        // For an edited area that is in range, any StartPoint component in the scene counts in
        // place of that area's skipped records. GoalPoint has no such scene check.
        if (nowEditAreaId < stageData.areaArray.Count)
        {
            //エディター中のスタートのチェック
			var findStartPoint = UnityEngine.Object.FindObjectsOfType(typeof(StartPoint)) as StartPoint[];
            if (findStartPoint.Length > 0)
            {
                startPointExist = true;
            }
        }
	}

    #region IStageSave メンバー

	public object	 GetSaveData()
	{
		//セーブ用データをGameObjectManagerから拾ってくる
		var data = new Save();

		List<AreaGameObjectData> areaGameObjectList;
		// The fresh list replaces the default empty list of the new Save.
		BinaryGameObjectArray(gameObjectManager.SaveObjectList, out areaGameObjectList);
		data.AreaGameObjectList = areaGameObjectList;

		return data;
	}
	#endregion
}
