/*
 * Holds a GUICommand and an entity; SetEntity must run before AddListener, which casts the entity
 * to IGUICommandListenerEntity and hands it the command.
 */
using UnityEngine;

public class GUICommandListener : IGUICommandListener, IGUIDelayListener
{
    public GUICommandListener(GUICommand c)
    {
        commands = c;
    }

    public IGUIDelayActionEntity entity
    {
        get;
        set;
    }

    public GUICommand commands
    {
        get;
        set;
    }

    public virtual void SetEntity(IGUIDelayActionEntity e)
    {
        entity = e;
    }

    public void AddListener()
    {
        var i = entity as IGUICommandListenerEntity;
        i.AddListener(commands);
    }
}
