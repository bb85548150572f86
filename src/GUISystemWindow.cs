/*
 * Dialog image that shows a localized message and, optionally, a pair of yes/no buttons. The
 * button objects are cloned from the template children under "Buttons" into "YesNoPanel". Which
 * template lands in which slot depends on the default button. The buttons are destroyed and
 * rebuilt on every ActivateYesNoWindow call. The Activate overloads set the text and visibility,
 * and Parameter bundles the button type, the message and per-button exit callbacks that are handed
 * to animator behaviours. selected and ToggleYesNoButton read and flip the button selection.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

public class GUISystemWindow : Image {
	/// <summary>
	/// Yes and No are button slot indices. Max doubles as None, and Activate treats it as a
	/// message-only window.
	/// </summary>
	public enum ButtonType {
		Yes = 0,
		No,
		Max,
		None = Max,
	}

	private GUISelectableButton[] buttons;
	
	
	private String ConvertString(String s) {
		return Message.Get(s);
	}
	
	private Text text {
		get {
			var t = transform.Find("Text");
			return t.gameObject.GetComponent<Text>();
		}
	}

	private GameObject yesNoWindow {
		get {
			var t = transform.Find("YesNoPanel");
			return t.gameObject;
		}
	}

	private RectTransform buttonsTransform {
		get {
			return transform.Find("Buttons") as RectTransform;
		}
	}
	
	public bool isYesNoWindow {
		get {
			return yesNoWindow.activeSelf;
		}
	}
	
	/// <summary>
	/// Returns the slot of the first selected button, or buttons.Length (2 for the yes/no pair)
	/// when none is selected. buttons must already have been built.
	/// </summary>
	public int selected {
		get {
			for(var i = 0; i < buttons.Length; ++i) {
				var button = buttons[i];
				if(button.isSelected) {
					return i;
				}
			}
			return buttons.Length;
		}
	}

	public bool isCancel {get; set; }

	public int status {get; set; }
	
	/// <summary>
	/// Parents the window under root at a fixed offset, then builds the buttons while leaving the
	/// window hidden.
	/// </summary>
	public void AttachRoot(GameObject root, ButtonType activeButton) {
		var rectTransform = root.transform;

		transform.SetParent(rectTransform);
		transform.localPosition = new Vector2(0, 20);
		transform.localScale = Vector3.one;

		ActivateYesNoWindow(activeButton, false);
	}

	public void AddListener(ButtonType activeButton, UnityAction call) {
		buttons[(int)activeButton].onClick.AddListener(call);
	}

	/// <summary>
	/// exitCalls is indexed by button slot. Buttons without an Animator or without a
	/// GUIPressedButtonBehaviour are skipped.
	/// </summary>
	public void SetExitCall(Action[] exitCalls) {
		gameObject.SetActive(true);
		for(var i = 0; i < buttons.Length; ++i) {
			var animator = buttons[i].gameObject.GetComponent<Animator>();
			if(animator == null) {
				continue;
			}

			var behaviour = animator.GetBehaviour<GUIPressedButtonBehaviour>();
			if(behaviour == null) {
				continue;
			}

			behaviour.SetExitCall(exitCalls[i]);
		}
	}

	/// <summary>
	/// Old buttons are detached before Destroy because Destroy only takes effect later in the
	/// frame. Detaching removes them from the hierarchy at once.
	/// </summary>
	private void ActivateYesNoWindow(ButtonType activeButton, bool isActive) {
		isCancel = false;
		if(buttons != null) {
			for(var i = buttons.Length; i-- > 0; ) {
				buttons[i].transform.SetParent(null);
				Destroy(buttons[i].gameObject);
			}
			buttons = null;
		}

		gameObject.SetActive(true);
		// Create YesNoButtons
		// YesNoが二つ並んでいるうち、front, back を入れ替えているだけ
	
		// Setup
		buttons = new GUISelectableButton[buttonsTransform.transform.childCount];
		
		// Positions and localized labels are recorded in the original child order, so slot i keeps
		// its place and text whichever template is cloned into it.
		var buttonPositions = new Vector3[buttonsTransform.transform.childCount];
		var buttonRebase = new String[buttonsTransform.transform.childCount];
		for(var i = 0; i < buttonsTransform.childCount; ++i) {
			var baseWindow = buttonsTransform.GetChild(i);
			buttonPositions[i] = baseWindow.localPosition;

			var buttonText = baseWindow.Find("Text");
			var button = buttonText.GetComponent<TextLabel>();
			buttonRebase[i] = ConvertString(button.Label);
		}

		// With Yes, frontIndex is 1, so slot 0 is cloned from child 1 and slot 1 from child 0.
		// With No, the order is unchanged. The modulo assumes exactly two template children.
		var frontIndex = (ButtonType.Yes == activeButton) ? 1 : 0;
		for(var i = 0; i < buttonsTransform.childCount; ++i) {
			var baseWindow = buttonsTransform.GetChild((i + frontIndex) % 2);

			var duplicateWindow = Instantiate<GameObject>(baseWindow.gameObject);
			duplicateWindow.transform.SetParent(yesNoWindow.transform);
			duplicateWindow.transform.localScale = Vector3.one;
			duplicateWindow.transform.localPosition = buttonPositions[i];

			var buttonText = duplicateWindow.transform.Find("Text");
			var duplicateButton = buttonText.GetComponent<GUICustumText>();
			duplicateButton.IsUseLabel = false;
			duplicateButton.text = buttonRebase[i];

			var button = duplicateWindow.gameObject.GetComponent<GUISelectableButton>();
			// Only the slot matching activeButton starts selected, and only slot 0 hides on
			// submit.
			button.isSelected = (i == (int)activeButton);
			button.IsSubmitHide = (i == 0);
			buttons[i] = button;
		}

		// The window was forced active while cloning and now ends in the requested state.
		gameObject.SetActive(isActive);
	}

	public void Activate(String msg, bool isYesNo = false) {
		text.text = msg;

		gameObject.SetActive(true);
		yesNoWindow.SetActive(isYesNo);
	}

	/// <summary>
	/// Max (also None) shows the message only. Otherwise the yes/no panel is shown and the buttons
	/// are rebuilt with the window left active.
	/// </summary>
	public void Activate(String msg, ButtonType activeButton) {
		if(activeButton == ButtonType.Max) {
			Activate(msg, false);
		}
		else {
			Activate(msg, true);
			ActivateYesNoWindow(activeButton, true);
		}
	}
	
	public class Parameter {
		public ButtonType type;
		public String message;
		public Action[] exitCalls;
	}

	/// <summary>
	/// status is stored before activation. Exit callbacks are optional and are only assigned to the
	/// freshly built buttons.
	/// </summary>
	public void Activate(Parameter parameter, int nextStatus = 0) {
		status = nextStatus;

		Activate(parameter.message, parameter.type);
		if(parameter.exitCalls == null) {
			return;
		}

		SetExitCall(parameter.exitCalls);
	}

	/// <summary>
	/// Returns whether the yes/no panel is active. Only then is every button's selection flipped,
	/// so one selected button out of two moves the selection to the other.
	/// </summary>
	public bool ToggleYesNoButton() {
		var result = isYesNoWindow;
		
		if(result) {
			for(var i = 0; i < buttons.Length; ++i) {
				var button = buttons[i];
				button.isSelected = !button.isSelected;
			}
		}
		return result;
	}
}
