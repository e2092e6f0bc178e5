/*
 * Shows one incoming friend message and sends a yes or no reply for it, then updates the shared
 * message list and the social panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcFriendMsgItemControl : MonoBehaviour {

    public UILabel m_name;
    public UILabel m_message;

    private strFriendMsg m_info;

    public void InitInfo(strFriendMsg msg)
    {
        if (null == m_name || null == m_message)
        {
            return;
        }
        m_info = msg;
        m_name.text = msg.m_strTarName;
        m_message.text = msg.m_strInfo;
    }

    void ReplaySureToFriend()
    {
        SetReplayToFriend(true);
    }

    void ReplayNoToFriend()
    {
        SetReplayToFriend(false);
    }

    /// <summary>
    /// Does nothing unless InitInfo stored a message and SendQingQiuReplay returns true. In that
    /// case an accepted message is removed from the shared m_oFriendMsg list while a refused one
    /// stays, and the social panel refreshes if it exists.
    /// </summary>
    void SetReplayToFriend(bool replay)
    {
        if (m_info != null)
        {
            if (CGameWorld.GetSocialityData().SendQingQiuReplay(m_info.m_iTarId, replay))
            {
                if (replay && m_info != null)
                {
                    CGameWorld.GetSocialityData().m_oFriendMsg.Remove(m_info);
                }
                IcSocialityPanelManage pPanelManage = IcCommonUIManager.Instance.SocialityPanelManage;
                if (pPanelManage != null)
                {
                    pPanelManage.Refresh();
                }
            }
        }
    }
}
