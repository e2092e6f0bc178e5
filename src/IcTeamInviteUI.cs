/*
 * Shows one incoming invitation, either a friend request or a team invite to a boss stage, and
 * sends the player's accept or refuse answer. HandleDynamicEvent stores the kind of invite in
 * m_index along with its data and fills the text. The agree and refuse handlers branch on m_index
 * and send the reply through the team manager or the sociality data. ClosePanel then hides the
 * panel and refreshes the city buttons. Start must run first so that the button handlers and
 * teamManage are set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 师徒或好友组队邀请界面
/// </summary>
public class IcTeamInviteUI : MonoBehaviour
{
    #region 静态字段
    const int FRIEND_DYNAMIC_BUTTON = 0;        //好友邀请组队
    const int TEAM_DYNAMIC_BUTTON = 1;          //组队邀请

    /// <summary>
    /// Upper bound for valid invite kinds: only indexes 0 and 1 are accepted.
    /// </summary>
    const int MAX_DYNAMIC_BUTTON = 2;
    #endregion

    #region  FIELD
    IcTeamManager teamManage;//组队管理器
    #endregion

    #region 序列化字段
    [SerializeField]
    private IcRichText m_content;//组队称号的显示
    #endregion

    #region proerty
    private string Content
    {
        set
        {
            if (m_content != null)
            {
                m_content.text = value;
            }
        }
    }
    #endregion

    #region 字段
    private IcInvitData m_data;//邀请的数据
    /// <summary>
    /// Stays -1 until HandleDynamicEvent accepts an index, so neither button branch runs before
    /// then.
    /// </summary>
    private int m_index = -1;
    private strFriendMsg m_msg;//好友邀请的数据
    #endregion

    #region 方法
    void Start()
    {
        InitButtons();
        teamManage = CGameWorld.GetTeamManager();
    }

    /// <summary>
    /// An out-of-range index returns before anything is stored. Only the field for the chosen kind
    /// is replaced, so the other kind's data stays from an earlier call.
    /// </summary>
    public void HandleDynamicEvent(int index, IcInvitData data, strFriendMsg msg)
    {
        if (index >= MAX_DYNAMIC_BUTTON || index < 0)
        {
            return;
        }
        m_index = index;
        if (index == FRIEND_DYNAMIC_BUTTON)
        {
            m_msg = msg;
            if (m_msg != null)
            {
                Content = m_msg.m_strInfo;
            }
        }
        else
        {
            m_data = data;

            if (m_data != null)
            {
                // If the inviter's role is not found, Content keeps its previous text.
                IcRole role = CGameWorld.GetRoleManager().GetRoleByDataId(m_data.m_iFriendId);
                if (role != null)
                {
                    Content = string.Format(Language.Get("FormatFriendHelp"), role.GetName(), m_data.m_pInfo.m_name);
                }
            }
        }
    }

    [SerializeField]
    GameObject m_agreeButton;
    [SerializeField]
    GameObject m_refuseButton;
    [SerializeField]
    GameObject m_closeButton;
    /// <summary>
    /// 初始化按钮事件
    /// </summary>
    void InitButtons()
    {
        UIEventListener.Get(m_agreeButton).onClick = TriggerAgreeButton;
        UIEventListener.Get(m_refuseButton).onClick = TriggerRefuseButton;
        UIEventListener.Get(m_closeButton).onClick = ClosePanel;
    }

    private void TriggerAgreeButton(GameObject go)
    {
        if (m_index == TEAM_DYNAMIC_BUTTON)//组队
        {
            if (m_data == null)
            {
                return;
            }
            IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSetting(m_data.m_pInfo.m_iMapId);
            if (setting == null)
            {
                return;
            }
            //-看是否可以打此副本
            if (setting.limitNum > 0)
            {
                // A limitNum of 0 or less means no limit. Otherwise, for example limitNum 3 with 3
                // recorded clears, the invite is turned down locally and no reply is sent.
                if (CGameWorld.MainRole().GetGuanNum((short)(setting.id)) >= setting.limitNum)//打过多次了
                {
                    IcMessageQueue.PushMessage(Language.Get("TextNoTeamInvited"));
                    return;
                }
            }
            // Sending the reply, removing the invite and closing the panel all happen only when
            // the team manager was found in Start.
            if (teamManage != null)
            {
                teamManage.SendAgreeAddFriendBigBoss();
                IcTeamInvit invit = CGameWorld.GetTeamInvit();
                if (invit != null)
                {
                    invit.RemoveInvit();
                }
                ClosePanel(null);
            }
        }
        else if (m_index == FRIEND_DYNAMIC_BUTTON)//好友
        {
            int count = CGameWorld.GetSocialityData().GetFriendCount(true);        //好友数量
            // With 50 or more friends, the accept is stopped locally before any reply is sent.
            if (count >= 50)
            {
                IcMessageQueue.PushMessage(Language.Get("TextFriendNormalLimit"));
                return;
            }
            SendReplayToFriend(true);
        }
    }

    private void TriggerRefuseButton(GameObject go)
    {
        if (m_index == FRIEND_DYNAMIC_BUTTON)//好友
        {
            SendReplayToFriend(false);
        }
        else if (m_index == TEAM_DYNAMIC_BUTTON)//组队
        {
            if (teamManage != null)
            {
                teamManage.SendRefuseAddFriendBigBoss();
                IcTeamInvit invit = CGameWorld.GetTeamInvit();
                if (invit != null)
                {
                    invit.RemoveInvit();
                }
                ClosePanel(null);
            }
        }
    }

    /// <summary>
    /// 发送好友邀请回复
    /// </summary>
    /// <param name="replay">玩家选择</param>
    private void SendReplayToFriend(bool replay)
    {
        if (m_msg == null)
        {
            return;
        }
        // The message is removed from the pending friend list and the panel closed only when the
        // send reports success; on failure the panel stays open.
        if (CGameWorld.GetSocialityData().SendQingQiuReplay(m_msg.m_iTarId, replay))
        {
            CGameWorld.GetSocialityData().m_oFriendMsg.Remove(m_msg);
            ClosePanel(null);
        }
    }

    private void ClosePanel(GameObject go)
    {
        gameObject.SetActive(false);
        // Both city buttons are refreshed whichever kind of invite was handled.
        IcCityHandleUI mainCtrl = IcCommonUIManager.Instance.CityHandUIManage;
        if(mainCtrl != null)
        {
            mainCtrl.UpdateTeamButton();
            mainCtrl.UpdateFriendButton();
        }
    }
    #endregion
}
