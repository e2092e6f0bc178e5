/*
 * Drives a guild panel that switches between two parts: one shows the guild text read from my
 * guild data, and the other shows a log that is requested on demand. The panel also has a popup
 * for editing that text. Start connects each entry of m_allButtons to TriggerButton, using the
 * entry's array index as the click index. It then fills the displayed text and shows or hides the
 * edit button according to the player's power data. Last, it picks the part to open from
 * IcCommonUIManager.gotoTarget. m_selIndex is the state shared by InitTriggers, the toggle button
 * and SetRiZhi. UpdateGongGao and UpdateRiZhi are public entry points that write the edited text
 * or a log string into the labels.
 */
using System;
using System.Text;
using UnityEngine;

using System.Net.Sockets;
using Object = UnityEngine.Object;

public class IcGuildGongGaoUI : MonoBehaviour
{
    /// <summary>
    /// These values serve both as indices into m_allButtons and as the click index passed to
    /// TriggerButton, so their order must match the order of the buttons assigned in the inspector.
    /// </summary>
    private enum Button_Type
    {
        BT_Modify,
        BT_Close,
        BT_ModifyGgSure,
        BT_ModifyGgCancle,
        BT_ColliderClose,
        BT_RiZhi,
        BT_Max
    }
    /// <summary>
    /// The loops run up to BT_Max (6) and index m_allButtons directly, so the serialized array
    /// needs at least that many entries.
    /// </summary>
    private const int MAX_BUTTON_NUM = 6;
    /// <summary>
    /// GongGao_Index and RiZhi_Index are the only two values that SetRiZhi acts on for m_selIndex.
    /// </summary>
    private const int GongGao_Index = 0;
    private const int RiZhi_Index = 1;

    [SerializeField]
    private GameObject m_gongGaoPanel;
    [SerializeField]
    private UIInput m_input;
    [SerializeField]
    private GameObject m_gongGaoPart;
    [SerializeField]
    private GameObject m_riZhiPart;
    [SerializeField]
    private UILabel m_title;
    [SerializeField]
    private UILabel m_buttonLab;
    /// <summary>
    /// A value of 0 shows m_gongGaoPart and 1 shows m_riZhiPart; it is set in InitTriggers and
    /// flipped by the BT_RiZhi button.
    /// </summary>
    private int m_selIndex;

    [SerializeField]
    private UILabel m_guildGongGao;
    [SerializeField]
    private UILabel m_riZhi;

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    /// <summary>
    /// The order matters: SetGongGao hides the edit popup and fills the label before InitTriggers
    /// calls SetRiZhi, which may send the log request.
    /// </summary>
    void Start()
    {
        InitButtons();
        SetGongGao();
        SetGongGaoPerformance();
        InitTriggers();
    }

    /// <summary>
    /// 初始化来源
    /// </summary>
    private void InitTriggers()
    {
        // Any value other than EMD_Guild_Gonggao, including EMD_None, opens the panel on the log
        // part.
        EMaterialDefault eMD_Gotarget = IcCommonUIManager.Instance.gotoTarget;
        switch (eMD_Gotarget)
        {
            case EMaterialDefault.EMD_Guild_Gonggao:
                m_selIndex = 0;
                break;
            case EMaterialDefault.EMD_Guild_Rizhi:
            default:
                m_selIndex = 1;
                break;
        }

        SetRiZhi();
        // Resetting the target means a later opening of this panel without a target does not reuse
        // this one.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    private void InitButtons()
    {
        for (int i = 0; i < (int)Button_Type.BT_Max; ++i )
        {
            if (m_allButtons[i] != null)
            {
                // Passing i makes UIEventListener report the button's index, which TriggerButton
                // casts to Button_Type.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButton;
            }
        }
    }

    /// <summary>
    /// 注销按钮
    /// </summary>
    private void OnDestory()
    {
        for (int i = 0; i < (int)Button_Type.BT_Max; ++i)
        {
            if (m_allButtons[i] != null)
            {
                // Removes the same handler that InitButtons added for the same index.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButton;
            }
        }
    }

    /// <summary>
    /// 按钮回调
    /// </summary>
    /// <param name="go"></param>
    /// <param name="index"></param>
    private void TriggerButton(GameObject go,int index)
    {
        // Any index not matched below, including BT_Close, reaches the default branch and closes
        // the whole panel.
        Button_Type eType = (Button_Type)index;
        switch (eType)
        {
            case Button_Type.BT_Modify:
                if (m_gongGaoPanel != null)
                {
                    m_gongGaoPanel.SetActive(true);
                    if (m_input != null)
                    {
                        m_input.selected = true;
                    }
                }
                break;
            case Button_Type.BT_ModifyGgSure:
                // The popup is not closed here. UpdateGongGao is the method that copies the input
                // into the label and hides the popup.
                if (m_input != null && CheckInputEffective(m_input.text))
                {
                    CGameWorld.GetGuildDataManage().LookModifyGuildGongGao(m_input.text);
                }
                break;
            case Button_Type.BT_ModifyGgCancle:
            case Button_Type.BT_ColliderClose:
                if (m_gongGaoPanel != null)
                {
                    m_gongGaoPanel.SetActive(false);
                }
                break;
            case Button_Type.BT_RiZhi:
                // Toggles between the two parts, so 0 becomes 1 and 1 becomes 0; SetRiZhi then
                // refreshes the visible part and both texts.
                m_selIndex = (m_selIndex==GongGao_Index?RiZhi_Index:GongGao_Index);
                SetRiZhi();
                break;
            default:
                // After destroying its own object, it calls SetZheZhao(false) on the guild panel
                // manager when one exists.
                CUtil.Destroy(gameObject);
                if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.SetZheZhao(false);
                }
                break;
        }
    }

    /// <summary>
    /// title
    /// </summary>
    private string Title
    {
        // The setter ignores the write when no label is assigned, so callers need no null check.
        // GuildGongGao and RiZhi follow the same pattern.
        set
        {
            if (m_title != null)
            {
                m_title.text = value;
            }
        }
    }

    /// <summary>
    /// 按钮文本
    /// </summary>
    private string ButtonLab
    {
        set
        {
            if (m_buttonLab != null)
            {
                m_buttonLab.text = value;
            }
        }
    }

    /// <summary>
    /// 设置日志
    /// </summary>
    private void SetRiZhi()
    {
        // Without both parts there is nothing to toggle, so the texts are left unchanged and no
        // log request is sent.
        if (m_gongGaoPart == null || m_riZhiPart == null)
        {
            return;
        }
        if (m_selIndex == GongGao_Index)
        {
            m_gongGaoPart.SetActive(true);
            m_riZhiPart.SetActive(false);
            Title = Language.Get("GuildTextGongGao");
            // The button label names the other part, the one the next toggle will show.
            ButtonLab = Language.Get("GuildTextRiZhi");
        }
        else if (m_selIndex == RiZhi_Index)
        {
            // A log request is sent on every switch to the log part. This method reads no result
            // from it; m_riZhi is filled only through UpdateRiZhi.
            CGameWorld.GetGuildDataManage().LookGuildRiZhi();

            m_gongGaoPart.SetActive(false);
            m_riZhiPart.SetActive(true);
            Title = Language.Get("GuildTextRiZhi");
            ButtonLab = Language.Get("GuildTextGongGao");
        }
    }

    /// <summary>
    /// 公告
    /// </summary>
    private string GuildGongGao
    {
        set
        {
            if (m_guildGongGao != null)
            {
                m_guildGongGao.text = value;
            }
        }
    }

    private void SetGongGao()
    {
        // The edit popup starts hidden.
        m_gongGaoPanel.SetActive(false);
        stMyGuildData myData = CGameWorld.GetGuildDataManage().GetMyGuildData();
        if (myData != null)
        {
            // If no guild data is returned, the label keeps whatever text it already had.
            GuildGongGao = myData.m_iGongGao;
        }
    }

    /// <summary>
    /// 权限
    /// </summary>
    private void SetGongGaoPerformance()
    {
        // Index 0 is BT_Modify, the edit button.
        if (m_allButtons[0] == null)
        {
            return;
        }
        int myZhiWei = CGameWorld.MainRole().m_iGuildZhiWei;
        // Power data is looked up by the main role's m_iGuildZhiWei, and a missing entry is
        // treated the same as m_bGongGao being false.
        stGuildPowerData powerData = CGameWorld.GetGuildDataManage().GetGuildPowerData(myZhiWei);
        if (powerData == null || !powerData.m_bGongGao)
        {
            //权限不够
            m_allButtons[0].SetActive(false);
        }
        else
        {
            m_allButtons[0].SetActive(true);
        }
    }

    /// <summary>
    /// 检查输入的公告的有效性
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private bool CheckInputEffective(string str)
    {
        // The power check from SetGongGaoPerformance runs again at submit time, this time against
        // the role's current m_iGuildZhiWei.
        int myZhiWei = CGameWorld.MainRole().m_iGuildZhiWei;
        stGuildPowerData powerData = CGameWorld.GetGuildDataManage().GetGuildPowerData(myZhiWei);
        if (powerData == null || !powerData.m_bGongGao)
        {
            IcMessageQueue.PushMessage(Language.Get("NOAUTHORITY"));
            return false;
        }
        // The checks stop at the first failure and push one message each, in this order:
        // permission, empty text, length, forbidden words.
        if (string.IsNullOrEmpty(str))
        {
            IcMessageQueue.PushMessage(Language.Get("GuildTextInputGongGao"));
            return false;
        }
        // The text is encoded as GB2312, then measured in GB2312 bytes against 64; the message
        // reports 32, as in two bytes per character.
        Encoding gb2312 = Encoding.GetEncoding("gb2312");
        byte[] bytes = gb2312.GetBytes(str);
        string text = gb2312.GetString(bytes);
        // For example, 30 Chinese characters take 60 bytes and pass, 33 take 66 bytes and fail,
        // and 64 ASCII letters take 64 bytes and pass.
        if(gb2312.GetByteCount(text) > 64)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("GuildTextNumOver"), 32));
            return false;
        }
        if (!CForbidName.CheckForbidName(str))
        {
            IcMessageQueue.PushMessage(Language.Get("GuildGongGaoContainIllegal"));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Writes the current input text into the displayed label and hides the popup; it does not read
    /// my guild data again.
    /// </summary>
    public void UpdateGongGao()
    {
        if (m_input != null)
        {
            GuildGongGao = m_input.text;
        }
        if (m_gongGaoPanel != null)
        {
            m_gongGaoPanel.SetActive(false);
        }
    }

    /// <summary>
    /// 刷新日志
    /// </summary>
    private string RiZhi
    {
        set
        {
            if (m_riZhi != null)
            {
                m_riZhi.text = value;
            }
        }
    }

    /// <summary>
    /// 刷新日志信息
    /// </summary>
    /// <param name="str"></param>
    public void UpdateRiZhi(string str)
    {
        // Replaces the whole log label text with the given string.
        RiZhi = str;
    }
}
