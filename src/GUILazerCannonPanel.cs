/*
 * Edits the angle of the selected laser cannon through one numeric input panel. The preset command
 * holds a setter that parses the typed text into the shared cannon's Angle and a getter that
 * formats the current Angle. AddListener binds the setter to the input panel and keeps the whole
 * command, so showing the panel can load the getter's text first.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

public class GUILazerCannonPanel : GUIElementEntity<GUILazerCannonPanel>, IGUIActivePanel, IGUICommandListenerEntity
{
	public enum FieledID
	{
		Angle,
		Max,
	}
	public enum CommandID
	{
		Angle,
		Max,
	}
	private class DeafultPresetCommand : GUIParameterInterfacePresetCommand
	{
		public static new GUICommand GetDefaultPresetCommand() 
		{
			return new GUICommand(
				new GUICommandParameter<UnityAction <string>>(
								(arg) =>
							{
								// int.TryParse sets angle to 0 on failure, and the value is still
								// assigned, so non-numeric text stores 0.
								int angle;
								int.TryParse(arg, out angle);
								lazerCannon.Angle = angle;
							}
					),
				new GUICommandParameter<Func <string>>(() =>
					{
								return lazerCannon.Angle.ToString();
							}
					)
			);

		}
	}

	public List<string> beamCannonList;
	public List<string> angleList = new List<string> ();

	public GUILazerCannonPanel()
	{
		beamCannonList = new List<string> ();
	}

	public GUIInputPanel AnglePanel { get { return GetEntity<GUIInputPanel>((int)FieledID.Angle); } }

	public bool isOn { 
		set {
			if(value)
			{
				// Index 0 selects the first Func<string> entry, the angle getter. commands must be
				// set by AddListener before the panel is shown.
				var getText = commands.GetCommand<Func <string>>((int)CommandID.Angle);
				AnglePanel.text = getText();

			}
			// Forwarded for both values; only turning on reloads the text.
			AnglePanel.isOn = value;

		}
	}
	public GUICommand commands { get; set; }

	public Entity GetEntity<Entity>(int id)
	{
		return (Entity)(object)this.childElement[id];
	}

	public override void Setup(GUILazerCannonPanel original, Transform parent)
	{
		base.Setup(original, parent);
		// The input panel starts empty until isOn loads the current angle.
		Instantiate<GUIInputPanel>(0, 1).text = string.Empty;
	}

	public void AddListener(GUICommand commands)
	{
		this.commands = commands;
		AnglePanel.AddListener(commands.GetCommand<UnityAction<string>>((int)FieledID.Angle));
	}

	public static new GUIAsset GetDefaultPresetAsset() 
	{
		return new GUIAsset("Prefabs/Application/UI/panel") {
			className = "GUILazerCannonPanel",
			offsetType = GUIAsset.OffsetTypes.None,
			offset = new Vector3(720, -725),
			width = new Vector3(420, 420),
			element = new GUIAsset[]{
				new GUIAsset("Prefabs/Application/UI/itemlabel") {
							className = "GUIInputPanel",
							offsetType = GUIAsset.OffsetTypes.Add,
							offset = new Vector3(0, 160),
							width = new Vector3(360, 0),
							directionType = GUIAsset.DirectionTypes.Down,
							
							labelNames = new[] { "ME_TYPE" },
							
							element = new GUIAsset[] {
								new GUIAsset("Prefabs/Application/UI/inputfield") {
									className = "GUIInputField",
									offsetType = GUIAsset.OffsetTypes.Add,

									offset = new Vector3(0, -60),
									width = new Vector3(360, 0),
									itemNames = new string[] { "ME_ENTER_TEXT" },
								}
							}
						}
			}
		};

	}

	public static new GUICommand GetDefaultPresetCommand() 
	{
		return DeafultPresetCommand.GetDefaultPresetCommand();
	}
}
