/*
 * An item-selection panel that builds a category dropdown when switched on and deletes its
 * elements when switched off. AddListener only stores the command, which is handed to the dropdown
 * on switch-on, so it must run before isOn is set to true. Request data is read from that
 * dropdown.
 */
using System.Collections;

//--------------------------------------------------------------------------
//機　能:アイテム選択ウィンドウ
//--------------------------------------------------------------------------

public class GUISelectItemPanel : GUIItemElementEntity<GUISelectItemPanel, string >, IGUIRequestData, IGUIActivePanel, IGUICommandListenerEntity {

	/// <summary>要素</summary>
	public enum ElementID
	{
		/// <summary>ドロップダウン</summary>
		DropDown = 0,
	}

	private GUICommand commands { get; set; }

	/// <summary>
	/// The dropdown is whatever sits in element slot 0; the cast yields null for any other type.
	/// </summary>
	public GUICategoryDropDown dropdown { get { return childElement[ 0 ] as GUICategoryDropDown; } }

	/// <summary>コンストラクタ</summary>
	public GUISelectItemPanel() { }


	/// <summary>表示設定を行う</summary>
	public bool isOn {
		set {
			//クリア時にサブウィンドウを削除する
			if( value ) {
				this.Instantiate<GUICategoryDropDown>();
				dropdown.AddListener( commands );
				dropdown.isOn = true;
			}
			else {
				DeleteElement();
			}
		}
	}

	public IEnumerable GetRequestData() {
		return dropdown.GetRequestData();
	}

	public void AddListener( GUICommand commands ) {
		this.commands = commands;
	}
}
