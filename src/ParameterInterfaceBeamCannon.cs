/*
 * Lets the editor read and set a beam cannon's start angle index and rotation direction on its
 * GimmickBeamCannon component.
 */
using UnityEngine;

public class ParameterInterfaceBeamCannon : ParameterInterfaceBase
{
    public ParameterInterfaceBeamCannon(GameObject obj) : base(obj)
    {
    }

    public override SaveType GetSaveType()
    {
        return SaveType.BeamCannon;
    }

    public int StartAngle
    {
        get { return Obj.GetComponent<GimmickBeamCannon>().angleIndex; }
        // Writes go through SetAngleIndex, while the rotation flag below is assigned directly.
        set { Obj.GetComponent<GimmickBeamCannon>().SetAngleIndex(value); }
    }

    public bool LeftRotation
    {
        get { return Obj.GetComponent<GimmickBeamCannon>().isLeftRotation; }
        set { Obj.GetComponent<GimmickBeamCannon>().isLeftRotation = value; }
    }
}
