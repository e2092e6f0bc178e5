// Stand-in for the Unity engine: audio as holders of their state (which clip, whether it plays); nothing is heard.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioClip : Object
	{
		public float length { get; internal set; }
		public int samples { get { return (int)(length * frequency); } }
		public int channels { get { return 1; } }
		public int frequency { get { return 44100; } }
	}

	public class AudioSource : Behaviour
	{
		bool m_playing;
		float m_start;
		int m_startFrame;
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, minDistance = 1f, maxDistance = 500f, panStereo, spatialBlend, priority = 128;
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume, ignoreListenerPause, bypassEffects;
		public AudioRolloffMode rolloffMode;
		public float time { get { return m_playing ? Time.time - m_start : 0f; } set { m_start = Time.time - value; } }
		// A clip that does not loop plays for its length (at least the frame it started in).
		public bool isPlaying
		{
			get
			{
				if (!m_playing) return false;
				if (loop || clip == null || Time.frameCount == m_startFrame || Time.time - m_start < clip.length) return true;
				m_playing = false;
				return false;
			}
		}
		public void Play() { m_playing = true; m_start = Time.time; m_startFrame = Time.frameCount; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { m_playing = false; }
		public void Pause() { m_playing = false; }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
