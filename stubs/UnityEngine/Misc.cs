// Stand-in for the Unity engine (Debug, Application, Screen, QualitySettings, SceneManager, Gizmos, LayerMask).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object m) => Console.WriteLine(m);
		public static void Log(object m, Object c) => Log(m);
		public static void LogWarning(object m) => Console.WriteLine("Warning: " + m);
		public static void LogWarning(object m, Object c) => LogWarning(m);
		public static void LogError(object m) => Console.WriteLine("Error: " + m);
		public static void LogError(object m, Object c) => LogError(m);
		public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
	}

	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }

	public static class Application
	{
		static string Dir(string env) => Environment.GetEnvironmentVariable(env) is string s && s.Length > 0 ? Path.GetFullPath(s) : null;
		static string Root => Dir("GAME_DATA_DIR") ?? Directory.GetCurrentDirectory();
		public static string dataPath => Root + "/Data";
		public static string persistentDataPath { get { string p = Root + "/Persistent"; Directory.CreateDirectory(p); return p; } }
		public static string streamingAssetsPath => Root + "/Data/StreamingAssets";
		public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
		public static bool isEditor => false;
		/// <summary>
		/// This is always English, whereas Unity reports the operating system's language.
		/// </summary>
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static void Quit() => PlayerLoopHost.QuitRequested = true;
		public static void OpenURL(string u) => Debug.Log("OpenURL " + u);
		/// <summary>
		/// Nothing is loaded and the operation reports done at once, whereas Unity loads the level
		/// in the background.
		/// </summary>
		public static AsyncOperation LoadLevelAdditiveAsync(string n) => new AsyncOperation();
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone => true;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; }
		public static void SetResolution(int w, int h, bool full, int rate = 0) { width = w; height = h; fullScreen = full; }
	}

	public static class QualitySettings
	{
		static int level = 5;
		public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int l, bool applyExpensive = true) => level = Mathf.Clamp(l, 0, names.Length - 1);
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static Matrix4x4 matrix { get; set; }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawSphere(Vector3 c, float r) { }
		public static void DrawWireSphere(Vector3 c, float r) { }
		public static void DrawCube(Vector3 c, Vector3 s) { }
	}

	public static class Profiler { public static int maxNumberOfSamplesPerFrame { get; set; } }

	[Serializable]
	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		/// <summary>
		/// An unknown name is appended and its new index returned, whereas Unity's NameToLayer
		/// returns -1 for a name with no layer.
		/// </summary>
		public static int NameToLayer(string n) { if (!names.Contains(n)) names.Add(n); return names.IndexOf(n); }
	}

	[AttributeUsage(AttributeTargets.Field)] public abstract class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class SelectionBaseAttribute : Attribute { }
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }
	public struct Scene
	{
		public string name { get; internal set; }
	}
	public static class SceneManager
	{
		static Scene active;
		internal static void SetName(string n) => active = new Scene { name = n };
		public static Scene GetActiveScene() => active;
		public static void LoadScene(string n, LoadSceneMode m = LoadSceneMode.Single)
		{
			if (m == LoadSceneMode.Single)
				foreach (GameObject g in Engine.objects.ToArray()) if (Object.Alive(g) && g.transform.parent == null && !g.keep) Engine.DestroyNow(g);
			if (m == LoadSceneMode.Single) SetName(n);
		}
		/// <summary>
		/// The index is ignored and the active scene's name reused, whereas Unity loads the scene
		/// with that build index.
		/// </summary>
		public static void LoadScene(int i, LoadSceneMode m = LoadSceneMode.Single) => LoadScene(active.name, m);
	}
}
