// Stand-in for the Unity engine: coroutines and the yield instructions (null, WaitForSeconds, WaitForEndOfFrame,
// WaitForFixedUpdate, nested IEnumerators and Coroutines, WWW and AsyncOperations: resumed when done).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// isDone is fixed at true in this stub, so every yielded AsyncOperation resumes at the
		/// next frame's update phase and progress is always 1; Unity reports the operation's real
		/// state.
		/// </summary>
		public virtual bool isDone { get { return true; } }
		public virtual float progress { get { return isDone ? 1f : 0f; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_methodName;
		internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal float m_until;
		internal int m_frame;
		internal bool m_done;
	}

	static class Coroutines
	{
		internal enum Phase { Fixed, Update, EndOfFrame }
		static List<Coroutine> s_list = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (mb.m_destroyed || !mb.gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_owner = mb, m_routine = routine, m_methodName = methodName };
			co.m_stack.Push(routine);
			s_list.Add(co);
			Step(co);
			return co;
		}

		// Runs the coroutine until its next yield, or its end.
		static void Step(Coroutine co)
		{
			while (!co.m_done)
			{
				IEnumerator top = co.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); Finish(co); return; }
				if (co.m_done) return;
				if (!moved)
				{
					co.m_stack.Pop();
					if (co.m_stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator) { co.m_stack.Push((IEnumerator)cur); continue; }
				co.m_wait = cur;
				co.m_frame = Time.frameCount;
				if (cur is WaitForSeconds) co.m_until = Time.time + ((WaitForSeconds)cur).m_Seconds;
				return;
			}
		}

		static void Finish(Coroutine co) { co.m_done = true; s_list.Remove(co); }

		static bool Ready(Coroutine co, Phase phase)
		{
			object w = co.m_wait;
			if (w is WaitForFixedUpdate) return phase == Phase.Fixed;
			if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (phase != Phase.Update || co.m_frame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= co.m_until;
			if (w is Coroutine) return ((Coroutine)w).m_done;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		internal static void Run(Phase phase)
		{
			foreach (Coroutine co in s_list.ToArray())
			{
				if (co.m_done) continue;
				if (co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy) { Finish(co); continue; }
				if (Ready(co, phase)) Step(co);
			}
		}

		internal static void Stop(MonoBehaviour mb, IEnumerator routine, string methodName, Coroutine coroutine)
		{
			foreach (Coroutine co in s_list.ToArray())
				if (co.m_owner == (object)mb && (co == coroutine || (routine != null && co.m_routine == routine) || (methodName != null && co.m_methodName == methodName)))
					Finish(co);
		}
		internal static void StopAll(MonoBehaviour mb)
		{
			foreach (Coroutine co in s_list.ToArray())
				if (co.m_owner == (object)mb) Finish(co);
		}
		internal static void Clear() { foreach (Coroutine co in s_list.ToArray()) Finish(co); }
	}
}
