using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The save header of a placed object: its ids, save type and item.
/// </summary>
public class GameObjectHeader : MonoBehaviour
{
	public int uniqueID;
	public int parentID;
	public SaveType type;
	public string itemID;

	public void Copy(GameObjectHeader src)
	{
		uniqueID = src.uniqueID;
		parentID = src.parentID;
		type = src.type;
		itemID = src.itemID;
	}

	public void SetData(AreaGameObjectDataBase data)
	{
		itemID = data.ItemID;
	}

	/// <summary>
	/// Fills the data's header from this object; the parent's id comes from the save list when
	/// the parent is saved too. An empty itemID keeps this header's own.
	/// </summary>
	public void GetData(Dictionary<GameObject, int> saveObjectList, AreaGameObjectDataBase data, string itemID)
	{
		data.header.uniqueID = uniqueID;
		data.header.parentID = parentID;
		if (transform.parent != null && saveObjectList.ContainsKey(transform.parent.gameObject))
		{
			data.header.parentID = saveObjectList[transform.parent.gameObject];
		}
		data.header.type = type;
		data.header.SetTransform(transform);
		data.ItemID = string.IsNullOrEmpty(itemID) ? this.itemID : itemID;
	}
}
