/*
 * Runs the chat window. Awake registers it with IcCommonUIManager and binds the buttons. Each
 * Update first takes any one-time request another window left in gotoTarget, then redraws the log
 * when the chat data reports new entries. ShowLog rebuilds every row from the template only when
 * the data's LogCount differs from the count it last drew. Send passes the input through
 * CheckChat, which may rewrite the text, and sends on the current channel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 聊天界面（citychat）：选频道、输入发送、显示聊天记录
/// </summary>
public class IcChatUIManager : MonoBehaviour
{
	[SerializeField]
	IcInput m_input;                                //IcInsertFaceSymbol 往这里插入表情
	[SerializeField]
	GameObject m_sendButton;
	[SerializeField]
	GameObject m_worldButton;
	[SerializeField]
	GameObject m_guildButton;
	[SerializeField]
	GameObject m_teamButton;
	[SerializeField]
	GameObject m_whisperButton;
	[SerializeField]
	GameObject m_closeButton;                       //关闭，回到主城（或 closeType 记下的界面）
	[SerializeField]
	IcShowChatOperateUI m_operateUI;
	[SerializeField]
	RecordButton m_recordButton;                    //语音按钮
	[SerializeField]
	GameObject m_logList;                           //聊天记录行的父节点
	[SerializeField]
	IcChatlog m_logItem;                            //聊天记录行模板

	List<GameObject> m_logRows = new List<GameObject>();
	/// <summary>
	/// Starts at -1 so the first ShowLog always builds, even before any message has arrived
	/// (LogCount 0).
	/// </summary>
	int m_shownLogCount = -1;                       //已显示的记录总数
	GameObject m_shownOperate;                      //显示中的操作菜单（一次一个）

	public GameObject faceButton;                   //表情按钮
	public int CurrentChannel = (int)EMChatChannel.C_Channel_World;
	public string targetName = string.Empty;        //私聊对象

	//语音播放前音乐、音效是否开着
	public bool isMusic
	{
		// True when no audio system exists, so callers then treat music as on.
		get { return IcAudioSystem.Instance == null || !IcAudioSystem.Instance.GetMute(eAudioType.Music); }
	}

	public bool isSoundEffect
	{
		get { return IcAudioSystem.Instance == null || !IcAudioSystem.Instance.GetMute(eAudioType.SoundEffect); }
	}

	void Awake()
	{
		IcCommonUIManager.Instance.ChatUIManage = this;
		Bind(m_sendButton, go => Send());
		Bind(m_worldButton, go => CurrentChannel = (int)EMChatChannel.C_Channel_World);
		Bind(m_guildButton, go => CurrentChannel = (int)EMChatChannel.C_Channel_Guild);
		Bind(m_teamButton, go => CurrentChannel = (int)EMChatChannel.C_Channel_Team);
		Bind(m_whisperButton, go => ButtonWhispleEvent());
		Bind(m_closeButton, go => CGameWorld.GetUIDataManager().CloseGuideTipPanel("citychat"));
		if (m_operateUI != null)
		{
			m_operateUI.gameObject.SetActive(false);
		}
	}

	void Start()
	{
		if (m_logItem != null)
		{
			m_logItem.gameObject.SetActive(false);
		}
		//语音SDK：只初始化一次，之后登录语音服务
		YunvaIM.YvImDelegate.Get().Init(YunvaIM.YunvaAppState.appState);
		ShowLog();
	}

	void OnDestroy()
	{
		// Cleared only while it still points here, so a newer chat window that has already
		// registered keeps its place.
		if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.ChatUIManage == this)
		{
			IcCommonUIManager.Instance.ChatUIManage = null;
		}
	}

	static void Bind(GameObject go, UIEventListener.VoidDelegate onClick)
	{
		if (go != null)
		{
			// Assigning onClick replaces any earlier handler on that button; null buttons are
			// skipped.
			UIEventListener.Get(go).onClick = onClick;
		}
	}

	void Update()
	{
		//好友界面的私聊：窗口打开后才设置 gotoTarget 与 PrivateRoleName
		if (IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_ChatPrivate)
		{
			// Reset before acting, so the request runs once rather than every frame.
			IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
			targetName = CGameWorld.GetUIDataManager().PrivateRoleName;
			ButtonWhispleEvent();
		}
		//公会界面的聊天：公会频道，关闭时回到公会界面（closeType）
		if (IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_ChatGuild)
		{
			IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
			CurrentChannel = (int)EMChatChannel.C_Channel_Guild;
		}
		IcChatUIData data = CGameWorld.GetUIManager().GetChatUIData();
		// This flag only triggers a check; ShowLog returns early unless LogCount has changed.
		if (data.IsFinishSend)
		{
			ShowLog();
		}
	}

	//每条记录一行（IcChatlog），自上而下排列
	void ShowLog()
	{
		IcChatUIData data = CGameWorld.GetUIManager().GetChatUIData();
		List<LogData> logs = data.GetChatList();
		if (m_logList == null || m_logItem == null || data.LogCount == m_shownLogCount)
		{
			return;
		}
		m_shownLogCount = data.LogCount;
		// All rows are destroyed and rebuilt, so the display always matches the capped chat list,
		// including entries dropped from its front.
		foreach (GameObject row in m_logRows)
		{
			CUtil.Destroy(row);
		}
		m_logRows.Clear();
		float y = 0;
		foreach (LogData log in logs)
		{
			GameObject go = CUtil.AddChild(m_logList, m_logItem.gameObject);
			go.SetActive(true);
			go.transform.localPosition = new Vector3(0, y, 0);
			IcChatlog row = go.GetComponent<IcChatlog>();
			row.SetRichtextContent(log, (sbyte)log.m_type);
			// Rows stack downward by their own heights: heights 30 and 50 place the first three
			// rows at y 0, -30 and -80.
			y -= row.GetChatLogSize();
			m_logRows.Add(go);
		}
	}

	void Send()
	{
		if (m_input == null)
		{
			return;
		}
		string msg = m_input.text;
		// CheckChat returns the text to send through its out argument, and the message is sent
		// only when it accepts.
		if (CGameWorld.GetGameHandler().CheckChat((sbyte)CurrentChannel, msg, targetName, out msg))
		{
			CGameWorld.GetGameHandler().SendChat((sbyte)CurrentChannel, msg, targetName);
		}
		// The input is cleared whether or not the message was accepted.
		m_input.text = string.Empty;
	}

	//切到私聊（对象为 targetName）
	public void ButtonWhispleEvent()
	{
		CurrentChannel = (int)EMChatChannel.C_Channel_Whisper;
		if (m_input != null)
		{
			// The target name becomes the input's default text, which shows whom the whisper goes
			// to.
			m_input.defaultText = targetName;
		}
	}

	//点聊天中的人名：显示操作菜单（菜单用后自毁，每次由模板复制一个）
	public void ShowChatOperate(int iDataId, string strName)
	{
		if (m_operateUI != null)
		{
			// The previous menu is destroyed first, so at most one copy exists; the template
			// itself stays hidden from Awake onward.
			CUtil.Destroy(m_shownOperate);
			GameObject go = m_shownOperate = CUtil.AddChild(gameObject, m_operateUI.gameObject);
			go.SetActive(true);
			go.GetComponent<IcShowChatOperateUI>().SetInfo(this, iDataId, strName);
		}
	}
}
