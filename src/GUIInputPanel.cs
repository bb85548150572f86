/*
 * Wraps one GUIInputField child that Setup creates and passes its text, placeholder, content type,
 * validation and listeners to it. Each accessor looks the child up again, so it needs Setup to
 * have run first; the constructor registers an initialize action that calls SyncPanel. Unlike
 * GUIDropDownPanel, isOn here only stores the flag and does not reach the field.
 */
#define UNITY_ASSERTIONS
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>単純入力欄(入力欄だけN個を置くパターンが数パターンあるので共通化)</summary>
public class GUIInputPanel : GUILabelPanel<GUIInputPanel>
							  , IGUIEventListener<UnityAction<string>>, IGUIActivePanel, IGUITemplateElement<GUIInputPanel>
{
	/// <summary>コンストラクタ</summary>
	public GUIInputPanel()
	{
		initializeAction += (GUIInitializeActionData data)
				=> { this.SyncPanel(true, false); };
	}

	/// <summary>入力欄取得</summary>
	public GUIInputField inputField
	{
		get { return this.GetChildEntity<GUIInputField>(); }
	}

	/// <summary>プレースホルダ</summary>
	public string placeHolder
	{
		get { return this.inputField.placeHolder; }
		set { this.inputField.placeHolder = value; }
	}

	/// <summary>入力配列</summary>
	public string inputText
	{
		get { return this.inputField.inputText; }
		set { this.inputField.inputText = value; }
	}

	/// <summary>入力TYPE</summary>
	public UnityEngine.UI.InputField.ContentType contentType
	{
		get { return this.inputField.contentType; }
		set { this.inputField.contentType = value; }
	}

	/// <summary>入力チェック</summary>
	public UnityEngine.UI.InputField.OnValidateInput onValidateInput
	{
		get { return this.inputField.onValidateInput; }
		set { this.inputField.onValidateInput = value; }
	}

	/// <summary>テキスト</summary>
	public string text { get { return this.inputField.text; } set { this.inputField.text = value; } }

	/// <summary>有効/無効アクセサ</summary>
	public bool isOn { get; set; }

	/// <summary>インスタンス生成</summary>
	public override GUIInputPanel Instantiate(Transform parent)
	{
		// The new entity's Setup gets this instance as its original, and Setup is what creates the
		// input field child.
		var result = InstantiateEntity(null);
		result.Setup(this, parent);
		return result;
	}

	/// <summary>初期化</summary>
	public override void Setup(GUIInputPanel original, Transform parent)
	{
		base.Setup(original, parent);
		this.Instantiate<GUIInputField>();
	}

	/// <summary>リスナー登録</summary>
	public void AddListener(UnityAction<string> call)
	{
		// GUIDoorSwitchPanel uses this to send each field's typed text to its parameter setters.
		this.inputField.AddListener(call);
	}

	/// <summary>リスナー全登録</summary>
	public void AddListener(System.Collections.Generic.IEnumerable<UnityAction<string>> calls)
	{
		this.inputField.AddListener(calls);
	}

	/// <summary>初期化処理</summary>
	void IGUITemplateElement<GUIInputPanel>.Initialize(Vector3 position, Vector3 scale, Quaternion rotation)
	{
		Initialize(position, scale, rotation);
	}
}
