// Stand-in for the Unity engine: Animator and legacy Animation as holders of their state (parameters, the state
// that plays and since when); no pose is computed.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public class RuntimeAnimatorController : Object { }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	// A state's tag stands in as its name: the states carry the names that their tags would hold.
	public struct AnimatorStateInfo
	{
		internal int m_name;
		internal float m_normalizedTime, m_length;
		internal bool m_loop;
		public int tagHash { get { return m_name; } }
		public float normalizedTime { get { return m_normalizedTime; } }
		public float length { get { return m_length; } }
		public bool loop { get { return m_loop; } }
	}

	public class Animator : Behaviour
	{
		Dictionary<int, object> m_params = new Dictionary<int, object>();
		int m_state;
		float m_stateStart;
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;

		// The CRC-32 of the name, as Unity hashes names.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return (int)~crc;
		}
		public void SetBool(int id, bool v) { m_params[id] = v; }
		// The model's controller as its view gives it: the integer parameter that drives the states, the tag of the
		// state that each of its values leads to (none where the controller has no such state), and the entry state
		// that plays until the parameter leads elsewhere.
		internal string m_stateParameter;
		internal string[] m_stateTags;
		internal string m_entryState;
		public void SetInteger(string name, int v) { SetInteger(StringToHash(name), v); }
		public int GetInteger(int id) { object v; return m_params.TryGetValue(id, out v) && v is int ? (int)v : 0; }
		public void SetInteger(int id, int v)
		{
			m_params[id] = v;
			Entry();
			if (m_stateTags != null && id == StringToHash(m_stateParameter) && v >= 0 && v < m_stateTags.Length
				&& m_stateTags[v].Length > 0 && m_state != StringToHash(m_stateTags[v]))
				Play(StringToHash(m_stateTags[v]), 0, float.NegativeInfinity);
		}
		// The entry state starts when the Animator is first driven or read.
		void Entry()
		{
			if (m_state == 0 && m_entryState != null) Play(StringToHash(m_entryState), 0, float.NegativeInfinity);
		}
		public bool IsParameterControlledByCurve(int id) { return false; }
		// A normalizedTime of -Infinity keeps the state's time at its start, as Unity reads it.
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			m_state = stateNameHash;
			m_stateStart = Time.time - (float.IsInfinity(normalizedTime) ? 0f : normalizedTime);
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Entry();
			return new AnimatorStateInfo { m_name = m_state, m_length = 1f, m_normalizedTime = (Time.time - m_stateStart) * speed };
		}
		public bool IsInTransition(int layerIndex) { return false; }
	}

	public sealed class AnimationState
	{
		public AnimationClip clip;
		public float speed = 1f, time;
		public float length { get { return clip == null ? 0f : clip.length; } }
	}

	// Legacy animation: its clip by name and whether it plays; a clip that does not loop stops after its length.
	public class Animation : Behaviour
	{
		AnimationState m_state;
		bool m_playing;
		float m_start;
		public AnimationClip clip;

		AnimationState State(string name)
		{
			if (clip == null || clip.name != name) return null;
			if (m_state == null || m_state.clip != clip) m_state = new AnimationState { clip = clip };
			return m_state;
		}
		public AnimationState this[string name] { get { return State(name); } }
		public AnimationClip GetClip(string name) { return State(name) == null ? null : clip; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation)
		{
			if (State(animation) == null) return false;
			m_playing = true;
			m_start = Time.time;
			return true;
		}
		public bool IsPlaying(string name)
		{
			if (!m_playing || State(name) == null) return false;
			if (clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong || clip.wrapMode == WrapMode.ClampForever) return true;
			return Time.time - m_start < clip.length / Math.Max(Math.Abs(m_state.speed), 1e-6f);
		}
	}
}
