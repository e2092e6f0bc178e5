/*
 * One system mail row. UpdateInfo clears the slot container and fills the text, time and button
 * labels from the mail. It then spawns one slot from the template to show what the mail carries.
 * Clicking the button asks the mail data manager to handle the mail by its id. Unless the item id
 * is one of four listed ids, the backpack must first have an empty cell.
 */
using UnityEngine;

/// <summary>
/// 通用邮件的管理
/// </summary>
public class IcMailItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_buttonObj;

    [SerializeField]
    private UILabel m_buttonLable;

    [SerializeField]
    private GameObject m_slot;

    [SerializeField]
    private GameObject m_templateSlot;

    [SerializeField]
    private UILabel m_info;

    [SerializeField]
    private UILabel m_time;

    private stMailInfo m_pInfo;

    // Use this for initialization
    private void Start()
    {
        if (null != m_buttonObj)
        {
            UIEventListener.Get(m_buttonObj).onClick = ClickButton;
        }
    }

    /// <summary>
    /// 更新邮件内容
    /// </summary>
    public void UpdateInfo(stMailInfo pInfo)
    {
        // The slot is cleared before the null check, so a null mail leaves an empty slot but keeps
        // the old text.
        CUtil.DeleteAllChildren(m_slot);

        if (pInfo == null)
        {
            return;
        }

        m_pInfo = pInfo;

        m_info.text = pInfo.m_szInfo;

        if (null != m_time)
        {
            // The time label is optional here, while the info and button labels are used without a
            // check.
            m_time.text = CUtil.GetStringSystemTime(pInfo.m_iTime);
        }

        m_buttonLable.text = pInfo.GetButtonString();

        IcSlot pSlot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
        if (null != pSlot)
        {
            pSlot.SetMailSlot(pInfo);
        }
    }

    /// <summary>
    /// 点击相应按钮
    /// </summary>
    public void ClickButton(GameObject go)
    {
        if (m_pInfo != null)
        {
            // Ids 10000 to 10003 skip the bag check. Any other id, for example 20000, needs at
            // least one free backpack cell.
            switch (m_pInfo.m_iItemId)
            {
                case 10000:
                case 10001:
                case 10002:
                case 10003:
                    break;
                default:
                    if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
                    {
                        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                        {
                            IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(
                                Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "mailpanel",
                                EMaterialDefault.EMD_Back);
                        }
                        // With a full bag, the message is shown when a text-effect manager exists,
                        // and the mail is not handled either way.
                        return;
                    }
                    break;
            }
            CGameWorld.GetMailDataManage().ClickOneMail(m_pInfo.m_iId);
        }
    }
}
