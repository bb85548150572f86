/*
 * Parameter wrapper for camera event objects: it reports SaveType.Camera, passes Size through to
 * BoxFixtureB2D, and passes Offset, SmoothSpeed and Type through to EventCamera. Each access
 * fetches the component again, so the object must carry both.
 */
using UnityEngine;

public class ParameterInterfaceCamera : ParameterInterfaceBase
{
	public ParameterInterfaceCamera(GameObject obj) : base(obj)
	{
	}
	public override SaveType GetSaveType(){ return SaveType.Camera; }

	//コンポーネントが持つプロパティにアクセス
	public Vector2 Size
	{
		get { return Obj.GetComponent<BoxFixtureB2D>().Size; }
		set { Obj.GetComponent<BoxFixtureB2D>().Size = value; }
	}
	public Vector3 Offset
	{
		get { return Obj.GetComponent<EventCamera>().offset; }
		set { Obj.GetComponent<EventCamera>().offset = value; }
	}
	public float SmoothSpeed
	{
		get { return Obj.GetComponent<EventCamera>().smoothSpeed; }
		set { Obj.GetComponent<EventCamera>().smoothSpeed = value; }
	}
	public CameraType Type
	{
		get { return Obj.GetComponent<EventCamera>().type; }
		set { Obj.GetComponent<EventCamera>().type = value; }
	}
}
