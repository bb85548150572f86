/*
 * Describes one GUI piece as data: the prefab path, the entity class to create by reflection,
 * nested child and element descriptions, and layout numbers. Initialize picks the template object
 * and its first RectTransform child. Callers then clone that child with InstantiateItem and build
 * its entity with InstantiateEntity. They move each sibling along by GetDeltaOffset, which falls
 * back to the template's rect when no width is set.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class GUIAsset
{
	public enum OffsetTypes
	{
		Add,
		None
	}
	public enum DirectionTypes {
		Right,
		Down
	}
	public string path;
	public GameObject prefabs;
	public string className;
	public string[] labelNames;
	public string[] itemNames;
	public string[] actionNames;
	public OffsetTypes offsetType;
	public DirectionTypes directionType;
	public bool interactable;
	public bool invalidate;
	public Vector3 offset, width, space;
	public float textX;
	public Color color;
	public Vector3[] itemOffset, itemWidth;
	public RectTransform item;
	public GUIAsset[] child, element;

	public int characterLimit;


	public GUIAsset(string path)
	{
		this.path = path;
		this.color = Color.white;
		this.characterLimit = 30;
	}

	public void Initialize(GameObject origin, bool clone = false)
	{
		prefabs = clone ? UnityEngine.GameObject.Instantiate (origin) : origin;
		item = GetItemTransform (prefabs.GetComponent<RectTransform> ());
	}

	public GameObject InstantiateRootObject()
	{
		GameObject root = GameObject.Instantiate (prefabs);
		// Object.Destroy is deferred to the end of the frame, so childCount stays fixed and
		// forward indexing reaches every child.
		for (int i = 0; i < root.transform.childCount; i++) {
			Transform child = root.transform.GetChild (i);
			GameObject.Destroy (child.gameObject);
		}
		return root;
	}

	/// <summary>
	/// Same base-type walk as GetMethod, for public fields.
	/// </summary>
	private FieldInfo GetField(Type classType, string name)
	{
		FieldInfo field = classType.GetField(name);
		if (field != null) {
			return field;
		}
		if(classType.BaseType == null) {
			return null;
		}
		return GetField (classType.BaseType, name);
	}

	/// <summary>
	/// Type.GetMethod(string) skips public static methods declared on base types, so climbing
	/// BaseType is how the static methods of GUIEntity&lt;Entity&gt; are found; it returns null
	/// once the chain ends.
	/// </summary>
	private MethodInfo GetMethod(Type classType, string name)
	{
		MethodInfo methodInfo = classType.GetMethod(name);
		if (methodInfo != null) {
			return methodInfo;
		}
		if(classType.BaseType == null) {
			return null;
		}
		return GetMethod (classType.BaseType, name);
	}

	public Vector3 GetOffset(Vector3 offset)
	{
		return offsetType == OffsetTypes.None ? Vector3.zero : offset;
	}

	public Vector3 GetDeltaOffset()
	{
		if (directionType == DirectionTypes.Right) {
			// Example: width.x 360 and space.x 10 step the next sibling 370 to the right; with
			// width.x 0 the template item's rect width is used, which needs Initialize to have
			// run.
			return new Vector2 (this.width.x > 0f ? this.width.x + space.x : (item.rect.width + space.x), 0f);
		} else {
			return new Vector2(0f, width.y > 0f ? -width.y - space.y : -(item.rect.height + space.y));
		}
	}

	public int GetEntityCount()
	{
		int entityCount = 0;
		if (child != null) {
			entityCount += child.Length;
		}
		if (element != null) {
			entityCount += element.Length;
		}
		return entityCount;
	}

	public RectTransform InstantiateItem()
	{
		GameObject obj = GameObject.Instantiate (item.gameObject);
		return obj.transform as RectTransform;
	}

  public IGUIEntity InstantiateEntity(RectTransform item)
	{
		// Both static methods must exist on the named type or a base; IsClonable returning false
		// makes the factory receive null instead of the cloned item.
		Type type = Type.GetType (className);
		MethodInfo infoMethod = this.GetMethod (type, "IsClonable");
		bool clone = (bool)infoMethod.Invoke (null, null);
		MethodInfo info = this.GetMethod (type, "InstantiateEntity");
		return info.Invoke (null, new object[] { clone ? item : null }) as IGUIEntity;
  }

	public static RectTransform GetItemTransform(RectTransform parent)
	{
		for(int i=0;i<parent.childCount;i++) {
			RectTransform item = parent.GetChild (i) as RectTransform;
			if (item) {
				return item;
			}
		}
		return null;
	}

}
