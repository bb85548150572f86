/*
 * Item whose Action waits one step, then destroys its physics object.
 */
using UnityEngine;
using System.Collections;

public class Flag : ItemBase
{
    protected override IEnumerator Action()
    {
        yield return null;
        PhysicsObject.DestroyPhysicsObject();
    }
}
