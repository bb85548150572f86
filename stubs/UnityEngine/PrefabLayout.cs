// Stand-in for Unity prefabs: Resources/<path>.prefab.txt describes a prefab's objects only as far as the game's code needs
// their layout (nothing renders). One line per object: "PATH [Type [member=value ...] ...]", PATH under the root ("." = the root),
// members of the type before them (a value "@PATH" names an object of the prefab, "null" leaves a reference unassigned as Unity's
// serializer does: never filled; "quoted" may hold spaces), members before any
// type set the GameObject's own (active=false); "PATH!" holds only the listed components and children. Objects and components
// not described stay lazy placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	static class PrefabLayout
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static GameObject Load(string file, string name)
		{
			if (!File.Exists(file)) return null;
			GameObject root = new GameObject(name, true, true) { placeholder = true };
			foreach (string raw in File.ReadAllLines(file))
			{
				string[] w = Regex.Matches(raw.Split('#')[0], "(?:[^\\s\"]|\"[^\"]*\")+").Select(m => m.Value.Replace("\"", "")).ToArray();
				if (w.Length == 0) continue;
				GameObject g = At(root, w[0].TrimEnd('!')).gameObject;
				object target = g;
				List<Component> added = Engine.unfilled = new List<Component>();
				foreach (string s in w.Skip(1))
				{
					int eq = s.IndexOf('=');
					if (eq < 0) target = Engine.Get(g, Find(s)) ?? Engine.Add(g, Find(s)); // a layout may declare a type never grown
					else Set(target, s.Substring(0, eq), s.Substring(eq + 1), root);
				}
				Engine.unfilled = null;
				foreach (Component c in added) Engine.Filled(c);
				if (w[0].EndsWith("!")) g.placeholder = false;
			}
			return root;
		}

		static Transform At(GameObject root, string path) => path == "." ? root.transform : root.transform.Find(path);

		internal static Type Find(string n) => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(n) ?? a.GetType("UnityEngine." + n) ?? a.GetType("UnityEngine.UI." + n))
			.FirstOrDefault(t => t != null) ?? throw new TypeLoadException("prefab layout: no type " + n);

		// "a.b=v" sets b inside the value of a (a struct such as navigation) and writes it back.
		static object Set(object o, string member, string v, GameObject root)
		{
			int dot = member.IndexOf('.');
			string n = dot < 0 ? member : member.Substring(0, dot);
			if (o is System.Collections.IList l && int.TryParse(n, out int i)) // "list.N.b=v": entry N of a list (grown as needed)
			{
				while (l.Count <= i) l.Add(New(l.GetType().GetGenericArguments()[0]));
				l[i] = Set(l[i], member.Substring(dot + 1), v, root);
				return o;
			}
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(n, All | BindingFlags.DeclaredOnly);
				PropertyInfo p = f == null ? t.GetProperty(n, All | BindingFlags.DeclaredOnly) : null;
				Type vt = f?.FieldType ?? p?.PropertyType;
				if (vt == null) continue;
				if (dot < 0 && v == "null") Engine.unassigned.Add((o, n));
				object x = dot >= 0 ? Set((f != null ? f.GetValue(o) : p.GetValue(o)) ?? New(vt), member.Substring(dot + 1), v, root) : v == "null" ? null : v.StartsWith("@") ? Ref(At(root, v.Substring(1)), vt)
					: vt.IsEnum ? Enum.Parse(vt, v) : vt == typeof(Vector2) ? (object)new Vector2(ParseFloat(v, 0), ParseFloat(v, 1)) : vt == typeof(Vector3) ? new Vector3(ParseFloat(v, 0), ParseFloat(v, 1), ParseFloat(v, 2))
					: Convert.ChangeType(v, vt, CultureInfo.InvariantCulture);
				if (f != null) f.SetValue(o, x); else p.SetValue(o, x);
				return o;
			}
			throw new MissingMemberException(o.GetType().Name, member);
		}

		// A new entry or member gets empty lists, as Unity's serializer leaves them.
		static object New(Type t)
		{
			object o = Activator.CreateInstance(t);
			foreach (FieldInfo f in t.GetFields(All))
				if (f.GetValue(o) == null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(f.FieldType));
			return o;
		}

		static float ParseFloat(string v, int i) => float.Parse(v.Split(',')[i], CultureInfo.InvariantCulture);
		static object Ref(Transform t, Type vt) => vt == typeof(GameObject) ? t.gameObject : typeof(Transform).IsAssignableFrom(vt) ? t : (object)t.GetComponent(vt);
	}
}
