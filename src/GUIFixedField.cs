using UnityEngine.UI;

/// <summary>
/// Read-only field showing a text set from code.
/// </summary>
public class GUIFixedField : GUIElementEntity<GUIFixedField>
{
	public string text
	{
		set { selfItem.GetComponentInChildren<Text>().text = value; }
	}
}
