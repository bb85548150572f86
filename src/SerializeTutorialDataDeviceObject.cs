/*
 * Saves and restores tutorial data device objects by filling in the hooks of the generic
 * SerializeSaveBase. On save, SetUniqueData copies each object's script name and vanish flag name
 * from its TutorialDataDeviceEvent, and its size from its BoxFixtureB2D, into a Save record;
 * GetSaveData gathers these records into a SaveClass. On load, the overrides hand the base the
 * area's TutorialDataDeviceObject list as an array, along with each record's header, and
 * SetComponentData writes the same fields back onto the created object's components.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class SerializeTutorialDataDeviceObject : SerializeSaveBase<SerializeTutorialDataDeviceObject.Save, SerializeTutorialDataDeviceObject.SaveClass, TutorialDataDeviceEvent>
{
    [Serializable]
    public new class Save : AreaGameObjectDataBase
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string scriptName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string VanishFlagName;
        public SerializeVector2 size;
    }

    [Serializable]
    public class SaveClass
    {
        public List<Save> AreaGameObjectList = new List<Save>();

        /// <summary>
        /// Only the list is new; the copy shares the same record references.
        /// </summary>
        internal SaveClass Clone()
        {
            var data = new SaveClass();

            foreach (var obj in AreaGameObjectList)
            {
                data.AreaGameObjectList.Add(obj);
            }

            return data;
        }
    }

    public SerializeTutorialDataDeviceObject(GameObjectManager gameObjectManager)
        :base(_saveType, gameObjectManager)
    {
        this.gameObjectManager = gameObjectManager;
    }

    /// <summary>
    /// Static initializers run before any instance constructor, so _saveType already holds
    /// TutorialDataDevice when it is passed to the base.
    /// </summary>
    static SaveType _saveType = SaveType.TutorialDataDevice;
    public override object GetSaveData()
    {
        SaveClass data = new SaveClass();

        List<Save> areaGameObjectList;
        BinaryGameObjectArray(gameObjectManager.SaveObjectList, out areaGameObjectList);
        data.AreaGameObjectList = areaGameObjectList;

        return data;
    }
    protected override SaveClass GetSaveDataFromAreaSave(AreaSave save)
    {
        return save.TutorialDataDeviceObject;
    }
    protected override Save[] GetSaveStructDataFromSave(SaveClass save)
    {
        return save.AreaGameObjectList.ToArray();
    }
    protected override void SetUniqueData(ref Save s, GameObject obj)
    {
        var component = obj.GetComponent<TutorialDataDeviceEvent>();
        s.scriptName = component.ScriptName;
        s.VanishFlagName = component.VanishFlagName;

        // The object must carry both TutorialDataDeviceEvent and BoxFixtureB2D, or these lookups
        // yield null.
        var boxFixtureB2D = obj.GetComponent<BoxFixtureB2D>();
        s.size = boxFixtureB2D.Size;
    }
    protected override void SetComponentData(GameObject gameObject, Save data)
    {
        var t = gameObject.GetComponent<TutorialDataDeviceEvent>();
        t.ScriptName = data.scriptName;
        t.VanishFlagName = data.VanishFlagName;
        // Each loaded device starts with its event bar enabled, whatever its state was when saved.
        t.isDisableEventBar = false;

        var boxFixtureB2D = gameObject.GetComponent<BoxFixtureB2D>();
        boxFixtureB2D.Size = data.size;
    }
    protected override SaveType saveType
    {
        get
        {
            return _saveType;
        }
    }
    /// <summary>
    /// Gives the base the shared header part of each record.
    /// </summary>
    protected override AreaObjectDataHeader GetAreaGameObjectData(Save data)
    {
        return data.header;
    }
}
