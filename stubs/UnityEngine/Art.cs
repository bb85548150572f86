// Stand-in for the Unity engine (art and media objects: they keep the values set on them; nothing renders or plays).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum CameraType { Game = 1, SceneView = 2, Preview = 4 }

	public class TextAsset : Object
	{
		internal byte[] data = new byte[0];
		public TextAsset() { }
		public TextAsset(string t) { data = System.Text.Encoding.UTF8.GetBytes(t); }
		public string text => System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
		public byte[] bytes => data;
	}
	public class Shader : Object
	{
		public static Shader Find(string n) => new Shader { name = n };
	}
	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader s) { shader = s; }
		public Material(Material m) { shader = m.shader; props = new Dictionary<string, object>(m.props); name = m.name; }
		public Material() { }
		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureScale { get { return props.TryGetValue("_MainTex_ST", out object v) ? (Vector2)v : Vector2.one; } set { props["_MainTex_ST"] = value; } }
		public Vector2 mainTextureOffset { get { return props.TryGetValue("_MainTex_Off", out object v) ? (Vector2)v : Vector2.zero; } set { props["_MainTex_Off"] = value; } }
		T Get<T>(string n, T d) => props.TryGetValue(n, out object v) && v is T t ? t : d;
		public bool HasProperty(string n) => true;
		public void SetTexture(string n, Texture t) => props[n] = t;
		public Texture GetTexture(string n) => Get<Texture>(n, null);
		public void SetFloat(string n, float v) => props[n] = v;
		public float GetFloat(string n) => Get(n, 0f);
		public void SetInt(string n, int v) => props[n] = (float)v;
		public int GetInt(string n) => (int)Get(n, 0f);
		public void SetColor(string n, Color v) => props[n] = v;
		public Color GetColor(string n) => Get(n, Color.white);
		public void SetVector(string n, Vector4 v) => props[n] = v;
		public Vector4 GetVector(string n) => Get(n, Vector4.zero);
		public void EnableKeyword(string k) { }
		public void DisableKeyword(string k) { }
	}
	public class Texture : Object
	{
		public virtual int width { get; set; } = 64;
		public virtual int height { get; set; } = 64;
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}
	public class Texture2D : Texture
	{
		Color[] px;
		public Texture2D(int w, int h) { width = w; height = h; px = new Color[Math.Max(0, w * h)]; }
		public Texture2D(int w, int h, TextureFormat f, bool mip) : this(w, h) { format = f; }
		public Texture2D() : this(64, 64) { }
		public TextureFormat format { get; }
		public Color GetPixel(int x, int y) => x >= 0 && y >= 0 && x < width && y < height ? px[y * width + x] : Color.clear;
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) px[y * width + x] = c; }
		public Color[] GetPixels() => (Color[])px.Clone();
		public void SetPixels(Color[] c) => px = (Color[])c.Clone();
		public Color32[] GetPixels32() => px.Select(c => (Color32)c).ToArray();
		public void SetPixels32(Color32[] c) => px = c.Select(x => (Color)x).ToArray();
		public void ReadPixels(Rect r, int x, int y, bool mip = false) { }
		public void Apply(bool mip = true, bool nonReadable = false) { }
		public bool Resize(int w, int h) { width = w; height = h; px = new Color[w * h]; return true; }
		public bool LoadImage(byte[] d) => true;
		public byte[] EncodeToPNG() => new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
		public byte[] EncodeToJPG(int q = 75) => new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 };
	}
	public class RenderTexture : Texture
	{
		public RenderTexture(int w, int h, int d) { width = w; height = h; }
		public RenderTexture() : this(1920, 1080, 24) { }
		public static RenderTexture active { get; set; }
		public bool Create() => true;
		public void Release() { }
	}
	public class Sprite : Object
	{
		public Rect rect { get; private set; } = new Rect(0, 0, 100, 100);
		public float pixelsPerUnit { get; private set; } = 100;
		public Vector2 pivot { get; private set; } = new Vector2(50, 50);
		public Texture2D texture { get; private set; }
		public static Sprite Create(Texture2D t, Rect r, Vector2 pivot, float ppu = 100) => new Sprite { texture = t, rect = r, pixelsPerUnit = ppu, pivot = new Vector2(pivot.x * r.width, pivot.y * r.height) };
	}
	public class Font : Object
	{
		public Font() { }
		public Font(string n) { name = n; }
		public Material material { get; set; }
		public bool dynamic => true;
		public void RequestCharactersInTexture(string s, int size = 0, FontStyle st = FontStyle.Normal) { }
	}
	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
	}

	public class Renderer : Component
	{
		Material[] mats;
		public bool enabled { get; set; } = true;
		public bool isVisible => enabled;
		public Material[] materials { get { return mats ??= new[] { new Material(), new Material() }; } set { mats = value; } }
		public Material material { get { return materials[0]; } set { if (materials.Length == 0) mats = new[] { value }; else materials[0] = value; } }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public Vector2 size { get; set; } = Vector2.one;
	}
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; } = new Mesh();
	}
	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 1;
		public bool emitting { get; set; } = true;
		public float startWidth { get; set; } = 1;
		public float endWidth { get; set; } = 1;
		public void Clear() { }
	}

	public class Camera : Behaviour
	{
		public static Camera current { get; internal set; }
		static IEnumerable<Camera> Enabled() => Object.FindObjectsOfType<Camera>().Where(c => c.enabled);
		public static Camera main
		{
			get
			{
				Camera c = Enabled().FirstOrDefault(x => x.CompareTag("MainCamera"));
				if (c == null) { GameObject g = new GameObject("Main Camera") { tag = "MainCamera" }; c = g.AddComponent<Camera>(); g.transform.position = new Vector3(0, 0, -10); }
				return c;
			}
		}
		public static Camera[] allCameras => Enabled().ToArray();
		public static int allCamerasCount => Enabled().Count();
		public float orthographicSize { get; set; } = 5;
		public bool orthographic { get; set; } = true;
		public float fieldOfView { get; set; } = 60;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public CameraType cameraType { get; set; } = CameraType.Game;
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
		public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
		public void Render() { }
		float Unit => pixelHeight / (2 * orthographicSize);
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (s.x - pixelWidth / 2f) / Unit, c.y + (s.y - pixelHeight / 2f) / Unit, c.z + s.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) * Unit + pixelWidth / 2f, (w.y - c.y) * Unit + pixelHeight / 2f, w.z - c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z));
		public Vector3 WorldToViewportPoint(Vector3 w) { Vector3 s = WorldToScreenPoint(w); return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
		public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
	}

	public class AudioListener : Behaviour { public static float volume { get; set; } = 1; }

}
