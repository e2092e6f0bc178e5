/*
 * A mail window with two tabs, one for system mail and one for friend requests. Start wires the
 * buttons, sends the mail query and registers the panel on the shared UI manager as
 * MailPanelManage; OnDestroy clears that entry. Mail rows use that entry to ask the panel for
 * rebuilds. When the query goes out, a wait starts whose end callback closes the window. CloseWait
 * stops the wait and opens the system tab. Each tab rebuild deletes all rows, adds one row per
 * data entry, then repositions the grid and resets the scroll panel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 邮件界面管理
/// </summary>
public class IcMailPanelManage : MonoBehaviour
{
    [SerializeField]
    private GameObject m_closeButton;

    [SerializeField]
    private GameObject m_SysMailButton;

    [SerializeField]
    private GameObject m_FriendMailButton;

    [SerializeField]
    private GameObject m_SysObj;

    [SerializeField]
    private GameObject m_FriendObj;

    [SerializeField]
    private GameObject m_RemoveButton;

    [SerializeField]
    private GameObject m_GetButton;

    [SerializeField]
    private UILabel m_mailNum;

    [SerializeField]
    private GameObject m_allSysMail;
    [SerializeField]
    private GameObject m_mailItem;

    public GameObject m_allFriendMail;
    public GameObject m_mailFriend;

    // Use this for initialization
    private void Start()
    {
        InitButtons();

        // The wait starts only when SendChaXunMail returns true; otherwise no tab content is built
        // until a tab button is clicked.
        BeginWait();

        IcCommonUIManager.Instance.MailPanelManage = this;
    }

    private void OnDestroy()
    {
        IcCommonUIManager.Instance.MailPanelManage = null;
    }

    /// <summary>
    /// 开始等待
    /// </summary>
    private void BeginWait()
    {
        if (CGameWorld.GetMailDataManage().SendChaXunMail())
        {
            // EndWait is the callback, so a wait that ends through it closes the whole mail
            // window.
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMail, EndWait);
        }
    }

    /// <summary>
    /// 收到邮件返回
    /// </summary>
    public void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMail);
        // Called with null because no button was clicked; the handler ignores its argument.
        TriggerOpenSysMail(null);
    }

    public void EndWait()
    {
        TriggerCloseButton(null);
    }

    /// <summary>
    /// 响应按钮
    /// </summary>
    private void InitButtons()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }

        if (m_SysMailButton != null)
        {
            UIEventListener.Get(m_SysMailButton).onClick = TriggerOpenSysMail;
        }

        if (m_FriendMailButton != null)
        {
            UIEventListener.Get(m_FriendMailButton).onClick = TriggerOpenFriendMail;
        }

        InitSysButtons();
    }

    private void TriggerCloseButton(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("mailpanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);

        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            // The city mail button stays visible only while GetLiPinCount is above zero.
            IcCommonUIManager.Instance.CityHandUIManage.ShowMailButton(CGameWorld.GetMailDataManage().GetLiPinCount() > 0);
        }
    }

    private void TriggerOpenSysMail(GameObject go)
    {
        UpdateUiPanel(true);
        UpdateAllSysMail();
    }

    private void TriggerOpenFriendMail(GameObject go)
    {
        UpdateUiPanel(false);
        UpdateAllFriendMail();
    }

    private void UpdateUiPanel(bool bSystem)
    {
        // Exactly one of the two tab containers is active. Both objects are used without a null
        // check, so both must be assigned.
        m_SysObj.SetActive(bSystem);
        SetButtonShow(m_SysMailButton, bSystem);

        m_FriendObj.SetActive(!bSystem);
        SetButtonShow(m_FriendMailButton, !bSystem);
    }

    private void SetButtonShow(GameObject go, bool bShow)
    {
        if (null != go)
        {
            UISprite pIcon = go.GetComponentInChildren<UISprite>();
            if (null != pIcon)
            {
                // The selected tab uses sprite bg_019 with its label scaled to 30; the other tab
                // uses bg_020 and 25. MakePixelPerfect sizes the sprite to its native size.
                pIcon.spriteName = bShow ? "bg_019" : "bg_020";
                pIcon.MakePixelPerfect();
            }

            UILabel label = go.GetComponentInChildren<UILabel>();
            if (null != label)
            {
                label.cachedTransform.localScale = bShow ? new Vector3(30, 30, 1) : new Vector3(25, 25, 1);
            }
        }
    }

    /// <summary>
    /// 系统邮件界面按钮
    /// </summary>
    private void InitSysButtons()
    {
        if (null != m_RemoveButton)
        {
            UIEventListener.Get(m_RemoveButton).onClick = TriggerRemoveButton;
        }
        if (null != m_GetButton)
        {
            UIEventListener.Get(m_GetButton).onClick = TriggerGetButton;
        }
    }

    private void TriggerRemoveButton(GameObject go)
    {
        // A false result from the delete call is reported to the player as a queued text message.
        if (!CGameWorld.GetMailDataManage().DeleteAllSysGongGaoMail())
        {
            IcMessageQueue.PushMessage(Language.Get("TextNoSystemGongGao"));
        }
    }

    private void TriggerGetButton(GameObject go)
    {
        CGameWorld.GetMailDataManage().GetAllSysMail();
    }

    /// <summary>
    /// 更新系统邮件
    /// </summary>
    public void UpdateAllSysMail()
    {
        ClearAllSysMail();

        IcMailDataManage pIcMailDataManage = CGameWorld.GetMailDataManage();
        // The count shown comes from GetLiPinCount, while rows are built only for the non-null
        // values of m_oLiPin.
        m_mailNum.text = string.Format(Language.Get("FormatMailNum"), pIcMailDataManage.GetLiPinCount());

        foreach (stMailInfo pMailDatas in pIcMailDataManage.m_oLiPin.Values)
        {
            if (pMailDatas != null)
            {
                GameObject newObj = NGUITools.AddChild(m_allSysMail, m_mailItem);
                IcMailItem newMailItemScript = newObj.GetComponent<IcMailItem>();
                if (newMailItemScript == null)
                {
                    IcLog.LogError("IcMailItem component can not be found in the template.", null);
                    // Returning here stops building rows and skips Reposition, so rows already
                    // added stay unarranged.
                    return;
                }
                newMailItemScript.UpdateInfo(pMailDatas);
            }
        }

        // The grid is arranged only after all rows exist, and ResetRelative then resets the scroll
        // panel to match the new content.
        m_allSysMail.GetComponent<UIGrid>().Reposition();
        m_allSysMail.GetComponent<UIDraggablePanel>().ResetRelative();
    }

    /// <summary>
    /// 清空Mail
    /// </summary>
    private void ClearAllSysMail()
    {
        m_mailNum.text = string.Empty;
        CUtil.DeleteAllChildren(m_allSysMail);
    }

    /// <summary>
    /// 更新所有的好友邮件
    /// </summary>
    public void UpdateAllFriendMail()
    {
        ClearAllFriendMail();

        strFriendMsg pFriendMsg = null;
        // Only requests of type FriendMsg_UnDo get a row.
        List<strFriendMsg> pFriendmsgList = CGameWorld.GetSocialityData().GetFriendMsgList(EFriendMsgType.FriendMsg_UnDo);
        for (int i = 0; i < pFriendmsgList.Count; ++i)
        {
            pFriendMsg = pFriendmsgList[i];
            if (pFriendMsg != null)
            {
                GameObject newObj = NGUITools.AddChild(m_allFriendMail, m_mailFriend);
                IcMailFriend newMailItemScript = newObj.GetComponent<IcMailFriend>();
                if (newMailItemScript == null)
                {
                    IcLog.LogError("IcMailFriend component can not be found in the template.", null);
                    // As with system mail, a template without the row script ends the rebuild
                    // before the grid is arranged.
                    return;
                }
                newMailItemScript.UpdateInfo(pFriendMsg);
            }
        }

        m_allFriendMail.GetComponent<UIGrid>().Reposition();
        m_allFriendMail.GetComponent<UIDraggablePanel>().ResetRelative();
    }

    private void ClearAllFriendMail()
    {
        CUtil.DeleteAllChildren(m_allFriendMail);
    }
}
