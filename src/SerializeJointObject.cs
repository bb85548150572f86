/*
 * Saves and restores distance-joint objects of a stage area. Saving keeps the JointObj entries of
 * the manager's SaveObjectList and stores the header data, the prefab name, the unique ID of the
 * connected body B and both local anchors. When body B has a CombineBase, anchor B is first
 * recomputed from the position of child E. Loading creates each object by ItemID and writes the
 * anchors back. It links body B by its saved ID, or deactivates unconnected joints while a game is
 * running. It then registers the object and resets any GimmickWire on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using System.Linq;

public class SerializeJointObject : IStageSave
{
	[System.Serializable]
	public class AreaGameObjectData : AreaGameObjectDataBase
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string prefabName;
		//リソース用
		public int uniqIdB;
		//ジョイント位置情報
		public SerializeVector2 localAnchorA;
		public SerializeVector2 localAnchorB;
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
			foreach(var data in this.AreaGameObjectList)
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
	public SerializeJointObject(GameObjectManager gameObjectManager)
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
			if (header.type == SaveType.JointObj)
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

		ObjResourceHeader tileRes = obj.GetComponent<ObjResourceHeader>();
		data.prefabName = tileRes.prefabName;

		DistanceJointB2D distanceJoint = obj.GetComponent<DistanceJointB2D>();
		// 0 stands for "no body B". On load, a zero ID leaves the joint unlinked.
		data.uniqIdB = distanceJoint.JointBodyB == null ? 0 : distanceJoint.UniqueIdB;
		data.localAnchorA = distanceJoint.localAnchorA;
		data.localAnchorB = distanceJoint.localAnchorB;
		#region 当たり判定の移動対応用に、EないしSで設定してある位置情報を調整する
		if(distanceJoint.JointBodyB != null)
		{
			// Anchor B is re-expressed relative to the combined block's center, so it follows that
			// body's moved hit area.
			CombineBase combine = distanceJoint.JointBodyB.GetComponent<CombineBase>();
			if(combine != null)
			{
				//ジョイント先から見た原点の位置
				UnityEngine.Transform originObj = obj.transform.FindChild("E");
				UnityEngine.Vector3 originJointBodyB = combine.GetBlockCenter();
				// The offset from the block center to child E is rotated back by body B's z angle.
				// With body B at 90°, E at (10,5) and the center at (10,3), the offset (0,2)
				// becomes (2,0).
				data.localAnchorB = (SerializeVector2)(Quaternion.Euler(0, 0, -distanceJoint.JointBodyB.transform.localEulerAngles.z) * (originObj.position - originJointBodyB));
			}
		}
		#endregion
		return data;
	}
	
	/// <summary>
	/// Set by CheckGameProcess. It is true when an active object named Main Camera exists, which
	/// separates a running game from the editor scene.
	/// </summary>
	private bool isGameProcess;

	private void CheckGameProcess()
	{
		this.isGameProcess = GameObject.Find("Main Camera") != null;
	}

	public IEnumerator BuildGameObject(AreaSave save)
	{
		Save saveData = save.JointObject;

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
		// Evaluated once per build, before any object is created, so every joint in this load sees
		// the same mode.
		CheckGameProcess();
		foreach (AreaGameObjectData data in list)
		{
			CreateGameObject(data);
		}

		yield return null;
	}

	private GameObject CreateGameObject(AreaGameObjectData data)
	{
		GameObject go = this.gameObjectManager.CreateEditorObject(data.ItemID, data);

		DistanceJointB2D distanceJoint = go.GetComponent<DistanceJointB2D>();
		// Anchors are restored as saved, including the adjusted anchor B.
		if (distanceJoint != null)
		{
			distanceJoint.localAnchorA = data.localAnchorA;
			distanceJoint.localAnchorB = data.localAnchorB;
		}

		// A nonzero ID is resolved through the manager's registered objects, so body B has to be
		// registered under that ID for the lookup to find it.
		if (data.uniqIdB != 0)
		{
			GameObject jointBodyB = this.gameObjectManager.GetRegistObject(data.uniqIdB);
			distanceJoint.JointBodyB = jointBodyB;
		}
		else if(isGameProcess)
		{
			//未接続で呼ばれたら使われないので止める(主にギミックで使用)
			go.SetActive(false);
		}

		// The object is registered even when it was deactivated above.
		this.gameObjectManager.RegistObject(go);

		GimmickWire gimmick = go.GetComponent<GimmickWire>();
		if(gimmick != null)
		{
			// In a running game the wire is reset with a null manager; in the editor it is given
			// the manager.
			gimmick.ResetWire(this.isGameProcess ? null : gameObjectManager);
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
		// Built from the manager's current SaveObjectList, so the result reflects the objects
		// present at the moment of the call.
		SerializeJointObject.BinaryGameObjectArray(this.gameObjectManager.SaveObjectList, out objList);
		ret.AreaGameObjectList = objList;

		return ret;
	}
}
