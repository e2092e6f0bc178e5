/*
 * Lists friends who can be invited to a team boss stage and sends invites to the ones the player
 * ticks. UpdateFriendList rebuilds the rows for a boss id. Each row's check changes arrive through
 * the shared onCheck callback in OnSelectFriend, which maintains the selected id list. The invite
 * button then sends one invite per selected id and closes the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IcTeamMemberUI : MonoBehaviour
{
    #region 序列化字段
    [SerializeField]
    private GameObject m_closeButton;
    [SerializeField]
    private GameObject m_invitButton;
    [SerializeField]
    private UILabel m_tip;
    //列表项目
    [SerializeField]
    private GameObject m_memberParent;
    [SerializeField]
    private GameObject m_memberChild;
    [SerializeField]
    private UIGrid m_grid;
    #endregion

    #region 字段
    /// <summary>
    /// Stays -1 until UpdateFriendList runs; while it is -1, the invite button sends nothing but
    /// still closes the panel.
    /// </summary>
    private int m_bossId = -1;
    private List<int> m_dataIdList = new List<int>();
    #endregion

    #region Property
    private string Tip 
    {
        set
        {
            if (m_tip != null)
            {
                m_tip.text = value;
            }
        }
    }
    #endregion

    #region 方法
    void Start()
    {
        InitButtons();
        // This is a plain assignment, so it replaces whatever handler onCheck held before.
        IcCommonUIManager.Instance.onCheck = OnSelectFriend;
    }

    void OnEnable()
    {
        // Selections are cleared each time the panel is shown, so ticks from an earlier opening
        // are not sent.
        m_dataIdList.Clear();
    }

    private void InitButtons()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        }
        if (m_invitButton != null)
        {
            UIEventListener.Get(m_invitButton).onClick = OnTriggerInviteButton;
        }
    }

    private void OnTriggerCloseButton(GameObject go)
    {
        gameObject.SetActive(false);
    }

    private void OnTriggerInviteButton(GameObject go)
    {
        if (m_dataIdList.Count == 0)
        {
            IcMessageBox.PushMessage(Language.Get("TextPleaseCheckFriend"));
            return;
        }
        IcTeamManager teamManager = CGameWorld.GetTeamManager();
        if (teamManager != null && m_bossId != -1)
        {
            for (int i = 0; i < m_dataIdList.Count;++i)
            {
                // The boss id is narrowed to short for the request.
                teamManager.SendInviteFriendAddBigBoss(m_dataIdList[i], (short)m_bossId);
            }
        }
        OnTriggerCloseButton(null);
    }

    public void UpdateFriendList(List<IcFriendData> list, int id)
    {
        if (m_memberParent == null || m_memberChild == null)
        {
            return;
        }
        m_bossId = id;
        // Old rows are deleted before new ones are added; the selection list is not touched here.
        CUtil.DeleteAllChildren(m_memberParent);
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = CUtil.AddChild(m_memberParent, m_memberChild);
            IcTeamFriendUI member = go.GetComponent<IcTeamFriendUI>();
            if (member != null)
            {
                member.UpdateData(list[i], id);
            }
        }
        if (m_grid != null)
        {
            m_grid.Reposition();
        }
    }

    private void OnSelectFriend(int dataId, bool state)
    {
        // The Contains checks keep the list free of duplicates, so each friend is invited at most
        // once per press.
        if (state)
        {
            if (!m_dataIdList.Contains(dataId))
            {
                m_dataIdList.Add(dataId);
            }
        }
        else
        {
            if (m_dataIdList.Contains(dataId))
            {
                m_dataIdList.Remove(dataId);
            }
        }
    }
    #endregion
}
