/*
 * Holds the delegates the map builder side fills in for the GUI to call, plus properties that read
 * or write state of the running MapEditorApplication, several of them through reflection on its
 * non-public fields. Each access looks the application up again through FindApplication.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// マップビルダー側に依存するプロパティを最初に作成する用のクラス
/// </summary>
public class GUIMapEditorPropertyManager {
	public Action<string, string, string> CreateNewStageAction = null;
	
	public Action<string, string> SaveStageAction = null;
	
	public Action<string> CreateAreaAction = null;
	
	public Action PlayAction = null;
	
	public Action<string> LoadAction = null;
	
	public Action ChangeSelectMode = null;
	public Action<string> SelectItemID = null;

	public Action<int> ChangeAreaAction = null;

	public Action<string> ReplaceBlockObject = null;

	public Action<int> RemoveAreaAction = null;

	public Action<GUIParameter.MenuBarCommandType> CallTestPlay = null;

	public Action<string, bool> LoadStageAction = null;

	/// <summary>
	/// 作業中に切り替えが起きないようにロックをかける
	/// </summary>
	protected bool isActionRunning
	{
		set {
			Type type = typeof(MapEditorApplication);
			FieldInfo field = type.GetField("isActionRunning", BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
			// Write-only lock flag, stored into the editor's non-public isActionRunning field.
			field.SetValue(mapEditor, value);
		}
	}

	protected int editAreaId {
		get {
			Type type = typeof(MapEditorApplication);
			FieldInfo field = type.GetField("editAreaId", BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
			return (int)field.GetValue(mapEditor);
		}
	}
	
	protected StageBuilder stageBuilder { get { return mapEditor == null ? null : mapEditor.stageBuilder; } }
	
	protected string[] stageNameList { get { 
			List<string> strings = StageBuilder.GetStageNameList();
			// Builds a new array from StageBuilder's static list on each read.
			return strings.ToArray();
		} }
	
	protected string[] areaNameList { get {
			if (stageBuilder == null)
				return null;
			List<string> nameList = stageBuilder.GetAreaNameList();
			// Returns null, not an empty array, when there is no builder or no areas. A new array
			// is built on each read, so indices stay valid only for the list they were taken from.
			return nameList == null || nameList.Count < 1 ? null : nameList.ToArray();
		} }

	public static MapEditorApplication mapEditor { get { return GameSystem.ApplicationManager.FindApplication<MapEditorApplication>(); } }

	public static ParameterInterfaceBase itemParameter { get {
			Type type = typeof(MapEditorApplication);
			FieldInfo field = type.GetField("selectGroupInterface", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
			// The current selection, from the editor's non-public selectGroupInterface field; null
			// means nothing is selected, which callers use to choose between clearing and
			// rebuilding the tab panel.
			return (ParameterInterfaceBase)field.GetValue(mapEditor);
		}
	}

	public GUIMapEditorPropertyManager()
	{
	}
}
