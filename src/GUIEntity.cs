/*
 * Base for GUI entities built from a GUIAsset tree. The constructor subscribes a handler that
 * Initialize(data) runs. It places the entity's GameObject under its parent with the asset's
 * offset and size and records the existing children. It then creates, initializes and lays out
 * each child and element asset, stepping the offset by each one's delta. Children's GameObjects
 * are stored after the existing ones in childItem, and childEntity holds children first, then
 * elements. BuildEntity instead copies an already built entity, sharing its child entities.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class GUIEntity<Entity>: IDisposable, IGUIEntity
	where Entity : IGUIEntity, new()
{
	public event InitializeAction initializeAction;

	public GUIEntity()
	{
		initializeAction += (data) => {
			RectTransform item = data.item;
			GameObject parentGameObject = data.parentGameObject;
			GUIAsset asset = data.asset;

			invalidate = asset.invalidate;
			canvas = data.canvas;
			parentItem = parentGameObject;
			selfItem = item.gameObject;
			// Position is the asset offset plus the running offset handed down by the parent;
			// scale is reset to one and the parent is the parent GameObject's RectTransform.
			Initialize (asset.offset + data.offset, Vector3.one, item.localRotation, parentItem.GetComponent<RectTransform> ());
			// A zero or negative width leaves that axis at the prefab's size.
			if(asset.width.x > 0f)
				SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, asset.width.x);
			if(asset.width.y > 0f)
				SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, asset.width.y);
			int entityCount = asset.GetEntityCount ();
			// Must run before the loops below, since it allocates the childItem and childEntity
			// arrays they write into.
			CreateChildArray(selfItem.transform, item, entityCount, asset);
			parentEntity = data.parentEntity;
			if (asset.child != null) {
				Vector3 offset = Vector3.zero;
				for (int i = 0; i < asset.child.Length; i++) {
					GUIAsset entityAsset = asset.child [i];
					RectTransform entityItem = entityAsset.InstantiateItem ();
					IGUIEntity entity = entityAsset.InstantiateEntity (entityItem);
					// With OffsetTypes.None the running offset is reset to zero, so the entity
					// sits at its own asset offset; with Add it continues from the previous
					// sibling.
					offset = entityAsset.GetOffset (offset);
					childItem [i + itemCount] = entity.Initialize (new GUIInitializeActionData { item = entityItem, parentGameObject = selfItem, parentEntity = this, asset = entityAsset, offset = offset, active = true });
					childEntity [i] = entity;
					offset += entityAsset.GetDeltaOffset ();
				}
			}
			if (asset.element != null) {
				Vector3 offset = Vector3.zero;
				for (int i = 0; i < asset.element.Length; i++) {
					GUIAsset entityAsset = asset.element [i];
					RectTransform entityItem = entityAsset.InstantiateItem ();
					IGUIEntity entity = entityAsset.InstantiateEntity (entityItem);
					offset = entityAsset.GetOffset (offset);
					// Elements get active false and their GameObjects are not added to childItem.
					entity.Initialize (new GUIInitializeActionData { item = entityItem, parentGameObject = selfItem, parentEntity = this, asset = entityAsset, offset = offset, active = false });
					// Elements follow the children: with 2 children, element 0 goes to
					// childEntity[2].
					childEntity [(asset.child == null ? i : i + asset.child.Length)] = entity;
					offset += entityAsset.GetDeltaOffset ();
				}
			}
			if (canvas != null) {
				canvas.SetActive (data.active);
			}
		};
	}

	public static bool IsClonable()
	{
		return false;
	}

	public virtual bool invalidate {
		get;
		set;
	}

	public virtual bool interactable {
		get {
			CanvasGroup group = selfItem.GetComponent<CanvasGroup> ();
			// Without a CanvasGroup the entity reads as interactable and setting the value has no
			// effect.
			return group == null ? true : group.interactable;
		}
		set {
			CanvasGroup group = selfItem.GetComponent<CanvasGroup> ();
			if (group == null) {
				return;
			}
			group.interactable = value;
		}
	}

	public virtual GameObject canvas {
		get;
		set;
	}

	public virtual GameObject selfItem {
		get;
		set;
	}

	public virtual GameObject parentItem {
		get;
		set;
	}
	public virtual GameObject[] childItem {
		get;
		set;
	}
	public virtual IGUIEntity parentEntity {
		get;
		set;
	}
	public virtual IGUIEntity[] childEntity {
		get;
		set;
	}
	public virtual IGUIElement[] childElement {
		get;
		set;
	}

	public int itemCount { get; set; }

	public virtual RectTransform selfTransform {
		get {
			return selfItem.transform as RectTransform;
		}
	}

	public virtual Vector3 localPosition {
		get {
			return selfItem.transform.localPosition;
		}
		set {
			selfItem.transform.localPosition = value;
		}
	}

	public virtual Quaternion localRotation {
		get {
			return selfItem.transform.localRotation;
		}
		set {
			selfItem.transform.localRotation = value;
		}
	}

	public virtual Rect rect {
		get {
			return selfTransform.rect;
		}
	}

	public virtual GameObject Initialize(GUIInitializeActionData data)
	{
		initializeAction (data);
		return selfItem;
	}

	public void Dispose()
	{
		// Unity's object truth test picks canvas only if it is assigned and not destroyed.
		UnityEngine.Object.Destroy (canvas ? canvas : selfItem);
	}

	public void Initialize(Vector3 position, Vector3 scale, Quaternion rotation)
	{
		selfItem.transform.localPosition = position;
		selfItem.transform.localScale = scale;
		selfItem.transform.localRotation = rotation;
	}

	public void Initialize(Vector3 position, Vector3 scale, Quaternion rotation, Transform parent)
	{
		selfItem.transform.SetParent (parent);
		Initialize (position, scale, rotation);
	}

	public virtual void SetSizeWithCurrentAnchors(RectTransform.Axis axis, float size)
	{
		RectTransform transform = selfItem.GetComponent<RectTransform> ();
		transform.SetSizeWithCurrentAnchors (axis, size);
	}

	protected string ConvertString(string s)
	{
		return Message.Get (s, SystemLanguage.Unknown);
	}

	protected void CreateChildArray(Transform root, Transform item, int entityCount, GUIAsset asset)
	{
		// Example: a root with 2 children and entityCount 3 gives a 5-slot childItem, with slots
		// 0-1 holding those children and slots 2-4 left for child entities.
		itemCount = root.childCount;
		childItem = new GameObject[entityCount + itemCount];
		int j = 0;
		for(int i=0;i<root.childCount;i++) {
			Transform child = root.GetChild(i);
			// A child equal to item is skipped, leaving its slot among the first itemCount entries
			// empty.
			if(child == item) {
				continue;
			}
			childItem[j++] = child.gameObject;
		}
		// With no entities, childEntity is not reassigned.
		if (entityCount > 0) {
			childEntity = new IGUIEntity[entityCount];
		}
		// A null asset, as BuildEntity passes, skips the per-item offset and size reset.
		if (asset == null) {
			return;
		}
		ResetChildItemTransform (asset);
  }

	private void ResetChildItemTransformOffset(Vector3[] itemOffset)
	{
		if (itemOffset == null) {
			return;
		}
		// Only the first itemCount entries, the pre-existing children, are positioned; extra
		// offsets are ignored.
		for (int i = 0; i < itemOffset.Length && i < itemCount; i++) {
			childItem [i].transform.localPosition = itemOffset [i];
		}
	}

	private void ResetChildItemTransformSize(Vector3[] itemWidth)
	{
		if (itemWidth == null) {
			return;
		}
		for (int i = 0; i < itemWidth.Length && i < itemCount; i++) {
			RectTransform rect = childItem [i].transform as RectTransform;
			if (itemWidth [i].x > 0f) {
				rect.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, itemWidth [i].x);
			}
			if (itemWidth [i].y > 0f) {
				rect.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, itemWidth [i].y);
			}
		}
	}

	protected void ResetChildItemTransform(GUIAsset asset)
	{
		ResetChildItemTransformOffset (asset.itemOffset);
		ResetChildItemTransformSize(asset.itemWidth);
	}

	protected void BuildEntity(GUIEntity<Entity> original, Transform parent)
	{
		RectTransform rect = original.selfItem.transform as RectTransform;
		parentItem = original.parentItem;
		// The copy keeps the original's layout, but its child entities are the same objects as the
		// original's, not copies.
		selfItem = UnityEngine.GameObject.Instantiate (rect.gameObject);
		Initialize (rect.localPosition, rect.localScale, rect.localRotation, parent);
		CreateChildArray (selfItem.transform, rect, original.childEntity == null ? 0 : original.childEntity.Length, null);
		if (childEntity != null) {
			for (int i = 0; i < childEntity.Length; i++) {
				childEntity [i] = original.childEntity [i];
			}
		}
		selfItem.SetActive (true);
	}

	public virtual void DeleteElement()
	{
		if (childElement == null) {
			return;
		}
		int i = childElement.Length;
		// Goes from last to first and removes each element's own elements before disposing it.
		while(i-- > 0) {
			childElement [i].DeleteElement ();
			IDisposable disposable = childElement[i] as IDisposable;
			disposable.Dispose ();
		}
		childElement = null;
	}

	protected void SetTag(Transform t, string tag)
	{
		t.gameObject.tag = tag;
		for (int i = 0; i < t.childCount; i++) {
			SetTag (t.GetChild (i), tag);
		}
	}

	public GUIObject GetComponentFromItem<GUIObject>(int index)
	{
		return childItem [index].GetComponent<GUIObject>();
	}

	public static Entity InstantiateEntity(RectTransform item = null)
	{
		// The item argument is unused; for a reference type default is null, so a new Entity is
		// created each call.
		return default(Entity) != null ? default(Entity) : new Entity();
	}
}
