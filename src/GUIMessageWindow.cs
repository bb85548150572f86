/*
 * A titled window holding an OK button and a message panel. Once its children have initialized it
 * shows message 0, and SetMessage passes any message ID to the label panel in child slot 2.
 */
using UnityEngine;
using AnchorType = UnityEngine.RectTransform.Axis;

public class GUIMessageWindow : GUITitleWindow<GUIMessageWindow>, IGUIButtonWindow, IGUIMessageWindow
{
	/// <summary>要素</summary>
	public enum EntityID
	{
		/// <summary>OK</summary>
		Button_Ok = 1,
		/// <summary>メッセージパネル</summary>
		MessagePanel = 2,
	}

	#region Property

	/// <summary>OKボタンの選択ID</summary>
	public int buttonID
	{
		// The selection ID reported for OK is the Button_Ok value, 1.
		get{ return (int)EntityID.Button_Ok; }
	}

	/// <summary>ラベルパネル</summary>
	public IGUILabelPanel labelPanel {
		// Returns null when slot 2 holds something that is not a label panel.
		get { return childEntity[ (int)EntityID.MessagePanel ] as IGUILabelPanel; }
	}
	#endregion Property

	#region Constructor

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GUIMessageWindow( ){
		//子の初期化終了後に実行
		initializeAction += data => {
			SetMessage( 0 );
		};
	}
	#endregion Constructor

	#region Method

	/// <summary>
	/// メッセージ変更
	/// </summary>
	/// <param name="id">メッセージID</param>
	public virtual void SetMessage( int id ) {
		labelPanel.ChangeLabel( id );
	}
	#endregion Method
}
