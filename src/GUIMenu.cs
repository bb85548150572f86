/*
 * Dropdown-based menu entity built from a GUIAsset through Initialize. Initialize runs the two
 * handlers registered in the constructor in order. The first places the given item under the
 * parent object at the combined offset. The second sets the title, the action name, interactable
 * and the item lists, and hooks up selection. Selecting an item calls, through reflection, the
 * public method named by the asset's first action name on the parent entity. That call receives an
 * ActionData holding the current value and this menu.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using static GameSystem;
using UnityEngine.UI;

public class GUIMenu : GUICustumDropdown, IDisposable, IGUIDropDown<string>, IGUIEntity
{
	public static bool IsClonable()
	{
		return true;
	}

	string selectActionName;
	/// <summary>
	/// Slot 1 holds the names before the first empty entry, or all names if none is empty. Slot 0
	/// holds the names after it and stays null when no entry is empty.
	/// </summary>
	IEnumerable<string>[] itemNames = new IEnumerable<string>[2];

	enum ItemID
	{
		Title = 0
	}

	public class ActionData
	{
		public int arg;
		public GUIMenu menu;
	}

	GUIMenu()
	{
		initializeAction += data =>
		{
			RectTransform item = data.item;
			GameObject parentGameObject = data.parentGameObject;
			GUIAsset mi = data.asset;

			invalidate = mi.invalidate;

			selfItem = gameObject;
			parentItem = parentGameObject;

			childItem = new GameObject[1];
			RectTransform parent = parentGameObject.GetComponent<RectTransform>();

			// childItem has length 1, so this runs once, with the passed item as the only child.
			for (uint _item = 0; _item < childItem.Length; _item++)
			{
				GameObject childGameObject = item.gameObject;
				RectTransform child = childGameObject.GetComponent<RectTransform>();
				child.SetParent(parent);

				child.localPosition = mi.offset + data.offset;
				child.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				child.localRotation = item.localRotation;

				childItem[_item] = childGameObject;
			}
		};

		initializeAction += data =>
		{
			GUIAsset mi = data.asset;

			this.parentEntity = data.parentEntity;

			// The asset needs at least one label name and one action name.
			this.menuTitle = ConvertString(mi.labelNames[0]);
			selectActionName = mi.actionNames[0];
			this.interactable = mi.interactable;

			itemNames[1] = mi.itemNames;

			// Item が string.Empty の前から Option 一覧 として扱う
			for(int i = 0; i < mi.itemNames.Length; ++i)
			{
				if(mi.itemNames[i].Length != 0)
				{
					continue;
				}
				{
					string[] newItemNames = new string[i];
					for (int j = 0; j < newItemNames.Length; ++j)
					{
						newItemNames[j] = mi.itemNames[j];
					}
					itemNames[1] = newItemNames;
				}
				{
					string[] newItemNames = new string[mi.itemNames.Length - i - 1];
					int k = i + 1;
					for (int j = 0; k < mi.itemNames.Length; ++k, ++j)
					{
						newItemNames[j] = mi.itemNames[k];
					}
					itemNames[0] = newItemNames;
				}
				break;
			}

			SetItems(itemNames[1]);
			// The listener ignores both arguments and passes this.value instead. The method is
			// looked up by name on the parent's runtime type.
			AddListener((int arg, string s) =>
			{
				GUIMenubar parent = this.parentEntity as GUIMenubar;
				Type type = parent.GetType();
				MethodInfo method = type.GetMethod(selectActionName);
				method.Invoke(this.parentEntity, new object[] { new GUIMenu.ActionData() { arg = this.value, menu = this } });
			});
		};
	}

	public event InitializeAction initializeAction;

	public bool invalidate { get; set; }
	public GameObject canvas { get; set; }
	public GameObject selfItem { get; set; }
	public GameObject parentItem { get; set; }
	public GameObject[] childItem { get; set; }

	public IGUIEntity parentEntity { get; set; }
	public IGUIEntity[] childEntity { get; set; }
	public IGUIElement[] childElement { get; set; }

	Transform menuTitleTransform
	{
		get
		{
			// The title text is expected on the first child.
			return this.transform.GetChild((int)ItemID.Title);
		}
	}

	string menuTitle
	{
		get
		{
			Text menuTitleText = menuTitleTransform.GetComponent<Text>();
			return menuTitleText.text;
		}
		set
		{
			Text menuTitleText = menuTitleTransform.GetComponent<Text>();
			menuTitleText.text = value;
		}
	}

	public void Dispose()
	{
	}

	public virtual GameObject Initialize(GUIInitializeActionData data)
	{
		initializeAction(data);

		return selfItem;
	}

	/// <summary>
	/// Resets the selection to 0 and rebuilds options, running each name through Message.Get.
	/// </summary>
	public void SetItems(IEnumerable<string> items)
	{
		value = 0;
		options.Clear();
		foreach (string item in items)
		{
			options.Add(new UnityEngine.UI.Dropdown.OptionData(ConvertString(item)));
		}
	}

	protected string ConvertString(string s)
	{
		return Message.Get(s, SystemLanguage.Unknown);
	}

	public void SetItems(GUIParameter.MenuCommandTypeID id)
	{
		// The id's numeric value indexes itemNames, so only 0 and 1 are valid.
		SetItems(itemNames[(int)id]);
	}



	public static GUIMenu InstantiateEntity(RectTransform item)
	{
		return item.GetComponent<GUIMenu>();
	}

	/// <summary>
	/// Explicit interface property forwarding to Selectable.interactable.
	/// </summary>
	bool IGUIEntity.interactable
	{
		get
		{
			return base.interactable;
		}
		set
		{
			base.interactable = value;
		}
	}
}
