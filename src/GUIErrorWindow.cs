/*
 * Shows a titled dialog with one confirm button and a message area that lists one line per error
 * number passed to SetMessage.
 */
#define UNITY_ASSERTIONS
using UnityEngine;

/// <summary>エラーウィンドウ</summary>
public class GUIErrorWindow : GUITitleWindow<GUIErrorWindow>, IGUIButtonWindow
{
	#region define

	/// <summary>フィールド配置番号</summary>
	public enum EntityID
	{
		/// <summary>
		/// Ok and Message equal the positions of the button and message label in the preset's child
		/// list, after the title at 0.
		/// </summary>
		Ok = 1,
		Message,
	}

	/// <summary>エラーメッセージ番号</summary>
	public enum ErrorID
	{
		/// <summary>
		/// The eleven values 0 to 10 index the strings SetMessage builds from ME_ERROR_00 to
		/// ME_ERROR_10, in the same order.
		/// </summary>
		Can_Not_Next = 0,
		Same_Name,
		Can_Not_Save,
		Can_Not_Load,
		Can_Not_Add_Aria,
		Last_Area,
		Not_StartPoint,
		Miss_StartPoint,
		Miss_Upload,
		Miss_GoalPoint,
		Miss_Door,
	}

	#endregion define

	/// <summary>コンストラクタ</summary>
	public GUIErrorWindow()
	{
		this.initializeAction += (GUIInitializeActionData data) => {};
	}

	/// <summary>ボタン押下時判断用番号</summary>
	public int buttonID
	{
		get { return (int)EntityID.Ok; }
	}
	
	/// <summary>メッセージ表示コンポーネント</summary>
	public GUIMessagePanel messagePanel
	{
		get { return this.childEntity[(int)EntityID.Message] as GUIMessagePanel; }
	}

	/// <summary>メッセージ設定</summary>
	public virtual void SetMessage(int []errorList)
	{
		// errorList must not be null, and each entry must be 0 to 10, or the lookup below throws
		// IndexOutOfRangeException.
		Debug.Log("Error:" + errorList.Length);
		var search = new string[]{
			ConvertString("ME_ERROR_00"),
			ConvertString("ME_ERROR_01"),
			ConvertString("ME_ERROR_02"),
			ConvertString("ME_ERROR_03"),
			ConvertString("ME_ERROR_04"),
			ConvertString("ME_ERROR_05"),
			ConvertString("ME_ERROR_06"),
			ConvertString("ME_ERROR_07"),
			ConvertString("ME_ERROR_08"),
			ConvertString("ME_ERROR_09"),
			ConvertString("ME_ERROR_10")
		};
		// A newline goes between entries but not after the last: [0, 2] gives the text for 0, a
		// newline, then the text for 2; an empty array gives an empty label.
		string keyString = string.Empty;
		for (int i = 0; i < errorList.Length; ++i)
		{
			var number = errorList[i];
			keyString += search[number];
			if (i == (errorList.Length - 1))
				break;
			keyString += "\n";
		}
		this.messagePanel.label = keyString;
	}

	/// <summary>プリセット</summary>
	public static GUIAsset GetDefaultPresetAsset()
	{
		// The window is 720 * 1.5 = 1080 wide, and the message label is 60 narrower at 1020.
		return new GUIAsset("Prefabs/Application/UI/panel")
		{
			className = typeof(GUIErrorWindow).Name,
			width = new Vector3((720.0f * 1.5f), 420.0f),
			child = new GUIAsset[]
			{
				new GUIAsset("Prefabs/Application/UI/barlabel")
				{
					className = typeof(GUITitlePanel).Name,
					labelNames = new string[] { "ME_CAUTION_TITLE" },
				},
				new GUIAsset("Prefabs/Application/UI/button")
				{
					className = typeof(GUIButton).Name,
					offsetType = GUIAsset.OffsetTypes.None,
					offset = new Vector3(0.0f, -150.0f),
					labelNames = new string[] { "DIALOG_DECIDE" },
				},
				new GUIAsset("Prefabs/Application/UI/messagelabel")
				{
					className = typeof(GUIMessagePanel).Name,
					offsetType = GUIAsset.OffsetTypes.None,
					width = new Vector3((720.0f * 1.5f) - 60.0f, 240.0f),
					textX = 40.0f,
				}
			}
		};
	}
}
