// Stand-in for the Unity engine (UnityEngine): renderers, materials, textures, meshes, texts, lights, particles and render settings, as state only (nothing is drawn); textures encode as blank PNGs.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static int globalMaximumLOD = int.MaxValue;
		public static Shader Find(string n) { return new Shader { name = n }; }
	}

	// Properties by name; "_Color" (white by default) and "_MainTex" always exist.
	public class Material : Object
	{
		readonly Dictionary<string, object> p = new Dictionary<string, object>();
		internal Renderer owner;
		public Shader shader;
		public Material() { }
		public Material(Shader s) { shader = s; }
		public Material(Material m) { shader = m.shader; name = m.name; p = new Dictionary<string, object>(m.p); }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public bool HasProperty(string n) { return n == "_Color" || n == "_MainTex" || p.ContainsKey(n); }
		public void SetColor(string n, Color c) { p[n] = c; }
		public Color GetColor(string n) { object v; return p.TryGetValue(n, out v) ? (Color)v : Color.white; }
		public void SetFloat(string n, float f) { p[n] = f; }
		public void SetVector(string n, Vector4 v) { p[n] = v; }
		public void SetTexture(string n, Texture t) { p[n] = t; }
		public Texture GetTexture(string n) { object v; return p.TryGetValue(n, out v) ? (Texture)v : null; }
		public void SetTextureOffset(string n, Vector2 o) { p[n + "_ST"] = o; }
	}

	public class Texture : Object { public int width, height; }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	// A blank texture: its pixels are clear black, as nothing is drawn.
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int w, int h) { width = w; height = h; }
		public Texture2D(int w, int h, TextureFormat format, bool mipmap) : this(w, h) { }
		public void ReadPixels(Rect source, int x, int y) { }
		public void Apply() { }

		// A PNG of the texture's size: 8-bit RGBA rows, each with filter byte 0, deflated into one IDAT chunk.
		public byte[] EncodeToPNG()
		{
			MemoryStream pixels = new MemoryStream();
			byte[] row = new byte[1 + width * 4];
			using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
				for (int y = 0; y < height; y++) z.Write(row);
			byte[] header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8;
			header[9] = 6;
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// Length, type, data, and the CRC-32 of type and data.
		static void Chunk(MemoryStream png, string type, byte[] data)
		{
			byte[] body = new byte[4 + data.Length], number = new byte[4];
			Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			data.CopyTo(body, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1)));
			}
			BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
			png.Write(number);
			png.Write(body);
			BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
			png.Write(number);
		}
	}
	public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }
	public class RenderTexture : Texture
	{
		public RenderTexture(int w, int h, int depth) { width = w; height = h; }
		public static RenderTexture GetTemporary(int w, int h, int depth = 0, RenderTextureFormat format = RenderTextureFormat.Default) { return new RenderTexture(w, h, depth); }
		public static void ReleaseTemporary(RenderTexture t) { }
	}
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat = null, int pass = -1) { }
	}

	// Setting vertices recalculates bounds.
	public class Mesh : Object
	{
		internal MeshFilter owner;
		Vector3[] v = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public Vector3[] vertices { get { return v; } set { v = value; RecalculateBounds(); } }
		public void RecalculateBounds()
		{
			if (v.Length == 0) { bounds = new Bounds(); return; }
			Vector3 lo = v[0], hi = v[0];
			foreach (Vector3 x in v) { lo = Vector3.Min(lo, x); hi = Vector3.Max(hi, x); }
			bounds = new Bounds((lo + hi) / 2, hi - lo);
		}
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		internal Mesh Copy() { return new Mesh { name = name, v = (Vector3[])v.Clone(), uv = (Vector2[])uv.Clone(), colors = (Color[])colors.Clone(), triangles = (int[])triangles.Clone(), bounds = bounds }; }
	}

	// mesh gives this filter its own copy of the shared mesh (a new one when none).
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh
		{
			get { if (sharedMesh == null || sharedMesh.owner != this) (sharedMesh = sharedMesh == null ? new Mesh() : sharedMesh.Copy()).owner = this; return sharedMesh; }
			set { sharedMesh = value; if (value != null) value.owner = this; }
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		// Reading gives this renderer its own copy once (a new material when none).
		public Material material
		{
			get { if (sharedMaterial == null || sharedMaterial.owner != this) (sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial)).owner = this; return sharedMaterial; }
			set { sharedMaterial = value; }
		}
		public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }
		// World box: the TextMesh's text box, else the MeshFilter's mesh bounds, else a unit box, through the transform.
		public Bounds bounds
		{
			get
			{
				TextMesh t = GetComponent<TextMesh>();
				MeshFilter f = GetComponent<MeshFilter>();
				Bounds b = t != null ? t.Box() : f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				return Collider.World(transform, b.center, b.size);
			}
		}
		// True when the bounds' centre is in the view of an enabled camera that renders this object's layer.
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy) return false;
				Vector3 c = bounds.center;
				foreach (Camera cam in Camera.allCameras)
					if ((cam.cullingMask & (1 << gameObject.layer)) != 0 && cam.Sees(c)) return true;
				return false;
			}
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public float startWidth = 1, endWidth = 1;
		public void SetVertexCount(int n) { System.Array.Resize(ref positions, n); }
		public void SetPosition(int i, Vector3 p) { positions[i] = p; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	// A line is characterSize * fontSize/10 high (fontSize 0 counts as 10); a character is half that wide.
	public class TextMesh : Component
	{
		public string text = "";
		public TextAnchor anchor;
		public float characterSize = 1;
		public int fontSize;
		public Color color = Color.white;
		internal Bounds Box()
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
			float u = characterSize * (fontSize > 0 ? fontSize : 10) * 0.1f, w = longest * u * 0.5f, h = lines.Length * u;
			int a = (int)anchor;
			return new Bounds(new Vector3((1 - a % 3) * w / 2, (a / 3 - 1) * h / 2, 0), new Vector3(w, h, 0));
		}
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		Material m;
		public Material material { get { return m ?? (m = new Material()); } set { m = value; } }
	}

	public class Light : Behaviour
	{
		public float intensity = 1, range = 10;
		public Color color = Color.white;
	}

	// Plays when its object becomes active if playOnAwake, stops on deactivation, and by itself after duration unless it loops.
	// (A Behaviour here, only to get those two messages.)
	public class ParticleSystem : Behaviour
	{
		public bool loop = true, playOnAwake = true;
		public float duration = 5, emissionRate = 10;
		float start;
		bool on;
		public bool isPlaying { get { return on && (loop || Time.time - start < duration); } }
		public void Play() { if (!isPlaying) { on = true; start = Time.time; } }
		public void Stop() { on = false; }
		public void Clear() { }
		void OnEnable() { if (playOnAwake) Play(); }
		void OnDisable() { on = false; }
	}

	public static class QualitySettings
	{
		static int level = 3;
		public static int antiAliasing;
		public static void SetQualityLevel(int i, bool applyExpensiveChanges = true) { level = i; }
		public static int GetQualityLevel() { return level; }
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Material skybox = new Material();
	}

	public static class SystemInfo
	{
		public static string deviceModel = "StandIn Phone", operatingSystem = "Android OS 4.4";
	}
}
