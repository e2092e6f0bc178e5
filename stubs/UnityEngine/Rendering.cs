// Stand-in for the Unity engine: rendering as plain holders of their state (nothing is drawn): Renderer, Material,
// Shader, Mesh, textures, Camera, Light, line and trail renderers, RenderSettings, LightmapSettings, Gizmos.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
	public enum LightmapsMode { NonDirectional = 0, CombinedDirectional = 1, SeparateDirectional = 2, Single = 0, Dual = 1, Directional = 2 }

	public class Shader : Object
	{
		/// <summary>
		/// Returns a new Shader for any name. Unity returns null when no shader has that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		Dictionary<string, object> m_props = new Dictionary<string, object>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source) { shader = source.shader; name = source.name; m_props = new Dictionary<string, object>(source.m_props); }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { m_props["_MainTex"] = value; } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex_ST", Vector2.zero); } set { m_props["_MainTex_ST"] = value; } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_Scale", Vector2.one); } set { m_props["_MainTex_Scale"] = value; } }
		T Get<T>(string n, T d) { object v; return m_props.TryGetValue(n, out v) && v is T ? (T)v : d; }
		public bool HasProperty(string n) { return m_props.ContainsKey(n); }
		public void SetColor(string n, Color c) { m_props[n] = c; }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public void SetFloat(string n, float v) { m_props[n] = v; }
		public float GetFloat(string n) { return Get(n, 0f); }
		public void SetInt(string n, int v) { m_props[n] = (float)v; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public void CopyPropertiesFromMaterial(Material m) { m_props = new Dictionary<string, object>(m.m_props); }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public void Apply() { }
		/// <summary>
		/// Returns true for any non-empty data without decoding it, and leaves width and height as
		/// constructed. Unity decodes the image, resizes the texture to it and returns false for
		/// data it cannot read.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public int vertexCount { get { return vertices.Length; } }
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows, receiveShadows;
		Material[] m_materials = new Material[] { null };
		bool m_instanced;
		public Material sharedMaterial { get { return m_materials.Length > 0 ? m_materials[0] : null; } set { if (m_materials.Length == 0) m_materials = new Material[1]; m_materials[0] = value; m_instanced = false; } }
		public Material[] sharedMaterials { get { return (Material[])m_materials.Clone(); } set { m_materials = (Material[])value.Clone(); m_instanced = false; } }
		// Reading material (or materials) gives this renderer its own copies of the shared materials, as Unity does.
		public Material material { get { return materials.Length > 0 ? m_materials[0] : null; } set { sharedMaterial = value; m_instanced = true; } }
		public Material[] materials
		{
			get
			{
				if (!m_instanced)
				{
					for (int i = 0; i < m_materials.Length; i++)
						m_materials[i] = m_materials[i] == null ? new Material((Shader)null) : new Material(m_materials[i]) { name = m_materials[i].name + " (Instance)" };
					m_instanced = true;
				}
				return (Material[])m_materials.Clone();
			}
			set { sharedMaterials = value; m_instanced = true; }
		}
		/// <summary>
		/// A zero-size box at the transform's position. Unity gives the world bounds of the
		/// rendered geometry.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		/// <summary>
		/// True whenever the renderer is enabled and active, with no camera involved. Unity reports
		/// whether any camera sees it.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
	}
	public class LineRenderer : Renderer
	{
		Vector3[] m_points = new Vector3[0];
		public bool useWorldSpace = true;
		public void SetVertexCount(int count) { Array.Resize(ref m_points, count); }
		public void SetPosition(int index, Vector3 p) { if (index >= 0 && index < m_points.Length) m_points[index] = p; }
		/// <summary>
		/// Ignores both widths, which Unity would store and use.
		/// </summary>
		public void SetWidth(float start, float end) { }
	}
	public class TrailRenderer : Renderer { }

	public class Camera : Behaviour
	{
		static List<Camera> s_all = new List<Camera>();
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth, aspect = 16f / 9f;
		public bool orthographic;
		public Color backgroundColor;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Camera() { s_all.Add(this); }
		// The enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				s_all.RemoveAll(c => c.m_destroyed);
				foreach (Camera c in s_all) if (c.gameObject != null && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}
		public static Camera current { get { return main; } }
		public float pixelWidth { get { return Screen.width * rect.width; } }
		public float pixelHeight { get { return Screen.height * rect.height; } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }

		// A perspective (or orthographic) projection on a screen of Screen.width x Screen.height.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = transform.InverseTransformPoint(p);
			Vector2 n = Project(v);
			return new Vector3((n.x + 1) * 0.5f * pixelWidth, (n.y + 1) * 0.5f * pixelHeight, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z)); }
		public Vector3 ViewportToWorldPoint(Vector3 vp)
		{
			float h = orthographic ? orthographicSize : vp.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return transform.TransformPoint(new Vector3((vp.x * 2 - 1) * h * aspect, (vp.y * 2 - 1) * h, vp.z));
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 far = ScreenToWorldPoint(new Vector3(s.x, s.y, 1f));
			Vector3 origin = orthographic ? ScreenToWorldPoint(new Vector3(s.x, s.y, 0f)) : transform.position;
			return new Ray(origin, far - origin);
		}
		Vector2 Project(Vector3 v)
		{
			float h = orthographic ? orthographicSize : Math.Abs(v.z) * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			if (h == 0) return Vector2.zero;
			return new Vector2(v.x / (h * aspect), v.y / h);
		}
		public void Render() { }
	}

	// Emits nothing: keeps its settings.
	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
	}

	public class Light : Behaviour { }

	public static class RenderSettings
	{
		public static bool fog;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Color fogColor, ambientLight;
		public static float fogDensity, fogStartDistance, fogEndDistance = 300f, haloStrength, flareStrength;
	}

	public sealed class LightmapData
	{
		public Texture2D lightmapFar, lightmapNear;
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
		public static LightmapsMode lightmapsMode;
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot) { }
	}
}
