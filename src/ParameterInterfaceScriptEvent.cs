/// <summary>
/// Presents a script-event object's settings as properties and reports SaveType.ScriptEvent. Size
/// goes to the object's BoxFixtureB2D and the other three properties go to its ScriptEvent
/// component, each looked up again on every access.
/// </summary>
public class ParameterInterfaceScriptEvent : ParameterInterfaceBase
{
    public ParameterInterfaceScriptEvent(UnityEngine.GameObject obj) : base(obj)
    {}

    public override SaveType GetSaveType()
    {
        return SaveType.ScriptEvent;
    }

    /// <summary>
    /// Dimensions of the BoxFixtureB2D, read and written on that component rather than on
    /// ScriptEvent.
    /// </summary>
    public UnityEngine.Vector2 Size
    {
        get
        {
            return Obj.GetComponent<BoxFixtureB2D>().Size;
        }
        set
        {
            Obj.GetComponent<BoxFixtureB2D>().Size = value;
        }
    }

    public string ScriptName
    {
        get
        {
            return Obj.GetComponent<ScriptEvent>().ScriptName;
        }
        set
        {
            Obj.GetComponent<ScriptEvent>().ScriptName = value;
        }
    }

    public string VanishFlagName
    {
        get
        {
            return Obj.GetComponent<ScriptEvent>().VanishFlagName;
        }
        set
        {
            Obj.GetComponent<ScriptEvent>().VanishFlagName = value;
        }
    }

    public bool IsDisableEventBar
    {
        get
        {
            return Obj.GetComponent<ScriptEvent>().isDisableEventBar;
        }
        set
        {
            Obj.GetComponent<ScriptEvent>().isDisableEventBar = value;
        }
    }
}
