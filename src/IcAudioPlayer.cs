/*
 * Plays a clip on a new game object, either placed under a parent transform or at a world point.
 * Both public overloads pass into one private helper. The helper adds an IcAudioSource, sets it up
 * and starts it, and for a non-looping clip schedules the object's destruction after the clip's
 * length.
 */
using UnityEngine;

namespace IcUnity.Audio
{
	public static class IcAudioPlayer
	{
		public static IcAudioSource Play(AudioClip clip, Transform parent, float volume, bool loop)
		{
			GameObject go = new GameObject(clip != null ? clip.name : "audio");
			if (parent != null)
			{
				CUtil.AddChild(parent, go.transform, false);
			}
			return Play(go, clip, volume, loop);
		}

		public static IcAudioSource Play(AudioClip clip, Vector3 point, float volume, bool loop)
		{
			GameObject go = new GameObject(clip != null ? clip.name : "audio");
			go.transform.position = point;
			return Play(go, clip, volume, loop);
		}

		static IcAudioSource Play(GameObject go, AudioClip clip, float volume, bool loop)
		{
			IcAudioSource source = go.AddComponent<IcAudioSource>();
			source.clip = clip;
			source.loop = loop;
			source.volume = volume;
			source.Play();
			if (!loop)
			{
				// A null clip gives a delay of 0, so the object goes at once; a looping source is
				// never destroyed here, so the caller must remove it.
				Object.Destroy(go, clip != null ? clip.length : 0f);
			}
			return source;
		}
	}
}
