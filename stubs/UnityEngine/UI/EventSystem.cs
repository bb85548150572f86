// Stand-in for Unity's UI/event system (UnityEngine.EventSystems: EventSystem, input modules, event data, ExecuteEvents, handler interfaces).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public enum MoveDirection { Left, Up, Right, Down, None }

	public class BaseEventData
	{
		readonly EventSystem m_EventSystem;
		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
		public GameObject selectedObject
		{
			get { return m_EventSystem.currentSelectedGameObject; }
			set { m_EventSystem.SetSelectedGameObject(value, this); }
		}
	}

	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { moveDir = MoveDirection.None; }
		public MoveDirection moveDir { get; set; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public GameObject pointerEnter { get; set; }
		public InputButton button { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, d) => h.OnPointerEnter(d as PointerEventData);
		public static readonly EventFunction<IPointerExitHandler> pointerExitHandler = (h, d) => h.OnPointerExit(d as PointerEventData);
		public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick(d as PointerEventData);
		public static readonly EventFunction<ISelectHandler> selectHandler = (h, d) => h.OnSelect(d);
		public static readonly EventFunction<IDeselectHandler> deselectHandler = (h, d) => h.OnDeselect(d);
		public static readonly EventFunction<IMoveHandler> moveHandler = (h, d) => h.OnMove(d as AxisEventData);
		public static readonly EventFunction<ISubmitHandler> submitHandler = (h, d) => h.OnSubmit(d);
		public static readonly EventFunction<ICancelHandler> cancelHandler = (h, d) => h.OnCancel(d);

		// Calls functor on every active and enabled component of target that handles T; exceptions are logged, as Unity does.
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null) return false;
			var handlers = new List<T>();
			foreach (var c in target.GetComponents<Component>())
				if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) handlers.Add(h);
			foreach (var h in handlers)
			{
				try { functor(h, eventData); }
				catch (Exception e) { Debug.LogException(e); }
			}
			return handlers.Count > 0;
		}
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();
		public static EventSystem current { get { return systems.Count > 0 ? systems[0] : null; } }

		BaseInputModule m_CurrentInputModule;
		GameObject m_CurrentSelected;
		public bool alreadySelecting { get; private set; }
		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

		// Sends deselect to the old object, then select to the new one.
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			// A call made while a selection is in progress returns silently here, whereas Unity
			// logs an error for it.
			if (alreadySelecting || selected == m_CurrentSelected) return;
			alreadySelecting = true;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
			m_CurrentSelected = selected;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			alreadySelecting = false;
		}

		protected override void OnEnable() { base.OnEnable(); systems.Add(this); }
		protected override void OnDisable() { systems.Remove(this); base.OnDisable(); }

		// Once a frame: the first active input module beside it becomes the current one; a module that stays current processes.
		protected virtual void Update()
		{
			if (current != this) return;
			BaseInputModule module = null;
			foreach (var m in GetComponents<BaseInputModule>())
				if (m.isActiveAndEnabled) { module = m; break; }
			if (module != m_CurrentInputModule) m_CurrentInputModule = module;
			else if (module != null) module.Process();
		}
	}

	public abstract class BaseInputModule : UIBehaviour
	{
		protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

		// Unity requires an event system beside the module.
		protected override void Awake()
		{
			base.Awake();
			if (GetComponent<EventSystem>() == null) gameObject.AddComponent<EventSystem>();
		}

		public abstract void Process();
	}

	public abstract class PointerInputModule : BaseInputModule { }

	// The event system prefab's pointer module. Raycast targets are active Graphics under a root canvas (which spans the screen,
	// centre at its origin), topmost by canvas sorting order then drawing order. Enter/exit follow the pointer; a left press
	// selects the pressed selectable (or nothing), a left release over the pressed click handler clicks it.
	public class StandaloneInputModule : PointerInputModule
	{
		readonly List<GameObject> over = new List<GameObject>();
		GameObject pressed;

		/// <summary>
		/// Only the mouse is read here. Unlike Unity's module, no move, submit or cancel events
		/// come from the keyboard or axes, and no pointer down, up or drag events are sent.
		/// </summary>
		public override void Process()
		{
			GameObject hit = Raycast(Input.mousePosition);
			var data = new PointerEventData(eventSystem) { pointerEnter = hit };
			var now = new List<GameObject>();
			for (var t = hit ? hit.transform : null; t != null; t = t.parent) now.Add(t.gameObject);
			foreach (var g in over) if (!now.Contains(g)) ExecuteEvents.Execute(g, data, ExecuteEvents.pointerExitHandler);
			foreach (var g in now) if (!over.Contains(g)) ExecuteEvents.Execute(g, data, ExecuteEvents.pointerEnterHandler);
			over.Clear(); over.AddRange(now);
			if (Input.GetMouseButtonDown(0))
			{
				pressed = Handler<IPointerClickHandler>(hit);
				var sel = Handler<ISelectHandler>(hit);
				eventSystem.SetSelectedGameObject(sel && sel.GetComponents<UI.Selectable>().All(s => s.IsInteractable()) ? sel : null, data);
			}
			if (Input.GetMouseButtonUp(0))
			{
				if (pressed && pressed == Handler<IPointerClickHandler>(hit)) ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
				pressed = null;
			}
		}

		static GameObject Handler<T>(GameObject g)
		{
			for (var t = g ? g.transform : null; t != null; t = t.parent)
				if (t.GetComponents<Component>().Any(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled))) return t.gameObject;
			return null;
		}

		static GameObject Raycast(Vector3 m)
		{
			GameObject best = null;
			int bestOrder = int.MinValue;
			var p = new Vector3(m.x - Screen.width / 2f, m.y - Screen.height / 2f);
			foreach (var root in Engine.objects.ToArray())
			{
				if (!Object.Alive(root) || root.transform.parent != null || !(root.transform is RectTransform)) continue;
				foreach (var g in Engine.Tree(root, false))
				{
					// Any object with an enabled Graphic is a target here. Unity hits only
					// graphics with raycastTarget on, under a canvas that has a GraphicRaycaster,
					// and honours CanvasGroup blocksRaycasts.
					if (!g.GetComponents<UI.Graphic>().Any(x => x.enabled) || !(g.transform is RectTransform r)) continue;
					var canvas = g.GetComponentInParent<Canvas>();
					int order = canvas ? canvas.sortingOrder : 0;
					if (order >= bestOrder && r.rect.Contains(r.InverseTransformPoint(root.transform.TransformPoint(p)))) { best = g; bestOrder = order; }
				}
			}
			return best;
		}
	}
}
