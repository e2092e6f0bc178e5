/*
 * Exposes the platform calls the game makes through a singleton component; Awake or DoInstance
 * makes the latest instance the current one. Login and init only log. Push settings are kept per
 * user id in PlayerPrefs and default to on. Voice calls go to a VoiceRecord component, which is
 * added to the same object on first use.
 */
using UnityEngine;

/// <summary>
/// 平台接口（登录、推送、支付校验、语音）。Stand-in for the platform SDK: nobody is signed in
/// (UniqueId and Token stay empty), a receipt is never verified, and voice goes to VoiceRecord.
/// </summary>
public class PlatformScript : MonoBehaviour
{
	static PlatformScript m_instance;

	public static PlatformScript Instance
	{
		get { return m_instance; }
	}

	public int onlyOnce = 0;
	public string UniqueId = string.Empty;
	public string Token = string.Empty;

	VoiceRecord m_voiceRecord;

	public VoiceRecord voiceRecord
	{
		get
		{
			if (m_voiceRecord == null)
			{
				m_voiceRecord = gameObject.AddComponent<VoiceRecord>();
			}
			return m_voiceRecord;
		}
	}

	void Awake()
	{
		m_instance = this;
	}

	public void DoInstance()
	{
		m_instance = this;
	}

	public void Init(string appKey)
	{
		IcLog.AddLogText("platform init");
	}

	public void showLogin()
	{
		IcLog.AddLogText("platform login: no sign-in service");
	}

	public bool getPushNotification(string uid)
	{
		return PlayerPrefs.GetInt("push_" + uid, 1) != 0;
	}

	public void setPushNotification(string uid, bool on)
	{
		PlayerPrefs.SetInt("push_" + uid, on ? 1 : 0);
	}

	//支付校验：无校验服务，不予通过
	public void doVerifyReceipt(string store, string extraData, string receipt, string signature)
	{
		// Only logs the store; nothing is reported back to the caller.
		IcLog.AddLogText(string.Format("verify receipt ({0}): unpaid", store));
	}

	public void record()
	{
		voiceRecord.StartRecord();
	}

	public void cancelRecord()
	{
		voiceRecord.CancelRecord();
	}

	public void saveVoiceChat(string guid, string serverId, string roleName)
	{
		voiceRecord.Upload();
	}

	public void playVoiceChat(string fileName)
	{
		voiceRecord.Download(fileName);
	}
}
