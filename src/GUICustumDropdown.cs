/*
 * Extends the Unity dropdown so each list item gets a copy of a template text ("ActiveText") and,
 * optionally, of an icon ("ActiveImage"), and these copies are swapped in as the pointer moves. A
 * click that opens the list first sizes the template's "SelectableArea" to the dropdown. The base
 * class then builds the list, passing every item through CreateItem, which swaps in
 * GUICustumDropdownItem. After that, SetUpItem adds the copies and highlights the first active
 * item. Items take the dropdown's selectCommand and options when they are created, so AddListener
 * must be called before the list is opened. A click while the list exists plays a cancel sound and
 * hides it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static GameSystem;

public class GUICustumDropdown : Dropdown
{
	/// <summary>
	/// Defaults to a no-op, so items can always invoke it even when no listener was set.
	/// </summary>
	Action<int, string> selectCommand = (id, s) =>
	{
	};

	/// <summary>
	/// Does nothing if the template or its "SelectableArea" child is missing. For a 200x30
	/// dropdown, the area becomes 200x30 and is placed 30 units up in the template's local space.
	/// </summary>
	void SetSelectableTransform(RectTransform templateTransform)
	{
		if (templateTransform == null)
		{
			return;
		}
		RectTransform dstTransform = templateTransform.Find("SelectableArea") as RectTransform;
		if (dstTransform == null)
		{
			return;
		}

		var groupTransform = transform as RectTransform;

		dstTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, groupTransform.rect.width);
		dstTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, groupTransform.rect.height);

		dstTransform.localPosition = new Vector3(dstTransform.localPosition.x, groupTransform.rect.height, dstTransform.localPosition.z);

		dstTransform.localScale = Vector2.one;
	}

	/// <summary>
	/// The parent is set first so the anchors, offsets and scale copied afterwards are applied
	/// relative to the new parent, making dst cover the same rect as src.
	/// </summary>
	void DuplicateAnhcorTransform(RectTransform dst, RectTransform src, RectTransform parent)
	{
		
		dst.SetParent(parent);
		dst.anchorMax = src.anchorMax;
		dst.anchorMin = src.anchorMin;
		dst.offsetMax = src.offsetMax;
		dst.offsetMin = src.offsetMin;
		dst.localScale = src.localScale;

	}

	/// <summary>
	/// Does nothing while the list is closed. The first child of "Viewport" is the content that
	/// holds one child per item.
	/// </summary>
	void SetUpItem()
	{
		var groupTransform = transform.Find("Dropdown List");
		if (groupTransform == null)
		{
			return;
		}
		var subTransform = groupTransform.Find("Viewport");
		var masterTransform = subTransform.GetChild(0);

		var originalTransform = groupTransform.Find("ActiveText");
		var volumeIconTransform = groupTransform.Find("ActiveImage");
		bool isFirst = true;
		// Navigation is turned off on every toggle, inactive ones included, because this runs
		// before the activeSelf check.
		for (int i = 0; i < masterTransform.childCount; i++)
		{
			var item = masterTransform.GetChild(i) as RectTransform;

			//	カーソルが画面外に飛ばないよう設定（これ指定しちゃうと画面外に行かなくはなるが、最後にソートされていたりするのも...)
			var toggle = item.gameObject.GetComponent<Toggle>();
			if (toggle != null )
			{
				toggle.navigation = new Navigation()
				{
					mode = Navigation.Mode.None
				};
			}

            // Inactive children get no copies.
            if (!item.gameObject.activeSelf)
			{
				continue;
			}
			var textTransform = item.Find("Item Label") as RectTransform;
			var text = textTransform.GetComponent<Text>();

			if (volumeIconTransform != null)
			{
				// The icon copy takes the layout of the item's first child.
				var volumeIconSrcTransform = item.GetChild(0) as RectTransform;
				var volumeIconDstObject = Instantiate<GameObject>(volumeIconTransform.gameObject);
				var volumeIconDstTransform = volumeIconDstObject.transform as RectTransform;
				DuplicateAnhcorTransform(volumeIconDstTransform, volumeIconSrcTransform, item);
			}

			// The text copy takes the label's current text and the label's layout.
			var cloneDstObject = Instantiate<GameObject>(originalTransform.gameObject);
			var cloneDstText = cloneDstObject.GetComponent<Text>();
			cloneDstText.text = text.text;
			DuplicateAnhcorTransform(cloneDstObject.transform as RectTransform, textTransform, item);

			// Only the first active item has its label hidden and its text copy shown. Copies on
			// later items keep whatever active state the template object had.
			if (!isFirst)
			{
				continue;
			}
			textTransform.gameObject.SetActive(false);
			cloneDstObject.SetActive(true);
			isFirst = false;
		}

	}
		
	/// <summary>
	/// Clones the template, removes the stock DropdownItem and adds GUICustumDropdownItem in its
	/// place, with the same four references. The new item receives the selectCommand that is
	/// current at this moment, plus the options list.
	/// </summary>
	protected override DropdownItem CreateItem(DropdownItem itemTemplate)
	{
		var newItem = GameObject.Instantiate<DropdownItem>(itemTemplate);
		GameObject.Destroy(newItem.gameObject.GetComponent<DropdownItem>());
		var newCustumItem = newItem.gameObject.AddComponent<GUICustumDropdownItem>();
		newCustumItem.image = itemTemplate.image;
		newCustumItem.rectTransform = itemTemplate.rectTransform;
		newCustumItem.text = itemTemplate.text;
		newCustumItem.toggle = itemTemplate.toggle;
		newCustumItem.selectCommand = this.selectCommand;
		newCustumItem.options = this.options;

		// Despite the names, dstTransform is the template and srcTransform is the new item, which
		// takes the template's parent, position, scale and size.
		var dstTransform = itemTemplate.transform as RectTransform;
		var srcTransform = newCustumItem.transform as RectTransform;

		//	親が「Viewport」にしていされてあるので、本来の親へ設定
		srcTransform.SetParent(dstTransform.parent);

		srcTransform.localPosition = dstTransform.localPosition;
		srcTransform.localScale = dstTransform.localScale;

		srcTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, dstTransform.rect.width);
		srcTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, dstTransform.rect.height);

		// If the list object is not found, scrollBar stays unset on the item.
		var groupTransform = transform.Find("Dropdown List");
		if (groupTransform != null)
		{
			var scrollBar = groupTransform.transform.GetComponentInChildren<Scrollbar>();
			newCustumItem.scrollBar = scrollBar;
		}

		return newItem;
	}

	/// <summary>
	/// Only plays the select sound; the base Select is not called here.
	/// </summary>
	public override void Select()
	{
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON);
	}

	/// <summary>
	/// Acts as a toggle: when no list exists, the click opens one, and when one exists, the click
	/// closes it.
	/// </summary>
	public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
		var groupTransform = transform.Find("Dropdown List");

		if (groupTransform == null)
		{
			if (interactable)
			{
				SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SELECT_BUTTON);
			}
			// Resetting value before the base click makes the first option the checked one in the
			// new list.
			value = 0;
			SetSelectableTransform(transform.Find("Template") as RectTransform);
			base.OnPointerClick(eventData);

			// Runs after the base click so the newly created "Dropdown List" can be found.
			SetUpItem();
		}
		else
		{
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CANCEL_BUTTON);
			base.OnPointerClick(eventData);
			// Hide runs after the base handler, so the list ends up closed.
			Hide();
		}
	}

	public override void OnSubmit(BaseEventData eventData)
	{
		base.OnSubmit(eventData);
		// Keyboard submit opens through the base class and then adds the copies, but does not
		// reset value or size the template.
		SetUpItem();

	}

	public void AddListener(Action<int, string> call)
	{
		// Replaces any earlier callback. Items that already exist keep the delegate they were
		// created with.
		selectCommand = call;
	}

	/// <summary>
	/// List item that keeps the highlight exclusive among its siblings on hover and reports a click
	/// as an option index and text. When deselected by the pointer entering the scrollbar area, it
	/// shows its icon copy.
	/// </summary>
	protected class GUICustumDropdownItem : DropdownItem,
	IDeselectHandler,
	IPointerClickHandler
	{
		public Action<int, string> selectCommand = (id, s) =>
		{
		};

		public List<UnityEngine.UI.Dropdown.OptionData> options
		{
			get;
			set;
		}

		public Scrollbar scrollBar
		{
			get;
			set;
		}

		public void SetActive(bool isActive)
		{
			// The "(Clone)" names come from the Instantiate calls in SetUpItem, so that method
			// must have run on this item.
			var label = transform.Find("Item Label") as RectTransform;
			var activeText = transform.Find("ActiveText(Clone)") as RectTransform;
			if (isActive)
			{
				label.gameObject.SetActive(false);
				activeText.gameObject.SetActive(true);
			}
			else
			{
				label.gameObject.SetActive(true);
				activeText.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Clears the highlight and hides the icon copy on every active sibling item, this one
		/// included.
		/// </summary>
		void ResetActiveObject()
		{
			var parent = this.transform.parent;
			if (parent == null)
			{
				return;
			}

			for (int i = 0; i < parent.childCount; i++)
			{
				var child = parent.GetChild(i);
				var item = child.gameObject.GetComponent<GUICustumDropdownItem>();
				if (item == null)
				{
					continue;
				}

				if (!item.gameObject.activeSelf)
				{
					continue;
				}

				item.SetActive(false);


				var activeImage = item.transform.Find("ActiveImage(Clone)");
				if (activeImage == null)
				{
					continue;
				}
				activeImage.gameObject.SetActive(false);
			}
		}

		public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
		{
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CURSOR_MOVE);
			base.OnPointerEnter(eventData);

			// Clearing all siblings before highlighting this item leaves exactly one highlight.
			ResetActiveObject();
			SetActive(true);

		}

		/// <summary>
		/// Finds this item's sibling index i and reports option i - 1. For example, the third child
		/// (i = 2) reports option 1 and its text.
		/// </summary>
		public virtual void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
		{
			var parent = this.transform.parent;
			if (parent == null)
			{
				return;
			}

			for (int i = 0; i < parent.childCount; i++)
			{
				var child = parent.GetChild(i);
				var item = child.gameObject.GetComponent<GUICustumDropdownItem>();
				if (item != this)
				{
					continue;
				}

				// Title (Index = 0) 分も考慮する
				selectCommand(i - 1, options[i - 1].text);

				break;
			}
		}

		/// <summary>
		/// Only pointer events count. The icon copy is shown when the entered object is a scrollbar
		/// child or an ancestor of one.
		/// </summary>
		public virtual void OnDeselect(BaseEventData eventData)
		{
			var pointer = eventData as PointerEventData;
			if (pointer == null)
			{
				return;
			}

			for (int i = 0; i < scrollBar.transform.childCount; i++)
			{
				var child = scrollBar.transform.GetChild(i);
				if (child == pointer.pointerEnter.transform || child.IsChildOf(pointer.pointerEnter.transform))
				{
					var activeImage = transform.Find("ActiveImage(Clone)") as RectTransform;
					if (activeImage == null)
					{
						break;
					}
					activeImage.gameObject.SetActive(true);
					break;
				}
			}
		}


	}

}
