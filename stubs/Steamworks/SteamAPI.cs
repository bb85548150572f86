// Stand-in for the Steamworks.NET API: the Steam client (always running here) and call results,
// which are delivered on the next SteamAPI.RunCallbacks().
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		static ulong lastCall;
		static List<KeyValuePair<ulong, object>> done = new List<KeyValuePair<ulong, object>>();
		internal static Dictionary<ulong, Action<object>> waiting = new Dictionary<ulong, Action<object>>();

		// Never asks to be relaunched through a Steam client, and makes no licence answer.
		public static bool RestartAppIfNecessary(AppId_t unOwnAppID) { return false; }
		public static bool Init() { Shutdown(); return true; }
		public static bool IsSteamRunning() { return true; }
		public static void Shutdown() { done.Clear(); waiting.Clear(); }

		public static void RunCallbacks()
		{
			var now = done.ToArray();
			done.Clear();
			foreach(var r in now)
			{
				Action<object> call;
				if(waiting.TryGetValue(r.Key, out call))
				{
					waiting.Remove(r.Key);
					call(r.Value);
				}
			}
		}

		internal static SteamAPICall_t Post(object result)
		{
			done.Add(new KeyValuePair<ulong, object>(++lastCall, result));
			return new SteamAPICall_t(lastCall);
		}
	}

	public static class SteamApps
	{
		// The local player: account 1 in the public individual universe.
		public static CSteamID GetAppOwner() { return new CSteamID(76561197960265729UL); }
	}

	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);
		APIDispatchDelegate func;
		ulong call;

		public static CallResult<T> Create(APIDispatchDelegate func = null) { return new CallResult<T> { func = func }; }

		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if(func != null) this.func = func;
			SteamAPI.waiting.Remove(call);
			call = hAPICall.m_SteamAPICall;
			SteamAPI.waiting[call] = r => { call = 0; if(this.func != null) this.func((T)r, false); };
		}
	}
}
