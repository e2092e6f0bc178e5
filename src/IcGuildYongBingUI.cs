/*
 * Lists the heroes the player has lent to the guild and opens a hero picker to lend another.
 * RefreshYongBingList rebuilds one slot per lent hero from the guild data manager. The add button
 * instantiates an IcServantSelect set to the mercenary type; that picker does the choosing and
 * sending.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mercenary (yong bing) part of the guild panel: the heroes the player lent to the guild,
/// and the hero list to lend one more (the guild panel asks and sends the choice).
/// </summary>
public class IcGuildYongBingUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_yongBingParent;

    [SerializeField]
    private GameObject m_templateSlot;

    [SerializeField]
    private UIGrid m_grid;

    [SerializeField]
    private GameObject m_addButton;

    [SerializeField]
    private GameObject m_selectServantParent;

    [SerializeField]
    private GameObject m_selectServantPrefab;

    void Start()
    {
        if (m_addButton != null)
        {
            UIEventListener.Get(m_addButton).onClick = OnClickAdd;
        }
        RefreshYongBingList();
    }

    public void SelYongBingList()
    {
        if (m_selectServantParent == null || m_selectServantPrefab == null)
        {
            return;
        }
        // A new picker is instantiated on every call. Nothing here removes one that is already
        // open.
        GameObject go = CUtil.AddChild(m_selectServantParent, m_selectServantPrefab);
        IcServantSelect component = go.GetComponent<IcServantSelect>();
        if (component != null)
        {
            // The type is set before UpdateInfo so that the picker fills itself for the mercenary
            // case.
            component.SelectType = EServantSelectType.Type_YongBing;
            component.UpdateInfo();
        }
    }

    public void RefreshYongBingList()
    {
        if (m_yongBingParent == null || m_templateSlot == null)
        {
            return;
        }
        // This clears earlier slots so that repeated refreshes do not stack them.
        CUtil.DeleteAllChildren(m_yongBingParent);
        List<stGuildMecenary> list = CGameWorld.GetGuildDataManage().GetmyAllMecenary();
        for (int i = 0; i < list.Count; ++i)
        {
            // An entry without a hero object gets no slot, so the number of slots can be smaller
            // than the number of entries.
            if (list[i].m_pCre == null)
            {
                continue;
            }
            IcSlot slot = CUtil.AddChild(m_yongBingParent, m_templateSlot).GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = list[i].m_pCre;
                // Each slot shows its hero with IsEnable turned off.
                slot.IsEnable = false;
            }
        }
        if (m_grid != null)
        {
            m_grid.Reposition();
        }
    }

    private void OnClickAdd(GameObject go)
    {
        // The button only opens the picker. The list is redrawn only when RefreshYongBingList is
        // called again.
        SelYongBingList();
    }
}
