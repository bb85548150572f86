// Stand-in for Unity's UI/event system (UnityEngine.UI selectables: Selectable, Button, Toggle, ToggleGroup, navigation and sprite states). Nothing renders.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct Navigation
	{
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode { get; set; }
		public Selectable selectOnUp { get; set; }
		public Selectable selectOnDown { get; set; }
		public Selectable selectOnLeft { get; set; }
		public Selectable selectOnRight { get; set; }
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
	}

	public class Selectable : UIBehaviour, IMoveHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		static readonly List<Selectable> s_List = new List<Selectable>();

		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;
		Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };
		bool isPointerInside, hasSelection;

		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
		public SpriteState spriteState { get; set; }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				m_Interactable = value;
				if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
					EventSystem.current.SetSelectedGameObject(null);
			}
		}

		// Unity also honours parent CanvasGroups.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (var t = transform; t != null; t = t.parent)
				foreach (var g in t.GetComponents<CanvasGroup>())
					if (g.enabled && !g.interactable) return false;
			return true;
		}

		// Unity's editor sets the graphic beside the control as the target.
		protected override void Awake() { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>() ?? GetComponent<Image>(); }
		protected override void OnEnable() { base.OnEnable(); s_List.Add(this); }
		protected override void OnDisable()
		{
			s_List.Remove(this);
			isPointerInside = hasSelection = false;
			base.OnDisable();
		}

		protected bool IsHighlighted() { return IsActive() && IsInteractable() && (hasSelection || isPointerInside); }

		public virtual void Select()
		{
			var es = EventSystem.current;
			if (es == null || es.alreadySelecting) return;
			es.SetSelectedGameObject(gameObject);
		}

		// Nearest active, interactable selectable lying toward dir (by position); with no layout, falls back to sibling order.
		Selectable FindSelectable(Vector3 dir)
		{
			Selectable best = null;
			float bestScore = float.PositiveInfinity;
			var pos = transform.position;
			foreach (var s in s_List)
			{
				if (s == this || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
				var d = s.transform.position - pos;
				float dot = Vector3.Dot(dir, d);
				if (dot <= 0) continue;
				float score = d.sqrMagnitude / dot;
				if (score < bestScore) { bestScore = score; best = s; }
			}
			if (best != null || transform.parent == null) return best;
			var p = transform.parent;
			int step = dir.y > 0 || dir.x < 0 ? -1 : 1;
			for (int i = transform.GetSiblingIndex() + step; i >= 0 && i < p.childCount; i += step)
			{
				var s = p.GetChild(i).GetComponent<Selectable>();
				if (s != null && s.IsActive() && s.IsInteractable() && s.navigation.mode != Navigation.Mode.None) return s;
			}
			return null;
		}

		Selectable Find(Selectable explicitTarget, Vector3 dir, Navigation.Mode axis)
		{
			var mode = m_Navigation.mode;
			if (mode == Navigation.Mode.Explicit) return explicitTarget;
			if (mode == Navigation.Mode.Automatic || mode == axis) return FindSelectable(dir);
			return null;
		}

		public virtual void OnMove(AxisEventData eventData)
		{
			Selectable sel = null;
			switch (eventData.moveDir)
			{
				case MoveDirection.Right: sel = Find(m_Navigation.selectOnRight, Vector3.right, Navigation.Mode.Horizontal); break;
				case MoveDirection.Up: sel = Find(m_Navigation.selectOnUp, Vector3.up, Navigation.Mode.Vertical); break;
				case MoveDirection.Left: sel = Find(m_Navigation.selectOnLeft, Vector3.left, Navigation.Mode.Horizontal); break;
				case MoveDirection.Down: sel = Find(m_Navigation.selectOnDown, Vector3.down, Navigation.Mode.Vertical); break;
			}
			if (sel != null && sel.IsActive()) eventData.selectedObject = sel.gameObject;
		}

		public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; }
		public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; }
		public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; }
		public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } }

		void Press()
		{
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// A null eventData counts as a left click here, and in Toggle's handler below, whereas
			// Unity's handlers read its button and would throw.
			if (eventData == null || eventData.button == PointerEventData.InputButton.Left) Press();
		}

		// An animated button goes to its Pressed state (the exit of which its state behaviours see next frame).
		public virtual void OnSubmit(BaseEventData eventData) { Press(); if (IsActive() && IsInteractable()) foreach (var a in GetComponents<Animator>()) a.Play("Pressed"); }
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		ToggleGroup m_Group;
		[SerializeField] bool m_IsOn;

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null) m_Group.UnregisterToggle(this);
				m_Group = value;
				if (value != null && IsActive()) value.RegisterToggle(this);
				if (value != null && m_IsOn && IsActive()) value.NotifyToggleOn(this);
			}
		}

		public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

		// Inside a group that doesn't allow all off, the last toggle on stays on.
		internal void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			// Unity also requires the group itself to be active and enabled before it keeps a
			// toggle on or turns the others off, while this stub checks only the toggle.
			if (m_Group != null && IsActive() && (m_IsOn || !m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
			{
				m_IsOn = true;
				m_Group.NotifyToggleOn(this);
			}
			if (sendCallback) onValueChanged.Invoke(m_IsOn);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (m_Group != null) m_Group.RegisterToggle(this);
		}

		protected override void OnDisable()
		{
			if (m_Group != null) m_Group.UnregisterToggle(this);
			base.OnDisable();
		}

		void InternalToggle()
		{
			if (IsActive() && IsInteractable()) isOn = !isOn;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData == null || eventData.button == PointerEventData.InputButton.Left) InternalToggle();
		}

		public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		readonly List<Toggle> m_Toggles = new List<Toggle>();
		/// <summary>
		/// This property is read-only here, whereas Unity's allowSwitchOff can also be set.
		/// </summary>
		public bool allowSwitchOff { get { return m_AllowSwitchOff; } }

		public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
		public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }

		/// <summary>
		/// Unity first checks that the toggle is registered in the group and throws if it is not.
		/// Here any toggle is accepted, and every other toggle is turned off with callbacks.
		/// </summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (var t in m_Toggles.ToArray())
				if (t != toggle) t.Set(false, true);
		}

		public bool AnyTogglesOn() { return m_Toggles.Exists(t => t.isOn); }

		public void SetAllTogglesOff()
		{
			bool old = m_AllowSwitchOff;
			m_AllowSwitchOff = true;
			foreach (var t in m_Toggles.ToArray()) t.Set(false, true);
			m_AllowSwitchOff = old;
		}
	}
}
