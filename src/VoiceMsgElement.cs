/*
 * Plays chat voice messages through the YunvaIM API. OnPlay parses its argument, mutes game music
 * and sound effects, registers this object as a listener and starts playback from a file path or a
 * URL; if playback is already running, it stops it instead. Both the finish callback and the stop
 * callback unmute each audio type unless the chat manager's flag for it is set, and then they
 * unregister the object and clear isPlaying. Get returns the last instance that ran Awake, or
 * null.
 */
using UnityEngine;
using YunvaIM;

public class VoiceMsgElement : MonoBehaviour, PlayListener, StopPlayAudioListener
{
    public UISprite m_Voice;
    /// <summary>
    /// Chooses file-path playback over URL playback in OnPlay.
    /// </summary>
    private bool  mIsLocalVoice  = false;
    private bool  hasPlayed      = false;
    private bool  isPlaying      = false;
    private bool isSender = true;
    private static VoiceMsgElement _VoiceMsgElement;
    /// <summary>
    /// 获取语言聊天的实例
    /// </summary>
    public static VoiceMsgElement Get()
    {
        if(_VoiceMsgElement==null)
        {
            return null;
        }
        return _VoiceMsgElement;
    }
    private void Awake()
    {
        _VoiceMsgElement = this;
    }
    public void OnHideen()
    {
        // Playback is stopped only if this instance started it; the stop callback then restores
        // the audio.
        if (isPlaying)
        {
            IcLog.AddLogText("on hidden");
            YunvaIM.ImAPI.GetInstance().stopPlayAudio();
        }
    }

    //播放
    public void OnPlay(string mVoiceUrl)
    {
        // An underscore suffix is read as an integer: "abc_3" gives the URL "abc" and MinPlayTime
        // 3, and a non-numeric suffix makes Convert.ToInt32 throw.
        string[] split = mVoiceUrl.Split(new char[]{'_'});
        int MinPlayTime = 0;
        if(split.Length>1)
        {
            mVoiceUrl = split[0];
            MinPlayTime = System.Convert.ToInt32(split[1]);
        }
        if(!hasPlayed&&!isSender)
        {
            hasPlayed = true;
        }

        // The check runs after the split, so an input such as "_5" also stops here.
        if (string.IsNullOrEmpty(mVoiceUrl))
        {
            IcLog.AddLogText("voiceUrl is null or empty");
            return;
        }

        // A call made while audio is playing stops it instead of starting another; isPlaying is
        // cleared only in a callback.
        if (!isPlaying)
        {
            IcSystemConfig.audioSystem.SetMute(eAudioType.Music, true);
            IcSystemConfig.audioSystem.SetMute(eAudioType.SoundEffect, true);
            IcLog.AddLogText("play...");
            isPlaying = true;
            //添加语音播放回调接口
            YunvaIM.ImAPI.GetInstance().AddListener(this);
            if (mIsLocalVoice)
            {
                YunvaIM.ImAPI.GetInstance().PlayAudioWithFilePath(mVoiceUrl);
            }
            else
            {//播放音频文件
                IcLog.AddLogText("@@@@@@@@@@@PlayAudioWithUrl" + mVoiceUrl);
                YunvaIM.ImAPI.GetInstance().PlayAudioWithUrl(mVoiceUrl);
            }
        }
        else
        {
            YunvaIM.ImAPI.GetInstance().stopPlayAudio();
        }
    }

    //播放回调信息
    public void onPlayAudioFinishResp(string msg)
    {
        IcLog.AddLogText("play finished.");


        // Each type is unmuted only when the chat manager's flag is false; otherwise it stays
        // muted as OnPlay left it.
        if (!IcCommonUIManager.Instance.ChatUIManage.isMusic)
        {
            IcSystemConfig.audioSystem.SetMute(eAudioType.Music, false);
        }

        if (!IcCommonUIManager.Instance.ChatUIManage.isSoundEffect)
        {
            IcSystemConfig.audioSystem.SetMute(eAudioType.SoundEffect, false);
        }

        //移除回调
        YunvaIM.ImAPI.GetInstance().RemoveListener(this);
        // Clearing isPlaying lets the next OnPlay start a new playback instead of stopping.
        isPlaying = false;
    }

    public void onStopPlayAudioResp(string msg)
    {
        // Does the same restoration as the finish callback, for a playback that was stopped early.
        IcLog.AddLogText("play stopped.");

        if (!IcCommonUIManager.Instance.ChatUIManage.isMusic)
        {
            IcSystemConfig.audioSystem.SetMute(eAudioType.Music, false);
        }

        if (!IcCommonUIManager.Instance.ChatUIManage.isSoundEffect)
        {
            IcSystemConfig.audioSystem.SetMute(eAudioType.SoundEffect, false);
        }

        //移除回调
        YunvaIM.ImAPI.GetInstance().RemoveListener(this);
        isPlaying = false;
    }
}
