// Stand-in for the Unity engine: the frame loop that the player drives (Awake/OnEnable on activation, Start before
// the first Update, FixedUpdate, Update, coroutines and invokes, LateUpdate, end-of-frame waits, Destroy at the
// end of the frame) and Time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		static Stopwatch s_clock = Stopwatch.StartNew();
		internal static float s_time, s_deltaTime;
		internal static int s_frameCount;
		public static float timeScale = 1f;
		public static float time { get { return s_time; } }
		public static float deltaTime { get { return s_deltaTime; } }
		/// <summary>
		/// Returns the same running total as time in this stub; Unity restarts this count when a
		/// scene loads.
		/// </summary>
		public static float timeSinceLevelLoad { get { return s_time; } }
		public static int frameCount { get { return s_frameCount; } }
		public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }
	}

	public static class EngineLoop
	{
		static List<GameObject> s_objects = new List<GameObject>();
		static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		class PendingDestroy { public Object obj; public float time; }
		static List<PendingDestroy> s_destroys = new List<PendingDestroy>();

		static EngineLoop() { CodePages.Register(); }

		internal static void Register(GameObject go) { s_objects.Add(go); }
		internal static void Register(MonoBehaviour mb) { s_behaviours.Add(mb); }
		internal static IEnumerable<GameObject> SceneObjects() { return s_objects.ToArray(); }

		/// <summary>One frame at a fixed step of deltaTime seconds.</summary>
		public static void Frame(float deltaTime)
		{
			Time.s_deltaTime = deltaTime * Time.timeScale;
			Time.s_time += Time.s_deltaTime;
			Time.s_frameCount++;

			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_started && mb.m_awoken && Live(mb))
				{
					mb.m_started = true;
					Messages.Call(mb, "Start");
				}
			// FixedUpdate and the fixed coroutine phase run exactly once per Frame call here;
			// Unity runs them on its own fixed timestep, zero or more times in a frame.
			Call("FixedUpdate");
			Coroutines.Run(Coroutines.Phase.Fixed);
			Call("Update");
			NavMeshAgent.StepAll(Time.deltaTime);
			Invokes.Run();
			Coroutines.Run(Coroutines.Phase.Update);
			Call("LateUpdate");
			Coroutines.Run(Coroutines.Phase.EndOfFrame);
			foreach (PendingDestroy d in s_destroys.ToArray())
				if (d.time <= Time.time)
				{
					s_destroys.Remove(d);
					DestroyNow(d.obj);
				}
		}

		/// <summary>Destroys every object and clears time, coroutines and pending calls (for tests).</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
				if (go.transform.m_parent == null) DestroyNow(go);
			s_objects.Clear();
			s_behaviours.Clear();
			s_destroys.Clear();
			Coroutines.Clear();
			Invokes.Clear();
			NavMeshAgent.Clear();
			Time.s_time = Time.s_deltaTime = 0;
			Time.s_frameCount = 0;
			Time.timeScale = 1f;
		}

		static bool Live(MonoBehaviour mb) { return !mb.m_destroyed && mb.m_enabled && mb.gameObject.activeInHierarchy; }

		static void Call(string message)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_started && Live(mb)) Messages.Call(mb, message);
		}

		// Awake (once) and OnEnable, as when the component is added to an active object or its object becomes active.
		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.m_destroyed) return;
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				Messages.Call(mb, "Awake");
			}
			if (mb.m_enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnEnable");
		}

		// The object's active state in the hierarchy changed: OnEnable/Awake or OnDisable down its hierarchy.
		internal static void Activate(GameObject go, bool active)
		{
			if (go.m_destroyed) return;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed) continue;
				if (active) { if (go.activeInHierarchy) Wake(mb); }
				else if (mb.m_awoken && mb.m_enabled) { Messages.Call(mb, "OnDisable"); Coroutines.StopAll(mb); }
				else Coroutines.StopAll(mb);
			}
			foreach (Transform t in go.transform.m_children.ToArray())
				if (t.gameObject.m_activeSelf) Activate(t.gameObject, active);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_destroys.Add(new PendingDestroy { obj = obj, time = Time.time + t });
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyTree(go);
				if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
				go.transform.m_parent = null;
				return;
			}
			Component c = obj as Component;
			if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
			if (c != null) DestroyComponent(c);
			else obj.m_destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform t in go.transform.m_children.ToArray()) DestroyTree(t.gameObject);
			foreach (Component c in go.m_components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
			go.transform.m_destroyed = true;
			go.m_destroyed = true;
			s_objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.m_destroyed)
			{
				if (mb.m_awoken && mb.m_enabled && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnDisable");
				if (mb.m_awoken) Messages.Call(mb, "OnDestroy");
				Coroutines.StopAll(mb);
				Invokes.Cancel(mb, null);
				s_behaviours.Remove(mb);
			}
			c.m_destroyed = true;
			c.gameObject.m_components.Remove(c);
		}

		static Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			Type found;
			if (s_types.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				try { foreach (Type t in a.GetTypes()) if (t.Name == name || t.FullName == name) { found = t; break; } }
				catch (ReflectionTypeLoadException) { }
				if (found != null) break;
			}
			s_types[name] = found;
			return found;
		}
	}
}
