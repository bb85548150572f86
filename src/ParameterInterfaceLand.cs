/// <summary>
/// Only reports SaveType.Land as the save category for land objects.
/// </summary>
public class ParameterInterfaceLand : ParameterInterfaceBase
{
    public ParameterInterfaceLand(UnityEngine.GameObject obj) : base(obj)
    {}

    public override SaveType GetSaveType()
    {
        return SaveType.Land;
    }
}
