/*
 * Groups IcAudioSource components so they share one mute flag and one volume factor. The setters
 * push each new value to every member, and AddAudio gives a newcomer the current values. Every
 * group action first drops members whose objects were destroyed.
 */
using System.Collections.Generic;

public class IcAudioPool
{
	List<IcAudioSource> m_oSources = new List<IcAudioSource>();
	bool m_bMute = false;
	float m_fVolume = 1.0f;

	public bool mute
	{
		get { return m_bMute; }
		set
		{
			m_bMute = value;
			Each(s => s.mute = value);
		}
	}

	public float volume
	{
		get { return m_fVolume; }
		set
		{
			m_fVolume = value;
			Each(s => s.poolVolume = value);
		}
	}

	public void AddAudio(IcAudioSource source)
	{
		// Null and already-held sources are ignored, so each source is updated once per change.
		if (source == null || m_oSources.Contains(source))
		{
			return;
		}
		source.mute = m_bMute;
		source.poolVolume = m_fVolume;
		m_oSources.Add(source);
	}

	public void Play()
	{
		Each(s => { if (s.clip != null) s.Play(); });
	}

	public void Stop()
	{
		Each(s => s.Stop());
	}

	public void Pause()
	{
		Each(s => s.Pause());
	}

	void Each(System.Action<IcAudioSource> action)
	{
		// A destroyed Unity object compares equal to null, so members whose game object is gone
		// are removed before the action runs.
		m_oSources.RemoveAll(s => s == null);
		for (int i = 0; i < m_oSources.Count; ++i)
		{
			action(m_oSources[i]);
		}
	}
}
