/*
 * Base for editor parameter wrappers around one GameObject. The constructor takes the prefab name
 * from the first child's TileResourceHeader when a CombineBase is present, and otherwise from the
 * object's own ObjResourceHeader. It then looks up the matching ItemData entry. Subclasses report
 * their SaveType and add component-specific properties, while Position, Rotation and Scale read
 * and write the object's local transform.
 */
using UnityEngine;

public abstract class ParameterInterfaceBase
{
	//親
	private GameObject obj;
	//保持しているデータ
	private ItemData.Data data;

	//どの部類に属するか
	public abstract SaveType GetSaveType();

	//コンストラクタ
	public ParameterInterfaceBase(GameObject obj)
	{
		//保存
		this.obj = obj;

		//Dataを取得する
		var name = string.Empty;
		CombineBase combine = obj.GetComponent<CombineBase> ();
		if (combine != null)
		{
			//保存する親に属する子（タイルの場合、Land下の子）
			name = obj.transform.GetChild (0).GetComponent<TileResourceHeader> ().prefabName;
		}
		else
		{
			//保存する親自身
			name = obj.GetComponent<ObjResourceHeader> ().prefabName;
		}
		// Linear search in which the first entry with an equal PrefabName wins; data stays null
		// when no entry matches.
		foreach( var item in ItemData.GetItemList() )
		{
			if( name == item.Value.PrefabName )
			{
				data = item.Value;
				break;
			}
		}
	}

	//中の見えないパラメータ
	protected GameObject Obj{ get{ return this.obj; } private set{ this.obj = value; } }

	//Data
	public ItemData.Data Data{ get{ return data; } }

	//ID
	public string ItemID { get { return data.ID; } }
	//求める座標
	public Vector3 Position
	{
		get { return this.obj.transform.localPosition; }
		set { this.obj.transform.localPosition = value; }
	}
	//求める角度
	public Vector3 Rotation
	{
		// Unity normalises local Euler angles, so setting -90 reads back as 270.
		get { return this.obj.transform.localEulerAngles; }
		set { this.obj.transform.localEulerAngles = value; }
	}
	//求める拡大。
	public Vector3 Scale
	{
		get { return this.obj.transform.localScale; }
		set { this.obj.transform.localScale = value; }
	}
}
