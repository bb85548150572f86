/*
 * Builds an editor panel with three text inputs and eight dropdowns that read and write a set of
 * door-switch values through a GUICommand of delegates. The delegates are grouped by type and each
 * group is indexed from zero, so the same number means different things in different groups;
 * GetDefaultPresetCommand builds the layout this class expects. Setup creates the eleven children
 * with ids in FieledID order. AddListener then stores the command and wires each child's change
 * handler. After that, isOn = true reads the current values back into the fields, using the public
 * doorList buffer for both script names and door lists.
 */
#define UNITY_ASSERTIONS
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>扉スイッチ板</summary>
public class GUIDoorSwitchPanel : GUIElementEntity<GUIDoorSwitchPanel>
                                , IGUIActivePanel, IGUICommandListenerEntity, IGUITemplateElement<GUIDoorSwitchPanel>
{
	#region define

	/// <summary>命令番号</summary>
	public enum CommandID
	{
		/// <summary>
		/// Only ExecTimes is referenced: as index 0 of the Func&lt;int&gt; group, it supplies the
		/// count shown when isOn is set to true.
		/// </summary>
		ExecTimes = 0,  /// 実行回数
		ExecDoor0,      /// 実行する扉0
		ExecDoor1,      /// 実行する扉1
		ExecDoor2,      /// 実行する扉2
		ExecDoor3,      /// 実行する扉3
		ExecDoorName0,  /// 実行する扉名0
		ExecDoorName1,  /// 実行する扉名1
		ExecDoorName2,  /// 実行する扉名2
		ExecDoorName3,  /// 実行する扉名3
		Max,
	}

	/// <summary>フィールド配置番号</summary>
	public enum FieledID
	{
		/// <summary>
		/// Child ids in the order Setup creates them and GetDefaultPresetAsset lists them; the id +
		/// 3 and id - 6 arithmetic in SetExecDoorItems and SetExecFocusItems depends on ExecDoor0
		/// being 3 and CameraFocus0 being 7.
		/// </summary>
		ExecTimes = 0,  /// 実行回数
		BeforeScript,   /// イベント名（笑顔）
		AfterScript,    /// イベント名（泣き顔）
		/// <summary>
		/// ExecDoor0 to ExecDoor3 are ids 3 to 6, the dropdowns SetExecDoorItems fills with door
		/// choices.
		/// </summary>
		ExecDoor0,      /// スイッチを実行する扉0
		ExecDoor1,      /// スイッチを実行する扉1
		ExecDoor2,      /// スイッチを実行する扉2
		ExecDoor3,      /// スイッチを実行する扉3
		/// <summary>
		/// CameraFocus0 to CameraFocus3 are ids 7 to 10, dropdowns whose OFF/ON index maps to a
		/// focus flag.
		/// </summary>
		CameraFocus0,   /// スイッチを実行する扉カメラフォーカス
		CameraFocus1,   /// スイッチを実行する扉カメラフォーカス
		CameraFocus2,   /// スイッチを実行する扉カメラフォーカス
		CameraFocus3,   /// スイッチを実行する扉カメラフォーカス
		/// <summary>
		/// Max is 11 and bounds the isOn loop that switches every dropdown from id 3 upward.
		/// </summary>
		Max,
	}

	/// <summary>プリセット命令</summary>
	private class DeafultPresetCommand : GUIParameterInterfacePresetCommand
	{
		/// <summary>
		/// UnityAction&lt;string&gt; 0-2 take typed text. Action&lt;List&lt;string&gt;&gt; 0-3 fill
		/// door choices, 4-7 give the current door names and 8-9 the two script names.
		/// Action&lt;int, string&gt; 0-3 store a chosen door name and 4-7 a focus flag.
		/// Func&lt;int&gt; 0 returns the count, and 1-4 return the focus flags as 0 or 1.
		/// </summary>
		public static GUICommand GetDefaultPresetCommand()
		{
			// The count setter uses int.Parse, so text that is not a whole number, such as an
			// empty field, throws FormatException inside that listener.
			return new GUICommand(
				new GUICommandParameter<UnityAction<string>>(
					(string arg) => { doorSwitchParameter.ExecTimes = int.Parse(arg); },                          /// 実行回数
					(string arg) => { doorSwitchParameter.BeforeScriptName = arg; },                              /// イベント名（笑顔）
					(string arg) => { doorSwitchParameter.AfterScriptName = arg; }                                /// イベント名（泣き顔）
				),
				new GUICommandParameter<Action<List<string>>>(
					ResetItemObjectExecDoorParameter, ResetItemObjectExecDoorParameter,
					ResetItemObjectExecDoorParameter, ResetItemObjectExecDoorParameter,   /// 実行する扉
					ResetItemObjectExecDoorName0, ResetItemObjectExecDoorName1,           /// 実行する扉名
					ResetItemObjectExecDoorName2, ResetItemObjectExecDoorName3,
					ResetItemObjectBeforeScriptName, ResetItemObjectAfterScriptName       /// イベント名
				),
				new GUICommandParameter<Action<int, string>>(
					(int arg, string s) => { doorSwitchParameter.ExecDoorName0 = s; },          /// 実行する扉名0
					(int arg, string s) => { doorSwitchParameter.ExecDoorName1 = s; },          /// 実行する扉名1
					(int arg, string s) => { doorSwitchParameter.ExecDoorName2 = s; },          /// 実行する扉名2
					(int arg, string s) => { doorSwitchParameter.ExecDoorName3 = s; },          /// 実行する扉名3
					(int arg, string s) => { doorSwitchParameter.ExecCameraFocus0 = (arg != 0); }, /// 実行する扉カメラフォーカス
					(int arg, string s) => { doorSwitchParameter.ExecCameraFocus1 = (arg != 0); }, /// 実行する扉カメラフォーカス
					(int arg, string s) => { doorSwitchParameter.ExecCameraFocus2 = (arg != 0); }, /// 実行する扉カメラフォーカス
					(int arg, string s) => { doorSwitchParameter.ExecCameraFocus3 = (arg != 0); }  /// 実行する扉カメラフォーカス
				),
				new GUICommandParameter<Func<int>>(
					() => { return doorSwitchParameter.ExecTimes; },          /// 実行回数
					() => { return doorSwitchParameter.ExecCameraFocus0 ? 1 : 0; }, /// 実行する扉カメラフォーカス
					() => { return doorSwitchParameter.ExecCameraFocus1 ? 1 : 0; }, /// 実行する扉カメラフォーカス
					() => { return doorSwitchParameter.ExecCameraFocus2 ? 1 : 0; }, /// 実行する扉カメラフォーカス
					() => { return doorSwitchParameter.ExecCameraFocus3 ? 1 : 0; }  /// 実行する扉カメラフォーカス
				)
			);
		}
	}

	#endregion define

	/// <summary>実行する扉スイッチの扉ターゲットリストバッファ</summary>
	public List<string> doorList = null;

	/// <summary>カンストラクタ</summary>
	public GUIDoorSwitchPanel()
	{
		// This one list is handed to the list-filling commands by isOn, first for the two script
		// names and then by SetExecDoorItems for each door.
		doorList = new List<string>();
	}

	/// <summary>ドロップダウンを得る</summary>
	public GUIDropDownPanel DropDownPanel(int id)
	{
		// Ids 3 to 10 hold dropdown panels; ids 0 to 2 hold input panels and would fail the cast
		// in GetEntity.
		return this.GetEntity<GUIDropDownPanel>(id);
	}

	/// <summary>実行する扉スイッチの扉をリストボックスにセットする</summary>
	private void SetExecDoorItems(int id)
	{
		// id is 0 to 3: list command id fills the shared buffer with door choices, which become
		// the items of dropdown id + 3.
		var getDoorList = this.commands.GetCommand<
							Action<List<string>>>(id);
		getDoorList(this.doorList);
		this.DropDownPanel(id + 3).SetItems(this.doorList);
		// A local list that shadows the field receives the current name from list command id + 4;
		// for id = 2 the choices come from command 2 and go to dropdown 5, and the name comes from
		// command 6.
		var doorList = new List<string>();
		var getDoorName = this.commands.GetCommand<
							Action<List<string>>>(id + 4);
		getDoorName(doorList);
		// When a name came back, the dropdown selects the first choice equal to it; with no match
		// or no name, its value is left unchanged.
		if (doorList.Count > 0)
		{
			for (int i = 0; i < this.doorList.Count; i++)
			{
				if (doorList[0] != this.doorList[i])
					continue;
				this.DropDownPanel(id + 3).value = i;
				break;
			}
		}
	}

	/// <summary>カメラフォーカスをリストボックスにセットする</summary>
	private void SetExecFocusItems(List<string> list, int id)
	{
		// id runs from CameraFocus0 (7) to CameraFocus3 (10), so id - 6 gives Func<int> indexes 1
		// to 4; for id = 9 the ExecCameraFocus2 getter sets the selection.
		this.DropDownPanel(id).SetItems(list);
		var getFocus = this.commands.GetCommand<
						Func<int>>(id - 6);
		// The getter returns 0 or 1, which picks the OFF or ON entry of the list built in isOn.
		this.DropDownPanel(id).value = getFocus();
	}

	/// <summary>有効/無効</summary>
	public bool isOn
	{
		set
		{
			// Loading values calls GetCommand, so AddListener must have stored a command first;
			// otherwise commands is null and a NullReferenceException follows. With false, only
			// the flags below are set.
			if (value == true) // 有効の場合
			{
				// コマンドから受けたデータを入力欄に表示
				var getDoorData = this.commands.GetCommand<
									Func<int>>((int)CommandID.ExecTimes);
				this.GetEntity<GUIInputPanel>((int)FieledID.ExecTimes).text
					= getDoorData().ToString();
				// List commands 8 and 9 give the before and after script names; a field's text
				// changes only when the list has an entry, and then shows the first one.
				var getDoor0 = this.commands.GetCommand<
								Action<List<string>>>(
							8);
				getDoor0(this.doorList); // コマンドからイベント名（笑顔）を受取る
				if (this.doorList.Count > 0)
					this.GetEntity<GUIInputPanel>((int)FieledID.BeforeScript).text = this.doorList[0]; // イベント名（笑顔）を表示
				var getDoor1 = this.commands.GetCommand<
							Action<List<string>>>(
						9);
				getDoor1(this.doorList); // コマンドからイベント名（泣き顔）を受取る
				if (this.doorList.Count > 0)
					this.GetEntity<GUIInputPanel>((int)FieledID.AfterScript).text = this.doorList[0]; // イベント名（泣き顔）を表示
				// The door dropdowns are filled after the script names, reusing the same doorList
				// buffer.
				for (int i = 0; i < 4; i++)
				{
					this.SetExecDoorItems(i); // ドアをドロップダウンに入れるための処理
				}
				var focusList = new List<string>();
				// The order is required: OFF must be index 0 and ON index 1, because the focus
				// setters treat 0 as false and any other value as true.
				focusList.Add(Message.Get("ME_SWITCH_FOCUS_OFF"));
				focusList.Add(Message.Get("ME_SWITCH_FOCUS_ON"));
				for (int i = 0; i < 4; i++)
				{
					this.SetExecFocusItems(focusList, (int)FieledID.CameraFocus0 + i); // ドロップダウンにONかOFFをいれるための処理
				}
			}
			// 上書きしないと生成時にチェックボックスがonの状態で表示されるため
			this.GetEntity<GUIInputPanel>((int)FieledID.ExecTimes).isOn = value;
			this.GetEntity<GUIInputPanel>((int)FieledID.BeforeScript).isOn = value;
			this.GetEntity<GUIInputPanel>((int)FieledID.AfterScript).isOn = value;
			// i runs from ExecDoor0 (3) to CameraFocus3 (10), covering all eight dropdowns;
			// GUIDropDownPanel passes the flag on to its dropdown, while GUIInputPanel only stores
			// it.
			for (int i = 3; i < (int)FieledID.Max; i++)
			{
				this.DropDownPanel(i).isOn = value;
			}
		}
	}

	/// <summary>命令ハンドリングインターフェースメソッド群</summary>
	public GUICommand commands { get; set; }

	/// <summary>子コンポーネント取得</summary>
	public new Entity GetEntity<Entity>(int id)
	{
		// Hides the base GetEntity and reads childElement directly; a child at id that is not of
		// type Entity fails with InvalidCastException.
		return (Entity)this.childElement[id];
	}

	/// <summary>初期化</summary>
	public override void Setup(GUIDoorSwitchPanel original, Transform parent)
	{
		// Ids follow FieledID, the same order as the entries of GetDefaultPresetAsset: three input
		// panels, then four door dropdowns, then four focus dropdowns.
		base.Setup(original, parent);
		Instantiate<GUIInputPanel>((int)FieledID.ExecTimes, (int)FieledID.Max);   /// 実行回数
		Instantiate<GUIInputPanel>((int)FieledID.BeforeScript);  /// イベント名（笑顔）
		Instantiate<GUIInputPanel>((int)FieledID.AfterScript);  /// イベント名（泣き顔）
		Instantiate<GUIDropDownPanel>((int)FieledID.ExecDoor0);  /// 実行する扉
		Instantiate<GUIDropDownPanel>((int)FieledID.ExecDoor1);  /// 実行する扉
		Instantiate<GUIDropDownPanel>((int)FieledID.ExecDoor2);  /// 実行する扉
		Instantiate<GUIDropDownPanel>((int)FieledID.ExecDoor3);  /// 実行する扉
		Instantiate<GUIDropDownPanel>((int)FieledID.CameraFocus0);  /// フォーカスの設定
		Instantiate<GUIDropDownPanel>((int)FieledID.CameraFocus1);  /// フォーカスの設定
		Instantiate<GUIDropDownPanel>((int)FieledID.CameraFocus2);  /// フォーカスの設定
		Instantiate<GUIDropDownPanel>((int)FieledID.CameraFocus3);  /// フォーカスの設定
	}

	/// <summary>リスナー登録</summary>
	public void AddListener(GUICommand commands)
	{
		// Stored for isOn. The three inputs get UnityAction<string> 0-2 and the eight dropdowns
		// get Action<int, string> 0-7. A door dropdown's handler keeps the string argument as the
		// door name; a focus dropdown's handler keeps whether the int argument is nonzero.
		this.commands = commands;
		this.GetEntity<GUIInputPanel>((int)FieledID.ExecTimes).AddListener( /// 実行回数
			commands.GetCommand<UnityAction<string>>(0));
		this.GetEntity<GUIInputPanel>((int)FieledID.BeforeScript).AddListener( /// イベント名（笑顔）
			commands.GetCommand<UnityAction<string>>(1));
		this.GetEntity<GUIInputPanel>((int)FieledID.AfterScript).AddListener( /// イベント名（泣き顔）
			commands.GetCommand<UnityAction<string>>(2));
		this.DropDownPanel((int)FieledID.ExecDoor0).AddChangeCommand( /// 実行する扉
			commands.GetCommand<Action<int, string>>(
							0));
		this.DropDownPanel((int)FieledID.ExecDoor1).AddChangeCommand( /// 実行する扉
			commands.GetCommand<Action<int, string>>(
							1));
		this.DropDownPanel((int)FieledID.ExecDoor2).AddChangeCommand( /// 実行する扉
			commands.GetCommand<Action<int, string>>(
							2));
		this.DropDownPanel((int)FieledID.ExecDoor3).AddChangeCommand( /// 実行する扉
			commands.GetCommand<Action<int, string>>(
							3));
		this.DropDownPanel((int)FieledID.CameraFocus0).AddChangeCommand( /// フォーカスの設定
			commands.GetCommand<Action<int, string>>(
							4));
		this.DropDownPanel((int)FieledID.CameraFocus1).AddChangeCommand( /// フォーカスの設定
			commands.GetCommand<Action<int, string>>(
							5));
		this.DropDownPanel((int)FieledID.CameraFocus2).AddChangeCommand( /// フォーカスの設定
			commands.GetCommand<Action<int, string>>(
							6));
		this.DropDownPanel((int)FieledID.CameraFocus3).AddChangeCommand( /// フォーカスの設定
			commands.GetCommand<Action<int, string>>(
							7));
	}

	/// <summary>プリセット</summary>
	public static GUIAsset GetDefaultPresetAsset()
	{
		// A 420 by 420 panel at (720, -725) holds eleven labelled rows in FieledID order. Each row
		// starts at y 630, steps 60 downward and is 144 * 2.5 = 360 wide, and it places its input
		// field or dropdown 60 below its label.
		return new GUIAsset("Prefabs/Application/UI/panel")
		{
			className = typeof(GUIDoorSwitchPanel).Name,
			offsetType = GUIAsset.OffsetTypes.None,
			offset = new Vector3(720.0f, -725.0f),
			width = new Vector3(420.0f, 420.0f),
			element = new GUIAsset[]
			{
				new GUIAsset("Prefabs/Application/UI/itemlabel")
				{
					className = typeof(GUIInputPanel).Name,
					offset = new Vector3(0.0f, 630.0f),
					space = new Vector3(0.0f, 60.0f),
					width = new Vector3(144.0f * 2.5f, 0.0f),
					directionType = GUIAsset.DirectionTypes.Down,
					labelNames = new string[] { "ME_SWITCH_COUNT" },
					element = new GUIAsset[]
					{
						new GUIAsset("Prefabs/Application/UI/inputfield")
						{
							className = typeof(GUIInputField).Name,
							offset = new Vector3(0.0f, -60.0f),
							width = new Vector3(144.0f * 2.5f, 0.0f),
							itemNames = new string[] { "ME_ENTER_TEXT" }
						}
					}
				},
				new GUIAsset("Prefabs/Application/UI/itemlabel")
				{
					className = typeof(GUIInputPanel).Name,
					offset = new Vector3(0.0f, 630.0f),
					space = new Vector3(0.0f, 60.0f),
					width = new Vector3(144.0f * 2.5f, 0.0f),
					directionType = GUIAsset.DirectionTypes.Down,
					labelNames = new string[] { "ME_SWITCH_EVENT_BEFORE" },
					element = new GUIAsset[]
					{
						new GUIAsset("Prefabs/Application/UI/inputfield")
						{
							className = typeof(GUIInputField).Name,
							offset = new Vector3(0.0f, -60.0f),
							width = new Vector3(144.0f * 2.5f, 0.0f),
							itemNames = new string[] { "ME_ENTER_TEXT" }
						}
					}
				},
				new GUIAsset("Prefabs/Application/UI/itemlabel")
				{
					className = typeof(GUIInputPanel).Name,
					offset = new Vector3(0.0f, 630.0f),
					space = new Vector3(0.0f, 60.0f),
					width = new Vector3(144.0f * 2.5f, 0.0f),
					directionType = GUIAsset.DirectionTypes.Down,
					labelNames = new string[] { "ME_SWITCH_EVENT_AFTER" },
					element = new GUIAsset[]
					{
						new GUIAsset("Prefabs/Application/UI/inputfield")
						{
							className = typeof(GUIInputField).Name,
							offset = new Vector3(0.0f, -60.0f),
							width = new Vector3(144.0f * 2.5f, 0.0f),
							itemNames = new string[] { "ME_ENTER_TEXT" }
						}
					}
				},
				new GUIAsset("Prefabs/Application/UI/itemlabel")
				{
					className = typeof(GUIDropDownPanel).Name,
					offset = new Vector3(0.0f, 630.0f),
					space = new Vector3(0.0f, 60.0f),
					width = new Vector3(144.0f * 2.5f, 0.0f),
					directionType = GUIAsset.DirectionTypes.Down,
					labelNames = new string[] { "ME_SWITCH_OBJECT_01" },
					element = new GUIAsset[]
					{
						new GUIAsset("Prefabs/Application/UI/dropdown")
						{
							className = typeof(GUIDropDown).Name,
							offset = new Vector3(0.0f, -60.0f),
							width = new Vector3(144.0f * 2.5f, 0.0f)
						}
					}
				},
				new GUIAsset("Prefabs/Application/UI/itemlabel")
				{
					className = typeof(GUIDropDownPanel).Name,
					offset = new Vector3(0.0f, 630.0f),
					space = new Vector3(0.0f, 60.0f),
					width = new Vector3(144.0f * 2.5f, 0.0f),
					directionType = GUIAsset.DirectionTypes.Down,
					labelNames = new string[] { "ME_SWITCH_OBJECT_02" },
					element = new GUIAsset[]
					{
						new GUIAsset("Prefabs/Application/UI/dropdown")
						{
							className = typeof(GUIDropDown).Name,
							offset = new Vector3(0.0f, -60.0f),
							width = new Vector3(144.0f * 2.5f, 0.0f)
						}
					}
				},
				new GUIAsset("Prefabs/Application/UI/itemlabel")
				{
					className = typeof(GUIDropDownPanel).Name,
					offset = new Vector3(0.0f, 630.0f),
					space = new Vector3(0.0f, 60.0f),
					width = new Vector3(144.0f * 2.5f, 0.0f),
					directionType = GUIAsset.DirectionTypes.Down,
					labelNames = new string[] { "ME_SWITCH_OBJECT_03" },
					element = new GUIAsset[]
					{
						new GUIAsset("Prefabs/Application/UI/dropdown")
						{
							className = typeof(GUIDropDown).Name,
							offset = new Vector3(0.0f, -60.0f),
							width = new Vector3(144.0f * 2.5f, 0.0f)
						}
					}
				},
				new GUIAsset("Prefabs/Application/UI/itemlabel")
				{
					className = typeof(GUIDropDownPanel).Name,
					offset = new Vector3(0.0f, 630.0f),
					space = new Vector3(0.0f, 60.0f),
					width = new Vector3(144.0f * 2.5f, 0.0f),
					directionType = GUIAsset.DirectionTypes.Down,
					labelNames = new string[] { "ME_SWITCH_OBJECT_04" },
					element = new GUIAsset[]
					{
						new GUIAsset("Prefabs/Application/UI/dropdown")
						{
							className = typeof(GUIDropDown).Name,
							offset = new Vector3(0.0f, -60.0f),
							width = new Vector3(144.0f * 2.5f, 0.0f)
						}
					}
				},
				new GUIAsset("Prefabs/Application/UI/itemlabel")
				{
					className = typeof(GUIDropDownPanel).Name,
					offset = new Vector3(0.0f, 630.0f),
					space = new Vector3(0.0f, 60.0f),
					width = new Vector3(144.0f * 2.5f, 0.0f),
					directionType = GUIAsset.DirectionTypes.Down,
					labelNames = new string[] { "ME_SWITCH_FOCUS_01" },
					element = new GUIAsset[]
					{
						new GUIAsset("Prefabs/Application/UI/dropdown")
						{
							className = typeof(GUIDropDown).Name,
							offset = new Vector3(0.0f, -60.0f),
							width = new Vector3(144.0f * 2.5f, 0.0f)
						}
					}
				},
				new GUIAsset("Prefabs/Application/UI/itemlabel")
				{
					className = typeof(GUIDropDownPanel).Name,
					offset = new Vector3(0.0f, 630.0f),
					space = new Vector3(0.0f, 60.0f),
					width = new Vector3(144.0f * 2.5f, 0.0f),
					directionType = GUIAsset.DirectionTypes.Down,
					labelNames = new string[] { "ME_SWITCH_FOCUS_02" },
					element = new GUIAsset[]
					{
						new GUIAsset("Prefabs/Application/UI/dropdown")
						{
							className = typeof(GUIDropDown).Name,
							offset = new Vector3(0.0f, -60.0f),
							width = new Vector3(144.0f * 2.5f, 0.0f)
						}
					}
				},
				new GUIAsset("Prefabs/Application/UI/itemlabel")
				{
					className = typeof(GUIDropDownPanel).Name,
					offset = new Vector3(0.0f, 630.0f),
					space = new Vector3(0.0f, 60.0f),
					width = new Vector3(144.0f * 2.5f, 0.0f),
					directionType = GUIAsset.DirectionTypes.Down,
					labelNames = new string[] { "ME_SWITCH_FOCUS_03" },
					element = new GUIAsset[]
					{
						new GUIAsset("Prefabs/Application/UI/dropdown")
						{
							className = typeof(GUIDropDown).Name,
							offset = new Vector3(0.0f, -60.0f),
							width = new Vector3(144.0f * 2.5f, 0.0f)
						}
					}
				},
				new GUIAsset("Prefabs/Application/UI/itemlabel")
				{
					className = typeof(GUIDropDownPanel).Name,
					offset = new Vector3(0.0f, 630.0f),
					space = new Vector3(0.0f, 60.0f),
					width = new Vector3(144.0f * 2.5f, 0.0f),
					directionType = GUIAsset.DirectionTypes.Down,
					labelNames = new string[] { "ME_SWITCH_FOCUS_04" },
					element = new GUIAsset[]
					{
						new GUIAsset("Prefabs/Application/UI/dropdown")
						{
							className = typeof(GUIDropDown).Name,
							offset = new Vector3(0.0f, -60.0f),
							width = new Vector3(144.0f * 2.5f, 0.0f)
						}
					}
				}
			}
		};
	}

	/// <summary>プリセット</summary>
	public static GUICommand GetDefaultPresetCommand()
	{
		// Builds a new GUICommand on each call, so panels given separate calls do not share a
		// command object.
		return DeafultPresetCommand.GetDefaultPresetCommand();
	}

	/// <summary>初期化処理</summary>
	void IGUITemplateElement<GUIDoorSwitchPanel>.Initialize(Vector3 position, Vector3 scale, Quaternion rotation)
	{
		// Forwards the explicit interface method to the inherited Initialize.
		Initialize(position, scale, rotation);
	}
}
