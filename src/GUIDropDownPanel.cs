/*
 * Wraps a single GUIDropDown child that Setup creates, passing its selected index, enabled flag,
 * items and change command straight to it. Every accessor looks the child up through
 * GetChildEntity, so it works only after Setup has run; the constructor also registers an
 * initialize action that calls SyncPanel.
 */
#define UNITY_ASSERTIONS
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>ドロップダウン欄</summary>
public class GUIDropDownPanel : GUILabelPanel<GUIDropDownPanel>
							  , IGUIDropDown<String>, IGUIActivePanel, IGUITemplateElement<GUIDropDownPanel>
{
	/// <summary>コンストラクタ</summary>
	public GUIDropDownPanel()
	{
		initializeAction += (GUIInitializeActionData data)
				=> { this.SyncPanel(true, false); };
	}

	/// <summary>ドロップダウン取得</summary>
	public GUIDropDown dropdown
	{
		get { return this.GetChildEntity<GUIDropDown>(); }
	}

	/// <summary>リストインデックス</summary>
	public int value
	{
		get { return this.dropdown.value; }
		set { this.dropdown.value = value; }
	}

	/// <summary>有効/無効アクセサ</summary>
	public bool isOn { set { this.dropdown.isOn = value; } }

	/// <summary>インスタンス生成</summary>
	public override GUIDropDownPanel Instantiate(Transform parent)
	{
		// The new entity's Setup gets this instance as its original, and Setup is what creates the
		// dropdown child.
		var result = InstantiateEntity(null);
		result.Setup(this, parent);
		return result;
	}

	/// <summary>初期化</summary>
	public override void Setup(GUIDropDownPanel original, Transform parent)
	{
		base.Setup(original, parent);
		this.Instantiate<GUIDropDown>();
	}

	/// <summary>リストボックスの変更コマンド</summary>
	public void AddChangeCommand(Action<int, String> command)
	{
		this.dropdown.AddChangeCommand(command);
	}

	/// <summary>リストボックスメニュー表示</summary>
	public void SetItems(IEnumerable<string> items)
	{
		this.dropdown.SetItems(items);
	}

	/// <summary>初期化処理</summary>
	void IGUITemplateElement<GUIDropDownPanel>.Initialize(Vector3 position, Vector3 scale, Quaternion rotation)
	{
		Initialize(position, scale, rotation);
	}
}
