// Stand-in for the Unity engine (the player loop: life cycle, coroutines, Destroy, Instantiate, Time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoopHost
	{
		public static bool QuitRequested { get; internal set; }

		public static void Boot(string sceneName, params Assembly[] gameAssemblies)
		{
			foreach (GameObject g in Engine.objects.ToArray()) Engine.DestroyNow(g);
			Engine.objects.Clear(); Engine.pending.Clear(); Engine.timed.Clear();
			Time.Reset(); Random.Reset(); Input.Reset(); Resources.Reset();
			QuitRequested = false;
			SceneManagement.SceneManager.SetName(sceneName);
			foreach (Assembly a in gameAssemblies)
				foreach (Type t in a.GetTypes())
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null) Engine.Call(null, m);
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames && !QuitRequested; i++) Engine.Frame();
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; internal set; }
		public static int captureFramerate { get; set; }
		// Frame time plus 0.1 ms per read: loops that wait for real time to pass end, and runs repeat exactly.
		public static float realtimeSinceStartup => unscaledTime + ++reads * 1e-4f;
		static int reads;
		internal static void Reset() { time = unscaledTime = deltaTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1; captureFramerate = 0; }
		internal static void Advance()
		{
			frameCount++;
			reads = 0;
			// Each frame advances exactly 1/60 s of unscaled time, or 1/captureFramerate when that
			// is set. Unity instead measures real elapsed time when captureFramerate is 0, so here
			// runs repeat exactly.
			unscaledDeltaTime = 1f / (captureFramerate > 0 ? captureFramerate : 60);
			deltaTime = unscaledDeltaTime * timeScale;
			time += deltaTime; unscaledTime += unscaledDeltaTime;
		}
	}

	static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pending = new List<Object>();
		internal static readonly List<(Object o, float at)> timed = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static MethodInfo Method(Type t, string n)
		{
			if (methods.TryGetValue((t, n), out MethodInfo m)) return m;
			for (Type b = t; m == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
				m = b.GetMethods(Inst).FirstOrDefault(x => x.Name == n && x.GetParameters().Length <= 1);
			return methods[(t, n)] = m;
		}
		internal static object Call(Object o, string n, object arg = null) => Call(o, Method(o.GetType(), n), arg);
		internal static object Call(Object o, MethodInfo m, object arg = null)
		{
			if (m == null) return null;
			try { return m.Invoke(o, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}
		internal static void Send(GameObject g, string m, object arg) { foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour b && Object.Alive(b)) Call(b, m, arg); }

		internal static IEnumerable<GameObject> Tree(GameObject g, bool inactive)
		{
			if (!inactive && !g.activeInHierarchy) yield break;
			yield return g;
			foreach (Transform c in g.transform.children.ToArray())
				foreach (GameObject x in Tree(c.gameObject, inactive)) yield return x;
		}

		// ---- components and placeholders
		internal static Component Add(GameObject g, Type t)
		{
			if (t == typeof(RectTransform) && !(g.transform is RectTransform)) return ToRect(g);
			foreach (RequireComponent r in t.GetCustomAttributes<RequireComponent>(true))
				foreach (Type rt in r.types) if (rt != null && g.GetComponent(rt) == null) Add(g, rt);
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = g;
			g.comps.Add(c);
			if (g.placeholder) { if (unfilled != null) unfilled.Add(c); else Filled(c); }
			if (c is Behaviour b && !g.isAsset && g.activeInHierarchy) Wake(b);
			return c;
		}
		static RectTransform ToRect(GameObject g)
		{
			Transform o = g.transform;
			RectTransform r = new RectTransform { go = g, localPosition = o.localPosition, localRotation = o.localRotation, localScale = o.localScale, parentT = o.parentT };
			r.children.AddRange(o.children);
			foreach (Transform c in r.children) c.parentT = r;
			if (o.parentT != null) o.parentT.children[o.parentT.children.IndexOf(o)] = r;
			g.comps[0] = r;
			return r;
		}
		internal static Component Get(GameObject g, Type t)
		{
			foreach (Component c in g.comps) if (Object.Alive(c) && t.IsInstanceOfType(c)) return c;
			if (g.destroyed || !g.placeholder || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
			// On a live placeholder object, a missing concrete component type is added on the spot
			// and returned, unless NeverOnPlaceholders lists it. Unity's component lookups return
			// null for a missing component.
			return NeverOnPlaceholders().Contains(t.Name) ? null : Add(g, t);
		}
		// Components that a placeholder never grows (types whose presence the game's code tests): Resources/Prefabs/NeverOnPlaceholders.txt, one type name a line.
		static HashSet<string> never;
		static HashSet<string> NeverOnPlaceholders()
		{
			if (never == null)
			{
				string f = Resources.TextFile("Prefabs/NeverOnPlaceholders");
				never = new HashSet<string>(f == null ? new string[0] : System.IO.File.ReadAllLines(f).Select(l => l.Trim()).Where(l => l.Length > 0));
			}
			return never;
		}
		internal static GameObject Child(GameObject p, string n)
		{
			GameObject g = new GameObject(n, p.isAsset, true) { placeholder = true, tag = p.tag }; // a prefab's objects share its tag
			g.transform.SetParent(p.transform, false);
			return g;
		}
		static int fillDepth;
		internal static List<Component> unfilled; // while a layout line is read: its components, filled after its values are set
		internal static readonly HashSet<(object, string)> unassigned = new HashSet<(object, string)>(); // members a layout leaves unassigned ("=null")
		internal static void Filled(Component c) { fillDepth++; try { Fill(c, fillDepth); } finally { fillDepth--; } }
		static void Fill(Component c, int depth)
		{
			foreach (FieldInfo f in Serialized(c.GetType()))
			{
				if (f.GetValue(c) is object v && !(v is Object ov && !Object.Alive(ov)) || unassigned.Contains((c, f.Name))) continue;
				Type ft = f.FieldType;
				if (ft == typeof(GameObject)) f.SetValue(c, depth < 3 ? Child(c.go, f.Name) : null);
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && depth < 3)
				{
					GameObject ch = Child(c.go, f.Name);
					Component x = ft == typeof(Transform) || ft == typeof(RectTransform) ? ch.transform : Get(ch, ft) ?? Add(ch, ft);
					f.SetValue(c, x);
				}
				else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
				else if (ft == typeof(string)) f.SetValue(c, "");
			}
		}

		internal static IEnumerable<FieldInfo> Serialized(Type t)
		{
			for (Type b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(Inst))
					if (!f.IsInitOnly && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.Name.Contains('<'))
						yield return f;
		}

		// ---- life cycle
		static void Wake(Behaviour b)
		{
			if (!b.awoken) { b.awoken = true; if (b is MonoBehaviour) Call(b, "Awake"); }
			Refresh(b);
		}
		internal static void Refresh(Behaviour b)
		{
			if (!b.awoken || b.destroyed && b.enabledFlag) return;
			bool on = b.enabledFlag && b.go.activeInHierarchy && !b.destroyed;
			if (on == b.onEnabled) return;
			b.onEnabled = on;
			if (b is MonoBehaviour) Call(b, on ? "OnEnable" : "OnDisable");
		}
		internal static void ActiveChanged(GameObject g, bool on)
		{
			if (g.isAsset) return;
			foreach (GameObject x in Tree(g, true).ToArray())
			{
				if (x != g && !x.activeSelfFlag) continue;
				foreach (Component c in x.comps.ToArray())
				{
					if (!(c is Behaviour b) || !Object.Alive(b)) continue;
					if (on) Wake(b); else { Refresh(b); if (b is MonoBehaviour m) foreach (Coroutine r in m.routines) r.dead = true; }
				}
			}
		}

		static IEnumerable<MonoBehaviour> Live() => objects.ToArray().Where(g => Object.Alive(g) && g.activeInHierarchy)
			.SelectMany(g => g.comps.ToArray()).OfType<MonoBehaviour>().Where(b => Object.Alive(b) && b.enabledFlag && b.awoken);

		/// <summary>
		/// The frame calls only Start, Update, coroutines, LateUpdate, animator ticks and the
		/// queued destroys. Unlike Unity, no FixedUpdate or physics step is run.
		/// </summary>
		internal static void Frame()
		{
			Time.Advance();
			Input.Update();
			foreach (MonoBehaviour b in Live().ToArray())
				if (!b.started && Object.Alive(b) && b.isActiveAndEnabled)
				{
					b.started = true;
					if (Call(b, "Start") is IEnumerator e) StartRoutine(b, e, "Start");
				}
			foreach (MonoBehaviour b in Live().ToArray()) if (b.started && Object.Alive(b) && b.isActiveAndEnabled) Call(b, "Update");
			Routines();
			foreach (MonoBehaviour b in Live().ToArray()) if (b.started && Object.Alive(b) && b.isActiveAndEnabled) Call(b, "LateUpdate");
			foreach (Animator a in Object.FindObjectsOfType<Animator>()) a.Tick();
			foreach ((Object o, float at) in timed.ToArray()) if (at <= Time.time) { timed.Remove((o, at)); if (Object.Alive(o)) pending.Add(o); }
			while (pending.Count > 0) { Object o = pending[0]; pending.RemoveAt(0); if (Object.Alive(o)) DestroyNow(o); }
			objects.RemoveAll(g => g.destroyed);
		}

		// ---- coroutines
		internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator e, string m)
		{
			Coroutine c = new Coroutine { owner = b, method = m };
			if (e == null) { c.done = true; return c; }
			c.stack.Push(e);
			b.routines.Add(c);
			Advance(c);
			return c;
		}
		static void Routines()
		{
			foreach (MonoBehaviour b in objects.ToArray().Where(g => Object.Alive(g)).SelectMany(g => g.comps.ToArray()).OfType<MonoBehaviour>().Where(Object.Alive).ToArray())
				foreach (Coroutine c in b.routines.ToArray())
				{
					if (c.dead || c.done) { b.routines.Remove(c); c.done = true; continue; }
					if (Ready(c)) Advance(c);
				}
		}
		static bool Ready(Coroutine c)
		{
			switch (c.wait)
			{
				case WaitForSeconds _: return Time.time >= c.until;
				case Coroutine w: return w.done || w.dead;
				case AsyncOperation a: return a.isDone;
				// A yielded value of any other type, null included, resumes on the next frame's
				// coroutine pass after Update. Unity resumes some instructions, such as an
				// end-of-frame wait, later in the same frame.
				default: return true;
			}
		}
		static void Advance(Coroutine c)
		{
			while (c.stack.Count > 0 && !c.dead && Object.Alive(c.owner))
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); } catch (Exception e) { Debug.LogException(e); c.dead = true; break; }
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				c.wait = y;
				if (y is WaitForSeconds w) { c.until = Time.time + w.s; if (w.s <= 0) c.wait = null; }
				else if (y is IEnumerator ie) { c.stack.Push(ie); continue; }
				else if (y is Coroutine cr && (cr.done || cr.dead)) c.wait = null;
				return;
			}
			c.done = true;
		}

		// ---- destroy
		internal static void ScheduleDestroy(Object o, float t)
		{
			if (t > 0) timed.Add((o, Time.time + t));
			else if (!pending.Contains(o)) pending.Add(o);
		}
		/// <summary>
		/// Passing a Transform destroys its whole GameObject. Unity instead refuses to destroy a
		/// Transform component and logs an error.
		/// </summary>
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (Transform c in g.transform.children.ToArray()) DestroyNow(c.gameObject);
				foreach (Component c in g.comps.ToArray().Reverse()) Kill(c);
				g.destroyed = true;
				g.transform.parentT?.children.Remove(g.transform);
			}
			else if (o is Transform t) DestroyNow(t.gameObject);
			else if (o is Component c) { Kill(c); c.go.comps.Remove(c); }
			else o.destroyed = true;
		}
		static void Kill(Component c)
		{
			if (c is Behaviour b && !b.destroyed && !c.go.isAsset)
			{
				bool wasAwake = b.awoken;
				b.destroyed = true;
				if (b.onEnabled) { b.onEnabled = false; if (b is MonoBehaviour) Call(b, "OnDisable"); }
				if (wasAwake && b is MonoBehaviour) Call(b, "OnDestroy");
			}
			c.destroyed = true;
		}

		// ---- instantiate
		internal static Object Clone(Object o, Transform parent, bool worldStays, (Vector3 p, Quaternion r)? at)
		{
			if (o is Component oc && !(o is Transform) || o is GameObject || o is Transform)
			{
				GameObject src = (o as GameObject) ?? ((Component)o).gameObject;
				Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
				GameObject copy = CopyTree(src, map);
				copy.name = src.name + "(Clone)";
				Transform ct = copy.transform;
				if (at.HasValue) { ct.localPosition = at.Value.p; ct.localRotation = at.Value.r; }
				if (parent != null) ct.SetParent(parent, worldStays || at.HasValue);
				foreach (var kv in map) if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map);
				if (copy.activeInHierarchy) ActiveChanged(copy, true);
				return map[o];
			}
			// Assets that are neither GameObjects nor components are copied member by member, so
			// the copy shares any lists, arrays and referenced objects with the source. Unity's
			// Instantiate duplicates their serialized data.
			Object r = (Object)MemberwiseCloneOf(o);
			r.name = o.name + "(Clone)";
			return r;
		}
		static object MemberwiseCloneOf(object o) => typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
		static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(s.name, false, s.transform is RectTransform) { tag = s.tag, layer = s.layer, placeholder = s.placeholder, activeSelfFlag = s.activeSelfFlag };
			map[s] = g;
			Transform st = s.transform, gt = g.transform;
			map[st] = gt;
			gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
			if (st is RectTransform sr && gt is RectTransform gr) { gr.anchorMin = sr.anchorMin; gr.anchorMax = sr.anchorMax; gr.pivot = sr.pivot; gr.sizeDelta = sr.sizeDelta; }
			foreach (Component c in s.comps)
			{
				if (c is Transform || !Object.Alive(c)) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				if (c is Behaviour cb) ((Behaviour)n).enabledFlag = cb.enabledFlag;
				g.comps.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in st.children)
			{
				GameObject cg = CopyTree(ch.gameObject, map);
				cg.transform.parentT = gt; gt.children.Add(cg.transform);
			}
			return g;
		}
		static void CopyFields(Object s, Object d, Dictionary<Object, Object> map)
		{
			for (Type b = s.GetType(); b != typeof(Component) && b != typeof(Behaviour) && b != typeof(MonoBehaviour); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(Inst))
				{
					if (f.IsInitOnly || f.IsLiteral) continue;
					bool ser = (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && JsonUtility.Ok(f.FieldType, false, true);
					if (ser || b.Assembly == typeof(Object).Assembly) f.SetValue(d, Map(f.GetValue(s), map, 0));
				}
		}
		static object Map(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || depth > 8 || v is Delegate) return v;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a) { Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length); for (int i = 0; i < a.Length; i++) r.SetValue(Map(a.GetValue(i), map, depth + 1), i); return r; }
			if (v is IList l && v.GetType().IsGenericType) { IList r = (IList)Activator.CreateInstance(v.GetType()); foreach (object x in l) r.Add(Map(x, map, depth + 1)); return r; }
			if (v.GetType().IsValueType || (v.GetType().Attributes & TypeAttributes.Serializable) != 0 || v is Events.UnityEventBase)
			{
				object r = MemberwiseCloneOf(v);
				foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && !f.FieldType.IsPrimitive) f.SetValue(r, Map(f.GetValue(v), map, depth + 1));
				return r;
			}
			return v;
		}
	}
}
