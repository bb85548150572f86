// Stand-in for Unity's UI/event system (Graphic, Text, Image, Canvas, CanvasRenderer, CanvasGroup, ScrollRect, Scrollbar): values are kept, nothing renders.
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public int sortingOrder { get; set; }
	}

	public sealed class CanvasRenderer : Component { }

	/// <summary>
	/// Only interactable is kept here, whereas Unity's CanvasGroup also has alpha, blocksRaycasts
	/// and ignoreParentGroups.
	/// </summary>
	public sealed class CanvasGroup : Behaviour
	{
		public bool interactable { get; set; } = true;
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Text : Graphic
	{
		[SerializeField] protected string m_Text = string.Empty;
		public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public Font font { get; set; }
		public TextAnchor alignment { get; set; }
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class ScrollRect : UIBehaviour
	{
		[SerializeField] RectTransform m_Content;
		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
	}

	public class Scrollbar : Selectable { }
}
