using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Button entity labelled with the asset's first label name.
/// </summary>
public class GUIButton : GUIElementEntity<GUIButton>
{
	public GUIButton()
	{
		initializeAction += data => {
			var text = selfItem.GetComponentInChildren<Text>();
			text.text = ConvertString(data.asset.labelNames[0]);
		};
	}

	public void AddListener(UnityAction call)
	{
		selfItem.GetComponent<Button>().onClick.AddListener(call);
	}
}
