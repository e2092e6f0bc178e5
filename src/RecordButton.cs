/*
 * Hold-to-talk voice chat button. A press in Normal starts recording once the channel checks pass.
 * Releasing over the button saves and uploads the clip through PlatformScript, while releasing
 * elsewhere or swiping cancels it. On upload success, the VoiceRecord callback sends a chat
 * message with the voice prefix, file result and duration, which IcChatlog later parses. State
 * changes mute or unmute music and effects, Update unmutes once playback ends, and the static
 * _instance lets other code reach the button.
 */
using UnityEngine;

/// <summary>
/// 录音button.
/// </summary>
public class RecordButton : MonoBehaviour
{
	public enum State
	{
		Normal,
		Pressed,
		ReleaseToCancel,
		WaitForCanceled,
		WaitForFinished,
	}

	public UISprite textLabel;
	public UILabel tips;
	public UISprite statusAnim;
	public UISprite CancelSend;
	public UISprite TimeShort;
	public UILabel label;
	public string[] tipStr=new string[3];
	public string[] toastSprite=new string[2];
	public string[] textSprite=new string[3];

	private bool isCanceling = false;
	private bool canceled = false;

	private string[] text = new string[]{
		"Press to speak",
		"release to finished!",
		"release your finger to cancel the msg.",
	};
	
	public float bias = 30f;
	public float timeOut = 5f;
	
	/// <summary>
	/// Current recording state; SetState applies the side effects of each state.
	/// </summary>
	private State mState = State.Normal;

	private bool hasTimeCount = false;
	private bool stopTimer =false;
	private float lastTime=0;                   //上次按下录音键的时间
	private int CurrentChannel;
	private string targetName;
	private int mVoiceDurationTime=0;      //本次录音间时长
	private int pressCount;

	/// <summary>
	/// Set in Awake, so the most recently awakened instance is the one returned by Get.
	/// </summary>
	static RecordButton _instance;

	void Awake()
	{
		_instance = this;
		// Kept until UnVoiceChatEvent runs, which happens only through closeWindown(true).
		VoiceRecord.onUploadVCSuccess+=OnUploadVoiceChatSuccess;
		VoiceRecord.onUploadVCFailed+=OnUploadVoiceChatFailed;
		VoiceRecord.onDownloading+=OnDownLoadVoiceChat;
		VoiceRecord.onDownloadSuccess+=OnOnDownVoiceChatSuccess;
		VoiceRecord.onDownloadFailed+=OnDownVoiceChatFailed;
	}

	void Update ()
	{
		
		// Unmutes once the voice audio source has stopped, the button is not held and the mute
		// flag set by playback is on.
		if(!PlatformScript.Instance.voiceRecord.audioSource.isPlaying && !m_isPress && m_isSetBlackSound)
		{
			Debug.Log("doing Update()");

			SetBlackSound(false);
			m_isSetBlackSound=false;
		}
	}

	private bool  m_isPress;    // 是否按下按钮
	public bool  m_isSetBlackSound;    // 是否已静音

	void  StopPlayVoiceChat()
	{
		PlatformScript.Instance.voiceRecord.audioSource.Stop();
		SetBlackSound(false);
	}

	/// <summary>
	/// true为静音
	/// </summary>
	public void SetBlackSound(bool isplay)
	{
		// Music is only muted or unmuted when the chat manager's isMusic is false, and effects
		// likewise depend on isSoundEffect.
		if(!IcCommonUIManager.Instance.ChatUIManage.isMusic)
		{
			IcSystemConfig.audioSystem.SetMute(eAudioType.Music,isplay);
		}
			
		if(!IcCommonUIManager.Instance.ChatUIManage.isSoundEffect)
		{
			IcSystemConfig.audioSystem.SetMute(eAudioType.SoundEffect,isplay);
		}
	}


	void UnVoiceChatEvent()
	{
		VoiceRecord.onUploadVCSuccess-=OnUploadVoiceChatSuccess;
		VoiceRecord.onUploadVCFailed-=OnUploadVoiceChatFailed;
		VoiceRecord.onDownloading-=OnDownLoadVoiceChat;
		VoiceRecord.onDownloadSuccess-=OnOnDownVoiceChatSuccess;
		VoiceRecord.onDownloadFailed-=OnDownVoiceChatFailed;
	}


	void OnUploadVoiceChatSuccess(string result,int time)
	{
		string re=result;
		mVoiceDurationTime=time;
		// Example: result "abc" with time 4 gives "$YvIm$abc_4". Channel and target are read now,
		// at upload time, not when recording began.
		re=string.Format("$YvIm${0}_{1}",re,mVoiceDurationTime);
		IcChatUIManager manager=IcCommonUIManager.Instance.ChatUIManage;
		CurrentChannel=manager.CurrentChannel;
		targetName=manager.targetName;
		CGameWorld.GetGameHandler().SendChat((sbyte)CurrentChannel,re,targetName);
	}

	void OnUploadVoiceChatFailed(string result,int time)
	{
		IcMessageQueue.PushMessage("Send Fail!");
	}	
	void OnDownLoadVoiceChat(int progress)
	{
		Debug.Log("OnDownLoadVoiceChat");
	}
	void OnOnDownVoiceChatSuccess()
	{
		Debug.Log("OnOnDownVoiceChatSuccess");
	}
	void OnDownVoiceChatFailed()
	{
		Debug.Log("OnDownVoiceChatFailed");
	}

	public static RecordButton Get()
	{
		if(_instance == null)
		{
			return null;
		}

		return _instance;
	}

	void OnEnable()
	{
		// Normal has no side effects, so this only resets the state.
		SetState(State.Normal);
	}

	void OnDisable()
	{
		IcLog.AddLogText("on disable");
	}

	private void SetState(State state)
	{
		mState = state;

		switch (mState)
		{
		case State.Normal:
			break;
		case State.Pressed:
			// Mutes game audio and shows the recording animation and its parent.
			SetBlackSound(true);
			statusAnim.transform.parent.gameObject.SetActive(true);
			statusAnim.gameObject.SetActive(true);
			break;
		case State.ReleaseToCancel:
			// HideStatusAnim also unmutes before the cancel sprite is shown.
			HideStatusAnim();
			CancelSend.gameObject.SetActive(true);
			break;
		case State.WaitForCanceled:
			CancelSend.gameObject.SetActive(false);
			SetBlackSound(false);
			break;
		case State.WaitForFinished:
			HideStatusAnim();
			break;
		default:
			break;
		}

	}

	void HideStatusAnim()
	{
		SetBlackSound(false);
		if(statusAnim != null)
		{
			statusAnim.gameObject.SetActive(false);
		}
	}
	
	bool CheckVoice()
	{
		IcChatUIManager manager=IcCommonUIManager.Instance.ChatUIManage;
		CurrentChannel=manager.CurrentChannel;
		targetName=manager.targetName;
		string msg=string.Empty;
		
		// Checks whether chat is allowed by probing CheckChat with a placeholder message; the
		// returned msg is discarded.
		bool canVoice=CGameWorld.GetGameHandler().CheckChat((sbyte)CurrentChannel,"N",targetName,out msg);
		return canVoice;
	}

	private void OnPress (bool isPressed)
	{
		m_isPress = isPressed;

		// Channel 5 is refused with a message. These checks run only for a press in Normal.
		if(isPressed && mState == State.Normal)
		{
			IcChatUIManager manager=IcCommonUIManager.Instance.ChatUIManage;
			CurrentChannel=manager.CurrentChannel;
			targetName=manager.targetName;
			
			if(CurrentChannel==5)
			{
				IcMessageQueue.PushMessage (Language.Get("NOAUTHORITY"));
				return;
			}
			
			if(!CheckVoice())
			{
				return;
			}
		}


		if(isPressed)
		{
			Debug.Log("Status: " + mState);
			if(mState == State.Normal)
			{
				OnRecordStart();
				// Swipe input is enabled only while recording; UnsubscribeEvent detaches all three
				// handlers and disables it.
				EasyTouch.SetEnabled(true);
				EasyTouch.On_SwipeStart += On_SwipeStart;
				EasyTouch.On_Swipe += On_Swipe;
			}
		}
		else
		{
			// Release over the button finishes only from Pressed. A release elsewhere resets state
			// and cancels any recording in progress.
			if(UICamera.currentTouch.current == this.gameObject)
			{
				if(mState == State.Pressed)
				{
					OnFinished();
				}
			}
			else
			{
				// Captured before the state changes, because SetState below overwrites mState.
				bool wasRecording = mState != State.Normal;
				SetState(State.WaitForCanceled);
				UnsubscribeEvent();
				if(wasRecording)
				{
					canceled = true;
					isCanceling = false;
					PlatformScript.Instance.cancelRecord();
				}
				SetState(State.Normal);
			}
			
		}

	}

	private void On_SwipeStart(Gesture gesture)
	{
		if(gesture.fingerIndex != 0)
			return ;
	}

	void On_Swipe(Gesture gesture)
	{
		// The first swipe during recording switches to ReleaseToCancel and subscribes On_SwipeEnd;
		// isCanceling stops the handler being added twice.
		if(isCanceling == false)
		{
			isCanceling = true;
			SetState(State.ReleaseToCancel);
			
			EasyTouch.On_SwipeEnd += On_SwipeEnd;
		}
		else
		{
		}
	}

	/// <summary>
	/// 关闭语音面板
	/// </summary>
	public void closeWindown(bool Un_voice_evnent=true)
	{
		// Input, playback and, optionally, the voice callbacks are detached before the recording
		// is cancelled and the sprites are hidden.
		UnsubscribeEvent();
		StopPlayVoiceChat();
		if(Un_voice_evnent)
		UnVoiceChatEvent();
		isCanceling = false;
		
		OnCancel();
		
		StopAllCoroutines();
		if(statusAnim != null)
		{
			statusAnim.gameObject.SetActive(false);
		}
		if(CancelSend != null)
		{
			CancelSend.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Lifting the finger after a swipe cancels the recording.
	/// </summary>
	void On_SwipeEnd(Gesture gesture)
	{
		UnsubscribeEvent();
		isCanceling = false;
		
		OnCancel();
	}

	void UnsubscribeEvent()
	{
		EasyTouch.On_SwipeStart -= On_SwipeStart;
		EasyTouch.On_Swipe -= On_Swipe;
		EasyTouch.On_SwipeEnd -= On_SwipeEnd;
		EasyTouch.SetEnabled(false);
	}



	void OnRecordStart()
	{
		// Flags are reset before a new recording starts.
		canceled = false;
		isCanceling = false;
		SetState(State.Pressed);

		PlatformScript.Instance.record();
	}

	void OnFinished()
	{
		SetState(State.WaitForFinished);
		
		// Identifies the clip by unique id, server id and role name; the upload result arrives
		// through onUploadVCSuccess.
		string guid = PlatformScript.Instance.UniqueId;
		string serverId = CGameWorld.GetApp().ServerId.ToString();
		string roleName = CGameWorld.MainRole().GetName();
		
		UnsubscribeEvent();
		PlatformScript.Instance.saveVoiceChat(guid,serverId,roleName);

		// Returns to Normal at once, so a new press can start while the upload is pending.
		SetState(State.Normal);
	}

	void OnCancel()
	{
		canceled = true;
		// Passes through WaitForCanceled to hide the cancel sprite and unmute, then returns to
		// Normal.
		SetState(State.WaitForCanceled);
		PlatformScript.Instance.cancelRecord();
		SetState(State.Normal);
	}

	

}
