// Stand-in for the Unity engine: Animator and legacy Animation as holders of their state (parameters, the playing
// state and its time); no pose is computed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum AnimatorCullingMode { AlwaysAnimate = 0, BasedOnRenderers = 1, CullUpdateTransforms = 1, CullCompletely = 2 }

	public class RuntimeAnimatorController : Object { }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public float frameRate = 30f;
		public WrapMode wrapMode;
	}

	public struct AnimatorStateInfo
	{
		internal int m_name, m_tag;
		internal float m_normalizedTime, m_length;
		internal bool m_loop;
		public int nameHash { get { return m_name; } }
		public int shortNameHash { get { return m_name; } }
		public int fullPathHash { get { return m_name; } }
		public int tagHash { get { return m_tag; } }
		public float normalizedTime { get { return m_normalizedTime; } }
		public float length { get { return m_length; } }
		public bool loop { get { return m_loop; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == m_name; }
		public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_tag; }
	}

	public class Animator : Behaviour
	{
		Dictionary<int, object> m_params = new Dictionary<int, object>();
		int m_state;
		float m_stateStart;
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		public bool applyRootMotion;
		public AnimatorCullingMode cullingMode;
		public Avatar avatar;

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
		T Get<T>(int id) { object v; return m_params.TryGetValue(id, out v) && v is T ? (T)v : default(T); }
		public void SetBool(string name, bool v) { m_params[StringToHash(name)] = v; }
		public void SetBool(int id, bool v) { m_params[id] = v; }
		public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
		public bool GetBool(int id) { return Get<bool>(id); }
		public void SetFloat(string name, float v) { m_params[StringToHash(name)] = v; }
		public void SetFloat(int id, float v) { m_params[id] = v; }
		public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
		public float GetFloat(int id) { return Get<float>(id); }
		public void SetInteger(string name, int v) { m_params[StringToHash(name)] = v; }
		public void SetInteger(int id, int v) { m_params[id] = v; }
		public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
		public int GetInteger(int id) { return Get<int>(id); }
		public void SetTrigger(string name) { m_params[StringToHash(name)] = true; }
		public void SetTrigger(int id) { m_params[id] = true; }
		public void ResetTrigger(string name) { m_params[StringToHash(name)] = false; }
		public void ResetTrigger(int id) { m_params[id] = false; }
		public void Play(string stateName) { Play(StringToHash(stateName)); }
		public void Play(string stateName, int layer) { Play(StringToHash(stateName)); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash) { Play(stateNameHash, 0, 0f); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }
		public void Play(int stateNameHash, int layer, float normalizedTime) { m_state = stateNameHash; m_stateStart = Time.time - normalizedTime; }
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(int stateNameHash, float transitionDuration) { Play(stateNameHash); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName); }
		public void CrossFade(int stateNameHash, float transitionDuration, int layer) { Play(stateNameHash); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime) { Play(stateNameHash, layer, normalizedTime); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { m_name = m_state, m_tag = m_state, m_length = 1f, m_normalizedTime = (Time.time - m_stateStart) * speed };
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public bool IsParameterControlledByCurve(int id) { return false; }
		public bool IsParameterControlledByCurve(string name) { return false; }
		public bool IsInTransition(int layerIndex) { return false; }
		public int layerCount { get { return 1; } }
		public void Rebind() { m_params.Clear(); m_state = 0; }
		public void Update(float deltaTime) { }
	}

	public class Avatar : Object { }

	public sealed class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public bool enabled;
		public float weight, speed = 1f, time;
		public WrapMode wrapMode;
		public float length { get { return clip == null ? 0f : clip.length; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
	}

	// Legacy animation: clips by name and which one plays; a clip that does not loop stops after its length.
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_states = new List<AnimationState>();
		string m_playing;
		float m_start;
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		public AnimationState this[string name] { get { return m_states.Find(s => s.name == name); } }
		public void AddClip(AnimationClip c, string newName)
		{
			m_states.RemoveAll(s => s.name == newName);
			m_states.Add(new AnimationState { clip = c, name = newName, wrapMode = c.wrapMode });
		}
		public void RemoveClip(string name) { m_states.RemoveAll(s => s.name == name); }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }
		public int GetClipCount() { return m_states.Count; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			if (this[animation] == null && (clip == null || clip.name != animation)) return false;
			m_playing = animation;
			m_start = Time.time;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
		public void Stop() { m_playing = null; }
		public void Stop(string name) { if (m_playing == name) m_playing = null; }
		public void Sample() { }
		public bool isPlaying { get { return m_playing != null && IsPlaying(m_playing); } }
		public bool IsPlaying(string name)
		{
			if (m_playing != name) return false;
			AnimationState s = this[name];
			AnimationClip c = s != null ? s.clip : clip;
			WrapMode w = s != null && s.wrapMode != WrapMode.Default ? s.wrapMode : c != null && c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode;
			if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || c == null) return true;
			return Time.time - m_start < c.length;
		}
		public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }
	}
}
