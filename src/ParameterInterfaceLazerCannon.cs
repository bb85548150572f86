/*
 * Lets the editor read and set a lazer cannon's angle on its GimmickLazerCannon component.
 */
using UnityEngine;

public class ParameterInterfaceLazerCannon : ParameterInterfaceBase
{
    public ParameterInterfaceLazerCannon(GameObject obj) : base(obj)
    {
    }

    public override SaveType GetSaveType()
    {
        return SaveType.LazerCannon;
    }

    public int Angle
    {
        get { return Obj.GetComponent<GimmickLazerCannon>().angle; }
        // Reads use the field, but writes go through SetAngle.
        set { Obj.GetComponent<GimmickLazerCannon>().SetAngle(value); }
    }
}
