/*
 * Builds a dialog with a title, OK and Cancel buttons and three stacked text-entry panels, whose
 * labels and number of visible fields depend on the dialog type. SetInputField relabels the
 * dialog, shows the first fields, attaches a file-name character filter and fills initial texts.
 * GetRequestData then reads back the texts of the visible fields in panel order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;

public class GUIInputWindow : GUITitleWindow<GUIInputWindow>, IGUIButtonWindow, IGUIRequestData
{
	/// <summary>
	/// Indices into childEntity that follow the child order in GetDefaultPresetAsset: title 0, OK
	/// 1, Cancel 2, and input panels from 3, so InputField and NormalMax both mark where the panels
	/// start.
	/// </summary>
	public enum EntityID
	{
		Button_Ok = 1,
		Button_Cancel,
		NormalMax,
		InputField = NormalMax, 
	}

	public int buttonID { get { return (int)EntityID.Button_Ok; } }
	/// <summary>
	/// With the default preset's six children this is 6 - 3 = 3 input panels.
	/// </summary>
	public int inputFieldNum { get { return childEntity.Length - (int)EntityID.NormalMax; } }
	public int activeInputFieldNum { get; set; }

	/// <summary>
	/// Panel id 0 maps to childEntity[3] and id 2 to childEntity[5].
	/// </summary>
	public GUIPanel GetPanel(int id) { return childEntity[(int)EntityID.NormalMax + id] as GUIPanel; }
	public GUIInputPanel GetInputPanel(int id) { var parent = GetPanel(id); return parent.GetEntity<GUIInputPanel>(); }
	public string GetInputText(int id) { var inputPanel = GetInputPanel(id); return inputPanel.inputText; }
	/// <summary>
	/// With activeInputFieldNum 2 this returns the texts of panels 0 and 1 and ignores panel 2.
	/// </summary>
	public IEnumerable GetRequestData()
	{
		var obj = new string[activeInputFieldNum];
		for(int n = 0; n < activeInputFieldNum; n++)
			obj[n] = GetInputText(n);
		return obj;
	}

	/// <summary>
	/// id indexes the labelNames arrays of the title and of every input panel, hidden ones
	/// included. activeNum is stored because GetRequestData and the validator loop are bounded by
	/// it.
	/// </summary>
	void ChangeInputPanel(int id, int activeNum)
	{
		ChangeLabel(id);

		activeInputFieldNum = activeNum;
		for(int n = 0; n < inputFieldNum; n++)
		{
			var inputPanel = GetInputPanel(n);
			inputPanel.ChangeLabel(id);

			var panel = GetPanel(n);
			if (n < activeNum)
			    panel.SetActive(true);
			else
				panel.SetActive(false);
		}
	}
	/// <summary>
	/// The loop runs over the length of values, not the visible count, so texts can go into hidden
	/// panels. A null array changes nothing, and null entries keep that field's current text.
	/// </summary>
	void SetInputField(string[] values)
	{
		if (values == null) return;
		for(int n = 0; n < values.Length; n++)
		{
			var inputPanel = GetInputPanel(n);
			if (values[n] == null) continue;
			inputPanel.text = values[n];
		}
	}
	public void SetInputField(GUIParameter.InputWindowType type, int activeNum, string[] values)
    {
		ChangeInputPanel((int)type, activeNum);

		for (int n = 0; n < activeInputFieldNum; n++)
		{
			// && binds tighter than ||, so the loop always stops at field 2, and at field 1 for
			// any type but CreateStage. CreateStage filters fields 0 and 1; other types filter
			// only field 0.
			if (type != GUIParameter.InputWindowType.CreateStage && n == 1 || n == 2) break;

			var inputPanel = GetInputPanel(n);
			inputPanel.onValidateInput = OnValidateInput;
		}

		SetInputField(values);
    }
	/// <summary>
	/// Returning '\0' makes the Unity input field drop the typed character, so control characters
	/// and those in Path.GetInvalidFileNameChars are refused.
	/// </summary>
	char OnValidateInput(string text, int pos, char ch)
	{
		if (char.IsControl(ch)) return '\0';

		var invalidCharList = Path.GetInvalidFileNameChars ();
		foreach (var invalidChar in invalidCharList)
		{
			if (invalidChar == ch) return '\0';
		}
		return ch;
	}

	public static new GUIAsset GetDefaultPresetAsset()
	{
		// Child order here defines the EntityID indices, and each labelNames array is indexed by
		// the InputWindowType value passed to SetInputField.
		return new GUIAsset("Prefabs/Application/UI/panel") {
			className = "GUIInputWindow",

			width = new Vector3(840, 720),

			child = new GUIAsset[] {
				// title
				new GUIAsset("Prefabs/Application/UI/barlabel") {
					className = "GUITitlePanel",

					labelNames = new string[] { "ME_NEWSTG_TITLE", "ME_RENAME_TITLE", "ME_NEWARA_TITLE", "ME_MENU_01" },
				},

				// button.ok
				new GUIAsset("Prefabs/Application/UI/button") {
					className = "GUIButton",

					offsetType = GUIAsset.OffsetTypes.None,
					offset = new Vector3(-165, -300),
					space = new Vector3(30, 0),
							
					labelNames = new string[] { "DIALOG_DECIDE" },
				},

				// button.cancel
				new GUIAsset("Prefabs/Application/UI/button") {
					className = "GUIButton",

					offset = new Vector3(-165, -300),
					space = new Vector3(30, 0),
							
					labelNames = new string[] { "DIALOG_CANCEL" },
				},

				// input panel - stage
				new GUIAsset("Prefabs/Application/UI/panel") {
					className = "GUIPanel",
					offset = new Vector3(0, 180),
					width = new Vector3(780, 180),
					color = Color.clear,

					offsetType = GUIAsset.OffsetTypes.None,
							
					directionType = GUIAsset.DirectionTypes.Down,

					child = new[] {
						new GUIAsset("Prefabs/Application/UI/itemlabel") {
							className = "GUIInputPanel",
							offset = new Vector3(0, 30),

							labelNames = new string[] { "ME_NEW_STAGE_NAME", "ME_NEW_STAGE_NAME", "ME_NEW_AREA_NAME", "ME_NEW_STAGE_NAME" },

							child = new[] {
								new GUIAsset("Prefabs/Application/UI/inputfield") {
									className = "GUIInputField",

									offset = new Vector3(0, -60),

									itemNames = new string[] { "ME_ENTER_TEXT" },
								}
							}
						},
					}
				},
				
				// input panel - area
				new GUIAsset("Prefabs/Application/UI/panel") {
					className = "GUIPanel",
					offset = new Vector3(0, 180),
					width = new Vector3(780, 180),
					color = Color.clear,
							
					directionType = GUIAsset.DirectionTypes.Down,

					child = new[] {
						new GUIAsset("Prefabs/Application/UI/itemlabel") {
							className = "GUIInputPanel",
							offset = new Vector3(0, 30),

							labelNames = new string[] { "ME_NEW_FIRST_AREA_NAME", "ME_NEW_AUTHOR_NAME", string.Empty, "ME_NEW_AUTHOR_NAME" },

							child = new[] {
								new GUIAsset("Prefabs/Application/UI/inputfield") {
									className = "GUIInputField",

									offset = new Vector3(0, -60),

									itemNames = new string[] { "ME_ENTER_TEXT" },
								}
							}
						},
					}
				},

				// input panel - author
				new GUIAsset("Prefabs/Application/UI/panel") {
					className = "GUIPanel",
					offset = new Vector3(0, 180),
					width = new Vector3(780, 180),
					color = Color.clear,
							
					directionType = GUIAsset.DirectionTypes.Down,

					child = new[] {
						new GUIAsset("Prefabs/Application/UI/itemlabel") {
							// This third panel has a label only for type index 0.
							className = "GUIInputPanel",
							offset = new Vector3(0, 30),

							labelNames = new string[] { "ME_NEW_AUTHOR_NAME", string.Empty, string.Empty, string.Empty },

							child = new[] {
								new GUIAsset("Prefabs/Application/UI/inputfield") {
									className = "GUIInputField",

									offset = new Vector3(0, -60),

									itemNames = new string[] { "ME_ENTER_TEXT" },
								}
							}
						},
					}
				},
			}
		};
	}
}
