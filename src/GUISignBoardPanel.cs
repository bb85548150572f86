/*
 * A sign-board editor panel with a single script-name input. Setup creates the input in slot 0,
 * and AddListener stores the command and sends edits to signBoardParameter.ScriptName. Setting
 * isOn to true first pulls the current name through the list builder and then shows the input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 立て札表示パネル
/// </summary>
public class GUISignBoardPanel : GUIElementEntity<GUISignBoardPanel>, IGUIActivePanel, IGUICommandListenerEntity {
	/// <summary>
	/// Name is 0 both for the string listener and for the list builder, because each delegate type
	/// has exactly one entry in the preset command.
	/// </summary>
	public enum CommandID {
		Name,//スクリプト名
		Max,
	}
	public enum FieledID {
		Name,//スクリプト名
		Max
	}
	/// <summary>
	/// The list builder fills this list. Only its first entry reaches the input, and an empty list
	/// keeps the current text.
	/// </summary>
	public List<string> signBoardList;
	public GUICommand commands { get; set; }

	public GUISignBoardPanel() {
		signBoardList = new List<string>();
	}

	///===============================================================
	public bool isOn {
		set {
			if( value ) {
				////現在の値をセット
				var scriptNameStr = commands.GetCommand<Action<List<string>>>( ( int )CommandID.Name );
				scriptNameStr( signBoardList );
				if( 0 < signBoardList.Count ) { GetEntity<GUIInputPanel>( ( int )FieledID.Name ).text = signBoardList[ 0 ]; }
			}
			// Visibility is applied whether the value is true or false.
			GetEntity<GUIInputPanel>( ( int )FieledID.Name ).isOn = value;
		}
	}
	///================================================================
	public Entity GetEntity<Entity>( int id ) {
		// The cast through object lets any type argument compile. A wrong type or a missing slot
		// throws.
		return ( Entity )( object )childElement[ id ];
	}

	///=======================================================
	/// <summary>
	/// 要素の生成
	/// </summary>
	/// <param name="original">元</param>
	/// <param name="parent">親のトランスフォーム</param>
	public override void Setup( GUISignBoardPanel original, Transform parent ) {
		//親の要素を生成する
		base.Setup( original, parent );
		//スクリプト名
		Instantiate<GUIInputPanel>( ( int )FieledID.Name, 1 );
	}

	/// <summary>
	/// リスナー登録
	/// </summary>
	/// <param name="commands">コマンド</param>
	public void AddListener( GUICommand commands ) {
		// isOn reads the list builder through this stored command, so this must be called before
		// isOn is set to true.
		this.commands = commands;
		//アセットに紐づけた、リスナーへ登録する
		GetEntity<GUIInputPanel>( ( int )FieledID.Name ).AddListener( commands.GetCommand<UnityAction<string>>( ( int )CommandID.Name ) );
	}

	/// <summary>
	/// プレハブからアセットにデフォルト値を作る
	/// </summary>
	/// <returns></returns>
	public static GUIAsset GetDefaultPresetAsset() {
		var asset = new GUIAsset( "Prefabs/Application/UI/panel" );
		asset.className = typeof( GUISignBoardPanel ).Name;
		asset.offsetType = GUIAsset.OffsetTypes.None;

		asset.offset = new Vector3( 720, -725 );

		asset.width = new Vector3( 420, 420 );

		//スクリプト名 :文言が幅を持つ
		var childAsset4 = new GUIAsset( "Prefabs/Application/UI/itemlabel" );
		childAsset4.className = typeof( GUIInputPanel ).Name;
		// The one row is placed at (0, 160), with a 360-wide label and a matching input.
		childAsset4.offset = new Vector3( 0, 160 );
		childAsset4.space = new Vector3( 0, 60 );
		childAsset4.width = new Vector3( 360, 0 );
		childAsset4.directionType = GUIAsset.DirectionTypes.Down;
		childAsset4.labelNames = new String[] { "ME_SCRIPT_NAME" };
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
		// This row is the only child, which fits slot 0 as used by Setup and FieledID.Name.
		asset.element = new GUIAsset[] {
			childAsset4,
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

	/// <summary>立て札表示のコマンド登録</summary>
	private class DeafultPresetCommand : GUIParameterInterfacePresetCommand {
		public static GUICommand GetDefaultPresetCommand() {
			// There is one string listener and one list builder, and the panel requests index 0 of
			// each type.
			return new GUICommand(
				//リスナーのパラメータセット
				new GUICommandParameter<UnityAction<string>>(
				//文字列のスクリプト名
					( string arg ) => { signBoardParameter.ScriptName = arg; }
				),
				new GUICommandParameter<Action<List<string>>>(
					//スクリプト名リスト作成
					ResetItemObjectSignBoardScriptName
				)
			);
		}
	}
}
