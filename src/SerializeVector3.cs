using UnityEngine;

/// <summary>
/// A Vector3 as plain fields, for the save data.
/// </summary>
[System.Serializable]
public struct SerializeVector3
{
	public float x;
	public float y;
	public float z;

	public static implicit operator SerializeVector3(Vector3 v)
	{
		return new SerializeVector3 { x = v.x, y = v.y, z = v.z };
	}

	public static implicit operator Vector3(SerializeVector3 v)
	{
		return new Vector3(v.x, v.y, v.z);
	}

	public static implicit operator Vector2(SerializeVector3 v)
	{
		return new Vector2(v.x, v.y);
	}
}
