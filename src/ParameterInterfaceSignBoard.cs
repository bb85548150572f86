/// <summary>
/// Presents a signboard object's single setting, the ScriptName of its SignBoardEvent component,
/// and reports SaveType.SignBoard as its save category.
/// </summary>
public class ParameterInterfaceSignBoard : ParameterInterfaceBase
{
    public ParameterInterfaceSignBoard(UnityEngine.GameObject obj) : base(obj)
    {}

    public override SaveType GetSaveType()
    {
        return SaveType.SignBoard;
    }

    public string ScriptName
    {
        get
        {
            return Obj.GetComponent<SignBoardEvent>().ScriptName;
        }
        set
        {
            Obj.GetComponent<SignBoardEvent>().ScriptName = value;
        }
    }
}
