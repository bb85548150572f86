// Stand-in for Unity's UI/event system (UnityEngine.UI.Dropdown): options and value kept; Show builds the "Dropdown List" from the template, one item per option, each a template's height below the last.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
	{
		protected internal class DropdownItem : MonoBehaviour, IPointerEnterHandler, ICancelHandler
		{
			[SerializeField] Text m_Text;
			[SerializeField] Image m_Image;
			[SerializeField] RectTransform m_RectTransform;
			[SerializeField] Toggle m_Toggle;
			public Text text { get { return m_Text; } set { m_Text = value; } }
			public Image image { get { return m_Image; } set { m_Image = value; } }
			public RectTransform rectTransform { get { return m_RectTransform; } set { m_RectTransform = value; } }
			public Toggle toggle { get { return m_Toggle; } set { m_Toggle = value; } }

			public virtual void OnPointerEnter(PointerEventData eventData)
			{
				if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
			}

			public virtual void OnCancel(BaseEventData eventData)
			{
				var dropdown = GetComponentInParent<Dropdown>();
				if (dropdown) dropdown.Hide();
			}
		}

		[Serializable]
		public class OptionData
		{
			/// <summary>
			/// OptionData here holds only text, whereas Unity's also carries an image and has
			/// constructors that take one.
			/// </summary>
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
			public string text { get; set; }
		}

		[Serializable] public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] RectTransform m_Template = null;
		[SerializeField] Text m_CaptionText;
		[SerializeField] int m_Value;
		List<OptionData> m_Options = new List<OptionData>();
		GameObject m_Dropdown;

		public DropdownEvent onValueChanged = new DropdownEvent();
		public Text captionText { get { return m_CaptionText; } }
		public List<OptionData> options { get { return m_Options; } }

		public int value
		{
			get { return m_Value; }
			set
			{
				if (m_Value == value || options.Count == 0) return;
				m_Value = Mathf.Clamp(value, 0, options.Count - 1);
				RefreshShownValue();
				onValueChanged.Invoke(m_Value);
			}
		}

		public void RefreshShownValue()
		{
			var data = m_Value >= 0 && m_Value < options.Count ? options[m_Value] : new OptionData();
			if (m_CaptionText != null) m_CaptionText.text = data.text ?? string.Empty;
		}

		public void AddOptions(List<string> options) { foreach (var s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
		public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }

		public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
		public virtual void OnSubmit(BaseEventData eventData) { Show(); }
		public virtual void OnCancel(BaseEventData eventData) { Hide(); }

		// The template is copied as "Dropdown List"; each option gets an item cloned by CreateItem beside the item template,
		// whose toggle picks the option.
		public void Show()
		{
			// An unassigned template makes Show return silently here, whereas Unity logs an error
			// before returning.
			if (!IsActive() || !IsInteractable() || m_Dropdown != null || m_Template == null) return;
			m_Dropdown = Instantiate(m_Template.gameObject);
			m_Dropdown.name = "Dropdown List";
			m_Dropdown.transform.SetParent(m_Template.parent, false);
			m_Dropdown.SetActive(true);
			(m_Dropdown.GetComponent<Canvas>() ?? m_Dropdown.AddComponent<Canvas>()).sortingOrder = 30000; // as Unity: the open list is drawn (and hit) above all
			DropdownItem itemTemplate;
			if (!m_Dropdown.placeholder) itemTemplate = m_Dropdown.GetComponentInChildren<DropdownItem>(true);
			else
			{
				// A placeholder template answers with the parts of Unity's default template: the toggle on the item, its "Item Label" text.
				itemTemplate = m_Dropdown.transform.Find("Viewport/Content/Item").GetComponent<DropdownItem>();
				itemTemplate.toggle = itemTemplate.GetComponent<Toggle>();
				itemTemplate.text = itemTemplate.transform.Find("Item Label").GetComponent<Text>();
			}
			if (itemTemplate == null) return;
			itemTemplate.gameObject.SetActive(true);
			for (int i = 0; i < options.Count; i++)
			{
				var item = CreateItem(itemTemplate);
				item.transform.localPosition = itemTemplate.transform.localPosition - new Vector3(0, (i + 1) * ((RectTransform)itemTemplate.transform).rect.height);
				item.gameObject.SetActive(true);
				item.gameObject.name = "Item " + i + (options[i].text != null ? ": " + options[i].text : "");
				if (item.text) item.text.text = options[i].text;
				var toggle = item.toggle;
				if (toggle == null) continue;
				toggle.isOn = value == i;
				int index = i;
				toggle.onValueChanged.AddListener(on => OnSelectItem(index));
			}
			itemTemplate.gameObject.SetActive(false);
		}

		protected virtual DropdownItem CreateItem(DropdownItem itemTemplate)
		{
			var item = Instantiate(itemTemplate);
			item.transform.SetParent(itemTemplate.transform.parent, false);
			return item;
		}

		void OnSelectItem(int index)
		{
			value = index;
			Hide();
		}

		public void Hide()
		{
			// The list is destroyed at once here, whereas Unity fades it out, destroys it only
			// after the fade time and also removes its blocker.
			if (m_Dropdown != null) Destroy(m_Dropdown);
			m_Dropdown = null;
			if (IsActive()) Select();
		}

		// As Unity's: the list goes without selecting the dropdown.
		protected override void OnDisable()
		{
			if (m_Dropdown != null) Destroy(m_Dropdown);
			m_Dropdown = null;
			base.OnDisable();
		}
	}
}
