using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Input of the stage editor. Mouse presses, releases and the wheel go to the editor's handlers,
/// which report back through SetMouseButton and EditorZoom the ones made over the editing area;
/// the held buttons then drive the action hooks.
/// Edit mode: left puts and grows (N held: nanomachine marks, C held: skill-chip marks), right
/// erases. Select mode: left selects (Shift adds, Alt takes background objects only) and moves
/// (Ctrl: off the grid), right rotates. Middle drags the map. Keys: arrows scroll, Ctrl+Z undo,
/// Ctrl+Y redo, Delete removes the selection, F5 plays or stops, Escape ends.
/// </summary>
public class MapEditorInputModule : ApplicationInputModuleBase
{
	public Action PutObjectAction;
	public Action GrowObjectAction;
	public Action AfterGrowObjectAction;
	public Action RemoveObjectAction;
	public Action<bool, bool> SelectObjectAction;
	public Action RemoveSelectObjectAction;
	public Action<bool> MoveObjectAction;
	public Action RotateObjectAction;
	public Action<bool> AfterMoveObjectAction;
	public Action PutNanoAction;
	public Action GrowNanoAction;
	public Action RemoveNanoAction;
	public Action PutSkillChipAction;
	public Action GrowSkillChipAction;
	public Action RemoveSkillChipAction;

	public Action MapDragStartAction;
	public Action MapDragAction;
	public Action MapScrollLeftAction;
	public Action MapScrollRightAction;
	public Action MapScrollUpAction;
	public Action MapScrollDownAction;
	public Action MapZoomInAction;
	public Action MapZoomOutAction;

	public Action PlayAction;
	public Action<string, bool> LoadAction;
	public Action<string, bool> SaveAction;
	public Action<string, string, string> CreateNewStageAction;
	public Action<string> AddAreaAction;
	public Action<int> RemoveAreaAction;
	public Action<int> SwitchAreaAction;
	public Action EndAction;

	public event Action UnDo;
	public event Action ReDo;

	/// <summary>
	/// True while the editor runs an action (load, save, area change...); all input waits for it.
	/// </summary>
	public Func<bool> IsInputDisable;

	/// <summary>
	/// Left, right and middle, as far as the handlers let them through.
	/// </summary>
	bool[] mouseButton = new bool[3];
	bool isSelectMode;
	bool isMapEditMode = true;
	bool isOnTextField;

	bool isActive
	{
		get { return IsEnable && !IsInputDisable(); }
	}

	bool isEditable
	{
		get { return isActive && isMapEditMode; }
	}

	static bool GetKey(KeyCode a, KeyCode b)
	{
		return UnityEngine.Input.GetKey(a) || UnityEngine.Input.GetKey(b);
	}

	public void SetSelectMode(bool isSelect)
	{
		isSelectMode = isSelect;
	}

	/// <summary>
	/// False while the stage is played; then only play and end are taken.
	/// </summary>
	public void SetMapEditMode(bool isEdit)
	{
		isMapEditMode = isEdit;
	}

	/// <summary>
	/// While a text field has the focus the keys belong to it.
	/// </summary>
	public void SetOnTextField(bool isOn)
	{
		isOnTextField = isOn;
	}

	public void SetMouseButton(int id, bool isOn)
	{
		if (mouseButton[id] == isOn)
		{
			return;
		}
		mouseButton[id] = isOn;
		if (!isEditable)
		{
			return;
		}
		if (isOn)
		{
			OnButtonDown(id);
		}
		else
		{
			OnButtonUp(id);
		}
	}

	public void EditorZoom(bool zoomIn)
	{
		if (isEditable)
		{
			(zoomIn ? MapZoomInAction : MapZoomOutAction)();
		}
	}

	/// <summary>
	/// Picks the mark variant of a put, grow or erase by the key held.
	/// </summary>
	Action Mark(Action normal, Action nano, Action skillChip)
	{
		return UnityEngine.Input.GetKey(KeyCode.N) ? nano : UnityEngine.Input.GetKey(KeyCode.C) ? skillChip : normal;
	}

	void OnButtonDown(int id)
	{
		if (id == 2 || isSelectMode)
		{
			if (id == 0)
			{
				SelectObjectAction(GetKey(KeyCode.LeftAlt, KeyCode.RightAlt), GetKey(KeyCode.LeftShift, KeyCode.RightShift));
			}
			// The drag start is also where a move or a rotation is measured from.
			MapDragStartAction();
		}
		else if (id == 0)
		{
			Mark(PutObjectAction, PutNanoAction, PutSkillChipAction)();
		}
		else
		{
			Mark(RemoveObjectAction, RemoveNanoAction, RemoveSkillChipAction)();
		}
	}

	void OnButtonHold(int id)
	{
		if (id == 2)
		{
			MapDragAction();
		}
		else if (isSelectMode)
		{
			if (id == 0)
			{
				MoveObjectAction(GetKey(KeyCode.LeftControl, KeyCode.RightControl));
			}
			else
			{
				RotateObjectAction();
			}
		}
		else if (id == 0)
		{
			Mark(GrowObjectAction, GrowNanoAction, GrowSkillChipAction)();
		}
		else
		{
			Mark(RemoveObjectAction, RemoveNanoAction, RemoveSkillChipAction)();
		}
	}

	void OnButtonUp(int id)
	{
		if (id == 2)
		{
			return;
		}
		if (isSelectMode)
		{
			AfterMoveObjectAction(GetKey(KeyCode.LeftAlt, KeyCode.RightAlt));
		}
		else if (id == 0)
		{
			AfterGrowObjectAction();
		}
	}

	/// <summary>
	/// Every handler hears every press and release, wherever the pointer is.
	/// </summary>
	void Send(ExecuteEvents.EventFunction<IMapEditorHandler> function)
	{
		foreach (var handler in FindObjectsOfType<MapEditorHandler>())
		{
			ExecuteEvents.Execute(handler.gameObject, null, function);
		}
	}

	public override void OnInputUpdate()
	{
		for (int i = 0; i < mouseButton.Length; i++)
		{
			int id = i;
			if (UnityEngine.Input.GetMouseButtonDown(id))
			{
				Send((handler, data) => handler.OnMouseButtonDown(this, id));
			}
			else if (UnityEngine.Input.GetMouseButtonUp(id))
			{
				Send((handler, data) => handler.OnMouseButtonUp(this, id));
			}
			else if (mouseButton[id] && isEditable)
			{
				OnButtonHold(id);
			}
		}

		float wheel = UnityEngine.Input.mouseScrollDelta.y;
		if (wheel != 0f)
		{
			Send((handler, data) => handler.OnZoom(this, 0f < wheel));
		}

		if (!isActive || isOnTextField)
		{
			return;
		}

		if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
		{
			EndAction();
			return;
		}
		if (UnityEngine.Input.GetKeyDown(KeyCode.F5))
		{
			PlayAction();
			return;
		}
		if (!isMapEditMode)
		{
			return;
		}

		if (GetKey(KeyCode.LeftControl, KeyCode.RightControl))
		{
			if (UnityEngine.Input.GetKeyDown(KeyCode.Z))
			{
				UnDo();
			}
			else if (UnityEngine.Input.GetKeyDown(KeyCode.Y))
			{
				ReDo();
			}
			return;
		}
		if (isSelectMode && UnityEngine.Input.GetKeyDown(KeyCode.Delete))
		{
			RemoveSelectObjectAction();
		}
		if (UnityEngine.Input.GetKey(KeyCode.LeftArrow))
		{
			MapScrollLeftAction();
		}
		if (UnityEngine.Input.GetKey(KeyCode.RightArrow))
		{
			MapScrollRightAction();
		}
		if (UnityEngine.Input.GetKey(KeyCode.UpArrow))
		{
			MapScrollUpAction();
		}
		if (UnityEngine.Input.GetKey(KeyCode.DownArrow))
		{
			MapScrollDownAction();
		}
	}
}
