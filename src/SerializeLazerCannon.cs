/*
 * Stores the angle of each LazerCannon gimmick on top of the common header data. The generic
 * SerializeSaveBase handles filtering, creation and registration. This class only supplies the
 * save type, the AreaSave slot it reads, and the angle copy in each direction.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ライガーキャノン保存用
/// </summary>
public class SerializeLazerCannon : SerializeSaveBase<SerializeLazerCannon.Save,SerializeLazerCannon.SaveClass,GimmickLazerCannon>
{
	[System.Serializable]
	public class Save : AreaGameObjectDataBase
	{
		public int angle;
	}

	[System.Serializable]
	public class SaveClass
	{
		public List<Save> AreaGameObjectList = new List<Save>();

		/// <summary>
		/// 独自～
		/// </summary>
		/// <returns></returns>
		internal SaveClass Clone()
		{
			// Entries are shared with the source rather than copied.
			SaveClass ret = new SaveClass();
			foreach (var data in this.AreaGameObjectList)
			{
				ret.AreaGameObjectList.Add(data);
			}
			return ret;
		}
	}

	/// <summary>
	/// The static save type is already initialized when the constructor runs, because static field
	/// initializers run before the first instance is created.
	/// </summary>
	public SerializeLazerCannon(GameObjectManager gameObjectManager):base(_saveType,gameObjectManager)
	{
		this.gameObjectManager = gameObjectManager;
	}

	private static SaveType _saveType = SaveType.LazerCannon;
	public override object GetSaveData()
	{
		SaveClass ret = new SaveClass();
		List<Save> objList;
		this.BinaryGameObjectArray(this.gameObjectManager.SaveObjectList, out objList);
		ret.AreaGameObjectList = objList;

		return ret;
	}

	protected override SaveClass GetSaveDataFromAreaSave(AreaSave save)
	{
		return save.LazerCannonObject;
	}

	protected override Save[] GetSaveStructDataFromSave(SaveClass save)
	{
		return save.AreaGameObjectList.ToArray();
	}

	protected override void SetUniqueData(ref Save s, GameObject obj)
	{
		GimmickLazerCannon gimmick = obj.GetComponent<GimmickLazerCannon>();
		// Read from the live gimmick at save time.
		s.angle = gimmick.angle;
	}

	protected override void SetComponentData(GameObject gameObject, Save data)
	{
		GimmickLazerCannon gimmick = gameObject.GetComponent<GimmickLazerCannon>();
		// Applied through SetAngle after the object has been created, so the component is present.
		gimmick.SetAngle(data.angle);
	}

	protected override SaveType saveType
	{
		get { return _saveType; }
	}

	protected override AreaObjectDataHeader GetAreaGameObjectData(Save data)
	{
		return data.header;
	}
}
