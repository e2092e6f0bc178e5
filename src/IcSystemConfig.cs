/*
 * Reads and writes player settings through PlayerPrefs, and each getter falls back to a default
 * when its key is absent. Setting Quality applies it at once to the shadow flag and to Unity's
 * quality level. OnSceneLoaded reapplies quality and pushes the stored mute flags into the audio
 * system. OnSceneDestroy reads the current mutes back and writes everything to disk, so a mute
 * change made through IcAudioSystem persists only when a scene is destroyed or SavePlayerPref is
 * called.
 */
using UnityEngine;

public enum eSurroundCount
{
	Low = 5,
	Normal = 10,
	High = 20
}

/// <summary>
/// 系统设置：画质、同屏人数、声音与提示开关，存于 PlayerPrefs
/// </summary>
public class IcSystemConfig
{
	public class ShadowSystem
	{
		public bool easyShadowEnabled = true;
	}

	public static ShadowSystem shadowSystem = new ShadowSystem();

	public static IcAudioSystem audioSystem
	{
		get { return IcAudioSystem.Instance; }
	}

	//画质 1低 2中 3高
	public static int Quality
	{
		get { return PlayerPrefs.GetInt("quality", 2); }
		set { PlayerPrefs.SetInt("quality", value); ApplyQuality(); }
	}

	public static bool Fog
	{
		// Fog is on for medium and high, so a stored 2 gives true and 1 gives false.
		get { return Quality > 1; }
	}

	public static eSurroundCount surround
	{
		get { return (eSurroundCount)PlayerPrefs.GetInt("surround", (int)eSurroundCount.Normal); }
		// Writing surround also sets the "people" key to 1.
		set { PlayerPrefs.SetInt("surround", (int)value); PlayerPrefs.SetInt("people", 1); }
	}

	public static bool autoFight
	{
		get { return PlayerPrefs.GetInt("autoFight", 0) != 0; }
		set { PlayerPrefs.SetInt("autoFight", value ? 1 : 0); }
	}

	public static bool omitInvitation
	{
		get { return PlayerPrefs.GetInt("omitInvitation", 0) != 0; }
		set { PlayerPrefs.SetInt("omitInvitation", value ? 1 : 0); }
	}

	public static bool shutDownScrollInfo
	{
		get { return PlayerPrefs.GetInt("shutDownScrollInfo", 0) != 0; }
		set { PlayerPrefs.SetInt("shutDownScrollInfo", value ? 1 : 0); }
	}

	static void ApplyQuality()
	{
		// Shadows follow the same threshold as Fog.
		shadowSystem.easyShadowEnabled = Quality > 1;
		QualitySettings.SetQualityLevel(Quality);
	}

	public static void SavePlayerPref()
	{
		PlayerPrefs.SetInt("musicMute", audioSystem.GetMute(eAudioType.Music) ? 1 : 0);
		PlayerPrefs.SetInt("effectMute", audioSystem.GetMute(eAudioType.SoundEffect) ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static void OnSceneLoaded()
	{
		ApplyQuality();
		audioSystem.SetMute(eAudioType.Music, PlayerPrefs.GetInt("musicMute", 0) != 0);
		audioSystem.SetMute(eAudioType.SoundEffect, PlayerPrefs.GetInt("effectMute", 0) != 0);
		// UI sounds read the effectMute key, so they are muted and unmuted together with sound
		// effects.
		audioSystem.SetMute(eAudioType.SoundUI, PlayerPrefs.GetInt("effectMute", 0) != 0);
	}

	public static void OnSceneDestroy()
	{
		SavePlayerPref();
	}
}
