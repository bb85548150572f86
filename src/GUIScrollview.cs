using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scroll view that takes one panel into its content and hands it back to its parent on reset.
/// </summary>
public class GUIScrollview : GUIElementEntity<GUIScrollview>
{
	IGUIEntity content;

	RectTransform contentTransform
	{
		get { return selfItem.GetComponent<ScrollRect>().content; }
	}

	public float GetViewPortHeight()
	{
		return rect.height;
	}

	public void SetContentHeight(float height)
	{
		contentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
	}

	public void SetContent(IGUIEntity entity)
	{
		content = entity;
		entity.selfItem.transform.SetParent(contentTransform);
	}

	public void ResetContent()
	{
		if (content == null)
		{
			return;
		}
		content.selfItem.transform.SetParent(content.parentItem.transform);
		content = null;
	}
}
