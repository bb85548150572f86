/*
 * An editor panel for a script event's settings: X and Y width inputs, a script name input, a
 * vanish-flag name input and an event-bar dropdown. Setup builds the five children in FieledID
 * slot order. AddListener stores the GUICommand and wires each child's edits to its delegates.
 * Setting isOn to true reads the current values back through the same command before showing the
 * children. The nested preset command binds every delegate to scriptEventParameter, so edits and
 * refreshes touch the same settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

///====================================================
/// <summary>
/// スクリプトイベント表示パネル
/// </summary>
public class GUIScriptEventPanel : GUIElementEntity<GUIScriptEventPanel>, IGUIActivePanel, IGUICommandListenerEntity {

	/// <summary>
	/// Each value is a delegate's position within its delegate type's group in the preset command.
	/// For example, WidY is 1 both for the second string listener and for the second float getter.
	/// </summary>
	public enum CommandID
	{
		WidX,//X幅
		WidY,//Y幅
		Name,//スクリプト名
		FlagName,//消失フラグ名
		Max,
	}
	/// <summary>
	/// These are the child slots that Setup fills and GetEntity reads; slot 4 holds the event-bar
	/// dropdown.
	/// </summary>
	public enum FieledID
	{
		WidX,
		WidY,
		Name,
		FlagName,
		List,
		Max
	}
	/// <summary>
	/// The name-list callbacks in isOn receive this list, and only its first entry is displayed.
	/// </summary>
	public List<string> scriptEventList;
	public GUICommand commands { get; set; }

	public GUIDropDownPanel dropDownPanel { get { return GetEntity<GUIDropDownPanel>( ( int )FieledID.List ); } }

	public GUIScriptEventPanel(){
		scriptEventList = new List<string>();
	}

	///===============================================================
	public bool isOn{
		// Turning on refreshes every field from the current values and then shows them. Turning
		// off skips the refresh and only hides the five children.
		set {
			if( value ) {
				//現在の値をセット
				var wid_x = commands.GetCommand<Func<float>>( ( int )CommandID.WidX );
				GetEntity<GUIInputPanel>( ( int )FieledID.WidX ).text = wid_x().ToString();
				//現在の値をセット
				var wid_y = commands.GetCommand<Func<float>>( ( int )CommandID.WidY );
				GetEntity<GUIInputPanel>( ( int )FieledID.WidY ).text = wid_y().ToString();
				////現在の値をセット
				var scriptNameStr = commands.GetCommand<Action<List<string>>>( 0 );
				scriptNameStr( scriptEventList );
				// An empty list leaves the input's existing text as it was.
				if( 0 < scriptEventList.Count ) { GetEntity<GUIInputPanel>( ( int )FieledID.Name ).text = scriptEventList[ 0 ]; }
				//現在の値をセット
				var flagNameStr = commands.GetCommand<Action<List<string>>>( 1 );
				// The flag-name builder receives the same list object, and again only its first
				// entry is shown.
				flagNameStr( scriptEventList );
				if( 0 < scriptEventList.Count ) { GetEntity<GUIInputPanel>( ( int )FieledID.FlagName ).text = scriptEventList[ 0 ]; }
				//現在の値をセット
				var itemList = new List<string>();
				// Item order matters: dropdown index 0 is the enable text and 1 the disable text.
				// This matches the preset getter, which returns 1 when the event bar is disabled.
				itemList.Add( Message.Get( "ME_ENABLE" ) );
				itemList.Add( Message.Get( "ME_DISABLE" ) );
				dropDownPanel.SetItems( itemList );
				var dropValue = commands.GetCommand<Func<int>>( 0 );
				dropDownPanel.value = dropValue();
			}
			GetEntity<GUIInputPanel>( ( int )FieledID.WidX ).isOn = value;
			GetEntity<GUIInputPanel>( ( int )FieledID.WidY ).isOn = value;
			GetEntity<GUIInputPanel>( ( int )FieledID.Name ).isOn = value;
			GetEntity<GUIInputPanel>( ( int )FieledID.FlagName ).isOn = value;
			dropDownPanel.isOn = value;
		}
	}
	///================================================================
	public Entity GetEntity<Entity>( int id ) {
		// The cast through object lets any type argument compile. A wrong type or a slot outside
		// childElement throws.
		return( Entity )( object )childElement[ id ];
	}

	///=======================================================
	/// <summary>
	/// 要素の生成
	/// </summary>
	/// <param name="original">元</param>
	/// <param name="parent">親のトランスフォーム</param>
	public override void Setup( GUIScriptEventPanel original, Transform parent ) {
		//親の要素を生成する
		base.Setup( original, parent );
		//X幅
		Instantiate<GUIInputPanel>( ( int )FieledID.WidX, 5 );
		//Y幅
		Instantiate<GUIInputPanel>( ( int )FieledID.WidY, 0 );
		//スクリプト名
		Instantiate<GUIInputPanel>( ( int )FieledID.Name, 0 );
		//消失フラグ名
		Instantiate<GUIInputPanel>( ( int )FieledID.FlagName, 0 );
		//バー表示
		Instantiate<GUIDropDownPanel>( ( int )FieledID.List, 0 );
		
	}

	/// <summary>
	/// リスナー登録
	/// </summary>
	/// <param name="commands">コマンド</param>
	public void AddListener( GUICommand commands ) {
		// isOn reads the getters and list builders through this stored command, so this must run
		// before isOn is set to true.
		this.commands = commands;
		//アセットに紐づけた、リスナーへ登録する
		GetEntity<GUIInputPanel>( ( int )FieledID.WidX ).AddListener( commands.GetCommand<UnityAction<string>>( ( int )CommandID.WidX ) );
		GetEntity<GUIInputPanel>( ( int )FieledID.WidY ).AddListener( commands.GetCommand<UnityAction<string>>( ( int )CommandID.WidY ) );
		GetEntity<GUIInputPanel>( ( int )FieledID.Name ).AddListener( commands.GetCommand<UnityAction<string>>( ( int )CommandID.Name ) );
		GetEntity<GUIInputPanel>( ( int )FieledID.FlagName ).AddListener( commands.GetCommand<UnityAction<string>>( ( int )CommandID.FlagName ) );
		// The dropdown gets the only Action<int, string> delegate, which sets the bar flag from
		// the chosen index.
		dropDownPanel.AddChangeCommand( commands.GetCommand<Action<int, string>>( 0 ) );
	}
	// ===============================================================
	/// <summary>
	/// プレハブからアセットにデフォルト値を作る
	/// </summary>
	/// <returns></returns>
	public static GUIAsset GetDefaultPresetAsset() {
		// The root panel sits at (720, -725), has no offset type and is 420 by 420.
		var asset = new GUIAsset( "Prefabs/Application/UI/panel" );
		asset.className = typeof( GUIScriptEventPanel ).Name;
		asset.offsetType = GUIAsset.OffsetTypes.None;

		asset.offset = new Vector3( 720, -725 );

		asset.width = new Vector3( 420, 420 );

		//子ラベルのアセットを作る
		//X幅 :文言が幅を持つ
		var childAsset1 = new GUIAsset( "Prefabs/Application/UI/itemlabel" );
		childAsset1.className = typeof( GUIInputPanel ).Name;
		childAsset1.offset = new Vector3( -90, 220 );
		childAsset1.space = new Vector3( 0, 60 );
		childAsset1.width = new Vector3( 180, 0 );
		childAsset1.directionType = GUIAsset.DirectionTypes.Right;
		childAsset1.labelNames = new String[] { "ME_WID_X" };
		{
			//表記
			var ChildAssetE1 = new GUIAsset( "Prefabs/Application/UI/inputfield" );
			ChildAssetE1.className = typeof( GUIInputField ).Name;
			ChildAssetE1.offset = new Vector3( 0, -60 );
			ChildAssetE1.width = new Vector3( 180, 0 );
			ChildAssetE1.itemNames = new String[] { "ME_ENTER_TEXT" };

			childAsset1.element = new GUIAsset[] {
				ChildAssetE1 
			};
		}
		//Y幅 :文言が幅を持つ
		var childAsset2 = new GUIAsset( "Prefabs/Application/UI/itemlabel" );
		childAsset2.className = typeof( GUIInputPanel ).Name;
		childAsset2.offset = new Vector3( -90, 220 );
		childAsset2.space = new Vector3( 0, 60 );
		childAsset2.width = new Vector3( 180, 0 );
		childAsset2.directionType = GUIAsset.DirectionTypes.Down;
		childAsset2.labelNames = new String[] { "ME_WID_Y" };
		{
			//表記
			var ChildAssetE1 = new GUIAsset( "Prefabs/Application/UI/inputfield" );
			ChildAssetE1.className = typeof( GUIInputField ).Name;
			ChildAssetE1.offset = new Vector3( 0, -60 );
			ChildAssetE1.width = new Vector3( 180, 0 );
			ChildAssetE1.itemNames = new String[] { "ME_ENTER_TEXT" };

			childAsset2.element = new GUIAsset[] {
				ChildAssetE1 
			};
		}
		//スクリプト名 :文言が幅を持つ
		var childAsset3 = new GUIAsset( "Prefabs/Application/UI/itemlabel" );
		childAsset3.className = typeof( GUIInputPanel ).Name;
		childAsset3.offset = new Vector3( -180, 220 );
		childAsset3.space = new Vector3( 0, 60 );
		// The name, flag and bar rows are 360 wide, twice the 180 of the width rows, and each
		// inner field matches its row.
		childAsset3.width = new Vector3( 360, 0 );
		childAsset3.directionType = GUIAsset.DirectionTypes.Down;
		childAsset3.labelNames = new String[] { "ME_SCRIPT_NAME" };
		{
			//表記
			var ChildAssetE1 = new GUIAsset( "Prefabs/Application/UI/inputfield" );
			ChildAssetE1.className = typeof( GUIInputField ).Name;
			ChildAssetE1.offset = new Vector3( 0, -60 );
			ChildAssetE1.width = new Vector3( 360, 0 );
			ChildAssetE1.itemNames = new String[] { "ME_ENTER_TEXT" };

			childAsset3.element = new GUIAsset[] {
				ChildAssetE1 
			};
		}
		//消失フラグ名 :文言が幅を持つ
		var childAsset4 = new GUIAsset( "Prefabs/Application/UI/itemlabel" );
		childAsset4.className = typeof( GUIInputPanel ).Name;
		childAsset4.offset = new Vector3( -180, 220 );
		childAsset4.space = new Vector3( 0, 60 );
		childAsset4.width = new Vector3( 360, 0 );
		childAsset4.directionType = GUIAsset.DirectionTypes.Down;
		childAsset4.labelNames = new String[] { "ME_EVENT_FLAG" };
		{
			//表記
			var ChildAssetE1 = new GUIAsset( "Prefabs/Application/UI/inputfield" );
			ChildAssetE1.className = typeof( GUIInputField ).Name;
			ChildAssetE1.offset = new Vector3( 0, -60 );
			ChildAssetE1.width = new Vector3( 360, 0 );
			ChildAssetE1.itemNames = new String[] { "ME_ENTER_TEXT" };

			childAsset4.element = new GUIAsset[] {
				ChildAssetE1 
			};
		}
		//バー表示 :文言が幅を持つ
		var childAsset5 = new GUIAsset( "Prefabs/Application/UI/itemlabel" );
		// The bar row reuses the itemlabel prefab but has the dropdown class and a dropdown inner
		// element, and it sets no item names.
		childAsset5.className = typeof( GUIDropDownPanel ).Name;
		childAsset5.offset = new Vector3( -180, 220 );
		childAsset5.space = new Vector3( 0, 60 );
		childAsset5.width = new Vector3( 360, 0 );
		childAsset5.directionType = GUIAsset.DirectionTypes.Down;
		childAsset5.labelNames = new String[] { "ME_EVENT_BAR" };
		{
			//表記
			var ChildAssetE1 = new GUIAsset( "Prefabs/Application/UI/dropdown" );
			ChildAssetE1.className = typeof( GUIDropDown ).Name;
			ChildAssetE1.offset = new Vector3( 0, -60 );
			ChildAssetE1.width = new Vector3( 360, 0 );
			childAsset5.element = new GUIAsset[] {
				ChildAssetE1
			};
		}
		// The rows are listed in the same order as FieledID: X width, Y width, script name, flag
		// name, dropdown.
		asset.element = new GUIAsset[] {
			childAsset1,
			childAsset2,
			childAsset3,
			childAsset4,
			childAsset5,
		};

		return asset;
	}

	/// <summary>
	/// デフォルトのコマンドを作る
	/// </summary>
	/// <returns></returns>
	public static GUICommand GetDefaultPresetCommand() {
		return DeafultPresetCommand.GetDefaultPresetCommand();
	}

	/// <summary>スクリプトイベント表示のコマンド登録</summary>
	private class DeafultPresetCommand : GUIParameterInterfacePresetCommand
	{
		public static GUICommand GetDefaultPresetCommand() {
			// The panel asks for each delegate by type and by its position within that type's
			// group below.
			return new GUICommand(
				//リスナーのパラメータセット
				new GUICommandParameter<UnityAction<string>>(
					//ウィンドウ幅X要素
					( string arg ) => {
					float x;
					// Text that does not parse as a float is ignored, keeping the old size.
					// Entering "300" with a size of (420, 420) gives (300, 420).
					if( !float.TryParse( arg, out x ) ) { return; }
					scriptEventParameter.Size = new Vector2( x, scriptEventParameter.Size.y );
				},
					//ウィンドウ幅Y要素
					( string arg ) => {
					float y;
					if( !float.TryParse( arg, out y ) ) { return; }
						// Only y changes, so "250" turns (300, 420) into (300, 250).
						scriptEventParameter.Size = new Vector2( scriptEventParameter.Size.x, y );
					},
					//文字列のスクリプト名
					( string arg ) => { scriptEventParameter.ScriptName = arg; },
					//消失フラグ
					( string arg ) => { scriptEventParameter.VanishFlagName = arg; }
				),
				new GUICommandParameter<Action<List<string>>>(
					//スクリプト名リスト作成
					ResetItemObjectScriptName,
					//消失フラグ名リスト作成
					ResetItemObjectVanishFlagName
				),
				new GUICommandParameter<Action<int, string>>(
					//バー有効
					( int arg, string str ) => { scriptEventParameter.IsDisableEventBar = arg != 0 ? true : false; }
				),
				//floatのパラメータセット
				new GUICommandParameter<Func<float>>(
					//ウィンドウ幅X要素
					( ) => {
						return scriptEventParameter.Size.x;
					},
					//ウィンドウ幅Y要素
					( ) => {
						return scriptEventParameter.Size.y;
					}
				),
				//intのパラメータセット
				new GUICommandParameter<Func<int>>(
					//バー無効フラグ
					( ) => {
						// This is the inverse of the dropdown handler: a disabled bar reads back
						// as 1, which selects the disable item.
						return scriptEventParameter.IsDisableEventBar ? 1 : 0;
					}
				)
			);
		}
	}
}
