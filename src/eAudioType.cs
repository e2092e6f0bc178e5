/// <summary>
/// 音频类别，即 IcAudioSystem 三个音频池的下标
/// </summary>
public enum eAudioType
{
	Music = 0,
	SoundEffect = 1,
	SoundUI = 2,
}
