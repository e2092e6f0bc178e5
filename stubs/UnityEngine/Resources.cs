// Stand-in for the Unity engine: Resources.Load reads text assets from the Resources/ folder next to the program;
// any other asset is a blank placeholder of the requested type with that name, a prefab's built from its view (Views.cs). AssetBundles hold placeholders too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes;
		internal TextAsset(string name, byte[] bytes) { this.name = name; m_bytes = bytes; }
		public byte[] bytes { get { return m_bytes; } }
		public string text
		{
			get
			{
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}

	public sealed class ResourceRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset { get { return m_asset; } }
	}

	public static class Resources
	{
		static readonly string[] s_textExtensions = { ".txt", ".bytes", ".csv", ".xml", ".json", ".lua", ".html", ".htm", ".yaml" };
		static Dictionary<string, Object> s_placeholders = new Dictionary<string, Object>();

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		// The file of a text asset: path without extension, matched without regard to case as Unity does.
		static string FindTextFile(string path)
		{
			string dir = Root;
			string[] parts = path.Replace('\\', '/').Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < parts.Length; i++)
			{
				if (!Directory.Exists(dir)) return null;
				string found = null;
				if (i < parts.Length - 1)
				{
					foreach (string d in Directory.GetDirectories(dir))
						if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { found = d; break; }
				}
				else
				{
					foreach (string f in Directory.GetFiles(dir))
						if (string.Equals(Path.GetFileNameWithoutExtension(f), parts[i], StringComparison.OrdinalIgnoreCase)
							&& Array.IndexOf(s_textExtensions, Path.GetExtension(f).ToLowerInvariant()) >= 0) { found = f; break; }
				}
				if (found == null) return null;
				dir = found;
			}
			return parts.Length > 0 ? dir : null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = FindTextFile(path);
				if (file != null) return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
				if (type == typeof(TextAsset)) return null;
			}
			return Placeholder(path, type);
		}

		// A blank asset of the requested type, the same one for each path and type, as Unity returns the same asset.
		internal static Object Placeholder(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			Object o;
			if (s_placeholders.TryGetValue(key, out o) && o) return o;
			string name = Path.GetFileName(path.Replace('\\', '/'));
			string view = Views.File(path);
			if (type == typeof(Object) || type == typeof(GameObject)) o = view != null ? Views.Build(view, name) : new GameObject(name, true) { m_placeholder = true };
			else if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = view != null ? Views.Build(view, name) : new GameObject(name, true) { m_placeholder = true };
				o = type == typeof(Transform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
			}
			else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(2, 2);
			else if (type == typeof(Material)) o = new Material((Shader)null);
			else if (type.IsAbstract) return null;
			else
			{
				try { o = (Object)Activator.CreateInstance(type, true); }
				catch (MissingMethodException) { o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
			}
			if (o is GameObject && view == null) Ground((GameObject)o, FindTextFile(path + "_hm"));
			o.name = name;
			s_placeholders[key] = o;
			return o;
		}

		// A scene's placeholder (a scene with a height map beside it, NAME_hm) gets the ground that the missing scene
		// has: a box on the ground layer over the height map's extent, its top at the highest point. The height map is
		// a header of five floats (begin x, begin z, bound x, bound z, scale) and two ints, then one float a point.
		const int GroundLayer = 8;
		static void Ground(GameObject scene, string heightMap)
		{
			if (heightMap == null) return;
			byte[] b = File.ReadAllBytes(heightMap);
			if (b.Length < 28) return;
			float top = float.MinValue, bottom = float.MaxValue;
			for (int i = 28; i + 4 <= b.Length; i += 4)
			{
				float h = BitConverter.ToSingle(b, i);
				top = Mathf.Max(top, h);
				bottom = Mathf.Min(bottom, h);
			}
			if (top < bottom) top = bottom = 0f;
			Vector3 min = new Vector3(BitConverter.ToSingle(b, 0), bottom - 1f, BitConverter.ToSingle(b, 4));
			Vector3 max = new Vector3(min.x + BitConverter.ToSingle(b, 8), top, min.z + BitConverter.ToSingle(b, 12));
			GameObject ground = new GameObject("ground");
			ground.layer = GroundLayer;
			ground.transform.parent = scene.transform;
			ground.transform.localPosition = (min + max) * 0.5f;
			ground.AddComponent<BoxCollider>().size = max - min;
		}

		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { m_asset = Load(path, type) }; }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public sealed class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle m_bundle;
		public AssetBundle assetBundle { get { return m_bundle; } }
	}

	public sealed class AssetBundleRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset { get { return m_asset; } }
	}

	// A bundle here holds one asset, its file's bytes: asked for a text asset, it gives those bytes;
	// any other asset is the art of a Unity build, a blank placeholder.
	public sealed class AssetBundle : Object
	{
		byte[] m_bytes;
		public Object mainAsset { get { return Load(name); } }
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return binary == null || binary.Length == 0 ? null : new AssetBundle { name = "bundle", m_bytes = binary }; }
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return new AssetBundleCreateRequest { m_bundle = CreateFromMemoryImmediate(binary) }; }
		public bool Contains(string name) { return !m_destroyed; }
		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type)
		{
			if (m_destroyed) return null;
			if (type == typeof(TextAsset)) return new TextAsset(name, m_bytes);
			return Resources.Placeholder(this.name + "/" + name, type);
		}
		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest { m_asset = Load(name, type) }; }
		public void Unload(bool unloadAllLoadedObjects) { m_destroyed = true; }
	}
}
