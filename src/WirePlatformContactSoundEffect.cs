/*
 * Plays the wire platform drop sound on contact. InitializeParam registers the contact sounds for
 * its object, and the initialization coroutine only waits one frame.
 */
using System.Collections;
using UnityEngine;


/// <summary>ワイヤープラットフォーム用着地音SoundEffect</summary>
[RequireComponent(typeof(PhysicsObject))]
public class WirePlatformContactSoundEffect : ContactSoundEffect, IInitializableObject
{
    protected override uint EventID
    {
        get { return AK.EVENTS.PLAY_SE_WIRE_PLATFORM_DROP; }
    }

    //--------------------IInitializableObjectに使う内容-----------
    public bool IsEndInitialize { get; set; }

    public IEnumerator[] SequenceUpdater { get; set; }

    public void InitializeParam(ObjectInitializeManager manager)
    {
        AddContactSE(gameObject);
    }

    public IEnumerator InitializeProcess()
    {
        yield return null;
    }
}
