// Stand-in for the Unity engine: MonoBehaviour (coroutines, Invoke) and the messages that Unity sends by name,
// found by reflection like Unity finds them (private methods and base classes' methods included).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// MonoBehaviour passes its coroutine and Invoke calls to shared static helpers. Messages finds
	/// a method by name and parameter count through reflection, searching up the class chain until
	/// MonoBehaviour, and caches the result, including a miss. Invokes keeps one list of pending
	/// calls whose due times are in Time.time; its Run fires each due call, then reschedules it or
	/// drops it.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, value == null ? 0 : 1) ?? Messages.Find(GetType(), methodName, 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator e = m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value }) as IEnumerator;
			return e == null ? null : Coroutines.Start(this, e, methodName);
		}
		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine, null, null); }
		public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, null, null, routine); }
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, null, methodName, null); }
		public void StopAllCoroutines() { Coroutines.StopAll(this); }

		public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Invokes.Add(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Invokes.Cancel(this, null); }
		public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }
		public bool IsInvoking() { return Invokes.Has(this, null); }
		public bool IsInvoking(string methodName) { return Invokes.Has(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	static class Messages
	{
		static Dictionary<(Type, string, int), MethodInfo> s_cache = new Dictionary<(Type, string, int), MethodInfo>();

		// A method by name declared in the type or its bases (stopping at the engine's own classes), with argCount parameters.
		internal static MethodInfo Find(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			MethodInfo found;
			lock (s_cache)
				if (s_cache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argCount && !m.ContainsGenericParameters) { found = m; break; }
			lock (s_cache) s_cache[key] = found;
			return found;
		}

		// Calls a parameterless message; a method that returns IEnumerator runs as a coroutine (Start may be one).
		internal static bool Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Find(mb.GetType(), name, 0);
			if (m == null) return false;
			Run(mb, m, null);
			return true;
		}

		static void Run(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				IEnumerator e = m.Invoke(mb, args) as IEnumerator;
				if (e != null && m.ReturnType == typeof(IEnumerator)) Coroutines.Start(mb, e, m.Name);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
		}

		// SendMessage: every MonoBehaviour of the object with a method of that name (one argument or none).
		internal static bool Send(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed) continue;
				MethodInfo m = Find(mb.GetType(), name, 1);
				if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
				{
					Run(mb, m, new object[] { value });
					any = true;
					continue;
				}
				m = Find(mb.GetType(), name, 0);
				if (m != null) { Run(mb, m, null); any = true; }
			}
			return any;
		}
	}

	static class Invokes
	{
		class Entry { public MonoBehaviour owner; public string name; public float time, rate; }
		static List<Entry> s_list = new List<Entry>();

		internal static void Add(MonoBehaviour mb, string name, float time, float rate)
		{
			s_list.Add(new Entry { owner = mb, name = name, time = Time.time + time, rate = rate });
		}
		internal static void Cancel(MonoBehaviour mb, string name) { s_list.RemoveAll(e => e.owner == (object)mb && (name == null || e.name == name)); }
		internal static bool Has(MonoBehaviour mb, string name) { return s_list.Exists(e => e.owner == (object)mb && (name == null || e.name == name)); }
		internal static void Clear() { s_list.Clear(); }

		internal static void Run()
		{
			foreach (Entry e in s_list.ToArray())
			{
				if (!s_list.Contains(e)) continue;
				if (e.owner.m_destroyed) { s_list.Remove(e); continue; }
				if (e.time > Time.time) continue;
				if (e.rate < 0) s_list.Remove(e);
				else e.time += Math.Max(e.rate, 1e-4f);
				if (!Messages.Call(e.owner, e.name)) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
			}
		}
	}
}
