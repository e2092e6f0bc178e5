// Stand-in for the Unity engine: audio as holders of their state (which clip, whether it plays); nothing is heard.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		bool m_playing;
		float m_start;
		int m_startFrame;
		public AudioClip clip;
		public float volume = 1f, minDistance = 1f, maxDistance = 500f;
		public bool loop, mute, playOnAwake = true;
		// A clip that does not loop plays for its length (at least through the frame it started in).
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
		public void Stop() { m_playing = false; }
		public void Pause() { m_playing = false; }
	}
}
