// Stand-in for the Unity engine (Resources and AssetBundle: text from the Resources folder, blank placeholders for art and prefabs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
		static readonly string[] exts = { ".txt", ".json", ".lua", ".bytes", ".xml", ".csv", ".html", ".yaml" };
		static readonly (string end, Type t)[] kinds = { ("Captcha", typeof(RenderTexture)), ("_anim", typeof(RuntimeAnimatorController)) };
		static string root;
		internal static void Reset() { cache.Clear(); root = null; }
		static string Root
		{
			get
			{
				if (root != null) return root;
				if (Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR") is string e && e.Length > 0) return root = e;
				foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
					for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return root = Path.Combine(d.FullName, "Resources");
				return root = "Resources";
			}
		}
		internal static string TextFile(string path) => exts.Select(x => Path.Combine(Root, path + x)).FirstOrDefault(File.Exists);

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path) => Load(path, typeof(Object));
		/// <summary>
		/// A path with no matching file still yields a blank placeholder of the requested type
		/// (plain text requests excepted) and caches it. Unity returns null for a missing resource.
		/// </summary>
		public static Object Load(string path, Type t)
		{
			if (cache.TryGetValue((path, t), out Object o)) return o;
			string f = TextFile(path);
			if (f != null && t.IsAssignableFrom(typeof(TextAsset))) o = new TextAsset { data = File.ReadAllBytes(f), name = Path.GetFileName(path) };
			else if ((t == typeof(Object) || t == typeof(GameObject)) && PrefabLayout.Load(Path.Combine(Root, path + ".prefab.txt"), Path.GetFileName(path)) is GameObject pl) o = pl;
			else if (t == typeof(TextAsset)) o = null;
			else o = Placeholder(t == typeof(Object) ? kinds.FirstOrDefault(k => path.EndsWith(k.end)).t ?? typeof(GameObject) : t, Path.GetFileName(path));
			return cache[(path, t)] = o;
		}
		internal static Object Placeholder(Type t, string name)
		{
			if (typeof(GameObject).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t))
			{
				GameObject g = new GameObject(name, true, true) { placeholder = true };
				return t == typeof(GameObject) ? g : Engine.Get(g, t);
			}
			if (t.IsAbstract) return null;
			Object o = (Object)Activator.CreateInstance(t, true);
			o.name = name;
			return o;
		}
		public static ResourceRequest LoadAsync(string path) => new ResourceRequest { asset = Load(path) };
		public static ResourceRequest LoadAsync(string path, Type t) => new ResourceRequest { asset = Load(path, t) };
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load(path, typeof(T)) };
		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		public static Object[] LoadAll(string path, Type t = null)
		{
			string d = Path.Combine(Root, path);
			if (!Directory.Exists(d)) return new Object[0];
			return Directory.GetFiles(d).Where(f => exts.Contains(Path.GetExtension(f))).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), t ?? typeof(Object))).Where(o => o != null).ToArray();
		}
		public static T GetBuiltinResource<T>(string path) where T : Object => (T)Placeholder(typeof(T), path);
		public static Object GetBuiltinResource(Type t, string path) => Placeholder(t, path);
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
	public class AssetBundle : Object
	{
		/// <summary>
		/// The file is never read, and a bundle is returned even for a missing path, unlike Unity,
		/// which returns null. Its assets are blank placeholders named by the requested name.
		/// </summary>
		public static AssetBundle LoadFromFile(string path) => new AssetBundle { name = Path.GetFileName(path) };
		public T LoadAsset<T>(string n) where T : Object => (T)Resources.Placeholder(typeof(T), n);
		public AssetBundleRequest LoadAssetAsync<T>(string n) where T : Object => new AssetBundleRequest { asset = LoadAsset<T>(n) };
	}
}
