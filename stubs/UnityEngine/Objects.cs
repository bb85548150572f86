// Stand-in for the Unity engine (Object, GameObject, Component, Behaviour, MonoBehaviour; life cycle kept by PlayerLoopHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;
		string nm = "";
		public virtual string name { get { return nm; } set { nm = value; } }
		public int GetInstanceID() => id;
		public override string ToString() => name;
		public override int GetHashCode() => id;
		public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;
		internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);

		public static T Instantiate<T>(T o) where T : Object => (T)Engine.Clone(o, null, false, null);
		public static T Instantiate<T>(T o, Transform parent) where T : Object => (T)Engine.Clone(o, parent, false, null);
		public static T Instantiate<T>(T o, Transform parent, bool worldStays) where T : Object => (T)Engine.Clone(o, parent, worldStays, null);
		public static T Instantiate<T>(T o, Vector3 pos, Quaternion rot) where T : Object => (T)Engine.Clone(o, null, false, (pos, rot));
		public static T Instantiate<T>(T o, Vector3 pos, Quaternion rot, Transform parent) where T : Object => (T)Engine.Clone(o, parent, false, (pos, rot));
		public static Object Instantiate(Object o) => Engine.Clone(o, null, false, null);
		public static Object Instantiate(Object o, Transform parent) => Engine.Clone(o, parent, false, null);
		public static Object Instantiate(Object o, Vector3 pos, Quaternion rot) => Engine.Clone(o, null, false, (pos, rot));
		public static void Destroy(Object o, float t = 0) { if (Alive(o)) Engine.ScheduleDestroy(o, t); }
		public static void DestroyImmediate(Object o, bool allowAssets = false) { if (Alive(o)) Engine.DestroyNow(o); }
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type t) => FindObjectsOfType(t).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type t)
		{
			Object[] found = Engine.objects.Where(g => Alive(g) && g.activeInHierarchy).SelectMany(g => g.comps.Prepend<Object>(g)).Where(c => Alive(c) && t.IsInstanceOfType(c)).ToArray();
			Object[] r = (Object[])Array.CreateInstance(t, found.Length);
			Array.Copy(found, r, found.Length);
			return r;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool activeSelfFlag = true, keep, isAsset, placeholder;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types) : this(name, false)
		{
			foreach (Type t in types) AddComponent(t);
		}
		internal GameObject(string name, bool asset, bool rect = false)
		{
			this.name = name;
			isAsset = asset;
			Component tr = rect ? new RectTransform() : new Transform();
			tr.go = this;
			comps.Add(tr);
			if (!asset) Engine.objects.Add(this);
		}
		public Transform transform => (Transform)comps[0];
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfFlag;
		public bool activeInHierarchy => activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool active { set { SetActive(value); } } // prefab layouts: active=false
		public void SetActive(bool v)
		{
			if (v == activeSelfFlag) return;
			bool was = activeInHierarchy;
			activeSelfFlag = v;
			if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}
		public Component AddComponent(Type t) => Engine.Add(this, t);
		public T AddComponent<T>() where T : Component => (T)Engine.Add(this, typeof(T));
		public Component GetComponent(Type t) => Engine.Get(this, t);
		public Component GetComponent(string t) => comps.FirstOrDefault(c => Alive(c) && c.GetType().Name == t);
		public T GetComponent<T>() => (T)(object)Engine.Get(this, typeof(T));
		public T[] GetComponents<T>() => comps.Where(c => Alive(c) && c is T).Cast<T>().ToArray();
		public Component[] GetComponents(Type t) => comps.Where(c => Alive(c) && t.IsInstanceOfType(c)).ToArray();
		public void GetComponents<T>(List<T> r) { r.Clear(); r.AddRange(GetComponents<T>()); }
		public T GetComponentInChildren<T>(bool inactive = false) => (T)(object)GetComponentInChildren(typeof(T), inactive);
		public Component GetComponentInChildren(Type t, bool inactive = false)
		{
			Component c = Engine.Tree(this, inactive).SelectMany(g => g.comps).FirstOrDefault(x => Alive(x) && t.IsInstanceOfType(x));
			return c != null || !placeholder ? c : Engine.Get(this, t);
		}
		public T[] GetComponentsInChildren<T>(bool inactive = false) => Engine.Tree(this, inactive).SelectMany(g => g.comps).Where(c => Alive(c) && c is T).Cast<T>().ToArray();
		public Component[] GetComponentsInChildren(Type t, bool inactive = false) => Engine.Tree(this, inactive).SelectMany(g => g.comps).Where(c => Alive(c) && t.IsInstanceOfType(c)).ToArray();
		public void GetComponentsInChildren<T>(bool inactive, List<T> r) { r.Clear(); r.AddRange(GetComponentsInChildren<T>(inactive)); }
		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
		/// <summary>
		/// Parents are searched whether active or not, whereas Unity's GetComponentInParent by
		/// default skips components on inactive GameObjects.
		/// </summary>
		public Component GetComponentInParent(Type t)
		{
			for (Transform p = transform; p != null; p = p.parent)
				foreach (Component c in p.gameObject.comps) if (Alive(c) && t.IsInstanceOfType(c)) return c;
			return null;
		}
		/// <summary>
		/// The options argument is not passed to Engine.Send, so it cannot change the outcome,
		/// whereas in Unity RequireReceiver makes a missing receiver an error.
		/// </summary>
		public void SendMessage(string m, object arg = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => Engine.Send(this, m, arg);
		public static GameObject Find(string n)
		{
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (!Alive(g) || !g.activeInHierarchy) continue;
				if (n.Contains('/')) { if (g.transform.parent == null && n.TrimStart('/').StartsWith(g.name + "/")) { Transform t = g.transform.Find(n.TrimStart('/').Substring(g.name.Length + 1)); if (t != null) return t.gameObject; } }
				else if (g.name == n) return g;
			}
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get { return go?.name; } set { go.name = value; } }
		public string tag => go.tag;
		public bool CompareTag(string t) => go.tag == t;
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type t) => go.GetComponent(t);
		public Component GetComponent(string t) => go.GetComponent(t);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public Component[] GetComponents(Type t) => go.GetComponents(t);
		public void GetComponents<T>(List<T> r) => go.GetComponents(r);
		public T GetComponentInChildren<T>(bool inactive = false) => go.GetComponentInChildren<T>(inactive);
		public Component GetComponentInChildren(Type t, bool inactive = false) => go.GetComponentInChildren(t, inactive);
		public T[] GetComponentsInChildren<T>(bool inactive = false) => go.GetComponentsInChildren<T>(inactive);
		public Component[] GetComponentsInChildren(Type t, bool inactive = false) => go.GetComponentsInChildren(t, inactive);
		public void GetComponentsInChildren<T>(bool inactive, List<T> r) => go.GetComponentsInChildren(inactive, r);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true, awoken, started, onEnabled;
		public bool enabled
		{
			get { return enabledFlag; }
			set { if (enabledFlag == value) return; enabledFlag = value; Engine.Refresh(this); }
		}
		public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> routines = new List<Coroutine>();
		public Coroutine StartCoroutine(IEnumerator e) => Engine.StartRoutine(this, e, null);
		public Coroutine StartCoroutine(string m, object arg = null) => Engine.StartRoutine(this, (IEnumerator)Engine.Call(this, m, arg), m);
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		/// <summary>
		/// Only the constructor runs here, whereas Unity's CreateInstance also calls Awake and
		/// OnEnable on the new ScriptableObject.
		/// </summary>
		public static ScriptableObject CreateInstance(Type t) => (ScriptableObject)Activator.CreateInstance(t, true);
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal string method;
		internal object wait;
		internal float until;
		internal bool dead, done;
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float s) { this.s = s; } }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { internal Type[] types; public RequireComponent(Type a, Type b = null, Type c = null) { types = new[] { a, b, c }; } }
	public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }
	[AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { public RuntimeInitializeOnLoadMethodAttribute() { } public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType t) { } }
}

namespace UnityEngine.Serialization
{
	/// <summary>
	/// The old name is discarded, and JsonUtility in this stub matches fields only by their current
	/// names, whereas Unity's serializer uses this attribute to read values stored under the old
	/// name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string n) { } }
}

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)] public sealed class MonoPInvokeCallbackAttribute : Attribute { public MonoPInvokeCallbackAttribute(Type t) { } }
}
