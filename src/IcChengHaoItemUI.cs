/*
 * One row in the ChengHao list. The manager calls SetInfo while building the list; it shows the
 * entry's first name string, colors it by ownership and wear state, and remembers the entry, row
 * index and manager. A click passes the entry and index back to the manager's SetInfo, so the
 * detail pane follows the selected row.
 */
using UnityEngine;
public class IcChengHaoItemUI : MonoBehaviour
{
    #region 组件

    [SerializeField]
    private UILabel m_chengHaoName;     //称号名称

    #endregion

    #region 属性

    //属性
    stChengHaoInfo m_info;

    private IcChengHaoUIManage m_chengHaoUI;

    private int m_iIndex = 0;
    /// <summary>
    /// 称号名称
    /// </summary>
    string ChengHaoName
    {
        set
        {
            if (m_chengHaoName != null)
            {
                m_chengHaoName.text = value;
            }
        }
    }

    Color ChengHaoCol
    {
        set
        {
            if (m_chengHaoName != null)
            {
                m_chengHaoName.color = value;
            }
        }
    }

    #endregion

    /// <summary>
    /// 设置信息
    /// </summary>
    public void SetInfo(stChengHaoInfo info, IcChengHaoUIManage chengHao, int iIndex)
    {
        ChengHaoName = info.m_strNameNew[0];

        bool bExist = CGameWorld.GetChengHaoManage().IsExistChengHao(info.m_iId);
        bool bUse = CGameWorld.FightRole().m_iChengHaoId == info.m_iId;

        // Green if owned and worn, white if owned but not worn, gray if not owned.
        ChengHaoCol = bExist ? bUse ? Color.green : Color.white : Color.gray;
        m_iIndex = iIndex;

        m_chengHaoUI = chengHao;
        m_info = info;
    }

    /// <summary>
    /// No listener is registered here; the method is reached through NGUI's OnClick message by
    /// name.
    /// </summary>
    private void OnClick()
    {
        // A click before SetInfo has run does nothing.
        if (m_chengHaoUI != null)
        {
            m_chengHaoUI.SetInfo(m_info, m_iIndex);
        }
    }
}
