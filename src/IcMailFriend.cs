/*
 * One pending friend-request row. UpdateInfo keeps the request and fills the time and text labels.
 * The agree and refuse buttons send a reply for the request's target id, with true or false. They
 * then remove the request from the sociality data's message list and ask the mail panel to rebuild
 * its friend rows from that list.
 */
using UnityEngine;

/// <summary>
/// 好友请求邮件条目
/// </summary>
public class IcMailFriend : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Agreen;

    [SerializeField]
    private GameObject m_Refuse;

    [SerializeField]
    private UILabel m_info;

    [SerializeField]
    private UILabel m_time;

    /// <summary>
    /// Set only by UpdateInfo; while it is null, a click just refreshes the list.
    /// </summary>
    private strFriendMsg m_pInfo;

    // Use this for initialization
    private void Start()
    {
        if (null != m_Agreen)
        {
            UIEventListener.Get(m_Agreen).onClick = OnAgreenClick;
        }

        if (null != m_Refuse)
        {
            UIEventListener.Get(m_Refuse).onClick = OnRefuseClick;
        }
    }

    public void UpdateInfo(strFriendMsg pInfo)
    {
        // A null request leaves the labels and the stored request as they were.
        if (pInfo == null)
        {
            return;
        }

        m_pInfo = pInfo;

        m_time.text = CUtil.GetStringSystemTime(pInfo.m_iDoTime);
        m_info.text = pInfo.m_strInfo;
    }

    /// <summary>
    /// 同意
    /// </summary>
    public void OnAgreenClick(GameObject go)
    {
        IcSocialityData pData = CGameWorld.GetSocialityData();
        if (pData != null && m_pInfo != null)
        {
            // The reply is keyed by the requester's target id; the removal that follows keeps the
            // rebuilt list from showing this request again.
            pData.SendQingQiuReplay(m_pInfo.m_iTarId, true);
            pData.m_oFriendMsg.Remove(m_pInfo);
        }
        // The rebuild runs even when nothing was sent, so the list always reflects the current
        // data.
        IcCommonUIManager.Instance.MailPanelManage.UpdateAllFriendMail();
    }

    /// <summary>
    /// 拒绝
    /// </summary>
    public void OnRefuseClick(GameObject go)
    {
        IcSocialityData pData = CGameWorld.GetSocialityData();
        if (pData != null && m_pInfo != null)
        {
            pData.SendQingQiuReplay(m_pInfo.m_iTarId, false);
            pData.m_oFriendMsg.Remove(m_pInfo);
        }
        IcCommonUIManager.Instance.MailPanelManage.UpdateAllFriendMail();
    }
}
