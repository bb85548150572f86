/*
 * Defers registration. AddListener(calls, false) only stores the calls in actions, and the
 * parameterless AddListener later forwards them to the entity set by SetEntity. Action is a type
 * parameter, not System.Action. The direct AddListener overloads cast the entity and register at
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GUIPushEventListener<Action> :
    IGUIDelayListener,
    IGUIPushEventListener<Action>,
    IGUIEventListener<Action>
{
    public GUIPushEventListener()
    {

    }

    #region IGUIDelayListener member
    public virtual void SetEntity(IGUIDelayActionEntity e)
    {
        entity = e;
    }

    public virtual void AddListener()
    {
        var listener = entity as IGUIPushEventListener<Action>;
        listener.AddListener(actions, false);
    }

    public IGUIDelayActionEntity entity
    {
        get;
        set;
    }

    #endregion

    #region IGUIEventListenerInterface member

    public virtual void AddListener(Action call)
    {   
        var listener = entity as IGUIPushEventListener<Action>;
        ((IGUIEventListener<Action>)listener).AddListener(call);
    }

    public virtual void AddListener(IEnumerable<Action> calls)
    {
        var listener = entity as IGUIPushEventListener<Action>;
        ((IGUIEventListener<Action>)listener).AddListener(calls);
    }

    /// <summary>
    /// With instant true the calls register now through the entity; with false they are kept for
    /// the deferred AddListener().
    /// </summary>
    public virtual void AddListener(IEnumerable<Action> calls, bool instant)
    {
        if(instant)
            AddListener(calls);
        else
            actions = calls;
    }

    public IEnumerable<Action> actions 
    {
        get;
        set;
    }
    #endregion
}
