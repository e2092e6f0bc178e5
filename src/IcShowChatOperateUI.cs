/*
 * Popup of action buttons for another player picked in chat. SetInfo stores the chat manager, id
 * and name, and the click handlers read those fields, so SetInfo must run before any click. Start
 * wires each button by its index to TriggerButtonEvent. It also enables or greys the guild button
 * from the main role's guild id and rank. Each action sends its request through the social, guild
 * or network managers and then destroys the popup, but a failed limit check leaves the popup open.
 */
using UnityEngine;

/// <summary>
/// 	展示聊天操作按钮
/// 	查看，加好友，聊天，拉入黑名单
/// </summary>
public class IcShowChatOperateUI : MonoBehaviour 
{
	//--------------------------------
	private const   int		MAX_BUTTON_NUM = 5;
	//--------------------------------
	[SerializeField]
	private  GameObject[]	m_allButtons = new GameObject[MAX_BUTTON_NUM];
	/// <summary>
	/// Indexed by Button_type like m_allButtons; only the guild collider is ever toggled.
	/// </summary>
	[SerializeField]
	private  BoxCollider[]   m_allColliders = new BoxCollider[MAX_BUTTON_NUM];

	private IcChatUIManager	m_chatManager;
	private IcRole 			m_role;

	[SerializeField]
	private UIAtlas			m_shareUIAtlas = null;
	//--------------------------------
	private enum            Button_type
	{
		/// <summary>
		/// Each value equals the button's array index, which arrives as the click index.
		/// </summary>
		BT_AddFriend 		= 0,
		BT_Look				= 1,
		BT_Chat				= 2,
		BT_Guild			= 3,
		BT_AddBackList		= 4,
		BT_Max_Num,
	}
	//--------------------------------
	private int	 		m_id;
	private string 		m_strName;

	/// <summary>
	/// Compared with SocialityData's friend counts before a request is sent.
	/// </summary>
	private const int   MAX_FRIEND_NUM = 50;
	private const int	MAX_BLACKLIST_NUM = 10;

	// ------Unity Function-------------
	void Awake()
	{
		if(m_shareUIAtlas != null)
		{
			// The atlas is registered here; SetGuildButton does nothing when none is assigned.
			CGameWorld.GetUIDataManager().SetAtlas(m_shareUIAtlas);
		}
	}

	// Use this for initialization
	void Start () 
	{
		InitButtons();
		SetGuildButton(null);
	}

	void InitButtons()
	{
		for(int i=0;i <MAX_BUTTON_NUM; i++)
		{
			if(m_allButtons[i] != null)
			{
				// The index i is bound to the listener so TriggerButtonEvent receives it.
				// OnDestroy removes the handler with the same index.
				UIEventListener.Get(m_allButtons[i],i).onClickIndex += TriggerButtonEvent;
			}
		}
	}

	void OnDestroy()
	{
		for(int i=0;i <MAX_BUTTON_NUM; i++)
		{
			if(m_allButtons[i] != null)
			{
				UIEventListener.Get(m_allButtons[i],i).onClickIndex -= TriggerButtonEvent;
			}
		}
	}

	void TriggerButtonEvent(GameObject go,int iIndex)
	{
		// Indices with no matching case reach default and do nothing.
		Button_type kEnumType = (Button_type)iIndex;

		switch (kEnumType)
		{
		case Button_type.BT_AddFriend:
			TriggerAddButton(go);
			break;
		case Button_type.BT_Look:
			TriggerCheckButton(go);
			break;
		case Button_type.BT_Chat:
			TriggerChatButton(go);
			break;
		case Button_type.BT_Guild:
            // Sends a guild invitation for the stored name, then closes.
            CGameWorld.GetGuildDataManage().LookYaoQingAddGuild(m_strName);
			OnTriggerCloseButton(null);
			break;
		case Button_type.BT_AddBackList:
			// 已经是好友的不能加入冒险类别列表
			if(IsHistoryFriend(m_id))
			{
				IcMessageQueue.PushMessage(Language.Get("Text_CantPingBiFriend"));
				return ;
			}

			// 黑名单上限判断
			int iFriendCount = CGameWorld.GetSocialityData().GetFriendCount(false);
			if(iFriendCount >= MAX_BLACKLIST_NUM)
			{
				IcMessageQueue.PushMessage(Language.Get("TextFriendBlackLimit"));
				return ;
			}
			CGameWorld.GetSocialityData().SendBlackFriend(m_strName,m_id,true);
			OnTriggerCloseButton(null);
			break;
		default: 
			break;
		}
	}

	// 是否是好友
	bool IsHistoryFriend(int iDataId)
	{
		IcFriendData kFriendData = CGameWorld.GetSocialityData().FindFriend(iDataId);
		return (kFriendData != null);
	}

	// 是否激活公会邀请按钮
	void SetGuildButton(GameObject go)
	{
		if(m_shareUIAtlas == null)
			return ;

		GameObject guildObj =m_allButtons[(int)Button_type.BT_Guild];

		int iGuildId = CGameWorld.MainRole().m_iGuildId;

		// The guild button is active only when the main role is in a guild (id > 0) and its
		// m_iGuildZhiWei equals 3. Otherwise the greyed atlas is applied and its collider is
		// turned off so clicks do not reach it.
		if(iGuildId > 0 && CGameWorld.MainRole().m_iGuildZhiWei == 3)
		{
			// 激活状态
			CGameWorld.GetUIDataManager().SetSpritesAtlas(guildObj,false);
			// 影响事件情况
			m_allColliders[(int)Button_type.BT_Guild].enabled = true;
		}
		else
		{
			CGameWorld.GetUIDataManager().SetSpritesAtlas(guildObj,true);
			m_allColliders[(int)Button_type.BT_Guild].enabled = false;
		}

	}

	void TriggerCheckButton(GameObject go)
	{
		if (CGameWorld.GetApp().MapNet != null)
		{
			CG_CmdPacket packet = CGameWorld.GetApp().MapNet.BeginWrite();
			if (packet != null)
			{
				// Writes the command fields and then the target id. WaitStart makes the app wait
				// for the look-player reply; without MapNet, nothing is sent but the panel still
				// closes.
				packet.WriteShort(1030);
				packet.WriteByte(90);
				packet.WriteInt(m_id);
				CGameWorld.GetApp().MapNet.Send(packet);
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLookPlayer);
			}
		}

		OnTriggerCloseButton(null);
	}

	void TriggerAddButton(GameObject go)
	{
		// 添加好友数判断
		int iFriendCount = CGameWorld.GetSocialityData().GetFriendCount(true);
		// The count from GetFriendCount(true) is checked against the limit of 50.
		if(iFriendCount >= MAX_FRIEND_NUM)
		{
			IcMessageQueue.PushMessage(Language.Get("TextFriendNormalLimit"));
			return ;
		}
		CGameWorld.GetSocialityData().SendQingQiuAdd(m_id, string.Empty);
		OnTriggerCloseButton(null);
		IcMessageQueue.PushMessage(string.Format(Language.Get("FormatApplyForFriend"),string.Format("[00ffff]{0}[-]",m_strName)));
	}

	void TriggerChatButton(GameObject go)
	{
		if(m_chatManager != null)
		{
			// Sets the whisper target on the chat manager before starting the whisper.
			m_chatManager.targetName = m_strName;
			m_chatManager.ButtonWhispleEvent();
		}

		OnTriggerCloseButton(null);
	}

	// 关闭面板事件
	void OnTriggerCloseButton(GameObject go)
	{
		CUtil.Destroy(gameObject);
	}

	public void SetInfo(IcChatUIManager manager,int iDataId,string iStrName)
	{
		m_chatManager 	= manager;
		m_id 		= iDataId;
		m_strName      	= iStrName;
	}
}
