using UnityEngine.UI;

/// <summary>
/// Panel tinted with the asset's colour that holds the entities made from its children.
/// </summary>
public class GUIPanel : GUIElementEntity<GUIPanel>
{
	public GUIPanel()
	{
		initializeAction += data => {
			selfItem.GetComponent<Image>().color = data.asset.color;
		};
	}

	public Entity GetEntity<Entity>(int id = 0)
	{
		return (Entity)childEntity[id];
	}
}
