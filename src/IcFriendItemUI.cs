/*
 * Drives one row of the social panel, whose layout depends on the mode index passed to
 * UpdateFriendInfo: 0 sends TiLi, 1 sends an add request, 2 collects TiLi, 3 removes the friend
 * from the blacklist. Each refresh first clears every part through ClearAll. It then fills the
 * shared labels and the mode's buttons, and activates one m_diffObjs root. Click handlers are
 * bound once in Start. They read the stored m_data and m_Manage and send requests through
 * CGameWorld.GetSocialityData().
 */
using UnityEngine;

public class IcFriendItemUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_removeBlackListButton;
    [SerializeField]
    private GameObject m_JiaoLiu;

    IcSocialityPanelManage m_Manage;

    IcFriendData m_data;

    [SerializeField]
    private UISprite m_friendIcon;

    [SerializeField]
    private UILabel m_friendName;

    [SerializeField]
    private UILabel m_friendLvl;

    [SerializeField]
    private UILabel m_friendFight;

    [SerializeField]
    private UILabel m_friendState;

    [SerializeField]
    private UILabel m_guildName;

    [SerializeField]
    private UISprite m_bgSprite;

    [SerializeField]
    private GameObject m_SendTiLi;

    [SerializeField]
    private GameObject m_HaseSendTiLi;

    [SerializeField]
    private GameObject m_SendQingQiu;

    [SerializeField]
    private GameObject m_HaseSendQingQiu;

    [SerializeField]
    private GameObject m_SendGetTiLi;

    [SerializeField]
    private GameObject[] m_diffObjs = new GameObject[4];

    /// <summary>
    /// Holds the mode from the last UpdateFriendInfo call. TriggerJiaoLiuButton acts only when it
    /// is 0.
    /// </summary>
    int m_index;

    void Start()
    {
        InitButtons();
    }

    void InitButtons()
    {
        // If any of these four objects is unassigned, the error is logged and no click handler is
        // bound at all, including the blacklist one.
        if (null == m_HaseSendTiLi || null == m_SendQingQiu || null == m_SendGetTiLi || m_JiaoLiu == null)
        {
            IcLog.LogError("IcFriendItemUi same GameObj is null");
            return;
        }


        UIEventListener.Get(m_JiaoLiu).onClick = TriggerJiaoLiuButton;
        UIEventListener.Get(m_SendTiLi).onClick = TriggerFriendSendButton;
        UIEventListener.Get(m_SendQingQiu).onClick = TriggerButtonInvite;
        UIEventListener.Get(m_SendGetTiLi).onClick = TriggerButtonGetTiLi;
        if (m_removeBlackListButton != null)
        {
            UIEventListener.Get(m_removeBlackListButton).onClick = RemoveBlackList;
        }
    }

    string FriendIcon
    {
        set
        {
            if (m_friendIcon != null)
            {
                m_friendIcon.spriteName = value;
                // Every icon assignment to a present sprite also forces its transform scale to 70
                // by 70, including the blank assignment in ClearShare.
                m_friendIcon.cachedTransform.localScale = new Vector3(70, 70, 1);
            }
        }
    }

    string FriendName
    {
        set
        {
            if (m_friendName != null)
            {
                m_friendName.text = value;
            }
        }
    }

    string FriendLvl
    {
        set
        {
            if (m_friendLvl != null)
            {
                m_friendLvl.text = value;
            }
        }
    }

    string FriendFight
    {
        set
        {
            if (m_friendFight != null)
            {
                m_friendFight.text = value;
            }
        }
    }

    string FriendState
    {
        set
        {
            if (m_friendState != null)
            {
                m_friendState.text = value;
            }
        }
    }

    string GuildName
    {
        set
        {
            if (m_guildName != null)
            {
                m_guildName.text = value;
            }
        }
    }

    Color BgSprite
    {
        set
        {
            if (m_bgSprite != null)
            {
                m_bgSprite.color = value;
            }
        }
    }

    /// <summary>
    /// Drops the manager and data references, blanks every label and hides all four mode roots.
    /// Handlers that check m_data then do nothing until the next UpdateFriendInfo. The background
    /// colour is left as it was.
    /// </summary>
    void ClearShare()
    {
        m_Manage = null;
        m_data = null;
        FriendIcon = string.Empty;
        FriendName = string.Empty;
        FriendLvl = string.Empty;
        FriendFight = string.Empty;
        FriendState = string.Empty;
        GuildName = string.Empty;

        for (int i = 0; i < 4; i++)
        {
            if (m_diffObjs[i] != null)
            {
                m_diffObjs[i].SetActive(false);
            }
        }
    }

    void UpdateShareInfo(IcSocialityPanelManage pManage, IcFriendData data)
    {
        m_Manage = pManage;
        m_data = data;
        if (data != null)
        {
            FriendIcon = data.m_iType.ToString();
            FriendLvl = data.m_iLevel.ToString();
            FriendFight = data.m_iZhanLi.ToString();
            // An m_iLine of 0 counts as offline: grey [cccccc] text and a 0.7 grey background. Any
            // other value counts as online: green text and a reddish background. The brackets are
            // NGUI colour markup, closed by [-].
            bool print = (data.m_iLine == 0) ? false : true;
            FriendState = (data.m_iLine == 0) ? string.Format("[cccccc]{0}[-]", Language.Get("TextOffLine")) : string.Format("[00ff00]{0}[-]", Language.Get("TextOnLine"));
            FriendName = data.m_strName;
            BgSprite = (print) ? new Color(1f, 0.21f, 0.21f): new Color(0.7f, 0.7f, 0.7f);
            // Shows a localized no-guild text when the guild name is null or empty.
            GuildName = (string.IsNullOrEmpty(data.m_strGuildName)) ? Language.Get("TextNoAddGuild") : data.m_strGuildName;
        }
    }

    void TriggerJiaoLiuButton(GameObject go)
    {
        if (m_index == 0)
        {
            m_Manage.ShowFriendInfoUi(m_data);
        }
    }

    void ClearFriend()
    {
        m_SendTiLi.SetActive(false);
        m_HaseSendTiLi.SetActive(false);
    }

    /// <summary>
    /// ClearFriend hid both objects beforehand, so exactly one of the send and already-sent objects
    /// ends up active, chosen by the ETMS_HaveBourn state check.
    /// </summary>
    void UpdateFriend()
    {
        if (m_data == null)
        {
            return;
        }
        if (!m_data.IsState((int)ETeamMemberState.ETMS_HaveBourn))
        {
            m_SendTiLi.SetActive(true);
        }
        else
        {
            m_HaseSendTiLi.SetActive(true);
        }
    }

    void TriggerFriendSendButton(GameObject go)
    {
        if (m_data != null)
        {
            CGameWorld.GetSocialityData().SendAddTiLi(m_data.m_iDataId);
            // Records this row as the manager's NowFriend once the request has been sent.
            m_Manage.NowFriend = this;
        }
    }

    void ClearSelectFriend()
    {
        m_SendQingQiu.SetActive(false);
        m_HaseSendQingQiu.SetActive(false);
    }

    void UpdateSelectFriend()
    {
        if (m_data == null)
        {
            return;
        }
        m_SendQingQiu.SetActive(true);
    }

    public void TriggerButtonInvite(GameObject go)
    {
        // The limit check runs before the data check. At 50 or more friends the limit message is
        // shown and no request goes out.
        int count = CGameWorld.GetSocialityData().GetFriendCount(true);
        if (count >= 50)
        {
            IcMessageQueue.PushMessage(Language.Get("TextFriendNormalLimit"));
            return;
        }

        if (m_data != null)
        {
            CGameWorld.GetSocialityData().SendQingQiuAdd(m_data.m_iDataId, string.Empty);

            // Switches the row to its sent look right away, without waiting for a reply.
            m_SendQingQiu.SetActive(false);
            m_HaseSendQingQiu.SetActive(true);
        }
    }

    void ClearAddTiLi()
    {
        m_SendGetTiLi.SetActive(false);
    }

    void UpdateTiLiInfo()
    {
        if (m_data == null)
        {
            return;
        }

        // A gettiliState of 0 or 2 shows the collect button and hides the send button. Any other
        // value, for example 1, shows send instead.
        if (m_data.gettiliState == 0 || m_data.gettiliState == 2)
        {
            m_SendGetTiLi.SetActive(true);
            m_SendTiLi.SetActive(false);
        }
        else
        {
            m_SendGetTiLi.SetActive(false);
            m_SendTiLi.SetActive(true);
        }
    }

    void TriggerButtonGetTiLi(GameObject go)
    {
        if (m_data != null)
        {
            CGameWorld.GetSocialityData().SendGetTiLi(m_data.m_iDataId);
        }
    }

    void ClearAll()
    {
        ClearShare();
        ClearFriend();
        ClearSelectFriend();
        ClearAddTiLi();
    }

    public void UpdateFriendInfo(IcSocialityPanelManage pManage, IcFriendData data, int index)
    {
        // Clearing first ensures that parts from a previous mode never stay visible when the row
        // is reused for another mode.
        ClearAll();
        m_index = index;
        UpdateShareInfo(pManage, data);
        switch (index)
        {
            case 0: UpdateFriend(); break;
            case 1: UpdateSelectFriend(); break;
            case 2: UpdateTiLiInfo(); break;
            case 3:
                {
                    if (m_removeBlackListButton != null)
                    {
                        m_removeBlackListButton.SetActive(true);
                    }
                }
                break;
            // For an index outside 0 to 3, the method returns after the clear and the shared info,
            // so no mode root is activated. The m_diffObjs lookups below only cover 0 to 3.
            default: return;
        }
        if (index == 2)
        {
            // In mode 2, a gettiliState of 0 shows root 2. Any other state, such as 1 or 2, shows
            // root 0.
            if (m_data.gettiliState == 0)
            {
                m_diffObjs[index].SetActive(true);
            }
            else
            {
                m_diffObjs[0].SetActive(true);
            }
        }
        else
        {
            m_diffObjs[index].SetActive(true);
        }
    }

    void RemoveBlackList(GameObject go)
    {
        if (m_data == null)
        {
            return;
        }
        // Sends the name and id with false as the third argument. The row's own display is not
        // changed here.
        CGameWorld.GetSocialityData().SendBlackFriend(m_data.m_strName, m_data.m_iDataId, false);
    }

    public void GuideAddFriend()
    {
        if (m_SendQingQiu == null)
        {
            return;
        }
        // Each call adds another IcFunctionGuideUI to the add-request button, sets its type and
        // key 2, and then calls Init.
        IcFunctionGuideUI pGuide = m_SendQingQiu.AddComponent<IcFunctionGuideUI>() as IcFunctionGuideUI;
        if (pGuide != null)
        {
            pGuide.m_type = EFunctionGuideType.EFT_AddFriend;
            pGuide.m_keyId = 2;
            pGuide.Init();
        }
    }
}
