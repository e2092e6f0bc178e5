/*
 * Runs a Unity social window with four tabs: the friend list, suggested players, friends who sent
 * TiLi, and the blacklist. A tab click sets m_buttonIndex, and TriggerButtonevent skips tabs that
 * are already drawn, moves the highlight, hides all four m_diffObjs and lets UpdatePanel rebuild
 * the chosen tab's rows from CGameWorld.GetSocialityData(). The suggestion tab does not draw at
 * once: it sends a request and starts a wait, and the public ReadFriendSelect later parses a reply
 * packet into m_oListSelectFriend and draws it. A friend popup keeps m_pNowFriend between
 * ShowFriendInfoUi and the popup button that is pressed. Awake registers the instance with
 * IcCommonUIManager and OnDestroy clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcSocialityPanelManage : MonoBehaviour
{
	private const int MAX_LOOK_FRIEND_NUM_PAGE = 5;

	public const int BUTTON_FRIEND_NUM = 0;

	public const int BUTTON_INVITE_NUM = 1;

	public const int BUTTON_ACCEPT_TILI_NUM = 2;

	public const int BUTTON_BLACK_LIST_NUM = 3;

	public const int MAX_BUTTON_NUM = 4;

	private const int FRIEND_BUTTON_NUM = 4;

	private const int ALL_BUTTON_NUM = 5;

	[SerializeField]
	private UIAtlas m_shareUIAtlas;

	/// <summary>
	/// Friends from the social data, loaded when tab 0 is drawn; the other tabs reuse its count in
	/// their header.
	/// </summary>
	private List<IcFriendData> m_friendList = new List<IcFriendData>();

	/// <summary>
	/// Suggested players from the last ReadFriendSelect, paged five at a time by m_iNowIndex.
	/// </summary>
	private List<IcFriendData> m_oListSelectFriend = new List<IcFriendData>();

	private List<IcFriendData> m_acceptTiLiList = new List<IcFriendData>();

	private List<IcFriendData> m_backlistList = new List<IcFriendData>();

	/// <summary>
	/// Rows on the suggestion page now shown, so the add-all button can invite exactly these.
	/// </summary>
	private List<IcFriendItemUI> m_allFriendItems = new List<IcFriendItemUI>();

	/// <summary>
	/// Cached in CacheAtlas so add-all can turn itself off after use and UpdateSelectFriendPanel
	/// can turn it back on.
	/// </summary>
	private BoxCollider m_allAddButtonCollider;

	[SerializeField]
	private UILabel m_friendNum;

	[SerializeField]
	private GameObject m_myFriendpanel;

	[SerializeField]
	private GameObject m_tuiJianPanel;

	[SerializeField]
	private GameObject m_acceptTiLiPanel;

	[SerializeField]
	private GameObject m_blacklistPanel;

	[SerializeField]
	private GameObject m_friendPrefab;

	/// <summary>
	/// Zero-based suggestion page; ReadFriendSelect resets it to 0 and TriggerUpdateButton advances
	/// it.
	/// </summary>
	private int m_iNowIndex;

	[SerializeField]
	private GameObject m_UpdateButton;

	[SerializeField]
	private GameObject m_allAddButton;

	[SerializeField]
	private GameObject m_SelelctButton;

	[SerializeField]
	private GameObject m_GetTiLiButton;

	[SerializeField]
	private UIInput m_Input;

	[SerializeField]
	private UISprite m_selectButtonbg;

	[SerializeField]
	private UISprite m_selectButtonEffect;

	[SerializeField]
	private UILabel m_friendTip;

	[SerializeField]
	private UILabel m_sendFriendTiLiNum;

	[SerializeField]
	private UILabel m_shengYuLingQuNum;

	[SerializeField]
	private UISprite m_sendTiliTip;

	[SerializeField]
	private UISprite m_acceptTiliTip;

	[SerializeField]
	private UISprite[] m_buttonColors = new UISprite[4];

	/// <summary>
	/// Indexed to match Button_Type: slots 0-3 are tabs and slot 4 closes the window.
	/// </summary>
	[SerializeField]
	private GameObject[] m_allButtons = new GameObject[5];

	/// <summary>
	/// Tab chosen most recently, or -1 before any choice; UpdatePanel switches on it.
	/// </summary>
	private int m_buttonIndex = -1;

	private Color m_beforeColor = new Color(0.506f, 0.29f, 0.06f);

	private Color m_afterColor = new Color(1f, 0.6f, 0f);

	/// <summary>
	/// One object per tab (0-3), made visible by UpdateTitleByButton after TriggerButtonevent hides
	/// all of them.
	/// </summary>
	[SerializeField]
	private GameObject[] m_diffObjs = new GameObject[4];

	[SerializeField]
	private UILabel m_LableFriendInfo;

	[SerializeField]
	private GameObject m_FriendInfoUi;

	/// <summary>
	/// Friend shown in the popup; ClearFriendInfoUi nulls it, so popup actions that arrive after a
	/// close do nothing.
	/// </summary>
	private IcFriendData m_pNowFriend;

	[SerializeField]
	private GameObject m_InfoSiLiao;

	[SerializeField]
	private GameObject m_InfoLook;

	[SerializeField]
	private GameObject m_InfoDelete;

	[SerializeField]
	private GameObject m_InfoAddBlackList;

	[SerializeField]
	private GameObject m_InfoClose;

	/// <summary>
	/// Tab that was last drawn. Setting it to -1 forces the next TriggerButtonevent to redraw even
	/// when the tab has not changed.
	/// </summary>
	private int m_buttonIndexByCompared = -1;

	private void Awake()
	{
		CacheAtlas();
		// The shared UI manager keeps this instance so other code can reach the open panel;
		// OnDestroy sets it back to null.
		IcCommonUIManager.Instance.SocialityPanelManage = this;
	}

	private void CacheAtlas()
	{
		if (m_shareUIAtlas != null)
		{
			CGameWorld.GetUIDataManager().SetAtlas(m_shareUIAtlas);
		}
		if (m_allAddButton != null)
		{
			// Only the collider is cached, because enabling or disabling it is how add-all is
			// blocked or allowed.
			m_allAddButtonCollider = m_allAddButton.GetComponent<BoxCollider>();
		}
	}

	private void Start()
	{
		InitButtons();
		InitFriendInfoButtons();
		InitTrigger();
		UpdateSendTiliTip();
		UpdateAcceptTiliTip();
	}

	public void InitTrigger()
	{
		// Reset first so the chosen tab redraws even if it is already the current one.
		m_buttonIndexByCompared = -1;
		// gotoTarget lets whoever opens the window pick the first tab: EMD_Sociality opens
		// suggestions, EMD_BlackList opens the blacklist, and anything else opens the friend list.
		// It is cleared at the end so the choice applies only once.
		EMaterialDefault gotoTarget = IcCommonUIManager.Instance.gotoTarget;
		switch (gotoTarget)
		{
		case EMaterialDefault.EMD_Sociality:
		{
			GameObject button = m_allButtons[1];
			if (button != null)
			{
				TriggerButton(button, 1);
			}
			break;
		}
		case EMaterialDefault.EMD_BlackList:
		{
			GameObject button = m_allButtons[3];
			if (button != null)
			{
				TriggerButton(button, 3);
			}
			break;
		}
		default:
		{
			GameObject button = m_allButtons[0];
			if (button != null)
			{
				TriggerButton(button, 0);
			}
			break;
		}
		}
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
	}

	private string FriendNum
	{
		set
		{
			if (m_friendNum != null)
			{
				m_friendNum.text = value;
			}
		}
	}

	/// <summary>
	/// Row that AddTiLiSucces redraws after a successful TiLi send.
	/// </summary>
	public IcFriendItemUI NowFriend { get; set; }

	private void UpdateMyFriendPanelInfo()
	{
		// Old rows are destroyed before new ones are added, so repeated draws do not pile up
		// entries.
		CUtil.DeleteAllChildren(m_myFriendpanel);
		for (int i = 0; i < m_friendList.Count; i++)
		{
			GameObject go = CUtil.AddChild(m_myFriendpanel, m_friendPrefab);
			IcFriendItemUI item = go.GetComponent<IcFriendItemUI>();
			if (item != null)
			{
				item.UpdateFriendInfo(this, m_friendList[i], m_buttonIndex);
			}
		}
		UIGrid grid = m_myFriendpanel.GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.Reposition();
		}
	}

	private void UpdateSelectFriendPanel()
	{
		// Undoes what TriggerAllAddButton did (greyed sprite, disabled collider), so each new page
		// can be bulk-added once. The search field is emptied as well.
		if (m_allAddButton != null)
		{
			CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allAddButton, false);
		}
		if (m_allAddButtonCollider != null)
		{
			m_allAddButtonCollider.enabled = true;
		}
		m_Input.text = string.Empty;
		CUtil.DeleteAllChildren(m_tuiJianPanel);
		// Suggestions are shown five per page and m_iNowIndex is the zero-based page. With 12
		// suggestions, page 0 shows items 0-4, page 1 shows 5-9 and page 2 shows 10-11. If the
		// page lies past the end, count is zero or negative and no items are built.
		int count = m_oListSelectFriend.Count - 5 * m_iNowIndex;
		if (count > 5)
		{
			count = 5;
		}
		int index = 5 * m_iNowIndex;
		m_allFriendItems.Clear();
		for (int i = 0; i < count; i++)
		{
			// This guards the list index as well, since index only advances when the prefab has an
			// IcFriendItemUI. Without one, the same entry would be offered to the next slot.
			if (index >= m_oListSelectFriend.Count)
			{
				break;
			}
			GameObject go = CUtil.AddChild(m_tuiJianPanel, m_friendPrefab);
			IcFriendItemUI item = go.GetComponent<IcFriendItemUI>();
			m_allFriendItems.Add(item);
			if (item != null)
			{
				item.UpdateFriendInfo(this, m_oListSelectFriend[index], m_buttonIndex);
				index++;
				if (i == 0)
				{
					// Only the first row of the page receives the add-friend guide call.
					item.GuideAddFriend();
				}
			}
		}
		UIGrid grid = m_tuiJianPanel.GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.Reposition();
		}
	}

	private void UpdateAcceptTiLiPanelInfo()
	{
		CUtil.DeleteAllChildren(m_acceptTiLiPanel);
		for (int i = 0; i < m_acceptTiLiList.Count; i++)
		{
			GameObject go = CUtil.AddChild(m_acceptTiLiPanel, m_friendPrefab);
			IcFriendItemUI item = go.GetComponent<IcFriendItemUI>();
			if (item != null)
			{
				item.UpdateFriendInfo(this, m_acceptTiLiList[i], m_buttonIndex);
			}
		}
		UIGrid grid = m_acceptTiLiPanel.GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.Reposition();
		}
	}

	private void UpdateBlacklistPanelInfo()
	{
		if (m_blacklistPanel == null)
		{
			return;
		}
		CUtil.DeleteAllChildren(m_blacklistPanel);
		for (int i = 0; i < m_backlistList.Count; i++)
		{
			GameObject go = CUtil.AddChild(m_blacklistPanel, m_friendPrefab);
			IcFriendItemUI item = go.GetComponent<IcFriendItemUI>();
			if (item != null)
			{
				item.UpdateFriendInfo(this, m_backlistList[i], m_buttonIndex);
			}
		}
		UIGrid grid = m_blacklistPanel.GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.Reposition();
		}
	}

	public void Refresh()
	{
		m_buttonIndexByCompared = -1;
		TriggerButtonevent();
	}

	private void InitButtons()
	{
		// If any of the four action buttons is missing, the method returns before the tab buttons
		// are wired too.
		if (null == m_UpdateButton || m_allAddButton == null)
		{
			return;
		}
		if (null == m_SelelctButton)
		{
			return;
		}
		if (null == m_GetTiLiButton)
		{
			return;
		}
		UIEventListener.Get(m_UpdateButton).onClick = TriggerUpdateButton;
		UIEventListener.Get(m_allAddButton).onClick = TriggerAllAddButton;
		UIEventListener.Get(m_SelelctButton).onClick = TriggerSelectButton;
		UIEventListener.Get(m_GetTiLiButton).onClick = TriggerGetTiLiButton;
		for (int i = 0; i < 5; i++)
		{
			if (m_allButtons[i] != null)
			{
				// The two-argument Get stores i on the listener, and onClickIndex passes it back
				// as TriggerButton's iIndex.
				UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButton;
			}
		}
	}

	private void OnDestroy()
	{
		for (int i = 0; i < 4; i++)
		{
			if (m_allButtons[i] != null)
			{
				UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButton;
			}
		}
		IcCommonUIManager.Instance.SocialityPanelManage = null;
	}

	private void TriggerButton(GameObject go, int iIndex)
	{
		// The index is cast straight to Button_Type, so button slots must line up with the enum
		// values.
		Button_Type button_Type = (Button_Type)iIndex;
		switch (button_Type)
		{
		case Button_Type.BT_MyFriend:
			// Resetting here makes a click on the friend tab always reload it, unlike tabs 2 and
			// 3, which are skipped when already drawn.
			m_buttonIndexByCompared = -1;
			m_buttonIndex = iIndex;
			TriggerButtonevent();
			break;
		case Button_Type.BT_RecommendFriend:
		{
			m_buttonIndex = iIndex;
			CNet loginNet = CGameWorld.GetApp().LoginNet;
			if (loginNet != null)
			{
				CG_CmdPacket pPacket = loginNet.BeginWrite();
				if (pPacket != null)
				{
					pPacket.WriteShort(1090);
					pPacket.WriteByte(62);
					if (loginNet.Send(pPacket))
					{
						BeginWait();
					}
				}
			}
			break;
		}
		case Button_Type.BT_TakeTiLi:
			m_buttonIndex = iIndex;
			TriggerButtonevent();
			break;
		case Button_Type.BT_Backlist:
			m_buttonIndex = iIndex;
			TriggerButtonevent();
			break;
		case Button_Type.BT_Close:
		// BT_Close and any index outside 0-3 close this window and bring back the window for the
		// current map type.
		default:
			IcCommonUIManager.Instance.DeleteWindow("socialitypanel");
			IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
			break;
		}
	}

	public void BeginWait()
	{
		// EndWait is passed as the callback of the friend wait.
		CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeFriend, EndWait);
	}

	public void CloseWait()
	{
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeFriend);
	}

	public void EndWait()
	{
		// Falls back to the friend tab.
		GameObject button = m_allButtons[0];
		if (button != null)
		{
			TriggerButton(button, 0);
		}
	}

	private void TriggerUpdateButton(GameObject go)
	{
		// Moves to the next page of five. With 12 suggestions, going from page 0 to 1 leaves 7 so
		// page 1 is drawn; going to page 2 leaves 2, which is fewer than 5, so a new list is
		// requested through the suggestion tab. Page 10 also triggers a new request.
		m_iNowIndex++;
		int left = m_oListSelectFriend.Count - 5 * m_iNowIndex;
		if (m_iNowIndex >= 10 || left < 5)
		{
			IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Sociality;
			InitTrigger();
		}
		else
		{
			UpdateSelectFriendPanel();
		}
	}

	private void TriggerAllAddButton(GameObject go)
	{
		// The 50 here matches the cap shown in the friend-count header by UpdatePanel.
		int friendCount = CGameWorld.GetSocialityData().GetFriendCount(true);
		if (friendCount >= 50)
		{
			IcMessageQueue.PushMessage(Language.Get("TextFriendNormalLimit"));
			return;
		}
		for (int i = 0; i < m_allFriendItems.Count; i++)
		{
			m_allFriendItems[i].TriggerButtonInvite(null);
		}
		// Greys the button and disables its collider, so it cannot be used again until the
		// suggestion page is redrawn.
		CGameWorld.GetUIDataManager().SetSpritesAtlas(go, true);
		if (m_allAddButtonCollider != null)
		{
			m_allAddButtonCollider.enabled = false;
		}
	}

	private void TriggerSelectButton(GameObject go)
	{
		// Checks run in order: empty input, a name that is already a friend, then the player's own
		// name. Only a name that passes all three is sent with the search request.
		string value = m_Input.text;
		if (string.IsNullOrEmpty(value))
		{
			IcMessageQueue.PushMessage(Language.Get("TextPleaseInputName"));
			return;
		}
		if (CGameWorld.GetSocialityData().FindFriendByName(value) != null)
		{
			IcMessageQueue.PushMessage(Language.Get("TextIsYourFriend"));
			return;
		}
		if (CGameWorld.MainRole().GetName() == value)
		{
			IcMessageQueue.PushMessage(Language.Get("TextCanNotAddMe"));
			return;
		}
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket pPacket = loginNet.BeginWrite();
			if (pPacket != null)
			{
				pPacket.WriteShort(1090);
				pPacket.WriteByte(63);
				pPacket.WriteString(value);
				if (loginNet.Send(pPacket))
				{
					BeginWait();
				}
			}
		}
	}

	private void TriggerGetTiLiButton(GameObject go)
	{
		CGameWorld.GetSocialityData().SendGetTiLi(0);
	}

	public void ReadFriendSelect(CG_CmdPacket pPacket, bool bSelect = false)
	{
		// The wait is closed, the page reset and the list cleared before the null check, so a
		// missing social data object leaves an empty list and nothing is drawn.
		CloseWait();
		m_iNowIndex = 0;
		m_oListSelectFriend.Clear();
		IcSocialityData socialityData = CGameWorld.GetSocialityData();
		if (socialityData == null)
		{
			return;
		}
		if (bSelect)
		{
			// Search reply: a single record. Resetting m_buttonIndexByCompared makes the
			// suggestion tab redraw even if it is already shown.
			IcFriendData icFriendData = new IcFriendData();
			if (icFriendData.ReadCmd(pPacket))
			{
				AddSelectFriend(icFriendData);
				m_buttonIndexByCompared = -1;
			}
			else
			{
				icFriendData = null;
			}
		}
		else
		{
			string name = CGameWorld.MainRole().GetName();
			// Suggestion reply: at most 50 records. Reading stops at the first one ReadCmd
			// rejects, and records whose id is already a friend or whose name is the player's own
			// are skipped.
			for (int i = 0; i < 50; i++)
			{
				IcFriendData icFriendData = new IcFriendData();
				if (!icFriendData.ReadCmd(pPacket))
				{
					icFriendData = null;
					break;
				}
				if (socialityData.FindFriend(icFriendData.m_iDataId) == null && name != icFriendData.m_strName)
				{
					AddSelectFriend(icFriendData);
				}
			}
		}
		TriggerButtonevent();
	}

	private bool AddSelectFriend(IcFriendData pFriend)
	{
		if (pFriend == null)
		{
			return false;
		}
		m_oListSelectFriend.Add(pFriend);
		return true;
	}

	private void TriggerButtonevent()
	{
		// Avoids rebuilding the tab that is already on screen; callers reset
		// m_buttonIndexByCompared to -1 when they need a rebuild.
		if (m_buttonIndexByCompared == m_buttonIndex)
		{
			return;
		}
		m_buttonIndexByCompared = m_buttonIndex;
		SetSelectButtonEffect(m_buttonIndex);
		for (int i = 0; i < 4; i++)
		{
			if (m_diffObjs[i] != null && m_diffObjs[i].activeSelf)
			{
				m_diffObjs[i].SetActive(false);
			}
		}
		UpdatePanel();
	}

	private void SetSelectButtonEffect(int index)
	{
		for (int i = 0; i < 5; i++)
		{
			if (index == i)
			{
				// Moves the highlight sprites under the chosen button at its local origin. An
				// index outside 0-4 matches no button, so the highlight stays where it is.
				m_selectButtonbg.cachedTransform.parent = m_allButtons[i].transform;
				m_selectButtonEffect.cachedTransform.parent = m_allButtons[i].transform;
				m_selectButtonbg.cachedTransform.localPosition = Vector3.zero;
				m_selectButtonEffect.cachedTransform.localPosition = Vector3.zero;
			}
		}
	}

	private string FriendTip
	{
		set
		{
			if (m_friendTip != null)
			{
				m_friendTip.text = value;
			}
		}
	}

	private string SendFriendTiLINum
	{
		set
		{
			if (m_sendFriendTiLiNum != null)
			{
				m_sendFriendTiLiNum.text = value;
			}
		}
	}

	private string ShengYuLingQuNum
	{
		set
		{
			if (m_shengYuLingQuNum != null)
			{
				m_shengYuLingQuNum.text = value;
			}
		}
	}

	private void UpdatePanel()
	{
		UpdateTitleByButton();
		Button_Type button_Type = (Button_Type)m_buttonIndex;
		switch (button_Type)
		{
		case Button_Type.BT_MyFriend:
			m_friendList.Clear();
			// Header shows the count against a cap of 50. The send line shows 10 minus
			// m_iAddTiLiNum, so with 3 sent it reads 7.
			m_friendList = CGameWorld.GetSocialityData().GetFriendList(true);
			FriendNum = string.Format("{0}:\n{1}/{2}", Language.Get("TextNoFriend"), m_friendList.Count, 50);
			SendFriendTiLINum = string.Format(Language.Get("TextTipAddTiLi"), 10 - CGameWorld.GetSocialityData().m_iAddTiLiNum);
			if (m_friendList.Count == 0)
			{
				FriendTip = Language.Get("TextGoAddFriend");
			}
			else
			{
				FriendTip = string.Empty;
			}
			UpdateMyFriendPanelInfo();
			break;
		case Button_Type.BT_RecommendFriend:
			// Uses m_friendList as last loaded by the friend tab; the list is not reloaded here.
			FriendNum = string.Format("{0}:\n{1}/{2}", Language.Get("TextNoFriend"), m_friendList.Count, 50);
			FriendTip = string.Empty;
			UpdateSelectFriendPanel();
			break;
		case Button_Type.BT_TakeTiLi:
			FriendNum = string.Format("{0}:\n{1}/{2}", Language.Get("TextNoFriend"), m_friendList.Count, 50);
			m_acceptTiLiList.Clear();
			{
				// Keeps message-list-43 entries whose target is still a friend and whose state is
				// not 3, and copies that state into the friend's gettiliState for the row to use.
				// The remaining line shows 3 minus m_iGetTiLiNum.
				List<strFriendMsg> friendMsgList = CGameWorld.GetSocialityData().GetFriendMsgList(43);
				IcSocialityData socialityData = CGameWorld.GetSocialityData();
				IcFriendData icFriendData = null;
				int count = friendMsgList.Count;
				for (int i = 0; i < count; i++)
				{
					icFriendData = socialityData.FindFriend(friendMsgList[i].m_iTarId);
					if (!(null == icFriendData) && friendMsgList[i].state != 3)
					{
						icFriendData.gettiliState = friendMsgList[i].state;
						m_acceptTiLiList.Add(icFriendData);
					}
				}
				if (m_acceptTiLiList.Count == 0)
				{
					FriendTip = Language.GetToClientMsg(EToClientMsg.Msg_Err_NoGiveTiLi);
				}
				else
				{
					FriendTip = string.Empty;
				}
				ShengYuLingQuNum = string.Format(Language.Get("FormatDaySruplusGet"), 3 - CGameWorld.GetSocialityData().m_iGetTiLiNum);
				UpdateAcceptTiLiPanelInfo();
				break;
			}
		case Button_Type.BT_Backlist:
			m_backlistList.Clear();
			// GetFriendList(false) gives the blacklist, shown against a cap of 10.
			m_backlistList = CGameWorld.GetSocialityData().GetFriendList(false);
			FriendNum = string.Format("{0}:\n{1}/{2}", Language.Get("TextFriendBlackNum"), m_backlistList.Count, 10);
			SendFriendTiLINum = string.Format(Language.Get("TextTipAddTiLi"), 10 - CGameWorld.GetSocialityData().m_iAddTiLiNum);
			if (m_backlistList.Count == 0)
			{
				FriendTip = Language.Get("Text_YouIsGood");
			}
			else
			{
				FriendTip = string.Empty;
			}
			UpdateBlacklistPanelInfo();
			break;
		default:
			// Any other index goes back through InitTrigger, which chooses a tab from gotoTarget.
			InitTrigger();
			break;
		}
	}

	private void UpdateTitleByButton()
	{
		// Only tabs 0-3 have an m_diffObjs entry; other indexes leave all four hidden.
		if (m_buttonIndex < 0 || m_buttonIndex >= 4)
		{
			return;
		}
		if (m_diffObjs[m_buttonIndex] != null)
		{
			m_diffObjs[m_buttonIndex].SetActive(true);
		}
	}

	public void AddTiLiSucces(IcFriendData pData, int iNum)
	{
		// Uses the sent count iNum from the caller rather than m_iAddTiLiNum. The stored row is
		// redrawn with tab index 0.
		SendFriendTiLINum = string.Format(Language.Get("TextTipAddTiLi"), 10 - iNum);
		if (null != NowFriend)
		{
			NowFriend.UpdateFriendInfo(this, pData, 0);
		}
		UpdateSendTiliTip();
		ReadGetTiLi();
	}

	public void ReadGetTiLi()
	{
		// The accept list is rebuilt only while that tab (2) is shown, but the badge is refreshed
		// in every case.
		if (m_buttonIndex == 2)
		{
			FriendTip = string.Empty;
			UpdatePanel();
		}
		UpdateAcceptTiliTip();
	}

	private bool SendlityTip
	{
		set
		{
			if (m_sendTiliTip != null)
			{
				m_sendTiliTip.enabled = value;
			}
		}
	}

	private void UpdateSendTiliTip()
	{
		SendlityTip = CGameWorld.GetSocialityData().canSendTili();
	}

	private bool AcceptlityTip
	{
		set
		{
			if (m_acceptTiliTip != null)
			{
				m_acceptTiliTip.enabled = value;
			}
		}
	}

	private void UpdateAcceptTiliTip()
	{
		List<strFriendMsg> friendMsgList = CGameWorld.GetSocialityData().GetFriendMsgList(43);
		IcFriendData icFriendData = null;
		int gifts = 0;
		int count = friendMsgList.Count;
		// Counts messages from current friends that can still be acted on: state 0 always counts,
		// and state 1 counts only while m_iAddTiLiNum is below 10. With m_iAddTiLiNum at 10, a
		// state-1 message turns no badge on.
		for (int i = 0; i < count; i++)
		{
			icFriendData = CGameWorld.GetSocialityData().FindFriend(friendMsgList[i].m_iTarId);
			if (icFriendData != null)
			{
				if (friendMsgList[i].state == 0)
				{
					gifts++;
				}
				else if (friendMsgList[i].state == 1 && CGameWorld.GetSocialityData().m_iAddTiLiNum < 10)
				{
					gifts++;
				}
			}
		}
		AcceptlityTip = gifts > 0;
	}

	public void ShowFriendInfoUi(IcFriendData pData)
	{
		// Clears first, so a null pData leaves the popup closed and no friend stored.
		ClearFriendInfoUi();
		if (pData == null)
		{
			return;
		}
		m_pNowFriend = pData;
		m_LableFriendInfo.text = string.Format(Language.Get("FormatSayByFriend"), pData.m_strName);
		m_FriendInfoUi.SetActive(true);
	}

	private void ClearFriendInfoUi()
	{
		m_FriendInfoUi.SetActive(false);
		m_pNowFriend = null;
	}

	private void InitFriendInfoButtons()
	{
		UIEventListener.Get(m_InfoSiLiao).onClick = ClickInfoSiLiao;
		UIEventListener.Get(m_InfoLook).onClick = ClickInfoLook;
		UIEventListener.Get(m_InfoDelete).onClick = ClickInfoDelete;
		UIEventListener.Get(m_InfoClose).onClick = ClickInfoClose;
		if (m_InfoAddBlackList != null)
		{
			UIEventListener.Get(m_InfoAddBlackList).onClick = AddBlackList;
		}
	}

	private void ClickInfoSiLiao(GameObject go)
	{
		if (m_pNowFriend == null)
		{
			return;
		}
		// A friend whose m_iLine is 0 is refused with a message. Otherwise the panel closes, the
		// chat window opens, and gotoTarget plus PrivateRoleName tell it which private chat to
		// open.
		if (m_pNowFriend.m_iLine == 0)
		{
			IcMessageQueue.PushMessage(Language.Get("Sociality_OutLine_PrivateChat"));
			return;
		}
		IcCommonUIManager.Instance.DeleteWindow("socialitypanel");
		IcCommonUIManager.Instance.ShowWindow("citychat", EWindowOpenType.EWT_None, false);
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ChatPrivate;
		CGameWorld.GetUIDataManager().PrivateRoleName = m_pNowFriend.m_strName;
		ClearFriendInfoUi();
	}

	private void ClickInfoLook(GameObject go)
	{
		if (m_pNowFriend == null)
		{
			return;
		}
		if (m_pNowFriend.m_iLine == 0)
		{
			IcMessageQueue.PushMessage(Language.Get("Sociality_OutLine_CheckEquip"));
			return;
		}
		CNet mapNet = CGameWorld.GetApp().MapNet;
		if (mapNet != null)
		{
			CG_CmdPacket cmdPacket = mapNet.BeginWrite();
			if (cmdPacket != null)
			{
				// Request on the map connection with the friend's id, followed by a wait with no
				// callback. The popup closes even if the connection or packet is missing.
				cmdPacket.WriteShort(1030);
				cmdPacket.WriteByte(90);
				cmdPacket.WriteInt(m_pNowFriend.m_iDataId);
				mapNet.Send(cmdPacket);
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLookPlayer, null);
			}
		}
		ClearFriendInfoUi();
	}

	private void ClickInfoDelete(GameObject go)
	{
		if (m_pNowFriend == null)
		{
			return;
		}
		IcSocialityData socialityData = CGameWorld.GetSocialityData();
		if (socialityData == null)
		{
			return;
		}
		// Only sends the delete. The list on screen is not rebuilt here.
		socialityData.SendDeleteFriend(m_pNowFriend.m_iDataId);
		ClearFriendInfoUi();
	}

	private void ClickInfoClose(GameObject go)
	{
		ClearFriendInfoUi();
	}

	private void AddBlackList(GameObject go)
	{
		if (m_pNowFriend == null)
		{
			return;
		}
		IcFriendData icFriendData = CGameWorld.GetSocialityData().FindFriend(m_pNowFriend.m_iDataId);
		// An m_iState of 2 on the stored friend record stops the request with a message; otherwise
		// the name and id are sent with true.
		if (icFriendData != null && icFriendData.m_iState == 2)
		{
			IcMessageQueue.PushMessage(Language.Get("Text_DuiFangAlreadyInYourNameList"));
			return;
		}
		CGameWorld.GetSocialityData().SendBlackFriend(m_pNowFriend.m_strName, m_pNowFriend.m_iDataId, true);
		ClearFriendInfoUi();
	}

	/// <summary>
	/// Values 0-4 match the slots of m_allButtons; values 0-3 are tabs and 4 closes the window.
	/// </summary>
	private enum Button_Type
	{
		BT_MyFriend = 0,
		BT_RecommendFriend = 1,
		BT_TakeTiLi = 2,
		BT_Backlist = 3,
		BT_Close = 4,
		BT_MaxButtonNum = 5
	}
}
