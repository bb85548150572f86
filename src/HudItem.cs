/*
 * Base for HUD processes that gives each one the HudManager whose canvas it draws on.
 */
using UnityEngine;

public abstract class HudItem : EnumlateProcessBase
{
	protected HudManager hudManager;

	public HudItem(string processName, HudManager hudManager) : base(processName)
	{
		this.hudManager = hudManager;
	}
}
