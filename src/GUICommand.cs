/*
 * Holds UI callbacks grouped by delegate type and binds a data-device panel's two text inputs to
 * them. GUICommand indexes each parameter object by its actionType, and callers fetch either a
 * typed delegate array or one entry by position. GUIDataDevicePanel creates two input panels in
 * Setup and wires their change callbacks in AddListener. When switched on, it calls the refill
 * delegates to fill its shared list, then shows each input's first value. AddListener has to run
 * before isOn is set, because isOn reads the stored commands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GUICommand
{
	/// <summary>
	/// Every added parameter in insertion order, kept even when a later one with the same type
	/// replaces it in indexs.
	/// </summary>
	private List<IGUIListenerParameter>	actions;
	/// <summary>
	/// The last parameter added for each delegate type; a lookup by a type never added throws
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<Type, IGUIListenerParameter>	indexs;
	/// <summary>
	/// Null unless the constructor that takes child commands was used.
	/// </summary>
	private GUICommand[] childs;

	public GUICommand(params IGUIListenerParameter[] parameters)
	{
		actions = new List<IGUIListenerParameter>();
		indexs = new Dictionary<Type, IGUIListenerParameter>();
		foreach(var item in parameters)
		{
			Add(item);
		}
	}

	public GUICommand(GUICommand[] commands, params IGUIListenerParameter[] parameters) : this(parameters)
	{
		childs = commands;
	}

	public GUICommand[] GetChildCommand()
	{
		return childs;
	}

	public IEnumerable this[Type e]
	{
		get { return indexs[e].commands; }
	}

	/// <summary>
	/// Action here is a generic type parameter, not System.Action, so typeof(Action) is whatever
	/// delegate type the caller names; the as cast yields null when the stored commands are not an
	/// array of that type.
	/// </summary>
	public Action[] GetCommandArray<Action>()
	{
		return indexs[typeof(Action)].commands as Action[];
	}

	/// <summary>
	/// id is a position within the array for that one delegate type, so the same number can pick
	/// different callbacks under different types; an id outside the array throws
	/// IndexOutOfRangeException.
	/// </summary>
	public Action GetCommand<Action>(int id = 0)
	{
		var items = indexs[typeof(Action)].commands as Action[];
		return items[id];
	}
	public void Add(IGUIListenerParameter parameter)
	{
		actions.Add(parameter);
		// Assigning through the indexer rather than Add lets a second parameter of the same type
		// overwrite the first instead of throwing.
		indexs[parameter.actionType] = parameter;
	}
}

public class GUIDataDevicePanel : GUIElementEntity<GUIDataDevicePanel>, IGUIActivePanel, IGUICommandListenerEntity
{
	public List<string> dataDeviceList;

	public GUIDataDevicePanel()
	{
		dataDeviceList = new List<string>();
	}
	/// <summary>
	/// Turning on refills both inputs from the reset delegates before they are shown; turning off
	/// only hides both inputs.
	/// </summary>
	public bool isOn
	{
		set
		{
			if(value)
			{
				var action1 = commands.GetCommand<System.Action<List<string>>>((int)CommandID.ScriptName);
				// The same list instance is passed to both refill calls, so each Count check and
				// index 0 read sees whatever that call left in it; an empty list leaves the input
				// text unchanged.
				action1.Invoke(dataDeviceList);
				if(dataDeviceList.Count > 0)
				{
					GetEntity<GUIInputPanel>((int)FieledID.ScriptName).text = dataDeviceList[0];
				}
				
				var action2 = commands.GetCommand<System.Action<List<string>>>((int)CommandID.FlagName);
				action2.Invoke(dataDeviceList);
				if(dataDeviceList.Count > 0)
				{
					GetEntity<GUIInputPanel>((int)FieledID.FlagName).text = dataDeviceList[0];
				}
			}
			GetEntity<GUIInputPanel>((int)FieledID.ScriptName).isOn = value;
			GetEntity<GUIInputPanel>((int)FieledID.FlagName).isOn = value;
		}
	}

	public GUICommand commands { get; set; }

	public  Entity GetEntity<Entity>(int id)
	{
		// Casting through object lets any Entity type be requested; a child of another type at
		// that index throws InvalidCastException.
		return (Entity)(System.Object)this.childElement[id];
	}

	public enum CommandID
	{
		ScriptName,
		FlagName,
		/// <summary>
		/// 終了宣言.
		/// </summary>
		Max,
	}

	public enum FieledID
	{
		ScriptName,
		FlagName,
		/// <summary>
		/// 終了宣言.
		/// </summary>
		Max,
	}

	class DeafultPresetCommand : GUIParameterInterfacePresetCommand
	{
		/// <summary>
		/// Each GUICommandParameter holds its callbacks in CommandID order, so for both the string
		/// listeners and the list refills, index 0 is the script name and index 1 the flag name.
		/// </summary>
		public static GUICommand GetDefaultPresetCommand()
		{
			return new GUICommand(
				//////////////////////////////////////////////////////////////////////
				//リスナーの登録
				new GUICommandParameter<UnityEngine.Events.UnityAction<string>>(
					(arg) => dataDeviceParameter.ScriptName = arg,
					(arg) => dataDeviceParameter.ActiveScriptFlag = arg
				),
				//リセット処理
				new GUICommandParameter<System.Action<List<string>>>(
					ResetItemObjectDataDeviceScriptName,
					ResetItemObjectDataDeviceActiveScriptFlagName
				)
			);
		}
	}

	public override void Setup(GUIDataDevicePanel original, Transform parent)
	{
		base.Setup(original, parent);
		// Children are created at the FieledID indexes that GetEntity later reads, so these calls
		// must stay in step with the enum and with the order of the asset's child elements.
		this.Instantiate<GUIInputPanel>((int)FieledID.ScriptName, 2);
		this.Instantiate<GUIInputPanel>((int)FieledID.FlagName, 0);
	}

	public void AddListener(GUICommand commands)
	{
		// Stored first because isOn reads commands when the panel is switched on.
		this.commands = commands;
		this.GetEntity<GUIInputPanel>((int)FieledID.ScriptName).AddListener(commands.GetCommand<UnityEngine.Events.UnityAction<string>>((int)CommandID.ScriptName));
		this.GetEntity<GUIInputPanel>((int)FieledID.FlagName).AddListener(commands.GetCommand<UnityEngine.Events.UnityAction<string>>((int)CommandID.FlagName));
	}

	/// <summary>
	/// シーンやアセットデータベースにプレハブアセットがなかった場合のデフォルト引数セット。
	/// </summary>
	/// <returns><see cref="GUIAsset"/>.</returns>
	public static GUIAsset GetDefaultPresetAsset()
	{
		// Built when no prefab asset exists: a 420 by 420 panel at offset (720, -725). It holds
		// two 360-wide label rows, each with an input field 60 below it, listed in FieledID order
		// (script name, then flag name).
		var asset = new GUIAsset("Prefabs/Application/UI/panel");
		//////////////////////////////////////////////////////////////////////
		//システムから生成されるクラス型名。
		asset.className = "GUIDataDevicePanel";
		//////////////////////////////////////////////////////////////////////
		//位置 - 1
		//アセットにはオフセットタイプの設定、GUIパネルにはオフセット値の設定。
		asset.offsetType = GUIAsset.OffsetTypes.None;
		asset.offset  = new Vector3(720, -725.0f);
		/////////////////////////////////////////////////////////////////////
		//サイズ
		asset.width   = new Vector3(420, 420.0f);
		//======================================================================
		//子供の生成要素※名前に数字はつけないこと。
		asset.element = new GUIAsset[]{
			//要素1**************************************************
			new GUIAsset("Prefabs/Application/UI/itemlabel"){
				////////////////////////////////////////////////////
				//システムから生成されるクラス型名。
				className 	   = "GUIInputPanel",
				////////////////////////////////////////////////////
				//位置 - 2
				//生成要素はオフセットタイプ設定済み。オフセット座標のみ型に指定する。
				//この要素はアセットのオフセットタイプに依存する。
				offset 	   	   = new Vector3(0, 160.0f),
				////////////////////////////////////////////////////
				//Y軸方向に配置するためのスペース値。
				//空を調整することで、お互いの要素がかぶることを回避します。
				space 	   	 = new Vector3(0, 60),
				////////////////////////////////////////////////////
				//サイズ
				width      	 = new Vector3(360, 0.0f),
				////////////////////////////////////////////////////
				//スペースの要素配置方向タイプ。
				directionType = GUIAsset.DirectionTypes.Down,
				////////////////////////////////////////////////////
				//ラベルに表示する文字の配列。
				labelNames    = new string[]{
					"ME_SCRIPT_NAME",        //スクリプト名	
				},
				////////////////////////////////////////////////////
				//生成要素のGUI要素。
				element       = new GUIAsset[]{
					new GUIAsset("Prefabs/Application/UI/inputfield"){
						////////////////////////////////////////////////////
						//システムから生成される入力フィールドクラス型名。
						className = "GUIInputField",
						////////////////////////////////////////////////////
						//GUIInputPanelのオフセットタイプを参照する。
						offset    = new Vector3(0, -60),
						////////////////////////////////////////////////////
						//GUIInputPanelのサイズを参照する。
						width 	  = new Vector3(360, 0.0f),
						////////////////////////////////////////////////////
						//入力テキスト
						itemNames 	 = new string[]{"ME_ENTER_TEXT"}
					}
				}
			},
			//要素2**************************************************
			new GUIAsset("Prefabs/Application/UI/itemlabel"){
				////////////////////////////////////////////////////
				//システムから生成されるクラス型名。
				className 	   = "GUIInputPanel",
				////////////////////////////////////////////////////
				//位置 - 2
				//生成要素はオフセットタイプ設定済み。オフセット座標のみ型に指定する。
				//この要素はアセットのオフセットタイプに依存する。
				offset 	   	   = new Vector3(0, 160.0f),
				////////////////////////////////////////////////////
				//Y軸方向に配置するためのスペース値。
				//空を調整することで、お互いの要素がかぶることを回避します。
				space 	   	 = new Vector3(0, 60),
				////////////////////////////////////////////////////
				//サイズ
				width      	 = new Vector3(360, 0.0f),
				////////////////////////////////////////////////////
				//スペースの要素配置方向タイプ。
				directionType = GUIAsset.DirectionTypes.Down,
				////////////////////////////////////////////////////
				//ラベルに表示する文字の配列。
				labelNames    = new string[]{
					"ME_EVENT_FLAG", //フラグ名
				},
				////////////////////////////////////////////////////
				//生成要素のGUI要素。
				element       = new GUIAsset[]{
					new GUIAsset("Prefabs/Application/UI/inputfield"){
						////////////////////////////////////////////////////
						//システムから生成される入力フィールドクラス型名。
						className = "GUIInputField",
						////////////////////////////////////////////////////
						//GUIInputPanelのオフセットタイプを参照する。
						offset    = new Vector3(0, -60),
						////////////////////////////////////////////////////
						//GUIInputPanelのサイズを参照する。
						width 	  = new Vector3(360, 0.0f),
						////////////////////////////////////////////////////
						//入力テキスト
						itemNames 	 = new string[]{"ME_ENTER_TEXT"}
					}
				}
			}
		};
		return asset;
	}
	/// <summary>
	/// GUI登録コマンド。
	/// </summary>
	/// <returns>The default preset command.</returns>
	public static GUICommand GetDefaultPresetCommand()
	{
		return DeafultPresetCommand.GetDefaultPresetCommand();
	}
}
