/*
 * Wraps the Unity AudioSource on the same object, found or added on first use, and forwards clip,
 * loop, mute and playback to it. The volume actually played is this component's own volume times
 * the volume of the pool that holds it.
 */
using UnityEngine;

public class IcAudioSource : MonoBehaviour
{
	AudioSource m_audio;
	float m_fVolume = 1.0f;
	float m_fPoolVolume = 1.0f;

	public new AudioSource audio
	{
		get
		{
			// Found lazily so callers can set properties right after AddComponent; a missing
			// AudioSource is created.
			if (m_audio == null)
			{
				m_audio = GetComponent<AudioSource>();
				if (m_audio == null)
				{
					m_audio = gameObject.AddComponent<AudioSource>();
				}
			}
			return m_audio;
		}
		set { m_audio = value; }
	}

	public AudioClip clip
	{
		get { return audio.clip; }
		set { audio.clip = value; }
	}

	public bool loop
	{
		get { return audio.loop; }
		set { audio.loop = value; }
	}

	public bool mute
	{
		get { return audio.mute; }
		set { audio.mute = value; }
	}

	//自身音量，实际音量再乘以所在池的音量
	public float volume
	{
		get { return m_fVolume; }
		// Example: an own volume of 0.8 and a pool volume of 0.5 give an AudioSource volume of
		// 0.4.
		set { m_fVolume = value; audio.volume = m_fVolume * m_fPoolVolume; }
	}

	public float poolVolume
	{
		// Write-only: it rescales the played volume and leaves the own volume unchanged.
		set { m_fPoolVolume = value; audio.volume = m_fVolume * m_fPoolVolume; }
	}

	public void Play()
	{
		audio.Play();
	}

	public void Stop()
	{
		audio.Stop();
	}

	public void Pause()
	{
		audio.Pause();
	}
}
