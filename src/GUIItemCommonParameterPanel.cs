/*
 * Shows editable X, Y and rotation fields for the selected map-editor item and writes parsed
 * values back to the shared item parameter. The preset command supplies one string callback per
 * field, in FieledID order, plus a reset action. AddListener binds the callbacks to the child
 * panels by position and keeps the reset action. Setting isOn to true asks that action for the
 * current values, fills the fields, and enables rotation only for item categories that use it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUIItemCommonParameterPanel : GUIElementEntity<GUIItemCommonParameterPanel>, IGUIActivePanel, IGUICommandListenerEntity
{
	public enum FieledID
	{
		X,
		Y,
		Rotation,
	}

	private class DeafultPresetCommand : GUIParameterInterfacePresetCommand
	{
		public static new GUICommand GetDefaultPresetCommand() 
		{
			return new GUICommand(
				new GUICommandParameter<UnityAction <string>>(
					(arg) =>
				{
					// Text that float.TryParse rejects is ignored. Otherwise y is copied from the
					// current position, and the two-argument Vector3 constructor sets z to 0.
					float x;
					if(float.TryParse(arg, out x))
						itemParameter.Position = new Vector3(x, itemParameter.Position.y);
				},					
					(arg) =>
				{
					float y;
					if(float.TryParse(arg, out y))
						itemParameter.Position = new Vector3(itemParameter.Position.x, y);
					
				},
					(arg) =>
				{
					// Only z is replaced; x and y of the current rotation are kept.
					float angle;
					if(float.TryParse(arg, out angle))
						itemParameter.Rotation = new Vector3(itemParameter.Rotation.x, itemParameter.Rotation.y, angle);
					
				}
				),
				new GUICommandParameter<Action<string[]>>(ResetItemObjectCommonParameter)
			);

		}
	}

	/// <summary>
	/// True only for LAND, BLOCK, DYNAMIC_UNBREAK and BG; every other category gets a
	/// non-interactable rotation field.
	/// </summary>
	public static bool CheckNeedRotation()
	{
		//角度を受け取っても反映されないブロック以外は不要
		var itemData = ItemData.Get(GUIMapEditorPropertyManager.itemParameter.ItemID);
		var category = itemData.Category;
		return category == "LAND" || category == "BLOCK" || category == "DYNAMIC_UNBREAK" || category == "BG";
	}

	public bool isOn { 
		set {
			if(value)
			{
				// The array has one slot per child panel, three with the default preset. It is
				// passed to the stored reset action, and any slot left null is written to its
				// field as null text.
				var setStrings = new string[childElement.Length];
				commands.Invoke(setStrings);
				for(int index = 0; index <setStrings.Length; index++)
				{
					// Every field, rotation included, is limited to decimal input before its text
					// is set.
					SetInputFieldContentType(index, InputField.ContentType.DecimalNumber);
					SetInputField(index, setStrings[index]);
				}

				// Interaction is set again each time the panel is shown, so a reused panel enables
				// the rotation field for a rotatable item.
				if(!CheckNeedRotation())	//回転値入力フィールドの操作を不能にする。
					SetInputFieldInteractable(childElement[(int)FieledID.Rotation] as GUIInputPanel);
				else
					SetInputFieldInteractable(childElement[(int)FieledID.Rotation] as GUIInputPanel, true);
			}
		}
	}
	
	/// <summary>
	/// With the default, all GUICustumInputField components under the panel are disabled; passing
	/// true enables them all.
	/// </summary>
	void SetInputFieldInteractable(GUIInputPanel panel, bool interactable =false)
	{
		foreach(GUICustumInputField input in panel.selfTransform.GetComponentsInChildren<GUICustumInputField>())
		{
			input.interactable = interactable;
		}
	}

	public Action<string[]> commands { get; set; }

	public override void Setup(GUIItemCommonParameterPanel original, Transform parent)
	{
		base.Setup(original, parent);
		// input
		Instantiate<GUIInputPanel>();
	}

	/// <summary>
	/// Callbacks are bound by position, so they must come in X, Y, Rotation order and be no more
	/// numerous than the panels that Setup creates.
	/// </summary>
	public void AddListener(GUICommand commands)
	{
		AddListeners(commands.GetCommandArray<UnityAction<string>>(), commands.GetCommand<Action<string[]>>());
	}

	void AddListeners(IEnumerable <UnityAction<string>> calls, Action<string[]> command)
	{
		var index = 0;
		foreach(var call in calls)
		{
			var panel = childElement[index++] as GUIInputPanel;
			panel.AddListener(call);
		}
		// isOn invokes this, so AddListener must run before the panel is shown.
		commands = command;
	}

	public void SetInputField(int id, string s)
	{
		var panel = childElement[id] as GUIInputPanel;
		panel.text = s;
	}
	public void SetInputFieldContentType(int id, InputField.ContentType contentType)
	{
		var panel = childElement[id] as GUIInputPanel;
		panel.contentType = contentType;
	}

	public static new GUIAsset GetDefaultPresetAsset() 
	{
		// The element entries become the children that FieledID indexes, so their order must stay
		// X, Y, Rotation.
		return new GUIAsset("Prefabs/Application/UI/panel") {
			className = "GUIItemCommonParameterPanel",
			offsetType = GUIAsset.OffsetTypes.None,
			offset = new Vector3(720, -325),
			width = new Vector3(420, 390),
			element = new GUIAsset[] {
				new GUIAsset("Prefabs/Application/UI/itemlabel") {
					className = "GUIInputPanel",
					offset = new Vector3(0, 150),
					space = new Vector3(0, 60),
					width = new Vector3(360, 0),
					directionType = GUIAsset.DirectionTypes.Down,

					labelNames = new[] { "ME_POS_X" },

					element = new GUIAsset[] {
						new GUIAsset("Prefabs/Application/UI/inputfield") {
							className = "GUIInputField",

							offset = new Vector3(0, -60),
							width = new Vector3(360, 0),
							itemNames = new string[] { "ME_ENTER_TEXT" },
						}
					}
				},

				new GUIAsset("Prefabs/Application/UI/itemlabel") {
					className = "GUIInputPanel",
					offset = new Vector3(0, 150),
					space = new Vector3(0, 60),
					width = new Vector3(360, 0),
					directionType = GUIAsset.DirectionTypes.Down,

					labelNames = new[] { "ME_POS_Y" },

					element = new GUIAsset[] {
						new GUIAsset("Prefabs/Application/UI/inputfield") {
							className = "GUIInputField",

							offset = new Vector3(0, -60),
							width = new Vector3(360, 0),
							itemNames = new string[] { "ME_ENTER_TEXT" },
						}
					}
				},

				new GUIAsset("Prefabs/Application/UI/itemlabel") {
					className = "GUIInputPanel",
					offset = new Vector3(0, 150),
					space = new Vector3(0, 60),
					width = new Vector3(360, 0),
					directionType = GUIAsset.DirectionTypes.Down,

					labelNames = new[] { "ME_ROT_ANGLE" },

					element = new GUIAsset[] {
						new GUIAsset("Prefabs/Application/UI/inputfield") {
							className = "GUIInputField",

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
