/*
 * Filter panel that moves a cursor over the GUISelectableButton children of a root object and
 * turns the selected buttons into filter arrays. AttachRoot must run first: it collects the
 * buttons, marks the panel ready, and hides the cursor at index 0. The cursor is the root's
 * "Cursor" child, looked up on every access. Moving Down past the last button hides the cursor and
 * activates the panel itself, and Up from there returns to the last button. The three stage
 * getters match the names of selected button objects against enum names.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using static GameSystem;
using static SteamworksParameter;
using System;

public class GUISubscribeItemPanel : GUICustumButton, IGUICursorManager
{
	bool isSubscribed = false;

	string text
	{
		set
		{
			var textTransform = transform.Find("Text");
			var text = textTransform.gameObject.GetComponent<Text>();
			text.text = value;
		}
	}

	UnityEngine.UI.Image normalImage
	{
		get
		{
			var checkBoxTransform = transform.Find("Normal");
			return checkBoxTransform.GetComponent<UnityEngine.UI.Image>();
		}
	}

	public bool isReady
	{
		get;
		set;
	}
    
	/// <summary>
	/// Switches the panel text between two message keys. ToggleFilter sets it back to false.
	/// </summary>
	public bool isMoreSubscribed
	{
		get
		{
			return isSubscribed;
		}
		set
		{
			isSubscribed = value;
			if(value)
			{
				text = ConvertString("CM_FILTER_BUTTON_10");
			}
			else
			{
				text = ConvertString("CM_FILTER_BUTTON_00");
			}
		}
	}

	Transform rootTransform;
	GUISelectableButton[] filterButton;

	string ConvertString(string s)
	{
		return Message.Get(s, SystemLanguage.Unknown);
	}

	/// <summary>
	/// The panel counts as active exactly when the cursor is hidden, which isActivePanel reads
	/// back. The alphas of the "Normal" image and the panel image are swapped. Deactivating puts
	/// the cursor on the last button.
	/// </summary>
	void ActivatePanel(bool activate)
	{
		cursorActive = !activate;

        var panelImage = gameObject.GetComponent<UnityEngine.UI.Image>();

        if(activate)
		{
			normalImage.color = new Color(normalImage.color.r, normalImage.color.r, normalImage.color.r, 0);
			panelImage.color = new Color(panelImage.color.r, panelImage.color.r, panelImage.color.r, 1);
		}
		else
		{
			normalImage.color = new Color(normalImage.color.r, normalImage.color.r, normalImage.color.r, 1);
			panelImage.color = new Color(panelImage.color.r, panelImage.color.r, panelImage.color.r, 0);

			SetCursor(cursorMax);
		}
	}

	public void AttachRoot(GameObject root)
	{
		rootTransform = root.transform;

		//	全てのボタンの登録
		var guiButtonList = new List<GUISelectableButton>();
		for (int i = 0; i < root.transform.childCount; i++)
		{
			var child = root.transform.GetChild(i);
			var guiButton = child.gameObject.GetComponent<GUISelectableButton>();
			if (guiButton == null)
			{
				continue;
			}
			guiButtonList.Add(guiButton);
		}
		filterButton = guiButtonList.ToArray();

		isReady = true;

		//	初期化時にすべてのカーソルをOffにする
		{
			SetCursor(0);
			cursorActive = false;
		}
	}

	/// <summary>
	/// Copies the button's local position and its "Text" string onto the cursor. The index must be
	/// between 0 and cursorMax, a range the next and previous helpers keep by clamping.
	/// </summary>
	public void SetCursor(int index)
	{
		current = index;
		cursorTransform.localPosition = filterButton[index].transform.localPosition;

		var defaultText = filterButton[index].transform.Find("Text");
		var cursorText = cursorTransform.Find("Text");

		var defaultUIText = defaultText.GetComponent<Text>();
		var cursorUIText = cursorText.GetComponent<Text>();

		cursorUIText.text = defaultUIText.text;
	}

	public void SetNextCursor()
	{
		SetCursor(System.Math.Min(current + 1, cursorMax));
	}

	public void SetPrevCursor()
	{
		SetCursor(System.Math.Max(current - 1, 0));
	}

	/// <summary>
	/// Returns false when the input has nowhere to go: Up at index 0 with the cursor shown, or Down
	/// while the panel is already active. Other directions return true and change nothing. With
	/// three buttons, Down at index 2 activates the panel, and Up then returns the cursor to index
	/// 2.
	/// </summary>
	public bool OnInputDir(InputDir inputDir)
	{
		if (inputDir == InputDir.Up)
		{
			if (isActivePanel)
			{
				ActivatePanel(false);
			}
			else
			{
				if(current == 0)
				{
					return false;
				}
				SetPrevCursor();
			}
		}
		else if (inputDir == InputDir.Down)
		{
			if (current == cursorMax)
			{
				if (isActivePanel)
				{
					return false;
				}
				ActivatePanel(true);
			}
			else
			{
				SetNextCursor();
			}
		}
		return true;
	}

	public void ToggleFilter()
	{
		// Flips the button under the cursor, whether or not the cursor is shown.
		var toggleButton = filterButton[current];
		toggleButton.isSelected = !toggleButton.isSelected;
		isMoreSubscribed = false;
	}

	/// <summary>
	/// Passes exitCall to the GUIPressedButtonBehaviour on this object's Animator and clears
	/// isReady.
	/// </summary>
	public void RequestWorkShopItem(Action exitCall)
	{
		var animator = gameObject.GetComponent<Animator>();
		var buttonBehaviour = animator.GetBehaviour<GUIPressedButtonBehaviour>();
		buttonBehaviour.SetExitCall(exitCall);
		isReady = false;
    }

	#region Cursor
		public int current
		{
			get;
			set;
		}

		/// <summary>
		/// Index of the last button, or -1 when there are none.
		/// </summary>
		public int cursorMax
		{
			get
			{
				return filterButton.Length - 1;
			}
		}

		public RectTransform cursorTransform
		{
			get
			{
				return rootTransform.FindChild("Cursor") as RectTransform;
			}
		}

		public bool cursorActive
		{
			get
			{
				return cursorTransform.gameObject.activeSelf;
			}
			set
			{
				cursorTransform.gameObject.SetActive(value);
			}
		}
	#endregion


	public bool isActivePanel
	{
		get
		{
			return !cursorActive;
		}
	}

	/// <summary>
	/// Checks enum values 0 to 2 only. A value is added once if any selected button object is named
	/// after it, in enum order, so selected buttons named after values 2 and 0 give [0, 2]. Returns
	/// null rather than an empty array when none match.
	/// </summary>
	public SteamworksParameter.StageMode[] stageMode
	{
		get
		{
			var list = new List<SteamworksParameter.StageMode>();
			for (int i = 0; i < 3; i++)
			{
				var value = (SteamworksParameter.StageMode)i;
				foreach (var filterButton in filterButton)
				{
					if (!filterButton.isSelected)
					{
						continue;
					}
					if (filterButton.gameObject.name != value.ToString())
					{
						continue;
					}
					list.Add(value);
					break;
				}
			}
			return list.Count > 0 ? list.ToArray() : null;
		}
	}

	public SteamworksParameter.StageCategory[] stageCategory
	{
		get
		{
			var list = new List<SteamworksParameter.StageCategory>();
			for (int i = 0; i < 3; i++)
			{
				var value = (SteamworksParameter.StageCategory)i;
				foreach (var filterButton in filterButton)
				{
					if (!filterButton.isSelected)
					{
						continue;
					}
					if (filterButton.gameObject.name != value.ToString())
					{
						continue;
					}
					list.Add(value);
					break;
				}
			}
			return list.Count > 0 ? list.ToArray() : null;
		}
	}

	public SteamworksParameter.StageType[] stageType
	{
		get
		{
			var list = new List<SteamworksParameter.StageType>();
			for(int i = 0; i < 3; i++)
			{
				var value = (SteamworksParameter.StageType)i;
				foreach(var filterButton in filterButton)
				{
					if(!filterButton.isSelected)
					{
						continue;
					}
					if(filterButton.gameObject.name != value.ToString())
					{
						continue;
					}
					list.Add(value);
					break;
				}
			}
			return list.Count > 0 ? list.ToArray() : null;
		}
	}
}
