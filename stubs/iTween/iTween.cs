// Stand-in for the iTween tweening library: MoveTo and ValueTo run linearly in this component's Update
// on Time.deltaTime; onstart/onupdate/oncomplete are called as Action<object> or sent by method name to
// the "...target" object (default: the tweened one); the component removes itself when done.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear }

	Hashtable args;
	bool isValue, started;
	float time, elapsed;
	Vector3 from, to;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[((string)args[i]).ToLowerInvariant()] = args[i + 1];
		return h;
	}
	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, false);
	public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, true);
	public static void Stop() { foreach (iTween t in FindObjectsOfType<iTween>()) Destroy(t); }

	static void Launch(GameObject target, Hashtable args, bool isValue)
	{
		iTween t = target.AddComponent<iTween>();
		t.args = args;
		t.isValue = isValue;
		t.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
	}

	bool IsLocal => args["islocal"] is bool b && b;
	float Arg(string key, float current) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : current;

	void Update()
	{
		if (!started)
		{
			started = true;
			// Only float from and to values are read, unlike iTween's ValueTo, which also tweens
			// vectors, colours and rects.
			if (isValue) { from.x = Arg("from", 0); to.x = Arg("to", 0); }
			else
			{
				from = IsLocal ? transform.localPosition : transform.position;
				to = new Vector3(Arg("x", from.x), Arg("y", from.y), Arg("z", from.z));
			}
			Call("onstart", null);
		}
		elapsed += Time.deltaTime;
		// The tween is always linear: an easetype argument is ignored, unlike iTween, whose
		// default ease is easeOutExpo.
		float p = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
		Vector3 now = Vector3.Lerp(from, to, p);
		if (!isValue)
		{
			if (IsLocal) transform.localPosition = now;
			else transform.position = now;
		}
		Call("onupdate", isValue ? now.x : null);
		if (p < 1) return;
		Destroy(this);
		Call("oncomplete", null);
	}

	void Call(string key, object value)
	{
		object cb = args[key];
		if (cb is Action<object> a) a(value);
		else if (cb is string m) ((args[key + "target"] as GameObject) ?? gameObject).SendMessage(m, value, SendMessageOptions.DontRequireReceiver);
	}
}
