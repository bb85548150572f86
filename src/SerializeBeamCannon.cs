/*
 * Saves and restores beam-cannon gimmicks, adding each cannon's fixed flag, angle index and
 * rotation direction to the common per-object data handled by SerializeSaveBase. GetSaveData turns
 * the manager's SaveObjectList into a SaveClass. The overrides tell the base class where this
 * type's list sits in an AreaSave (BeamCannonObject), how to copy a cannon's fields into a Save
 * and back, and where each entry's header is.
 */
using UnityEngine;
using System.Collections.Generic;

public class SerializeBeamCannon : SerializeSaveBase<SerializeBeamCannon.Save, SerializeBeamCannon.SaveClass, GimmickBeamCannon>
{
	static private SaveType _saveType = SaveType.BeamCannon;
    public SerializeBeamCannon(GameObjectManager gameObjectManager) : base(_saveType, gameObjectManager)
	{
		// Also keeps the manager in the gameObjectManager member, which GetSaveData reads
		// SaveObjectList from.
		this.gameObjectManager = gameObjectManager;
	}

	public override object GetSaveData()
    {
		var saveData = new SaveClass();
        List<Save> list;
		BinaryGameObjectArray(gameObjectManager.SaveObjectList, out list);
		saveData.AreaGameObjectList = list;
		return saveData;
	}

	protected override SaveClass GetSaveDataFromAreaSave(AreaSave save)
	{
		return save.BeamCannonObject;
	}

    protected override Save[] GetSaveStructDataFromSave(SaveClass save)
    {
        return save.AreaGameObjectList.ToArray();
    }

    protected override void SetUniqueData(ref Save s, GameObject obj)
    {
        var cannon = obj.GetComponent<GimmickBeamCannon>();
        s.isFix = cannon.isFix;
        s.angleIndex = cannon.angleIndex;
        s.isLeftRotation = cannon.isLeftRotation;
    }

    protected override void SetComponentData(GameObject gameObject, Save data)
    {
        var cannon = gameObject.GetComponent<GimmickBeamCannon>();
        cannon.isFix = data.isFix;
        // The angle goes through SetAngleIndex rather than a plain field write, unlike the two
        // flags.
        cannon.SetAngleIndex(data.angleIndex);
        cannon.isLeftRotation = data.isLeftRotation;
    }

    [System.Serializable]
    public class Save : AreaGameObjectDataBase
    {
        public bool isFix;
        public bool isLeftRotation;
        public int angleIndex;
    }

    [System.Serializable]
    public class SaveClass
    {
        public List<Save> AreaGameObjectList = new List<Save>();

        /// <summary>
        /// Shallow copy: the new list holds the same Save instances, so editing an entry through
        /// either list affects both.
        /// </summary>
        internal SaveClass Clone()
        {
            var save = new SaveClass();
            foreach (var g in AreaGameObjectList)
            {
                save.AreaGameObjectList.Add(g);
            }
            return save;
        }
    }

    protected override SaveType saveType
    {
        get
        {
            return _saveType;
        }
    }

    protected override AreaObjectDataHeader GetAreaGameObjectData(Save data)
    {
        return data.header;
    }
}
