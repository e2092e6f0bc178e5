// Stand-in for the Unity engine: GameObject (name, tag, layer, active state, components, Find, messages).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_isAsset;
		internal bool m_placeholder;
		Transform m_transform;
		/// <summary>
		/// The tag is a plain field that accepts any string in this stub; Unity throws when it is
		/// set to a tag that is not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_isAsset = asset;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (!asset) EngineLoop.Register(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed) return false;
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.m_gameObject.m_activeSelf || t.m_gameObject.m_isAsset) return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			if (was != activeInHierarchy) EngineLoop.Activate(this, !was);
		}
		/// <summary>
		/// Compares strings only, so an undefined tag just gives false here; Unity reports an error
		/// for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return m_transform;
			if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (r != null && GetComponent(r) == null) AddComponent(r);
			Component c = AddComponentRaw(type);
			BlankFields.Fill(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy) EngineLoop.Wake(mb);
			return c;
		}
		public Component AddComponent(string className)
		{
			Type t = EngineLoop.FindType(className);
			return t == null ? null : AddComponent(t);
		}
		internal Component AddComponentRaw(Type type)
		{
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (MissingMethodException) { c = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
			c.m_gameObject = this;
			m_components.Add(c);
			if (c is MonoBehaviour) EngineLoop.Register((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }
		public Component[] GetComponents(Type type)
		{
			List<Component> r = new List<Component>();
			foreach (Component c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c)) r.Add(c);
			return r.ToArray();
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy && !m_isAsset) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform t in m_transform.m_children)
			{
				if (!includeInactive && !t.m_gameObject.m_activeSelf) continue;
				c = t.m_gameObject.GetComponentInChildren(type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() { return Cast<T>(GetComponentsInChildren(typeof(T), false)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> r = new List<Component>();
			Collect(type, includeInactive, r);
			return r.ToArray();
		}
		void Collect(Type type, bool includeInactive, List<Component> r)
		{
			// Only activeSelf is tested at each level, so a call on an active object whose parent
			// is inactive still collects components here; Unity's GetComponentsInChildren without
			// includeInactive finds nothing under an object that is inactive in the hierarchy.
			if (!includeInactive && !m_activeSelf) return;
			r.AddRange(GetComponents(type));
			foreach (Transform t in m_transform.m_children) t.m_gameObject.Collect(type, includeInactive, r);
		}
		static T[] Cast<T>(Component[] a)
		{
			T[] r = new T[a.Length];
			for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i];
			return r;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = m_transform; t != null; t = t.m_parent) any |= Messages.Send(t.m_gameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Broadcast(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string methodName, object value)
		{
			if (!activeInHierarchy) return false;
			bool any = Messages.Send(this, methodName, value);
			foreach (Transform t in m_transform.m_children.ToArray()) any |= t.m_gameObject.Broadcast(methodName, value);
			return any;
		}

		// Find by name, or by path "a/b/c" ("/a/b" from a root); active objects only, as Unity does.
		public static GameObject Find(string name)
		{
			if (name.IndexOf('/') >= 0)
			{
				bool rooted = name.StartsWith("/");
				string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
				foreach (GameObject go in EngineLoop.SceneObjects())
				{
					if (go.name != parts[0] || !go.activeInHierarchy || (rooted && go.transform.m_parent != null)) continue;
					Transform t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in EngineLoop.SceneObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			// The mesh is a new empty Mesh in this stub; Unity assigns the built-in mesh of the
			// chosen shape.
			go.AddComponent<MeshFilter>().mesh = new Mesh();
			go.AddComponent<MeshRenderer>();
			// Plane and Quad fall through to the last branch and get a BoxCollider here; Unity
			// gives them a MeshCollider.
			if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
			else if (type == PrimitiveType.Capsule || type == PrimitiveType.Cylinder) go.AddComponent<CapsuleCollider>();
			else go.AddComponent<BoxCollider>();
			return go;
		}
	}

	// The blank child objects that stand in for a missing prefab's objects: where a component is added to a
	// placeholder (a blank asset of Resources, or a copy of one), each null serialized field of a Component or
	// GameObject type gets a child named after the field (holding that component); a view's object of that name is
	// used where there is one (Views.cs).
	static class BlankFields
	{
		const int MaxDepth = 3;
		static int s_depth;

		internal static void Fill(Component c)
		{
			if (!(c is MonoBehaviour) || !c.gameObject.m_placeholder || s_depth >= MaxDepth || Views.Defer(c)) return;
			s_depth++;
			try
			{
				for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Type ft = f.FieldType;
						if (!Cloner.IsSerialized(f) || Views.BindList(c, f) || (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft))) continue;
						if (!ReferenceEquals(f.GetValue(c), null) || Views.KeptNull(c, f)) continue;
						GameObject named = Views.Named(c, f.Name);
						if (named != null) { f.SetValue(c, Views.ValueOf(named, ft)); continue; }
						Component owner = Views.Owner(c, ft);
						if (owner != null) { f.SetValue(c, owner); continue; }
						Type concrete = Concrete(ft);
						if (concrete == null) continue;
						GameObject child = new GameObject(f.Name);
						child.m_placeholder = true;
						child.transform.SetParentRaw(c.transform);
						f.SetValue(c, concrete == typeof(GameObject) ? (object)child : concrete == typeof(Transform) ? child.transform : child.AddComponent(concrete));
					}
			}
			finally { s_depth--; }
		}

		internal static Type Concrete(Type t)
		{
			if (t == typeof(Collider)) return typeof(BoxCollider);
			if (t == typeof(Renderer)) return typeof(MeshRenderer);
			if (t.IsAbstract || t.ContainsGenericParameters || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
			return t;
		}
	}
}
