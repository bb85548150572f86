/*
 * Parameter wrapper for data device objects: it reports SaveType.DataDevice and forwards
 * ScriptName and ActiveScriptFlag to the DataDeviceEvent component, which it fetches anew on every
 * get or set.
 */
using UnityEngine;

public class ParameterInterfaceDataDevice : ParameterInterfaceBase
{
	public ParameterInterfaceDataDevice(GameObject obj) : base(obj)
	{
	}
	public override SaveType GetSaveType(){ return SaveType.DataDevice; }

	//コンポーネントが持つプロパティにアクセス
	public string ScriptName
	{
		get { return Obj.GetComponent<DataDeviceEvent>().ScriptName; }
		set { Obj.GetComponent<DataDeviceEvent>().ScriptName = value; }
	}
	public string ActiveScriptFlag
	{
		get { return Obj.GetComponent<DataDeviceEvent>().ActiveScriptFlag; }
		set { Obj.GetComponent<DataDeviceEvent>().ActiveScriptFlag = value; }
	}
}
