// Stand-in for Unity's UI/event system (UnityEngine.UI.InputField): keeps its text, takes typed text (Input.inputString) while focused, fires its events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] protected string m_Text = string.Empty;
		string m_OriginalText;
		bool m_AllowInput, m_AllSelected;

		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public OnValidateInput onValidateInput { get; set; }
		public ContentType contentType { get; set; }
		public int characterLimit { get; set; }

		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? string.Empty;
				if (m_Text == value) return;
				string t = string.Empty;
				foreach (char c in value) t = Append(t, c);
				SetText(t);
			}
		}

		void SetText(string t)
		{
			if (m_Text == t) return;
			m_Text = t;
			onValueChanged.Invoke(t);
		}

		// One character added to s through the validator and the character limit.
		string Append(string s, char c)
		{
			if (characterLimit > 0 && s.Length >= characterLimit) return s;
			if (onValidateInput != null) c = onValidateInput(s, s.Length, c);
			else
				switch (contentType)
				{
					case ContentType.IntegerNumber:
					case ContentType.Pin:
						if (!(char.IsDigit(c) || c == '-' && s.Length == 0 && contentType == ContentType.IntegerNumber)) c = '\0';
						break;
					case ContentType.DecimalNumber:
						if (!(char.IsDigit(c) || c == '-' && s.Length == 0 || c == '.' && !s.Contains('.'))) c = '\0';
						break;
					case ContentType.Alphanumeric:
						if (!char.IsLetterOrDigit(c)) c = '\0';
						break;
				}
			return c == '\0' ? s : s + c;
		}

		public void ActivateInputField()
		{
			if (!IsActive() || !IsInteractable() || m_AllowInput) return;
			m_AllowInput = true;
			m_AllSelected = true;
			m_OriginalText = m_Text;
		}

		// Ends editing; onEndEdit fires with the text.
		public void DeactivateInputField()
		{
			if (!m_AllowInput) return;
			m_AllowInput = false;
			onEndEdit.Invoke(m_Text);
		}

		// While focused: typed characters go in, backspace takes one out, Return ends editing, Escape restores and ends.
		// Focus selects all the text (as Unity's onFocusSelectAll), so the first character typed or a backspace replaces it.
		protected virtual void LateUpdate()
		{
			if (!m_AllowInput) return;
			if (Input.GetKeyDown(KeyCode.Escape)) { SetText(m_OriginalText); DeactivateInputField(); return; }
			string t = m_Text;
			foreach (char c in Input.inputString ?? string.Empty)
			{
				if (c == '\n' || c == '\r') { SetText(t); DeactivateInputField(); return; }
				string s = m_AllSelected ? string.Empty : t;
				if (c == '\b') { if (s.Length > 0) s = s.Substring(0, s.Length - 1); }
				// A rejected character leaves the selection as it was.
				else if ((s = Append(s, c)) == string.Empty && m_AllSelected) continue;
				t = s;
				m_AllSelected = false;
			}
			SetText(t);
		}

		public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
		public virtual void OnSubmit(BaseEventData eventData) { ActivateInputField(); }

		protected override void OnDisable()
		{
			m_AllowInput = false;
			base.OnDisable();
		}
	}
}
