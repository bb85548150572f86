// Stand-in for the Unity engine (art and media objects: they keep the values set on them; nothing renders or plays).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum CameraType { Game = 1, SceneView = 2, Preview = 4 }

	public class TextAsset : Object
	{
		internal byte[] data = new byte[0];
		public TextAsset() { }
		public TextAsset(string t) { data = System.Text.Encoding.UTF8.GetBytes(t); }
		public string text => System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
	}
	public class Shader : Object
	{
		/// <summary>
		/// This always returns a shader, even for an unknown name. Unity returns null when no
		/// shader has that name.
		/// </summary>
		public static Shader Find(string n) => new Shader { name = n };
	}
	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader s) { shader = s; }
		public Material(Material m) { shader = m.shader; props = new Dictionary<string, object>(m.props); name = m.name; }
		public Material() { }
		public Shader shader { get; set; }
		public Color color { set { SetColor("_Color", value); } }
		public Vector2 mainTextureScale { set { props["_MainTex_ST"] = value; } }
		public Vector2 mainTextureOffset { get { return props.TryGetValue("_MainTex_Off", out object v) ? (Vector2)v : Vector2.zero; } set { props["_MainTex_Off"] = value; } }
		T Get<T>(string n, T d) => props.TryGetValue(n, out object v) && v is T t ? t : d;
		public void SetTexture(string n, Texture t) => props[n] = t;
		public Texture GetTexture(string n) => Get<Texture>(n, null);
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string n, Color v) => props[n] = v;
	}
	public class Texture : Object
	{
		public virtual int width { get; set; } = 64;
		public virtual int height { get; set; } = 64;
	}
	public class Texture2D : Texture
	{
		public Texture2D(int w, int h) { width = w; height = h; }
		public Texture2D(int w, int h, TextureFormat f, bool mip) : this(w, h) { }
		public Texture2D() : this(64, 64) { }
		/// <summary>
		/// ReadPixels and Apply do nothing here, so no pixels are ever copied, unlike Unity.
		/// </summary>
		public void ReadPixels(Rect r, int x, int y, bool mip = false) { }
		public void Apply(bool mip = true, bool nonReadable = false) { }
		/// <summary>
		/// This returns the same fixed four-byte array whatever the texture or quality, unlike
		/// Unity, which encodes the texture's pixels.
		/// </summary>
		public byte[] EncodeToJPG(int q = 75) => new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 };
	}
	public class RenderTexture : Texture
	{
		public RenderTexture(int w, int h, int d) { width = w; height = h; }
		public RenderTexture() : this(1920, 1080, 24) { }
		public static RenderTexture active { get; set; }
	}
	public class Sprite : Object
	{
		public Rect rect { get; private set; } = new Rect(0, 0, 100, 100);
		public float pixelsPerUnit { get; private set; } = 100;
	}
	public class Font : Object { }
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
		public Material[] materials { get { return mats ??= new[] { new Material(), new Material() }; } }
		public Material material { get { return materials[0]; } set { if (materials.Length == 0) mats = new[] { value }; else materials[0] = value; } }
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; } = new Mesh();
	}
	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 1;
	}

	public class Camera : Behaviour
	{
		static IEnumerable<Camera> Enabled() => Object.FindObjectsOfType<Camera>().Where(c => c.enabled);
		public static Camera main
		{
			get
			{
				// When no enabled camera is tagged MainCamera, this stub creates one at z = -10.
				// Unity returns null in that case.
				Camera c = Enabled().FirstOrDefault(x => x.CompareTag("MainCamera"));
				if (c == null) { GameObject g = new GameObject("Main Camera") { tag = "MainCamera" }; c = g.AddComponent<Camera>(); g.transform.position = new Vector3(0, 0, -10); }
				return c;
			}
		}
		public static Camera[] allCameras => Enabled().ToArray();
		public static int allCamerasCount => Enabled().Count();
		public float orthographicSize { get; set; } = 5;
		public bool orthographic { get; set; } = true;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public CameraType cameraType { get; set; } = CameraType.Game;
		public RenderTexture targetTexture { get; set; }
		public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
		public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
		public void Render() { }
		float Unit => pixelHeight / (2 * orthographicSize);
		/// <summary>
		/// This uses only orthographic size and position and ignores rotation and perspective,
		/// which Unity's version takes into account.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (s.x - pixelWidth / 2f) / Unit, c.y + (s.y - pixelHeight / 2f) / Unit, c.z + s.z);
		}
	}

	public class AudioListener : Behaviour { }

}
