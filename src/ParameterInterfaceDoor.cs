/*
 * Parameter wrapper for door objects: it reports SaveType.Door and forwards names and lock state
 * to DoorEvent. It exposes the door type and the header's uniqueID as read-only values, and it
 * derives the type expected at the exit door.
 */
using UnityEngine;

public class ParameterInterfaceDoor : ParameterInterfaceBase
{
	public ParameterInterfaceDoor(GameObject obj) : base(obj)
	{
	}
	public override SaveType GetSaveType(){ return SaveType.Door; }

	//コンポーネントが持つプロパティにアクセス
	public string DoorName
	{
		get { return Obj.GetComponent<DoorEvent>().DoorName; }
		set { Obj.GetComponent<DoorEvent>().DoorName = value; }
	}
	public string ExitDoorName
	{
		get { return Obj.GetComponent<DoorEvent>().ExitDoorName; }
		set { Obj.GetComponent<DoorEvent>().ExitDoorName = value; }
	}
	public bool IsDoorLocked
	{
		get { return Obj.GetComponent<DoorEvent>().Locked; }
		set { Obj.GetComponent<DoorEvent>().Locked = value; }
	}
	public DoorEvent.DoorType DoorType
	{
		get { return Obj.GetComponent<DoorEvent>().doorType; }
	}
	public DoorEvent.DoorType ExitDoorType
	{
		get
		{
			// Normal maps to None, both portal types map to PortalExit, and any other value maps
			// to None; for example, a PortalEntrance's exit type is PortalExit.
			switch(DoorType)
			{
			case DoorEvent.DoorType.Normal:
				return DoorEvent.DoorType.None;
			case DoorEvent.DoorType.PortalEntrance:
				return DoorEvent.DoorType.PortalExit;
			case DoorEvent.DoorType.PortalExit:
				return DoorEvent.DoorType.PortalExit;
			default:
				return DoorEvent.DoorType.None;
			}
		}
	}
	public int uniqueID
	{
		get { return Obj.GetComponent<GameObjectHeader>().uniqueID; }
	}
}
