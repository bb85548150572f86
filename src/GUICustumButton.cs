using UnityEngine.UI;

/// <summary>
/// Button whose highlight is set from code; the menus find their cursor by IsHighlighted.
/// </summary>
public class GUICustumButton : Button
{
	/// <summary>
	/// Also makes this the event system's selection, which the menus' move and submit events go to.
	/// </summary>
	public void DoStateSelect()
	{
		Select();
		OnSelect(null);
	}

	/// <summary>
	/// Drops only the highlight; the event system's selection stays where it is.
	/// </summary>
	public void DoStateDeselect()
	{
		OnDeselect(null);
	}

	public new bool IsHighlighted()
	{
		return base.IsHighlighted();
	}
}
