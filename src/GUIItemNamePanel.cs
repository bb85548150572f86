/*
 * Displays the selected item's name in a single text label. The preset command is one action that
 * fills a one-slot string array, and showing the panel puts that slot through ConvertString into
 * the label.
 */
using UnityEngine;
using System;

public class GUIItemNamePanel : GUIElementEntity<GUIItemNamePanel>, IGUIActivePanel, IGUICommandListenerEntity
{
	public enum EntityID
	{
		TextLabelPanel,
	}

	private class DeafultPresetCommand : GUIParameterInterfacePresetCommand
	{
		public static new GUICommand GetDefaultPresetCommand() 
		{
			return new GUICommand(
				new GUICommandParameter<Action<string[]>>(ResetItemObjectName)
			);

		}
	}

	Action<string[]> command;

	public GUIItemNamePanel() { }

	public IGUILabelPanel textPanel { get { return childElement[0] as IGUILabelPanel; } }

	public bool isOn { 
		set { 
			if(value)
			{
				var str = new string[1];
				// command is set only by AddListener, so AddListener must run before isOn is set
				// to true.
				command(str);
				textPanel.label = ConvertString(str[0]);
			}
		}
	}

	public override void Setup(GUIItemNamePanel original, Transform parent)
	{
		base.Setup(original, parent);
		Instantiate<GUITextLabelPanel>();
	}

	public void AddListener(GUICommand commands)
	{
		command = commands.GetCommand<Action<string[]>>();
	}

	public static new GUIAsset GetDefaultPresetAsset() 
	{
		return new GUIAsset("Prefabs/Application/UI/panel") {
			className = "GUIItemNamePanel",
			offsetType = GUIAsset.OffsetTypes.None,
			offset = new Vector3(720, -85),
			width = new Vector3(420, 90),
			element = new GUIAsset[] {
				new GUIAsset("Prefabs/Application/UI/label") {
					className = "GUITextLabelPanel",

					width = new Vector3(360, 60),
				}
			}
		};
	}

	public static new GUICommand GetDefaultPresetCommand() 
	{
		return DeafultPresetCommand.GetDefaultPresetCommand();
	}
}
