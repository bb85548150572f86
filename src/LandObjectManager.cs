/*
 * Pools Land tile instances by prefab name so they can be reused rather than re-created. The
 * constructor creates a pool root tagged ProcessRootObject.Tag. RemoveAllObject parks active Land
 * tiles under that root, deactivated, and destroys every other untagged object. GetInstance then
 * pops a pooled tile and reactivates it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// レベルエディタで配置したタイル用Prefabをインスタンスにしたものを
/// オブジェクトプールで管理
/// </summary>
public class LandObjectManager
{
	public LandObjectManager()
	{
		landInstancePool = new GameObject ();
		landInstancePool.name = "LandInstancePool";
		landInstancePool.tag = ProcessRootObject.Tag;
	}

	private GameObject landInstancePool;
	private Dictionary<string, List<GameObject>> landObjects = new Dictionary<string, List<GameObject>>();

	public GameObject GetInstance(string prefabName)
	{
		GameObject obj = null;
		// Returns null when nothing is pooled under that name, leaving creation to the caller; a
		// returned object stays parented under the pool root.
		if (this.landObjects.ContainsKey (prefabName))
		{
			var list = this.landObjects [prefabName];
			if (list.Count > 0)
			{
				obj = list [0];
				list.RemoveAt (0);
				obj.SetActive (true);
			}
		}

		return obj;
	}

	private void AddInstanceList(GameObject item)
	{
		var tileResource = item.GetComponent<TileResourceHeader>();
		// Only active objects with a TileResourceHeader are pooled, so a tile already parked (and
		// so inactive) is not added a second time.
		if(tileResource != null && item.activeSelf)
		{
			//管理処理リストから外す
			item.tag = ProcessRootObject.Tag;

			// Parenting under the tagged pool root keeps the tile apart from the scene objects
			// that the destroy pass removes.
			item.transform.SetParent(landInstancePool.transform);
			item.SetActive(false);

			var list = new List<GameObject>();
			if (!this.landObjects.ContainsKey (tileResource.prefabName))
			{
				this.landObjects.Add (tileResource.prefabName, list);
			}
			else
			{
				list = this.landObjects [tileResource.prefabName];
			}

			list.Add (item);
		}
	}

	/// <summary>
	/// Pools land tiles first, then destroys every other object not tagged ProcessRootObject.
	/// The order matters: pooling retags the tiles before the destroy pass checks tags.
	/// </summary>
	public void RemoveAllObject()
	{
		var list = GameObject.FindObjectsOfType<GameObject>();
		foreach( GameObject item in list )
		{
			var header = item.GetComponent<GameObjectHeader> ();
			if (header != null && header.type == SaveType.Land)
			{
				AddInstanceList (item);
			}
		}

		foreach (GameObject item in list)
		{
			if (item.tag != ProcessRootObject.Tag)
			{
				UnityEngine.Object.Destroy (item);
			}
		}
	}
}
