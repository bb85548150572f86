/*
 * Generic UI element entity that can be cloned from a template entity and that fills an array of
 * instantiated child elements from its child entities. The constructor hooks the initialize
 * action, so initialization data switches the element's active state. Instantiate(parent) creates
 * a new entity and deep-copies this one into it under the given parent. The generic Instantiate
 * overloads rebuild or fill childElement from those entries of childEntity that are of the
 * requested type.
 */
using UnityEngine;

public class GUIElementEntity<Entity> : GUIEntity<Entity>, IGUITemplateElement<Entity> where Entity : GUIElementEntity<Entity>, new() {
	public GUIElementEntity() : base() {
		initializeAction += OnInitializeAction;
	}

	virtual public void Setup(Entity original, Transform parent) {
		// Deep copy
		BuildEntity(original, parent);
	}

	virtual public Entity Instantiate(Transform parent) {
		var clone = InstantiateEntity(null);
		clone.Setup(this as Entity, parent);
		return clone;
	}

	virtual public void SetActive(bool value) {
		selfItem.SetActive(value);
	}

	/// <summary>
	/// Counts the matching children first so the array is sized exactly. When none match, it
	/// returns after DeleteElement without allocating an array.
	/// </summary>
	public void Instantiate <FactoryEntity>() where FactoryEntity : GUIElementEntity<FactoryEntity>, new() {
		DeleteElement();

		var c = 0;
		foreach(IGUIEntity itt in childEntity) {
			var ins = itt as FactoryEntity;
			if(ins == null) {
				continue;
			}
			c++;
		}

		if(c == 0) {
			return;
		}

		childElement = new IGUIElement[c];
		var i = 0;
		foreach(IGUIEntity itt in childEntity) {
			var ins = itt as FactoryEntity;
			if(ins == null) {
				continue;
			}
			childElement[i++] = ins.Instantiate(selfItem.transform);
		}
	}

	/// <summary>
	/// When n &gt; 0, the element array is reset to n empty slots. Otherwise the existing array is
	/// reused. The first empty slot sets where the childEntity scan starts, but the new element is
	/// stored at slot id. For example, with n=3 the scan starts at child 0, and the first
	/// FactoryEntity child is cloned into childElement[id]. If no matching child is found, it
	/// returns null.
	/// </summary>
	public FactoryEntity Instantiate<FactoryEntity>(int id, int n = 0) where FactoryEntity : GUIElementEntity<FactoryEntity>, new() {
		if(n > 0) {
			DeleteElement();
			childElement = new IGUIElement[n];
		}

		var index = childElement.Length;
		for(var i = 0; i < childElement.Length; ++i) {
			if(childElement[i] != null) { continue; }
			index = i;
			break;
		}
		
		for(var i = index; i < childEntity.Length; ++i) {
			var ins = childEntity[i] as FactoryEntity;
			if(ins == null) {
				continue;
			}

			var e = ins.Instantiate(selfItem.transform);
			childElement[id] = e;
			return e;
		}
		return null;
	}
	
	private void OnInitializeAction(GUIInitializeActionData data) {
		SetActive(data.active);
	}
}
