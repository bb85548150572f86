/*
 * Adds a stored item and a selected flag to an element entity; Reset clears the flag and Select
 * sets it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIItemElementEntity<Entity, Item>: GUIElementEntity<Entity>, IGUIItemElement<Item>
	where Entity: GUIElementEntity<Entity>, new()
{
	public virtual Item elementItem { get; set; }
	public virtual bool selected { get; set; }

	public virtual void Reset()
	{
		selected = false;
	}

	public virtual void Select()
	{
		selected = true;
	}
}
