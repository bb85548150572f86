/// <summary>
/// Presents a door-switch object's DoorSwitchEvent settings as flat properties and reports
/// SaveType.DoorSwitch as its save category. The door-name and camera-focus properties each address
/// one fixed slot, 0 to 3, of the component's execDoorInfo list. ExecTimes and the two script-name
/// properties pass straight through to single fields. Every property looks the component up on Obj
/// again at each access rather than caching it. Reading a slot beyond the list's end yields a
/// default value, and writing one appends a new entry instead of throwing.
/// </summary>
public class ParameterInterfaceDoorSwitch : ParameterInterfaceBase
{
    public ParameterInterfaceDoorSwitch(UnityEngine.GameObject obj) : base(obj)
    {}

    public override SaveType GetSaveType()
    {
        return SaveType.DoorSwitch;
    }

    /// <summary>
    /// Door name stored in execDoorInfo slot 0. Its getter and setter are the template that the
    /// other seven slot properties repeat, each with a different key or field.
    /// </summary>
    public string ExecDoorName0
    {
        get
        {
            const int key = 0;
            // Guards the index: with Count 2 and key 0 this reads element 0, but with an empty
            // list it returns string.Empty instead of indexing out of range.
            return Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Count <= key
                ? string.Empty : Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key].doorName;
        }
        set
        {
            const int key = 0;
            // isAdd is true when the list has no element at this index yet, that is, when Count is
            // at most the key.
            var isAdd = Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Count <= key;
            // Either starts a fresh entry or takes the existing one, so only doorName changes and
            // the entry's other fields, such as cameraFocus, are kept.
            var value2 = isAdd ? new DoorSwitchEvent.ExecDoorInfo() : Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key];
            value2.doorName = value;
            // The modified entry is stored back into the list. If ExecDoorInfo is a value type,
            // the indexer only returned a copy, so this write-back is what makes the change stick.
            // A new entry is appended at the end of the list, at index Count, so on an empty list
            // it becomes element 0.
            if (isAdd)
                Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Add(value2);
            else
                Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key] = value2;
        }
    }

    /// <summary>
    /// Door name of slot 1, with the same read default and write-back as slot 0.
    /// </summary>
    public string ExecDoorName1
    {
        get
        {
            const int key = 1;
            return Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Count <= key
                ? string.Empty : Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key].doorName;
        }
        set
        {
            const int key = 1;
            var isAdd = Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Count <= key;
            var value2 = isAdd ? new DoorSwitchEvent.ExecDoorInfo() : Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key];
            value2.doorName = value;
            if (isAdd)
                Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Add(value2);
            else
                Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key] = value2;
        }
    }

    /// <summary>
    /// Door name of slot 2, following the same pattern.
    /// </summary>
    public string ExecDoorName2
    {
        get
        {
            const int key = 2;
            return Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Count <= key
                ? string.Empty : Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key].doorName;
        }
        set
        {
            const int key = 2;
            var isAdd = Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Count <= key;
            var value2 = isAdd ? new DoorSwitchEvent.ExecDoorInfo() : Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key];
            value2.doorName = value;
            if (isAdd)
                Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Add(value2);
            else
                Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key] = value2;
        }
    }

    /// <summary>
    /// Door name of slot 3, the last slot these properties reach.
    /// </summary>
    public string ExecDoorName3
    {
        get
        {
            const int key = 3;
            return Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Count <= key
                ? string.Empty : Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key].doorName;
        }
        set
        {
            const int key = 3;
            var isAdd = Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Count <= key;
            var value2 = isAdd ? new DoorSwitchEvent.ExecDoorInfo() : Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key];
            value2.doorName = value;
            if (isAdd)
                Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Add(value2);
            else
                Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key] = value2;
        }
    }

    /// <summary>
    /// Camera-focus flag of slot 0. It shares its entry with ExecDoorName0, so setting one leaves
    /// the other field of that entry untouched.
    /// </summary>
    public bool ExecCameraFocus0
    {
        get
        {
            const int key = 0;
            // A missing slot reads as false, for example when the list is empty.
            return Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Count <= key
                ? false : Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key].cameraFocus;
        }
        set
        {
            const int key = 0;
            var isAdd = Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Count <= key;
            var value2 = isAdd ? new DoorSwitchEvent.ExecDoorInfo() : Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key];
            value2.cameraFocus = value;
            if (isAdd)
                Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Add(value2);
            else
                Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key] = value2;
        }
    }

    /// <summary>
    /// Camera-focus flag of slot 1, following the same pattern.
    /// </summary>
    public bool ExecCameraFocus1
    {
        get
        {
            const int key = 1;
            return Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Count <= key
                ? false : Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key].cameraFocus;
        }
        set
        {
            const int key = 1;
            var isAdd = Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Count <= key;
            var value2 = isAdd ? new DoorSwitchEvent.ExecDoorInfo() : Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key];
            value2.cameraFocus = value;
            if (isAdd)
                Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Add(value2);
            else
                Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key] = value2;
        }
    }

    /// <summary>
    /// Camera-focus flag of slot 2, following the same pattern.
    /// </summary>
    public bool ExecCameraFocus2
    {
        get
        {
            const int key = 2;
            return Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Count <= key
                ? false : Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key].cameraFocus;
        }
        set
        {
            const int key = 2;
            var isAdd = Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Count <= key;
            var value2 = isAdd ? new DoorSwitchEvent.ExecDoorInfo() : Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key];
            value2.cameraFocus = value;
            if (isAdd)
                Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Add(value2);
            else
                Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key] = value2;
        }
    }

    /// <summary>
    /// Camera-focus flag of slot 3, following the same pattern.
    /// </summary>
    public bool ExecCameraFocus3
    {
        get
        {
            const int key = 3;
            return Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Count <= key
                ? false : Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key].cameraFocus;
        }
        set
        {
            const int key = 3;
            var isAdd = Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Count <= key;
            var value2 = isAdd ? new DoorSwitchEvent.ExecDoorInfo() : Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key];
            value2.cameraFocus = value;
            if (isAdd)
                Obj.GetComponent<DoorSwitchEvent>().execDoorInfo.Add(value2);
            else
                Obj.GetComponent<DoorSwitchEvent>().execDoorInfo[key] = value2;
        }
    }

    /// <summary>
    /// Pass-through to the component's execTimes. No range check is applied here, so any int,
    /// including zero or a negative value, is stored as given.
    /// </summary>
    public int ExecTimes
    {
        get
        {
            return Obj.GetComponent<DoorSwitchEvent>().execTimes;
        }
        set
        {
            Obj.GetComponent<DoorSwitchEvent>().execTimes = value;
        }
    }

    /// <summary>
    /// Pass-through for the beforeScript name; null or empty values are stored unchanged.
    /// </summary>
    public string BeforeScriptName
    {
        get
        {
            return Obj.GetComponent<DoorSwitchEvent>().beforeScript;
        }
        set
        {
            Obj.GetComponent<DoorSwitchEvent>().beforeScript = value;
        }
    }

    /// <summary>
    /// Pass-through for the afterScript name, mirroring BeforeScriptName.
    /// </summary>
    public string AfterScriptName
    {
        get
        {
            return Obj.GetComponent<DoorSwitchEvent>().afterScript;
        }
        set
        {
            Obj.GetComponent<DoorSwitchEvent>().afterScript = value;
        }
    }
}
