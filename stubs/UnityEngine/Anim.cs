// Stand-in for the Unity engine (Animator, ParticleSystem: values kept, a state counts as played to its end at once, or after a layout's onFrames
// or its last clip event; events are sent to the Animator's own object, none while it is switched off; none plays on an inactive object;
// the state behaviours it holds, fetched by code or named by a layout, get OnStateExit once a played state ends; a layout's moved object sits at its
// movedOn place while one of the onStates plays;
// an Animator is only where a layout puts it, its layout-only members unset unless the layout sets them).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo
	{
		internal string state;
		public float normalizedTime { get; internal set; }
		public bool loop => false;
		public bool IsName(string n) => n == state || n == "Base Layer." + state;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> prm = new Dictionary<string, object>();
		readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
		string state = "";
		int playedFrame = -1;
		int startFrame, playedAt; // a played state runs on past its end (normalizedTime above 1), as a finished clip does
		bool on; (string n, int f)[] stateEvents = { }; // the played state: one of the onStates, and its clip's events
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1;
		public Vector3 deltaPosition => Vector3.zero;
		public string onStates = "", onType = ""; [NonSerialized] public GameObject onTarget; // prefab layout (unset unless it names one): the behaviour a clip's curve enables while one of these states plays
		public int onFrames; // prefab layout: how many frames the onStates' clips last (the rest end at once)
		public string events = ""; // prefab layout: the clips' events, "State:Method@frame,..." (frames after Play; a Method left empty only lengthens the state)
		[NonSerialized] public GameObject moved; Vector3? rest; // prefab layout (unset unless it names one): an object the clips move; with no clip each evaluation writes back its place when bound (Unity's write defaults)
		Vector3? onPlace; public Vector3 movedOn { get => onPlace ?? default; set => onPlace = value; } // prefab layout (unset unless it sets it): where the onStates' clips hold the moved object
		public string stateBehaviours = ""; // prefab layout: the state behaviours (type names) its controller holds, besides those that code fetches
		public void Play(string s, int layer = -1, float t = float.NegativeInfinity)
		{
			on = onStates.Split(',').Contains(s); stateEvents = Events(s).ToArray();
			state = s; playedAt = playedFrame = Time.frameCount; startFrame = playedFrame + Math.Max(on ? onFrames : 0, stateEvents.Select(e => e.f + 1).DefaultIfEmpty().Max());
			if (onTarget) foreach (Behaviour b in onTarget.GetComponents<Behaviour>()) if (b.GetType().Name == onType) b.enabled = on;
		}
		public void Play(int hash, int layer = -1, float t = float.NegativeInfinity) => Play(hash.ToString(), layer, t);
		public void SetTrigger(string n) { prm[n] = true; playedFrame = Time.frameCount; }
		public void SetBool(string n, bool v) => prm[n] = v;
		public void SetInteger(string n, int v) => prm[n] = v;
		public void SetFloat(string n, float v) => prm[n] = v;
		public void SetFloat(string n, float v, float damp, float dt) => prm[n] = v;
		public void SetTrigger(int h) => SetTrigger(h.ToString());
		public void SetBool(int h, bool v) => SetBool(h.ToString(), v);
		public void SetInteger(int h, int v) => SetInteger(h.ToString(), v);
		public void SetFloat(int h, float v) => SetFloat(h.ToString(), v);
		public void SetFloat(int h, float v, float damp, float dt) => SetFloat(h.ToString(), v);
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => !gameObject.activeInHierarchy ? default : new AnimatorStateInfo { state = state, normalizedTime = 1 + (Time.frameCount - startFrame) / 60f }; // an inactive object's Animator plays no state
		public void Update(float dt) { }
		public void Rebind() { }
		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			T b = behaviours.OfType<T>().FirstOrDefault();
			if (b == null) behaviours.Add(b = ScriptableObject.CreateInstance<T>()); // the controller (art) isn't shipped
			return b;
		}
		IEnumerable<(string n, int f)> Events(string s) => events.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(e => e.Split(':', '@')).Where(e => e[0] == s).Select(e => (e[1], int.Parse(e[2])));
		internal void Tick()
		{
			if (moved) { rest ??= moved.transform.localPosition; moved.transform.localPosition = onPlace != null && on ? onPlace.Value : rest.Value; }
			int at = Time.frameCount - playedAt; // a clip's events are sent as the state's time passes them
			if (enabled) foreach ((string n, int f) in stateEvents.Where(e => e.n != "" && e.f == at)) gameObject.SendMessage(n);
			if (playedFrame < 0 || Math.Max(playedFrame, startFrame) >= Time.frameCount) return;
			playedFrame = -1;
			foreach (string n in stateBehaviours.Split(',', StringSplitOptions.RemoveEmptyEntries)) if (!behaviours.Any(b => b.GetType().Name == n)) behaviours.Add((StateMachineBehaviour)ScriptableObject.CreateInstance(PrefabLayout.Find(n)));
			foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
		}
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateExit(Animator a, AnimatorStateInfo s, int layer) { }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool loop { get; set; }
		public bool enableEmission { get; set; } = true;
		public float playbackSpeed { get; set; } = 1;
		public float time { get; set; }
		public void Play(bool withChildren = true) => isPlaying = true;
		public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true) => time = t;
		public bool IsAlive(bool withChildren = true) => isPlaying && loop;
	}
}
