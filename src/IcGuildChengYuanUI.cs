/*
 * Shows the guild member list as one label row per member and keeps it current. Start draws
 * whatever list the guild data manager holds and then asks the server for a fresh one. Update
 * polls the list's length every frame and redraws when it differs from the length last drawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcGuildChengYuanUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_memberParent;

    [SerializeField]
    private GameObject m_memberPrefab;

    [SerializeField]
    private UIGrid m_grid;

    [SerializeField]
    private GameObject m_operatePart;

    /// <summary>
    /// Starts at -1, which no list length equals, so a redraw stays due until one list has actually
    /// been drawn.
    /// </summary>
    private int m_shownCount = -1;      // members in the list last shown

    void Start()
    {
        OperatePartEnable = false;
        // The list is asked for each time the panel opens (members join and leave); UpdateAllMemberList shows it.
        UpdateAllMemberList();
        CGameWorld.GetGuildDataManage().LookAllMember();
    }

    // Each open member panel redraws itself once a new list has come.
    void Update()
    {
        // Only a change in length triggers a redraw. A new list of the same length keeps the rows
        // already shown.
        if (CGameWorld.GetGuildDataManage().GetGuildMemberList().Count != m_shownCount)
        {
            UpdateAllMemberList();
        }
    }

    public bool OperatePartEnable
    {
        set
        {
            if (m_operatePart != null)
            {
                m_operatePart.SetActive(value);
            }
        }
    }

    public void UpdateAllMemberList()
    {
        if (m_memberParent == null || m_memberPrefab == null)
        {
            return;
        }
        // Old rows are destroyed before the new ones are added, so calling this repeatedly never
        // stacks duplicates.
        CUtil.DeleteAllChildren(m_memberParent);
        List<stGuildMemberData> list = CGameWorld.GetGuildDataManage().GetGuildMemberList();
        m_shownCount = list.Count;
        for (int i = 0; i < list.Count; ++i)
        {
            stGuildMemberData pData = list[i];
            GameObject item = CUtil.AddChild(m_memberParent, m_memberPrefab);
            UILabel label = item.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                stGuildPowerData pPower = CGameWorld.GetGuildDataManage().GetGuildPowerData(pData.m_iZhiWei);
                // This gives, for example, "Lv.12 Name Officer 340": level, name, the position's
                // name looked up from m_iZhiWei (empty when unknown), and total contribution.
                label.text = string.Format("Lv.{0} {1} {2} {3}", pData.m_iLevel, pData.m_iName,
                    pPower != null ? pPower.m_strName : string.Empty, pData.m_iallGongXian);
            }
        }
        if (m_grid != null)
        {
            m_grid.Reposition();
        }
    }
}
