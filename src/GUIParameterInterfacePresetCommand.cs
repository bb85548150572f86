/*
 * Static helpers for map editor property panels that read whichever item is currently selected in
 * GUIMapEditorPropertyManager, view it as a specific parameter interface, and refill the string
 * arrays and lists that the panels show. Every accessor re-reads the selection on each access, so
 * results always follow the item selected at call time. The typed accessors return null when the
 * selected item is of another kind. Most Reset methods use them without a null check, so a caller
 * should only invoke the door, script event, sign board, door switch or data device variants when
 * the selected item is of that kind.
 */
using System;
using System.Collections.Generic;

public class GUIParameterInterfacePresetCommand
{
    protected static ParameterInterfaceBase itemParameter
    {
        get
        {
            return GUIMapEditorPropertyManager.itemParameter;
        }
    }

    protected static ParameterInterfaceDoor doorParameter
    {
        get
        {
            // The as cast yields null when nothing is selected or the selection is not a door; the
            // cast accessors below follow the same rule.
            return itemParameter as ParameterInterfaceDoor;
        }
    }

    protected static ParameterInterfaceScriptEvent scriptEventParameter
    {
        get
        {
            return itemParameter as ParameterInterfaceScriptEvent;
        }
    }

    protected static ParameterInterfaceCamera cameraParameter
    {
        get
        {
            return itemParameter as ParameterInterfaceCamera;
        }
    }

    protected static ParameterInterfaceSignBoard signBoardParameter
    {
        get
        {
            return itemParameter as ParameterInterfaceSignBoard;
        }
    }

    protected static ParameterInterfaceDoorSwitch doorSwitchParameter
    {
        get
        {
            return itemParameter as ParameterInterfaceDoorSwitch;
        }
    }

    protected static bool isVariableItemParameter
    {
        get
        {
            // The selection is read once into a local so that the null check and the ItemID lookup
            // apply to the same object. The result is true only when BlockData returns a non-null,
            // non-empty replacement list for that ID.
            var p = itemParameter;
            if (p == null) return false;
            var list = BlockData.GetReplaceItemIdList(p.ItemID);
            return list != null && list.Count > 0;
        }
    }

    protected static MapEditorApplication mapEditor
    {
        get
        {
            return GUIMapEditorPropertyManager.mapEditor;
        }
    }

    protected static StageBuilder stageBuilder
    {
        get
        {
            // Gives null instead of throwing when no editor is registered.
            return mapEditor == null ? null : mapEditor.stageBuilder;
        }
    }

    protected static Dictionary<string, int> GetDoorNameList(DoorEvent.DoorType doorType)
    {
        // Reads the stage data by reflection, with public and non-public instance flags, so it
        // needs a field (not a property) named exactly CurrentStageData on StageBuilder, read from
        // the current stageBuilder instance.
        Type type = typeof(StageBuilder);
        System.Reflection.FieldInfo field = type.GetField(
            "CurrentStageData",
            System.Reflection.BindingFlags.NonPublic |
            System.Reflection.BindingFlags.Instance |
            System.Reflection.BindingFlags.Public);
        return SerializeDoorObject.GetDoors((StageInterFace)field.GetValue(stageBuilder), doorType);
    }

    protected static Dictionary<string, int> execDoorNameList
    {
        get
        {
            // Unlike GetDoorNameList, this list is not filtered by door type; it is fetched again
            // on each access.
            return SerializeDoorSwitchObject.GetDoors();
		}
    }

    #region Datadevice

    protected static ParameterInterfaceDataDevice dataDeviceParameter
    {
        get
        {
            return itemParameter as ParameterInterfaceDataDevice;
        }
    }

    #endregion

    #region Cannon

    protected static ParameterInterfaceBeamCannon beamCannonParameter
    {
        get
        {
            return itemParameter as ParameterInterfaceBeamCannon;
        }
    }

    protected static ParameterInterfaceLazerCannon lazerCannon
    {
        get
        {
            return itemParameter as ParameterInterfaceLazerCannon;
        }
    }

    #endregion

    protected static void ResetItemObjectCommonParameter(string[] parameters)
    {
        // The array needs at least three slots: index 0 gets position x, 1 gets position y, 2 gets
        // rotation z. For example, position (1.5, -2) and rotation z 90 give "1.5", "-2", "90";
        // the culture in effect can change the decimal separator.
        parameters[0] = itemParameter.Position.x.ToString();
        parameters[1] = itemParameter.Position.y.ToString();
        parameters[2] = itemParameter.Rotation.z.ToString();
    }

    protected static void ResetItemObjectDoorName(List<string> list)
    {
        list.Clear();
        string current = doorParameter.DoorName;
        // A null or empty name leaves the list empty instead of holding a blank entry.
        if (current == null || current.Length < 1) return;
        list.Add(current);
    }

    protected static void ResetItemObjectDoorParameter(List<string> list)
    {
        // An empty list is filled with every door name of the exit door type. Otherwise only the
        // first entry is kept as a name to exclude, and the list is rebuilt from the other names;
        // for example ["A"] with doors A, B, C becomes [B, C].
        if (list.Count < 1)
        {
            foreach (KeyValuePair<string, int> pair in GetDoorNameList(doorParameter.ExitDoorType))
            {
                list.Add(pair.Key);
            }
        }
        else
        {
            string except = list[0];
            list.Clear();
            foreach (KeyValuePair<string, int> pair in GetDoorNameList(doorParameter.ExitDoorType))
            {
                if (pair.Key == except) continue;
                list.Add(pair.Key);
            }
        }
    }

    protected static void ResetItemObjectExitDoorName(List<string> list)
    {
        list.Clear();
        string current = doorParameter.ExitDoorName;
        if (current == null || current.Length < 1) return;
        list.Add(current);
    }

    protected static void ResetItemObjectScriptName(List<string> list)
    {
        list.Clear();
        string current = scriptEventParameter.ScriptName;
        if (current == null || current.Length < 1) return;
        list.Add(current);
    }

    protected static void ResetItemObjectVanishFlagName(List<string> list)
    {
        list.Clear();
        string current = scriptEventParameter.VanishFlagName;
        if (current == null || current.Length < 1) return;
        list.Add(current);
    }

    protected static void ResetItemObjectSignBoardScriptName(List<string> list)
    {
        list.Clear();
        string current = signBoardParameter.ScriptName;
        if (current == null || current.Length < 1) return;
        list.Add(current);
    }

    protected static void ResetItemObjectExecDoorParameter(List<string> list)
    {
        // Both branches end with an empty list filled with every execution door name. After that
        // an empty string is always appended, so doors X and Y give [X, Y, ""].
        if (list.Count < 1)
        {
            foreach (KeyValuePair<string, int> pair in execDoorNameList)
            {
                list.Add(pair.Key);
            }
        }
        else
        {
            list.Clear();
            foreach (KeyValuePair<string, int> pair in execDoorNameList)
            {
                list.Add(pair.Key);
            }
        }
        list.Add(string.Empty);
    }

    protected static void ResetItemObjectExecDoorName0(List<string> list)
    {
        list.Clear();
        // The four ExecDoorName methods differ only in which slot of the door switch they read;
        // each leaves zero or one entry.
        string current = doorSwitchParameter.ExecDoorName0;
        if (current == null || current.Length < 1) return;
        list.Add(current);
    }

    protected static void ResetItemObjectExecDoorName1(List<string> list)
    {
        list.Clear();
        string current = doorSwitchParameter.ExecDoorName1;
        if (current == null || current.Length < 1) return;
        list.Add(current);
    }

    protected static void ResetItemObjectExecDoorName2(List<string> list)
    {
        list.Clear();
        string current = doorSwitchParameter.ExecDoorName2;
        if (current == null || current.Length < 1) return;
        list.Add(current);
    }

    protected static void ResetItemObjectExecDoorName3(List<string> list)
    {
        list.Clear();
        string current = doorSwitchParameter.ExecDoorName3;
        if (current == null || current.Length < 1) return;
        list.Add(current);
    }

    protected static void ResetItemObjectBeforeScriptName(List<string> list)
    {
        list.Clear();
        string current = doorSwitchParameter.BeforeScriptName;
        if (current == null || current.Length < 1) return;
        list.Add(current);
    }

    protected static void ResetItemObjectAfterScriptName(List<string> list)
    {
        list.Clear();
        string current = doorSwitchParameter.AfterScriptName;
        if (current == null || current.Length < 1) return;
        list.Add(current);
    }

    #region Datadevice

    protected static void ResetItemObjectDataDeviceScriptName(List<string> list)
    {
        list.Clear();
        string current = dataDeviceParameter.ScriptName;
        if (current == null || current.Length < 1) return;
        list.Add(current);
    }

    protected static void ResetItemObjectDataDeviceActiveScriptFlagName(List<string> list)
    {
        list.Clear();
        string current = dataDeviceParameter.ActiveScriptFlag;
        if (current == null || current.Length < 1) return;
        list.Add(current);
    }

    #endregion

    protected static void ResetItemObjectName(string[] parameters)
    {
        // Only index 0 is written; other slots keep their values.
        parameters[0] = itemParameter.Data.DisplayTextLabel;
    }

    protected static string GetItemID()
    {
        var p = itemParameter;
        // Reads the selection once; the caller must make sure an item is selected.
        return p.ItemID;
    }

    protected static IEnumerable<string> GetVariableItemIDList(string id)
    {
        var p = itemParameter;
        // The result depends only on the id argument. Callers should handle a null or empty
        // result, since isVariableItemParameter checks for both.
        return BlockData.GetReplaceItemIdList(id);
    }

    /// <summary>
    /// Fills the list with the beam cannon's angles, the same way as GUIBeamCannonPanel.
    /// </summary>
    protected static void GetBeamAngleList(List<string> list)
    {
        // Entries keep the order of angleTable, and each float is formatted with the culture in
        // effect.
        list.Clear();
        foreach (float angle in GimmickBeamCannon.angleTable) list.Add(angle.ToString());
    }
}
