/*
 * Coloured overlay panel: its Image takes the asset colour at initialization, and its canvas
 * sorting order can be changed to set what it draws over.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIMaskPanel : GUIEntity<GUIMaskPanel>
{
	public GUIMaskPanel()
	{
		initializeAction += data => {
			
			var asset = data.asset;
			SetColor(asset.color);
		};
	}
	public virtual void SetActive(bool value)
		{ selfItem.SetActive(value); }

	public void SetSortOrder(int sortingOrder)
	{
		var canvasComponent = canvas.GetComponent<Canvas>();
		canvasComponent.sortingOrder = sortingOrder;
	}

	public void SetColor(Color color)
	{
		var image = selfItem.GetComponent<Image>();
		image.color = color;
	}
}
