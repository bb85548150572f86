/*
 * A panel with two drop-down rows that edit the beam cannon's start angle and rotation direction
 * through a GUICommand. Setup creates the two drop-down panels at the ids named by FieledID.
 * AddListener stores the commands and wires each panel's change to a setter. Setting isOn true
 * fills both lists and loads their current values through the getter commands, so AddListener must
 * come before isOn is set true. The default preset supplies the layout asset and commands that
 * read and write beamCannonParameter.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

public class GUIBeamCannonPanel: GUIElementEntity<GUIBeamCannonPanel>, IGUIActivePanel, IGUICommandListenerEntity
{
	public enum CommandID {
	  	StartAngle, LeftRotation, Max
	}
	public enum FieledID {
		StartAngle, LeftRotation, Max
	}

	public List<string> beamCannonList, angleList = new List<string>();

	public GUIBeamCannonPanel() : base() {
		beamCannonList = new List<string>();
	}

	public GUIDropDownPanel StartAnglePanel {
		get { return GetEntity<GUIDropDownPanel> ((int)FieledID.StartAngle); }
	}

	public GUIDropDownPanel LeftRotationPanel {
		get { return GetEntity<GUIDropDownPanel> ((int)FieledID.LeftRotation); }
	}

	public bool isOn {
		set {
			if (value) {
				this.angleList.Clear ();
				// The angle labels are the table's floats formatted with ToString, in table order.
				foreach(float angle in GimmickBeamCannon.angleTable) {
					this.angleList.Add (angle.ToString ());
				}
				StartAnglePanel.SetItems(this.angleList);
				Func<int> StartAngle = commands.GetCommand<Func<int>>((int)CommandID.StartAngle);
				StartAnglePanel.value = StartAngle();
				// Index 0 is the right-rotation text and index 1 the left, matching the getter
				// that maps LeftRotation true to 1 and the setter that stores arg == 1.
				List<string> leftRotation = new List<string> () {
					Message.Get ("ME_BEAMGUN_ROTATE_R", SystemLanguage.Unknown),
					Message.Get ("ME_BEAMGUN_ROTATE_L", SystemLanguage.Unknown)
				};
				LeftRotationPanel.SetItems (leftRotation);
				Func<int> LeftRotation = commands.GetCommand<Func<int>> ((int)CommandID.LeftRotation);
				LeftRotationPanel.value = LeftRotation ();
			}
			// Both child panels follow the flag either way; the lists are only refilled when it is
			// true.
			StartAnglePanel.isOn = value;
			LeftRotationPanel.isOn = value;
		}
	}
	public GUICommand commands { get; set; }

	public Entity GetEntity<Entity>(int id)
	{
		// Reads childElement, so the ids must match the ones Setup passes to Instantiate.
		return (Entity)(object)childElement [id];
	}

	public override void Setup(GUIBeamCannonPanel original, Transform parent)
	{
		base.Setup (original, parent);
		Instantiate<GUIDropDownPanel> ((int)FieledID.StartAngle, 2);
		Instantiate<GUIDropDownPanel> ((int)FieledID.LeftRotation, 0);
	}

	public void AddListener(GUICommand commands)
	{
		this.commands = commands;
		// Ids 0 and 1 match the order of the two setters in the default preset's Action array.
		StartAnglePanel.AddChangeCommand (commands.GetCommand<Action<int, string>> (0));
		LeftRotationPanel.AddChangeCommand (commands.GetCommand<Action<int, string>> (1));
	}

	/// <summary>
	/// GUIパネルの既定値オブジェクトを返します。
	/// </summary>
	/// <returns>既定値オブジェクト。</returns>
	public static GUIAsset GetDefaultPresetAsset()
	{
		// OffsetTypes.None pins the panel at its own offset. The two rows use Add, so the second
		// row sits at (0,100) plus the first row's step: 0 across and, since width.y is 0, minus
		// the template height and space.y downwards.
		return new GUIAsset ("Prefabs/Application/UI/panel") {
			className = "GUIBeamCannonPanel",
			offsetType = GUIAsset.OffsetTypes.None,
			offset = new Vector3 (720f, -725f),
			width = new Vector3 (420f, 420f),
			element = new GUIAsset[] {
				new GUIAsset("Prefabs/Application/UI/itemlabel") {
					offsetType = GUIAsset.OffsetTypes.Add,
					className = "GUIDropDownPanel",
					offset = new Vector3(0f, 160f),
					width = new Vector3(360f, 0f),
					directionType = GUIAsset.DirectionTypes.Down,
					labelNames = new string[] {"ME_BEAMGUN_ANGLE"},
					element = new GUIAsset[] {
						new GUIAsset("Prefabs/Application/UI/dropdown") {
							offsetType = GUIAsset.OffsetTypes.Add,
							className = "GUIDropDown",
							offset = new Vector3(0f, -60f),
							width = new Vector3(360f, 0f)
						}
					}
				},
				new GUIAsset("Prefabs/Application/UI/itemlabel") {
					offsetType = GUIAsset.OffsetTypes.Add,
					className = "GUIDropDownPanel",
					offset = new Vector3(0f, 100f),
					width = new Vector3(360f, 0f),
					directionType = GUIAsset.DirectionTypes.Down,
					labelNames = new string[] {"ME_BEAMGUN_ROTATE"},
					element = new GUIAsset[] {
						new GUIAsset("Prefabs/Application/UI/dropdown") {
							offsetType = GUIAsset.OffsetTypes.Add,
							className = "GUIDropDown",
							offset = new Vector3(0f, -60f),
							width = new Vector3(360f, 0f)
						}
					}
				}
			}
		};
	}
		
	public static GUICommand GetDefaultPresetCommand()
	{
		return DeafultPresetCommand.GetDefaultPresetCommand ();
	}

	private class DeafultPresetCommand : GUIParameterInterfacePresetCommand
	{
		public static GUICommand GetDefaultPresetCommand()
		{
			return new GUICommand (new IGUIListenerParameter[] {
				new GUICommandParameter<Func<int>> (new Func<int>[] {
					() => beamCannonParameter.StartAngle,
					() => beamCannonParameter.LeftRotation ? 1 : 0
				}),
				new GUICommandParameter<Action<int, string>> (new Action<int, string>[] {
					(arg, s) => beamCannonParameter.StartAngle = arg,
					(arg, s) => beamCannonParameter.LeftRotation = arg == 1
				})
			});
		}
	}
}
