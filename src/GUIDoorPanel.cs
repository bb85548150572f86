/*
 * Edits a door's name, its paired exit door and its lock state through one input and two
 * drop-downs, all driven by the delegates in a GUICommand. Setup creates the three children at
 * FieledID indexes, and AddListener stores the commands and wires each child's change callback.
 * Turning isOn on pulls current values back through refill and getter delegates before showing the
 * controls. The preset command's callbacks write into a door parameter object, and choosing an
 * exit door also pairs the two doors in the stage builder. AddListener must run before isOn is
 * assigned either way, because both branches read commands.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIDoorPanel : GUIElementEntity<GUIDoorPanel>, IGUIActivePanel, IGUICommandListenerEntity
{
	/// <summary>
	/// Scratch list reused by the refill delegates in isOn; its contents after each call decide
	/// what is displayed.
	/// </summary>
	public List<string> doorList;

	public GUIDoorPanel()
	{
		doorList = new List<string>();
	}

	public GUIInputPanel inputPanel
	{
		get{ return this.GetEntity<GUIInputPanel>((int)FieledID.Name);}
	}

	public GUIDropDownPanel dropDownPanel
	{
		get{ return this.GetEntity<GUIDropDownPanel>((int)FieledID.List);}
	}

	public GUIDropDownPanel dropDownPanelLock
	{
		get{ return this.GetEntity<GUIDropDownPanel>((int)FieledID.Locked);}
	}

	public bool isOn
	{
		set
		{
			if(value)
			{
				// CommandID values index the array for one delegate type: Name (0) picks the first
				// list refill here, List (1) the second and ExitName (2) the third.
				var action1 = commands.GetCommand<System.Action<List<string>>>((int)CommandID.Name);
				action1.Invoke(doorList);
				if(doorList.Count > 0)
				{
					this.inputPanel.text = doorList[0];
				}

				var action2 = commands.GetCommand<System.Action<List<string>>>((int)CommandID.List);
				action2.Invoke(doorList);
				// The drop-down takes the whole refilled list with no empty check, unlike the name
				// input above.
				this.dropDownPanel.SetItems(doorList);

				var exitNameList = new List<string>(); 

				var action3 = commands.GetCommand<System.Action<List<string>>>((int)CommandID.ExitName);
				action3.Invoke(exitNameList);

				// Selects the row whose text equals the first exit name; for example, doorList A,
				// B, C with exit name B sets value 1. With no match or no exit name, the current
				// selection stays.
				if(exitNameList.Count > 0)
				{
					for(int i=0;i<doorList.Count;i++)
					{
						if(doorList[i] == exitNameList[0])
						{
							this.dropDownPanel.value = i;
							break;
						}
					}
				}

				{
					var lockList = new List<string>();
					// Row order matters: row 0 is unlocked and row 1 locked, matching the
					// Func<int> getter and the lock change callback, which treats 0 as unlocked
					// and any other value as locked.
					lockList.Add(Message.Get("ME_DOOR_UNLOCK", UnityEngine.SystemLanguage.Unknown));
					lockList.Add(Message.Get("ME_DOOR_LOCKED", UnityEngine.SystemLanguage.Unknown));

					this.dropDownPanelLock.SetItems(lockList);

					// CommandID.Name is 0 here, which selects the only Func<int> registered; it
					// returns 1 for a locked door and 0 otherwise.
					var action4 = commands.GetCommand<System.Func<int>>((int)CommandID.Name);
					this.dropDownPanelLock.value = action4.Invoke();
				}
			}
			this.inputPanel.isOn = value;
			// This runs on both branches, so the DoorType getter must be registered even when the
			// panel is being switched off.
			var actionParam = commands.GetCommand<System.Func<DoorEvent.DoorType>>();

			// isExit is true for every door type except PortalExit, and that type hides both
			// drop-downs even when the panel is on.
			var isExit = actionParam.Invoke() != DoorEvent.DoorType.PortalExit;

			this.dropDownPanel.SetActive(value && isExit);
			this.dropDownPanelLock.SetActive(value && isExit);
		}
	}

	public GUICommand commands { get; set; }

	/// <summary>
	/// Casting through object lets any Entity type be requested; the wrapper properties above fix
	/// which type each FieledID slot is read as.
	/// </summary>
	public  Entity GetEntity<Entity>(int id)
	{
		return (Entity)(System.Object)this.childElement[id];
	}

	public enum CommandID
	{
		Name,
		List,
		ExitName,
		DoorType,
		/// <summary>
		/// 終了宣言.
		/// </summary>
		Max,
	}

	public enum FieledID
	{
		Name,
		List,
		Locked,
		/// <summary>
		/// 終了宣言.
		/// </summary>
		Max,
	}

	class DeafultPresetCommand : GUIParameterInterfacePresetCommand
	{
		public static GUICommand GetDefaultPresetCommand()
		{
			// Callbacks are registered per delegate type, each in CommandID order where that
			// applies: one string listener for the name, three list refills, two drop-down change
			// callbacks (exit door, then lock), one lock getter and one door-type getter.
			return new GUICommand(
				//////////////////////////////////////////////////////////////////////
				//リスナーの登録
				new GUICommandParameter<UnityEngine.Events.UnityAction<string>>(
					(arg) => doorParameter.DoorName = arg
				),
				//リセット処理
				new GUICommandParameter<System.Action<List<string>>>(
					ResetItemObjectDoorName,ResetItemObjectDoorParameter,ResetItemObjectExitDoorName
				),
				new GUICommandParameter<System.Action<int,string>>(
					(arg,s) => 
					{
						// Records the chosen exit door name, then pairs this door with it in the
						// stage builder of the MapEditorApplication found through
						// GameSystem.ApplicationManager, keyed by this door's uniqueID.
						doorParameter.ExitDoorName = s;
						var application = GameSystem.ApplicationManager.FindApplication<MapEditorApplication>();
						SerializeDoorObject.SetPairDoor(application.stageBuilder,doorParameter.uniqueID,s);
					},
					(arg,s) => doorParameter.IsDoorLocked = (arg == 0 ? false : true)
				),
				//リセット処理
				new GUICommandParameter<System.Func<int>>(
					() => doorParameter.IsDoorLocked ? 1:0
				),
				new GUICommandParameter<System.Func<DoorEvent.DoorType>>(
					() => doorParameter.DoorType
				)
			);
		}
	}

	public override void Setup(GUIDoorPanel original, Transform parent)
	{
		base.Setup(original, parent);

		// Children go in at FieledID indexes Name, List and Locked, the same order as the asset's
		// child elements, so GetEntity and the wrapper properties can find them.
		this.Instantiate<GUIInputPanel>((int)FieledID.Name,3);
		this.Instantiate<GUIDropDownPanel>((int)FieledID.List,0);
		this.Instantiate<GUIDropDownPanel>((int)FieledID.Locked,0);
	}

	public void AddListener(GUICommand commands)
	{
		this.commands = commands;
		// The input gets every string listener at once, while each drop-down gets one change
		// callback by position: 0 for the exit door, 1 for the lock.
		this.inputPanel.AddListener(commands.GetCommandArray<UnityEngine.Events.UnityAction<string>>());
		this.dropDownPanel.AddChangeCommand(commands.GetCommand<System.Action<int,string>>(0));
		this.dropDownPanelLock.AddChangeCommand(commands.GetCommand<System.Action<int,string>>(1));
	}

	/// <summary>
	/// シーンやアセットデータベースにプレハブアセットがなかった場合のデフォルト引数セット。
	/// </summary>
	/// <returns><see cref="GUIAsset"/>.</returns>
	public static GUIAsset GetDefaultPresetAsset()
	{
		// Fallback layout: a 420 by 420 panel at offset (720, -725) with three 360-wide label rows
		// in FieledID order, one input field and then two drop-downs, each control 60 below its
		// label.
		var asset = new GUIAsset("Prefabs/Application/UI/panel");
		//////////////////////////////////////////////////////////////////////
		//システムから生成されるクラス型名。
		asset.className = "GUIDoorPanel";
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
					"INSPECTOR_DOOR_01", //ドアの名前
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
				className 	   = "GUIDropDownPanel",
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
					"INSPECTOR_DOOR_02", //出口のドアに設定
				},
				////////////////////////////////////////////////////
				//生成要素のGUI要素。
				element       = new GUIAsset[]{
					new GUIAsset("Prefabs/Application/UI/dropdown"){
						////////////////////////////////////////////////////
						//システムから生成されるクラス型名。
						className = "GUIDropDown",
						////////////////////////////////////////////////////
						//GUIDropDownPanelのオフセットタイプを参照する。
						offset    = new Vector3(0, -60),
						////////////////////////////////////////////////////
						//GUIDropDownPanelのサイズを参照する。
						width 	  = new Vector3(360, 0.0f),
					}
				}
			},
			//要素3**************************************************
			new GUIAsset("Prefabs/Application/UI/itemlabel"){
				////////////////////////////////////////////////////
				//システムから生成されるクラス型名。
				className 	   = "GUIDropDownPanel",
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
					"ME_DOOR_LOCK", //ドアの施錠状態
				},
				////////////////////////////////////////////////////
				//生成要素のGUI要素。
				element       = new GUIAsset[]{
					new GUIAsset("Prefabs/Application/UI/dropdown"){
						////////////////////////////////////////////////////
						//システムから生成されるクラス型名。
						className = "GUIDropDown",
						////////////////////////////////////////////////////
						//GUIDropDownPanelのオフセットタイプを参照する。
						offset    = new Vector3(0, -60),
						////////////////////////////////////////////////////
						//GUIDropDownPanelのサイズを参照する。
						width 	  = new Vector3(360, 0.0f),
					}
				}
			}
		};
		// The drop-downs carry no item names; their rows come from SetItems when isOn is switched
		// on.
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
