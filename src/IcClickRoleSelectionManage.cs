/*
 * Shows a ring of action buttons for another player. Start takes that player from
 * IcCommonUIManager.GetNPCRole, tweens six buttons to spots around the centre, and dims the
 * add-friend and block buttons based on stored social data. The action handlers (view equipment,
 * copy name, block, private chat, team, add friend) read Role, which Start assigns, and close the
 * menu by destroying its own GameObject. The block and add-friend handlers keep the menu open when
 * their list is full.
 */
using UnityEngine;

public class IcClickRoleSelectionManage : MonoBehaviour
{
	[SerializeField]
	GameObject m_addFriendButton;
	[SerializeField]
	GameObject m_chatButton;
	[SerializeField]
	GameObject m_checkEquipButton;
	[SerializeField]
	GameObject m_copyNameButton;
	[SerializeField]
	GameObject m_pingBiButton;
	[SerializeField]
	GameObject m_teamButton;

	/// <summary>
	/// Tween duration shared by all six button setters.
	/// </summary>
	float m_scaleTime = 0.2f;

	public IcRole Role { get; set; }

	Vector3 AddFriendVector
	{
		set
		{
			if (null != m_addFriendButton)
			{
				TweenPosition.Begin(m_addFriendButton, m_scaleTime, value);
			}
		}
	}

	Vector3 ChatVector
	{
		set
		{
			if (null != m_chatButton)
			{
				TweenPosition.Begin(m_chatButton, m_scaleTime, value);
			}
		}
	}

	Vector3 CheckEquipVector
	{
		set
		{
			if (null != m_checkEquipButton)
			{
				TweenPosition.Begin(m_checkEquipButton, m_scaleTime, value);
			}
		}
	}

	Vector3 CopyNameVector
	{
		set
		{
			if (null != m_copyNameButton)
			{
				TweenPosition.Begin(m_copyNameButton, m_scaleTime, value);
			}
		}
	}

	Vector3 PingBiVector
	{
		set
		{
			if (null != m_pingBiButton)
			{
				TweenPosition.Begin(m_pingBiButton, m_scaleTime, value);
			}
		}
	}

	Vector3 TeamVector
	{
		set
		{
			if (null != m_teamButton)
			{
				TweenPosition.Begin(m_teamButton, m_scaleTime, value);
			}
		}
	}

	void ClosePanel()
	{
		CUtil.Destroy(this.gameObject);
	}

    /// <summary>
    /// 查看装备
    /// </summary>
    void CheckEquip()
    {
        // The request is a short command, a byte subtype and the target's int data id, followed by
        // a wait of type EWaitTypeLookPlayer. The panel closes even when no map connection or
        // packet is available.
        var net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            var sendPacket = net.BeginWrite();
            if (null != sendPacket)
            {
                sendPacket.WriteShort((short)E2SCommand.CMD_Find);
                sendPacket.WriteByte((sbyte)EFindMsgType.EFD_CheakEquip);
                sendPacket.WriteInt(Role.m_iDataId);
                net.Send(sendPacket);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLookPlayer, null);
            }
        }
        ClosePanel();
    }

	/// <summary>
	/// 复制名字
	/// </summary>
	void CopyName()
	{
        ClipBoardHelp.clipBoard = Role.GetName();
		// The name goes to the clipboard helper first, then a formatted confirmation is queued.
		IcMessageQueue.PushMessage(string.Format(Language.Get("FormatIsCopy"), Role.GetName()));
		ClosePanel();
	}

	/// <summary>
	/// 屏蔽
	/// </summary>
	void PingBi()
	{
		// The list is capped at 10: at a count of 10 or more a limit message is shown and the
		// panel stays open.
		var label = CGameWorld.GetSocialityData().GetFriendCount(false);
		if (label >= 10)
		{
			IcMessageQueue.PushMessage(Language.Get("TextFriendBlackLimit"));
			return;
		}

		CGameWorld.GetSocialityData().SendBlackFriend(Role.GetName(),Role.m_iDataId, true);
		ClosePanel();
	}

	/// <summary>
	/// 私聊
	/// </summary>
	void SendChat()
	{
		// Closes first, then either opens the citychat window and the private panel for Role, or,
		// when the chat UI already exists, sets its target name and triggers its whisper action.
		ClosePanel();
		var chatuimanage = IcCommonUIManager.Instance.ChatUIManage;
		if (null == chatuimanage)
		{
			IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
			IcCommonUIManager.Instance.ShowWindow("citychat", EWindowOpenType.EWT_None, false);
			IcCommonUIManager.Instance.ShowPrivatePanel(Role);
		}
		else 
		{
			chatuimanage.targetName = Role.GetName();
			chatuimanage.ButtonWhispleEvent();
		}
	}

	/// <summary>
	/// 发送队伍请求
	/// </summary>
	void SendTeam()
	{
		ClosePanel();
	}

	/// <summary>
	/// 添加好友
	/// </summary>
	void AddFriend()
	{
		int label = CGameWorld.GetSocialityData().GetFriendCount(true);
		// The friend list is capped at 50. On success the request is sent, the panel is closed and
		// a message with Role.QualityName is queued.
		if (label >= 50)
		{
			IcMessageQueue.PushMessage(Language.Get("TextFriendNormalLimit"));
			return;
		}

		CGameWorld.GetSocialityData().SendQingQiuAdd(Role.m_iDataId, string.Empty);
		ClosePanel();
		IcMessageQueue.PushMessage(string.Format(Language.Get("FormatApplyForFriend"), Role.QualityName));
	}

	/// <summary>
	/// 是历史好友
	/// </summary>
	void IsHistoryFriend(GameObject button)
	{
		// Any stored record for this player, whatever its state, dims the add-friend button to
		// alpha 0.5.
		IcFriendData friendData = CGameWorld.GetSocialityData().FindFriend(Role.m_iDataId);
		if (friendData != null)
		{
			IcCommonUIManager.Instance.SetAlpha(button.transform, 0.5f, false, false);
		}
	}

	/// <summary>
	/// 是历史仇人
	/// </summary>
	/// <param name="button"></param>
	void IsHistoryBlack(GameObject button)
	{
		// The block button is dimmed when the record is in the black state or when no record
		// exists; only a non-black record keeps full alpha.
		IcFriendData friendData = CGameWorld.GetSocialityData().FindFriend(Role.m_iDataId);
		if (friendData != null)
		{
			if (friendData.m_iState == (int)ESociality.EsoicalityBlack)
			{
				IcCommonUIManager.Instance.SetAlpha(button.transform, 0.5f, false, false);
			}
		}
		else 
		{
			IcCommonUIManager.Instance.SetAlpha(button.transform, 0.5f, false, false);
		}
	}

	void Start()
	{
		Role = IcCommonUIManager.Instance.GetNPCRole();
		
		// The four side buttons sit at (±104, ±60), about 120 from the centre (104² + 60² ≈ 120²),
		// the same distance as the top and bottom ones at y = ±120, so the six form a near-regular
		// hexagon.
		CopyNameVector = new Vector3(0, 120, 0);
		PingBiVector = new Vector3(104, 60, 0);
		ChatVector = new Vector3(104, -60, 0);
		TeamVector = new Vector3(0, -120, 0);
		AddFriendVector = new Vector3(-104, -60, 0);
		CheckEquipVector = new Vector3(-104, 60, 0);

		if (null != m_addFriendButton)
		{
			IsHistoryFriend(m_addFriendButton);
		}
		if (null != m_pingBiButton)
		{
			IsHistoryBlack(m_pingBiButton);
		}
	}
}
