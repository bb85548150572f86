/*
 * Lays out a scrollable list by cloning a template element once per item into a scroll view's
 * content, stacking the clones vertically or horizontally. The scroll direction is chosen from the
 * first element asset during initialization, which also sizes the template to the viewport.
 * SetItems then sizes the content, places each clone, and calls the subclass's AddListener. The
 * AddListener overloads attach callbacks to the clones: either one callback per element from a
 * start index, or every callback to every element. They can also just store the callbacks in
 * actions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public abstract class GUIComboBox<Entity, Element, Item, Action>
    : GUIItemElementEntity<Entity, Item>, IGUIComboBox<Item, Action>
    where Entity : GUIElementEntity<Entity>, new()
    where Element : IGUITemplateItemElement<Element, Item>, IGUIEventListener<Action>, new()
{
    public enum EntityID
    {
        Template,
    }
    
    /// <summary>
    /// Indices into childItem: the viewport object, whose first child is the content, followed by
    /// the two scroll bars.
    /// </summary>
    public enum ItemID
    {
        ViewPort,
        Horizontal_ScrollBar,
        Vertical_ScrollBar,
    }
    
    /// <summary>
    /// InitializeAction casts an int to this type, so Vertical must stay 0 and Horizontal must stay
    /// 1.
    /// </summary>
    public enum ScrollType
    {
        Vertical,
        Horizontal,
    }
    
    public enum OffsetType
    {
        None,
        Up,
    }
    
    public IEnumerable<Item> selectedItems { get; set; }
    public IEnumerable<Action> actions { get; set; }
    
    public GameObject viewport {
        get { return selfItem; }
    }
    
    public RectTransform viewportTransform {
        get { return viewport.transform as RectTransform; }
    }
    
    public virtual IGUITemplateItemElement<Element, Item> template {
        get { return childEntity[(int)EntityID.Template] as IGUITemplateItemElement<Element, Item>; }
    }
    
    public RectTransform contentTransform {
        get { return childItem[(int)ItemID.ViewPort].transform.GetChild(0) as RectTransform; }
    }
    
    public GameObject content {
        get { return contentTransform.gameObject; }
    }
    
    public RectTransform horizontalScrollBarTransform {
        get { return childItem[(int)ItemID.Horizontal_ScrollBar].transform as RectTransform; }
    }
    
    public RectTransform verticalScrollBarTransform {
        get { return childItem[(int)ItemID.Vertical_ScrollBar].transform as RectTransform; }
    }
    
    protected Rect itemRect {
        get { return template.rect; }
    }
    
    protected bool isHorizontalScrollBarActive {
        get { return viewportTransform.rect.width < contentTransform.rect.width; }
    }
    
    protected bool isVerticalScrollBarActive {
        get { return viewportTransform.rect.height < contentTransform.rect.height; }
    }
    
    public ScrollType scrollType { get; set; }
    public OffsetType offsetType { get; set; }
    public abstract int selectedID { get; set; }
    
    public virtual void SetItems(IEnumerable<Item> items)
    {
        // The items argument must be an Item[]. Any other IEnumerable makes l null, and l.Length
        // then throws.
        var l = items as Item[];
        Vector3 v, offset;
        float scrollBarWidth;
        // The scroll bar check runs before the content is resized, so it reflects the content size
        // left by the previous call.
        if (scrollType == ScrollType.Vertical)
        {
            // スクロールバーの幅
            scrollBarWidth = isVerticalScrollBarActive ? verticalScrollBarTransform.rect.width : 0.0f;
            
            // スクロールバーの幅とリストの高さからコンテンツのサイズを決める
            contentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, itemRect.width - scrollBarWidth);
            // Content height is one template height per item, and the content is shifted down by
            // half that height. For example, 5 items of height 60 give height 300 placed at y
            // -150.
            contentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemRect.height * l.Length);
            contentTransform.localPosition = new Vector3(contentTransform.localPosition.x, -contentTransform.rect.height / 2.0f);
            
            // 再配置する際の初期位置
            v = new Vector3(template.localPosition.x, (contentTransform.rect.height - itemRect.height) / 2.0f);
            // With those numbers the first item sits at (300 - 60) / 2 = 120. Each step is -60
            // plus template.space.y, giving 120, 60, 0, -60 and -120 when space.y is 0. A positive
            // space.y narrows the gap.
            offset = new Vector3(0.0f, -itemRect.height + template.space.y);
        }
        else
        {
            // スクロールバーの幅
            scrollBarWidth = isHorizontalScrollBarActive ? horizontalScrollBarTransform.rect.height : 0.0f;
            
            // スクロールバーの幅とリストの横幅からコンテンツのサイズを決める
            contentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, itemRect.width * l.Length);
            // Horizontal layout swaps the axes: width is one template width per item, and the
            // horizontal bar's height is taken off the item height.
            contentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemRect.height - scrollBarWidth);
            contentTransform.localPosition = new Vector3(-contentTransform.rect.width / 2.0f, contentTransform.localPosition.y);
            
            // 再配置する際の初期位置
            v = new Vector3(-(contentTransform.rect.width - itemRect.width) / 2.0f, template.localPosition.y);
            // Here space.x widens each step. For example, width 100 and space.x 10 place three
            // items at -100, 10 and 120 inside 300-wide content.
            offset = new Vector3(itemRect.width + template.space.x, 0.0f);
        }
        
        // 各アイテムの配置
        childElement = new IGUIElement[l.Length];
        
        // Each clone is placed at v, given its item, and narrowed on the cross axis by the scroll
        // bar allowance before v advances by offset.
        for (int i = 0; i < childElement.Length; i++)
        {
            var element = template.Instantiate(contentTransform);
            element.Initialize(v, Vector3.one, template.localRotation);
            element.elementItem = l[i];
            if (scrollType == ScrollType.Vertical)
            {
                element.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, itemRect.width - scrollBarWidth);
            }
            else
            {
                element.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemRect.height - scrollBarWidth);
            }
            childElement[i] = element;
            
            v += offset;
        }
        
        // リストの大きさがスクロールビューの大きさより小さい場合、ビューの位置をずらして余白をなくす
        if ((scrollType == ScrollType.Vertical) && !isVerticalScrollBarActive)
        {
            // Only for vertical lists that fit: moves the viewport up by half the unused height. A
            // 660-high viewport with 300-high content moves up by 180.
            viewportTransform.localPosition = new Vector3(viewportTransform.localPosition.x, viewportTransform.localPosition.y + (viewportTransform.rect.height - contentTransform.rect.height) / 2.0f);
        }
        
        // Subclass hook, called once all clones exist so it can attach to them.
        AddListener();
    }
    
    public abstract void AddListener();
    
    public virtual void Select(int index)
    {
        // The index must lie within the current items. Select calls the element's Select, and
        // Deselect calls its Reset.
        var t = childElement[index] as IGUIItemElement<Item>;
        t.Select();
    }
    
    public virtual void Deselect(int index)
    {
        var t = childElement[index] as IGUIItemElement<Item>;
        t.Reset();
    }
    
    public void AddListener(int id, IEnumerable<Action> calls)
    {
        int i = 0;
        foreach(var call in calls)
        {
            // Call n goes to element id + n. More calls than the elements remaining after id
            // throws IndexOutOfRangeException.
            var t = childElement[id + i++] as IGUIEventListener<Action>;
            t.AddListener(call);
        }
    }
    
    public void AddListener(Action call)
    {
        // Attaches the same call to every current element. Elements created by a later SetItems do
        // not receive it.
        foreach(var element in childElement)
        {
            var t = element as IGUIEventListener<Action>;
            t.AddListener(call);
        }
    }
    
    public void AddListener(IEnumerable<Action> calls)
    {
        // Every call goes to every element, so with 3 calls and 4 elements each element receives
        // all 3.
        foreach(var call in calls)
        {
            AddListener(call);
        }
    }
    
    public void AddListener(IEnumerable<Action> calls, bool instant)
    {
        if (instant)
        {
            AddListener(calls);
        }
        else
        {
            // In this class the deferred callbacks are only stored in actions; nothing here
            // attaches them.
            actions = calls;
        }
    }
    
    private void InitializeAction(GUIInitializeActionData data)
    {
        var asset = data.asset.element[0];
        // A Right direction in the first element asset gives 1 (Horizontal), and any other
        // direction gives Vertical.
        int t = (asset.directionType == GUIAsset.DirectionTypes.Right) ? 1 : 0;
        scrollType = (ScrollType)t;
        if (scrollType == ScrollType.Vertical)
        {
            template.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, viewportTransform.rect.width);
        }
        else
        {
            template.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, viewportTransform.rect.height);
        }
    }
    
    public GUIComboBox()
    {
        // Hooked in the constructor so every subclass gets the scroll setup without overriding
        // anything.
        initializeAction += InitializeAction;
    }
}
