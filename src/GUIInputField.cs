using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Text entry over a GUICustumInputField. The placeholder is the asset's first item name, and the
/// listeners get the text when editing ends.
/// </summary>
public class GUIInputField : GUIElementEntity<GUIInputField>, IGUIEventListener<UnityAction<string>>
{
	public GUIInputField()
	{
		initializeAction += data => {
			inputField.characterLimit = data.asset.characterLimit;
			placeHolder = ConvertString(data.asset.itemNames[0]);
		};
	}

	GUICustumInputField inputField
	{
		get { return selfItem.GetComponent<GUICustumInputField>(); }
	}

	public string placeHolder
	{
		get { return selfItem.transform.Find("Placeholder").GetComponent<Text>().text; }
		set { selfItem.transform.Find("Placeholder").GetComponent<Text>().text = value; }
	}

	/// <summary>Null for an empty field, as the input window's check expects.</summary>
	public string inputText
	{
		get { return inputField.text == string.Empty ? null : inputField.text; }
		set { inputField.text = value; }
	}

	public string text
	{
		get { return inputField.text; }
		set { inputField.text = value; }
	}

	public InputField.ContentType contentType
	{
		get { return inputField.contentType; }
		set { inputField.contentType = value; }
	}

	public InputField.OnValidateInput onValidateInput
	{
		get { return inputField.onValidateInput; }
		set { inputField.onValidateInput = value; }
	}

	public void AddListener(UnityAction<string> call)
	{
		inputField.onEndEdit.AddListener(call);
	}

	public void AddListener(IEnumerable<UnityAction<string>> calls)
	{
		foreach (var call in calls)
		{
			AddListener(call);
		}
	}
}
