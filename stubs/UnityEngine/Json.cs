// Stand-in for the Unity engine (JsonUtility: public and [SerializeField] fields, [Serializable] nesting, List/array, enums as ints).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class JsonUtility
	{
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly JsonSerializerOptions pretty = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		static readonly JsonSerializerOptions compact = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		static readonly JsonDocumentOptions read = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		static IEnumerable<FieldInfo> Fields(Type t)
		{
			List<Type> chain = new List<Type>();
			for (Type b = t; b != null && b != typeof(object) && b != typeof(Object) && b != typeof(Component) && b != typeof(Behaviour) && b != typeof(MonoBehaviour) && b != typeof(ScriptableObject) && b != typeof(ValueType); b = b.BaseType) chain.Insert(0, b);
			return chain.SelectMany(b => b.GetFields(Inst)).Where(f => !f.IsInitOnly && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Ok(f.FieldType));
		}
		internal static Type Elem(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		internal static bool Ok(Type t, bool inList = false, bool objects = false)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			Type e = Elem(t);
			if (e != null) return !inList && (t.IsArray ? t.GetArrayRank() == 1 : true) && Ok(e, true, objects);
			if (objects && typeof(Object).IsAssignableFrom(t)) return true;
			return !t.IsGenericType && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
		}

		public static string ToJson(object o) => ToJson(o, false);
		public static string ToJson(object o, bool prettyPrint) => o == null ? "" : Write(o, o.GetType(), 0).ToJsonString(prettyPrint ? pretty : compact);
		static JsonNode Write(object v, Type t, int depth)
		{
			if (t == typeof(string)) return JsonValue.Create((string)v ?? "");
			if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v));
			if (t == typeof(bool)) return JsonValue.Create((bool)v);
			if (t == typeof(float)) return JsonValue.Create((float)v);
			if (t == typeof(double)) return JsonValue.Create((double)v);
			if (t == typeof(char)) return JsonValue.Create((int)(char)v);
			if (t == typeof(ulong)) return JsonValue.Create((ulong)v);
			if (t.IsPrimitive) return JsonValue.Create(Convert.ToInt64(v));
			Type e = Elem(t);
			if (e != null) { JsonArray a = new JsonArray(); if (v != null) foreach (object x in (IEnumerable)v) a.Add(Write(x, e, depth + 1)); return a; }
			JsonObject ob = new JsonObject();
			if (depth > 10) return ob;
			if (v == null) v = New(t);
			foreach (FieldInfo f in Fields(t)) ob[f.Name] = Write(f.GetValue(v), f.FieldType, depth + 1);
			return ob;
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		/// <summary>
		/// Any type is accepted here, including a MonoBehaviour or ScriptableObject type, which New
		/// builds through its constructor or as an uninitialized object; Unity instead throws an
		/// ArgumentException for types derived from UnityEngine.Object and needs FromJsonOverwrite
		/// for them.
		/// </summary>
		public static object FromJson(string json, Type t)
		{
			if (string.IsNullOrEmpty(json)) return t.IsValueType ? Activator.CreateInstance(t) : null;
			object o = New(t);
			return Fill(o, JsonNode.Parse(json, null, read) as JsonObject);
		}
		static object Fill(object o, JsonObject j)
		{
			if (j == null) return o;
			foreach (FieldInfo f in Fields(o.GetType()))
				if (j.TryGetPropertyValue(f.Name, out JsonNode n)) f.SetValue(o, Read(n, f.FieldType, f.GetValue(o)));
			return o;
		}
		static object Read(JsonNode n, Type t, object old)
		{
			if (t == typeof(string)) return n is JsonValue sv && sv.TryGetValue(out string s) ? s : n?.ToString() ?? old;
			if (t.IsEnum) return n == null ? old : Enum.ToObject(t, Convert.ToInt64(Num(n)));
			if (t == typeof(bool)) return n is JsonValue bv && bv.TryGetValue(out bool b) ? b : n != null && Num(n) != 0;
			if (t.IsPrimitive) return n == null ? old : t == typeof(float) ? (float)Num(n) : t == typeof(double) ? Num(n) : t == typeof(ulong) ? (object)(ulong)Num(n) : Convert.ChangeType(Math.Round(Num(n)), t, CultureInfo.InvariantCulture);
			Type e = Elem(t);
			if (e != null)
			{
				List<object> items = (n as JsonArray)?.Select(x => Read(x, e, null)).ToList() ?? new List<object>();
				if (t.IsArray) { Array a = Array.CreateInstance(e, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object x in items) l.Add(x);
				return l;
			}
			return Fill(old ?? New(t), n as JsonObject);
		}
		static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		static double Num(JsonNode n)
		{
			JsonValue v = (JsonValue)n;
			if (v.TryGetValue(out double d)) return d;
			if (v.TryGetValue(out bool b)) return b ? 1 : 0;
			return double.TryParse(v.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
		}
	}
}
