/*
 * Drives a guild management panel that shows the guild's m_iDesc text and a popup for editing it.
 * It also has a button that calls TuiChuGuild and a list of join requests built from a prefab.
 * Start connects the buttons by index, fills the text and requests the request list. It also
 * requests all members when the member list is empty. UpdateRequestList,
 * UpdateRequestFormAllowOrRefuse and UpdateXuanYan are public hooks: the first builds the rows,
 * the second removes rows that have been handled, and the third copies an accepted edit into the
 * label. m_guanliItemUIs is the state shared between building rows and removing them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using System.Net.Sockets;
using Object = UnityEngine.Object;

public class IcGuildGuanLiUI : MonoBehaviour
{
    private enum Button_Type
    {
        BT_Modify,
        BT_JieSan,
        BT_Close,
        BT_ModifyXySure,
        BT_ModifyXyCancle,
        BT_ColliderClose,
        BT_Max
    }
    /// <summary>
    /// The loops index m_allButtons up to BT_Max (6), so the serialized array needs at least that
    /// many entries.
    /// </summary>
    private const int MAX_BUTTON_NUM = 6;
    [SerializeField]
    private GameObject m_xuanYanPanel;
    [SerializeField]
    private UIInput m_input;

    [SerializeField]
    private UILabel m_guildXuanYan;

    /// <summary>
    /// Runs parallel to m_requestList: slot i holds the row for request i, or null when that prefab
    /// instance has no IcGuildGuanLiItemUI. It is assigned only in UpdateRequestList.
    /// </summary>
    private IcGuildGuanLiItemUI[] m_guanliItemUIs;

    [SerializeField]
    private GameObject m_requestListParent;
    [SerializeField]
    private GameObject m_requestPrefab;
    [SerializeField]
    private UIGrid m_grid;
    private List<stGuildRequestData> m_requestList = new List<stGuildRequestData>();

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    void Start()
    {
        InitButtons();
        SetXuanYan();
        m_input.label.text = Language.Get("Text_XuanYanNoOver64Size");
        // This call only sends the request; the rows are created when UpdateRequestList runs.
        CGameWorld.GetGuildDataManage().LookRequestList();
        if (CGameWorld.GetGuildDataManage().GetGuildMemberList().Count == 0)
        {
            CGameWorld.GetGuildDataManage().LookAllMember();
        }
    }

    private void InitButtons()
    {
        for (int i = 0; i < (int)Button_Type.BT_Max; ++i)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButton;
            }
        }
    }

    private void OnDestory()
    {
        for (int i = 0; i < (int)Button_Type.BT_Max; ++i)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButton;
            }
        }
    }

    private void TriggerButton(GameObject go, int index)
    {
        Button_Type eType = (Button_Type)index;
        switch (eType)
        {
            case Button_Type.BT_Modify:
                if (m_xuanYanPanel != null)
                {
                    m_xuanYanPanel.SetActive(true);
                    if (m_input != null)
                    {
                        m_input.selected = true;
                    }
                }
                break;
            case Button_Type.BT_JieSan:
                // TuiChuGuild is called directly on click, with no confirmation step in this
                // class.
                CGameWorld.GetGuildDataManage().TuiChuGuild();
                break;
            case Button_Type.BT_ModifyXySure:
                if (m_input != null && CheckInputEffective(m_input.text))
                {
                    CGameWorld.GetGuildDataManage().LookModifyXuanYan(m_input.text);
                }
                break;
            case Button_Type.BT_ModifyXyCancle:
            case Button_Type.BT_ColliderClose:
                if (m_xuanYanPanel != null)
                {
                    m_xuanYanPanel.SetActive(false);
                }
                break;
            default:
                // BT_Close and any unmatched index end up here, which destroys the panel.
                CUtil.Destroy(gameObject);
                if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.SetZheZhao(false);
                }
                break;
        }
    }

    private string GuildXuanYan
    {
        set
        {
            if (m_guildXuanYan != null)
            {
                m_guildXuanYan.text = value;
            }
        }
    }

    private void SetXuanYan()
    {
        stMyGuildData myData = CGameWorld.GetGuildDataManage().GetMyGuildData();
        if (myData != null)
        {
            GuildXuanYan = myData.m_iDesc;
        }
    }

    /// <summary>
    /// 检查输入的宣言的有效性
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private bool CheckInputEffective(string str)
    {
        // Only a role whose m_iGuildZhiWei equals 3 gets past this check.
        if (CGameWorld.MainRole().m_iGuildZhiWei != 3)
        {
            IcMessageQueue.PushMessage(Language.Get("GuildGongGaoModifyOnlyHuiZhang"));
            return false;
        }
        if (string.IsNullOrEmpty(str))
        {
            IcMessageQueue.PushMessage(Language.Get("Text_InputNewXuanYan"));
            return false;
        }
        // This counts UTF-16 characters rather than bytes, so 64 Chinese characters pass and 65
        // fail.
        if (str.Length > 64)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("Text_NoMoreThanNum"), 64));
            return false;
        }
        // Two separate text checks run, each with its own message, and CheckNameOk runs first.
        if (!CForbidName.CheckNameOk(str))
        {
            IcMessageQueue.PushMessage(Language.Get("GuildNameOrXuanyanContainChat"));
            return false;
        }
        if (!CForbidName.CheckForbidName(str))
        {
            IcMessageQueue.PushMessage(Language.Get("GuildXuanyanContailIllegalChar"));
            return false;
        }
        return true;
    }

    public void UpdateRequestList()
    {
        if (m_requestListParent == null || m_requestPrefab == null)
        {
            return;
        }
        m_requestList = CGameWorld.GetGuildDataManage().GetGuildRequestList();
        // The array is sized to the list count so that row indexes match m_requestList; one row is
        // created under m_requestListParent for each request, in list order.
        m_guanliItemUIs = new IcGuildGuanLiItemUI[m_requestList.Count];
        for (int i = 0; i < m_requestList.Count;++i )
        {
            GameObject item = CUtil.AddChild(m_requestListParent, m_requestPrefab);
            IcGuildGuanLiItemUI itemUI = item.GetComponent<IcGuildGuanLiItemUI>();
            if (itemUI != null)
            {
                m_guanliItemUIs[i] = itemUI;
                itemUI.SetInfo(m_requestList[i]);
            }
        }
        if (m_grid != null)
        {
            // Reposition lays out the newly added children in the grid.
            m_grid.Reposition();
        }
    }

    /// <summary>
    /// 响应列表中同意或者拒绝的情况
    /// </summary>
    /// <param name="iDataId"></param>
    public void UpdateRequestFormAllowOrRefuse(int iDataId)
    {
        // count starts at the number of slots and drops by one for each null slot and each
        // matching row. For example, with 3 slots, one null and one matching, count ends at 1 and
        // the flag stays set. Only when every slot is null or matching does count reach 0.
        int count = m_guanliItemUIs.Length;
        for (int i = 0; i < m_guanliItemUIs.Length; ++i)
        {
            if (m_guanliItemUIs[i] == null)
            {
                count--;
                continue;
            }
            if (m_guanliItemUIs[i].DataId == iDataId)
            {
                count--;
                // The destroyed row stays in the array. Once Destroy has taken effect, Unity's
                // overloaded == null test is true for it, so later calls count that slot as empty.
                CUtil.Destroy(m_guanliItemUIs[i].gameObject);
                continue;
            }
        }
        if (count == 0)
        {
            CGameWorld.GetUIDataManager().IsHasGuildRequestMsg = false;
        }
        if (m_grid != null)
        {
            m_grid.Reposition();
        }
    }

    /// <summary>
    /// 响应修改宣言的数据通知
    /// </summary>
    public void UpdateXuanYan()
    {
        if (m_input != null)
        {
            // Copies the input text into the label and hides the popup, without reading guild data
            // again.
            GuildXuanYan = m_input.text;
        }
        if (m_xuanYanPanel != null)
        {
            m_xuanYanPanel.SetActive(false);
        }
    }
}
