using UnityEngine;

/// <summary>
/// A Vector2 as plain fields, for the save data.
/// </summary>
[System.Serializable]
public struct SerializeVector2
{
	public float x;
	public float y;

	public static implicit operator SerializeVector2(Vector2 v)
	{
		return new SerializeVector2 { x = v.x, y = v.y };
	}

	public static explicit operator SerializeVector2(Vector3 v)
	{
		return new SerializeVector2 { x = v.x, y = v.y };
	}

	public static implicit operator Vector2(SerializeVector2 v)
	{
		return new Vector2(v.x, v.y);
	}
}
