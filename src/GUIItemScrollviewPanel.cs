/*
 * Wraps a child scrollview: placing content shows the panel, and resetting content hides it again.
 */
using UnityEngine;

public class GUIItemScrollviewPanel : GUIElementEntity<GUIItemScrollviewPanel>
{
	public enum EntityID
	{
		Scrollview = 0,
	}

	public GUIScrollview scrollview { get { return childEntity[0] as GUIScrollview; } }

	public float GetViewPortHeight() { return scrollview.GetViewPortHeight(); }
	public void SetContentHeight(float height) { scrollview.SetContentHeight(height); }
	public void SetContent<Entity>(Entity entity, float height) where Entity : GUIElementEntity<Entity>, new() 
	{ 
		// The height is set before the entity is placed, and the panel becomes visible afterwards.
		scrollview.SetContentHeight(height);
		scrollview.SetContent(entity);
		selfItem.SetActive(true);
	}
	public void ResetContent()
	{ 
		selfItem.SetActive(false);
		scrollview.ResetContent();
	}
}
