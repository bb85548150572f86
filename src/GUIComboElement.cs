/*
 * Base for a combo box list's template and its clones. It reaches the parent's ScrollRect and that
 * ScrollRect's content, keeps the asset's spacing in space, and passes each callback in a list to
 * the subclass's single-callback AddListener.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class GUIComboElement<Element, Entity, Item, Action>
    : GUIItemElementEntity<Entity, Item>, IGUITemplateItemElement<Entity, Item>, IGUIEventListener<Action>
    where Entity : GUIComboElement<Element, Entity, Item, Action>, new()
{
    public Vector3 space { get; set; }
    
    public ScrollRect viewport {
        get { return parentItem.GetComponent<ScrollRect>(); }
    }
    
    public GameObject content {
        get { return contentTransform.gameObject; }
    }
    
    public RectTransform contentTransform {
        get { return viewport.content; }
    }
    
    protected Element element {
        get { return selfItem.GetComponent<Element>(); }
    }
    
    public override GameObject Initialize(GUIInitializeActionData data)
    {
        var asset = data.asset;
        var t = base.Initialize(data);
        // Copied after base initialization. GUIComboBox.SetItems reads space from the template to
        // set the distance between items.
        space = asset.space;
        return t;
    }
    
    public abstract void AddListener(Action call);
    
    public virtual void AddListener(IEnumerable<Action> calls)
    {
        foreach(var call in calls)
        {
            AddListener(call);
        }
    }
}
