// Stand-in for the Wwise sound engine's Unity API: no sound; events are logged, banks "load" at once,
// states, switches and RTPC values are kept (states can be read back).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AKRESULT { AK_Success = 1 }

public static class AkSoundEngine
{
	static uint lastPlayingID;
	static readonly Dictionary<(char, uint, GameObject), object> kept = new Dictionary<(char, uint, GameObject), object>();

	public static uint PostEvent(uint in_eventID, GameObject in_gameObjectID)
	{
		Debug.Log("[Wwise] PostEvent " + in_eventID);
		return ++lastPlayingID;
	}
	public static AKRESULT SetState(uint in_stateGroup, uint in_state) { kept[('t', in_stateGroup, null)] = in_state; return AKRESULT.AK_Success; }
	public static AKRESULT GetState(uint in_stateGroup, out uint out_rState)
	{
		out_rState = kept.TryGetValue(('t', in_stateGroup, null), out object v) ? (uint)v : 0;
		return AKRESULT.AK_Success;
	}
	public static AKRESULT SetSwitch(uint in_switchGroup, uint in_switchState, GameObject in_gameObjectID) { kept[('w', in_switchGroup, in_gameObjectID)] = in_switchState; return AKRESULT.AK_Success; }
	public static AKRESULT SetRTPCValue(uint in_rtpcID, float in_value, GameObject in_gameObjectID, int in_uValueChangeDuration) { kept[('r', in_rtpcID, in_gameObjectID)] = in_value; return AKRESULT.AK_Success; }
	public static AKRESULT SetRTPCValue(uint in_rtpcID, float in_value) => SetRTPCValue(in_rtpcID, in_value, null, 0);
}

public static class AkCallbackManager
{
	public delegate void BankCallback(uint in_bankID, IntPtr in_InMemoryBankPtr, AKRESULT in_eLoadResult, uint in_memPoolId, object in_Cookie);
}

public static class AkBankManager
{
	// Loads at once: the callback runs before this returns.
	public static void LoadBankAsync(string name, AkCallbackManager.BankCallback callback)
	{
		Debug.Log("[Wwise] LoadBank " + name);
		callback(0, IntPtr.Zero, AKRESULT.AK_Success, 0, null);
	}
}

public class AkGameObj : MonoBehaviour
{
	public bool isEnvironmentAware = true;
}
