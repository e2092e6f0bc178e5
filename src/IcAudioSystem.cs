/*
 * Runs a singleton that survives scene loads and sorts game audio into three pools indexed by
 * eAudioType: music, sound effect and UI. It sets volume, mute and enable switches per pool or for
 * all pools at once. Awake must run first: it registers the instance and adds the background
 * source m_audioBG to the music pool. Each Play method checks its type's enable flag, loads a clip
 * by file name or takes a given clip, and starts it through IcAudioPlayer under a root, an emitter
 * or a point. It then adds the returned source to that type's pool. Background music runs on
 * m_audioBG alone and is tracked by clip name, so asking for the track already playing does
 * nothing unless forced.
 */
using System;
using UnityEngine;
using IcAudioPlayer = IcUnity.Audio.IcAudioPlayer;

public class IcAudioSystem : MonoBehaviour
{

	/// <summary>
	/// The one background source; every PlayBGMusic overload swaps its clip instead of creating a
	/// new source.
	/// </summary>
	public IcAudioSource	m_audioBG;

	public Transform		m_MusicRoot;
	public Transform		m_UIRoot;

	

	/// <summary>
	/// Holds the clip name, not the requested file name, so the string overload skips a repeat only
	/// when the file name equals the clip's name. OnSceneDestroy resets it to empty so the next
	/// request always plays.
	/// </summary>
	private string	m_fileBG = string.Empty;
	private AudioClip m_clipBG = null;

	public AudioClip	m_loginClip;
	public AudioClip	m_selectRoleClip;
	public AudioClip	m_createRoleClip;
	public AudioClip	m_worldMapClip;

	// 使用:pool[(int)eAudioType.Music]
	private IcAudioPool[] mPools = new IcAudioPool[3]{
		new IcAudioPool(),					// Music
		new IcAudioPool(),					// SoundEffect
		new IcAudioPool()					// SoundUI
	};

	private bool mEnableMusic = true;
	private bool mEnableEffect = true;
	private bool mEnableUI = true;
	private float mVolume = 1.0f;
	private bool mMute = false;

	// 一次性开关
	public bool enableMusic
	{
		get { return this.mEnableMusic; }
		set
		{
			// Acts only on a change: turning music on calls Play on the music pool and turning it
			// off calls Stop. Setting the current value again does nothing.
			if( this.mEnableMusic != value )
			{
				if( value ) this.Play( eAudioType.Music );
				else		this.Stop( eAudioType.Music );
				this.mEnableMusic = value;
			}
		}
	}
	
	public bool enableEffect
	{
		get { return this.mEnableEffect; }
		set
		{
			if( this.mEnableEffect != value )
			{
				if( value ) this.Play( eAudioType.SoundEffect );
				else		this.Stop( eAudioType.SoundEffect );
				this.mEnableEffect = value;
			}
		}
	}
	
	public bool enableUI
	{
		get { return this.mEnableUI; }
		set
		{
			if( this.mEnableUI != value )
			{
				if( value ) this.Play( eAudioType.SoundUI );
				else		this.Stop( eAudioType.SoundUI );
				this.mEnableUI = value;
			}
		}
	}

	
	/// <summary>
	/// Changes one pool only and leaves mVolume alone, so the global volume getter can differ from
	/// a pool's own value.
	/// </summary>
	public void SetVolume( eAudioType type, float volume )
	{
		// (int)type indexes the three-entry array; an enum value outside 0..2 throws before the
		// null check.
		IcAudioPool p = this.mPools[(int)type];
		if( p == null ) return;
		p.volume = volume;
	}
	
	public float GetVolume( eAudioType type )
	{
		IcAudioPool p = this.mPools[(int)type];
		if( p == null ) return 0.0f;
		return p.volume;
	}
	

	/// <summary>
	/// 设置所有类型音频的音量大小(包含UI音频)
	/// </summary>
	/// <value>
	/// 音量大小
	/// </value>
	public float	volume
	{
		get { return this.mVolume; }
		set
		{
			// The compare uses the stored global value, not the pools. After volume = 0.5 and
			// SetVolume(SoundUI, 0.2), setting volume = 0.5 again leaves the UI pool at 0.2.
			if( value != this.mVolume )
			{
				for( int i = 0, imax = this.mPools.Length; i < imax; i++ )
				{
					IcAudioPool p = this.mPools[i];
					if( p == null ) continue;
					p.volume = value;
				}
				this.mVolume = value;
			}
		}
	}

	public void SetMute( eAudioType type, bool bMute )
	{
		IcAudioPool p = this.mPools[(int)type];
		if( p == null ) return;
		p.mute = bMute;
	}

	public bool GetMute( eAudioType type )
	{
		IcAudioPool p = this.mPools[(int)type];
		// A missing pool reports muted, just as GetVolume reports 0 for it.
		if( p == null ) return true;
		return p.mute;
	}

	/// <summary>
	/// 设置所有类型音频的静音开关(包含UI音频)
	/// </summary>
	/// <value>
	/// 静音开关
	/// </value>
	public bool		mute
	{
		get { return this.mMute; }
		set
		{
			if( value != this.mMute )
			{
				for( int i = 0, imax = this.mPools.Length; i < imax; i++ )
				{
					IcAudioPool p = this.mPools[i];
					if( p == null ) continue;
					p.mute = value;
				}
				this.mMute = value;
			}
		}
	}

	public void Stop( eAudioType type )
	{
		IcAudioPool p;
		p = this.mPools[(int)type];
		if( p == null ) return;
		p.Stop();
	}
	
	/// <summary>
	/// Goes through all three pools in the order music, UI, effect; Pause() and Play() use the same
	/// order.
	/// </summary>
	public void Stop()
	{
		Stop( eAudioType.Music );
		Stop( eAudioType.SoundUI );
		Stop( eAudioType.SoundEffect );
	}

	public void Pause( eAudioType type )
	{
		IcAudioPool p = this.mPools[(int)type];
		if( p == null ) return;
		p.Pause();
	}
	
	public void Pause()
	{
		Pause( eAudioType.Music );
		Pause( eAudioType.SoundUI );
		Pause( eAudioType.SoundEffect );
	}

	public void Play( eAudioType type )
	{
		IcAudioPool p = this.mPools[(int)type];
		if( p == null ) return;
		p.Play();
	}
	
	public void Play()
	{
		Play( eAudioType.Music );
		Play( eAudioType.SoundUI );
		Play( eAudioType.SoundEffect );
	}
	
	#region 处理单例

	private static IcAudioSystem instance = null;

	public static IcAudioSystem	Instance
	{
		get { return instance; }
	}

	private void Awake()
	{
		// A second instance destroys its whole GameObject, so the first registered instance and
		// its pools stay in charge.
		if( instance != null && instance != this )
		{
			Destroy(this.gameObject);			
			return;
		}
		else
		{
			instance = this;
			// Index 0 is the music pool, so pool-wide music calls include the background source.
			this.mPools[0].AddAudio(m_audioBG);
			DontDestroyOnLoad(this.gameObject);
		}
	}

	#endregion
	
	public void AddAudio(IcAudioSource audioSrc, eAudioType type)
	{
		// Null sources are ignored, but an out-of-range type still throws on the array index.
		if(audioSrc != null)
			this.mPools[(int)type].AddAudio(audioSrc);		
	}
	
	public IcAudioSource AddStandAlone(AudioSource audio, eAudioType type)
	{
		if( audio == null ) return null;
		// Adds a new wrapper component on each call, so registering the same AudioSource twice
		// gives two wrappers in the pool.
		IcAudioSource icAudio = audio.gameObject.AddComponent<IcAudioSource>();
		icAudio.audio = audio;
		this.mPools[(int)type].AddAudio(icAudio);
		return icAudio;
	}
	//-------------BG
	public void	PlayBGMusic( string fileName,bool force)
	{
		if( !this.enableMusic ) return;
		// Skips the reload when this name was the last one started, unless force is set.
		if( !force && string.Equals( m_fileBG, fileName ) ) return;
		
		string path = "syncLoad/audio/music/" + fileName;	
		AudioClip clip = CGameWorld.GetResources().GetAudioClip( path );
		if( clip == null )
		{
			// On a missing asset the current background track keeps playing and the stored name is
			// unchanged.
			IcLog.LogError("Audio asset not found, path =" + path);
			return;
		}
		
		m_audioBG.clip = clip;
		m_clipBG = clip;
		m_fileBG = clip.name;
		m_audioBG.Play();
	}
	public void PlayBGMusic(string fileName)
	{
		PlayBGMusic (fileName,false);
	}
	
	public void PlayBGMusic(AudioClip	playClip,bool force)
	{
		if( !this.enableMusic ) return;
		if(playClip == null)  return;
		if( !force && string.Equals( playClip.name , m_fileBG ) ) return;
		
		m_audioBG.clip = playClip;
		m_clipBG = playClip;
		m_fileBG = playClip.name;
		m_audioBG.Play();
		
	}
	
	public void PlayBGMusic(AudioClip	playClip)
	{
		PlayBGMusic(playClip,false);
	}
	
	
	/// <summary>
	/// Does not clear m_fileBG, so a later PlayBGMusic with the same name and force false returns
	/// without restarting; use PlayBGMusic() or force instead.
	/// </summary>
	public void	StopBGMusic()
	{
		m_audioBG.Stop();
	}
	
	public void	PlayBGMusic()
	{
		// Restarts whatever clip m_audioBG already holds, and only if music is enabled.
		if( !this.enableMusic ) return;
		
		m_audioBG.Play();
	}
	
	public void PauseBGMusic()
	{
		m_audioBG.Pause();
	}

	
	//-------------MUSIC
	
	// Load And Play BackGround music
	public IcAudioSource PlayMusic( string fileName, float vol, bool loop )
	{
		// Unlike PlayBGMusic, each call makes a new source under m_MusicRoot and adds it to the
		// music pool, with no duplicate check. It returns null when music is off or the clip is
		// missing.
		if( !this.enableMusic ) return null;
		
		string path = "syncLoad/audio/music/" + fileName;	
		AudioClip clip = CGameWorld.GetResources().GetAudioClip( path );
		if( clip == null )
		{
			IcLog.LogError("Audio asset not found, path =" + path);
			return null;
		}
		return PlayMusic(clip, vol, loop);
	}
	
	// Play BackGround music
	public IcAudioSource PlayMusic( AudioClip playClip, float vol, bool loop )
	{
		if( !this.enableMusic ) return null;
		
		IcAudioSource source = IcAudioPlayer.Play( playClip, m_MusicRoot, vol, loop );
		this.mPools[0].AddAudio(source);
		return source;
	}
	
	//-------------UI
	//播放UI声音
	public IcAudioSource PlayUISound(string fileName, float vol, bool loop)
	{
		if( !this.enableUI ) return null;
		
		string path = "syncLoad/audio/ui/" + fileName;
		
		AudioClip clip;
		clip = CGameWorld.GetResources().GetAudioClip( path );
		// A missing UI clip returns null without the error log the music and effect loaders write.
		if( clip == null ) return null;
		return PlayUISound(clip,vol,loop);

	}
	public IcAudioSource PlayUISound(AudioClip playClip, float vol, bool loop)
	{
		if( !this.enableUI ) return null;


		IcAudioSource source = IcAudioPlayer.Play( playClip, m_UIRoot, vol, loop );
		// Index 2 is the UI pool.
		this.mPools[2].AddAudio(source);

		return source;
		
	}
	//--------------EFFECT
	
	// Load and Play Effect Audio
	public IcAudioSource PlayEffect( string fileName, Transform emitter, float vol, bool loop )
	{
		if( !this.enableEffect ) return null;
		
		string path = "syncLoad/audio/sound/" + fileName;
		
		AudioClip clip;
		clip = CGameWorld.GetResources().GetAudioClip( path );
		if( clip == null )
		{
			IcLog.LogError("Audio asset not found, path =" + path);
			return null;
		}
		return PlayEffect(clip, emitter, vol, loop);
	}
	
	public IcAudioSource PlayEffect( AudioClip playClip, Transform emitter, float vol, bool loop )
	{
		if( !this.enableEffect ) return null;
		
		IcAudioSource source = IcAudioPlayer.Play( playClip, emitter, vol, loop );
		// Sets full volume within 5 units and no further fall-off past 50 units from the emitter.
		source.audio.minDistance = 5.0f;
		source.audio.maxDistance = 50.0f;
		// Index 1 is the sound-effect pool.
		this.mPools[1].AddAudio(source);
		
		return source;
	}
	
	public IcAudioSource PlayEffect( string fileName, Vector3 point, float vol, bool loop )
	{
		if( !this.enableEffect ) return null;
		
		string path = "syncLoad/audio/sound/" + fileName;
		
		AudioClip clip;
		clip = CGameWorld.GetResources().GetAudioClip( path );
		if( clip == null )
		{
			IcLog.LogError("Audio asset not found, path =" + path);
			return null;
		}
		return PlayEffect(clip, point, vol, loop);
	}
	
	public IcAudioSource PlayEffect( AudioClip playClip, Vector3 point, float vol, bool loop )
	{
		if( !this.enableEffect ) return null;
		
		// Same as the emitter overload, but the sound is placed at a fixed world point.
		IcAudioSource source = IcAudioPlayer.Play( playClip, point, vol, loop );
		source.audio.minDistance = 5.0f;
		source.audio.maxDistance = 50.0f;
		this.mPools[1].AddAudio(source);
		
		return source;
	}
	public void OnSceneDestroy()
	{
		// Clearing the tracked name lets the next PlayBGMusic call play even with the same name.
		// Stop() then halts all three pools.
		m_clipBG = null;
		m_fileBG = string.Empty;
		this.Stop();
	}
}
