/*
 * Fills one tower award row. The label shows a rank range, or a single rank when both ends match.
 * The grid is rebuilt from the template slot with money, courage and up to four items, taking
 * weekly or regular values according to bIsWeek.
 */
using UnityEngine;

public class IcArenaAwardLookItem : MonoBehaviour
{
    [SerializeField]
    private UILabel m_label;

    [SerializeField]
    private GameObject m_slots;

    [SerializeField]
    private GameObject m_templateSlot;

    public IcArenaAwardLookItem() { }

    public void UpdateInfo(stArenaTowerAward pInfo, bool bIsWeek = false)
    {
        if (pInfo == null)
        {
            return;
        }

        // Min and max differ only for a range row; otherwise the single-rank text uses Max.
        if (pInfo.m_range.Max != pInfo.m_range.Min)
        {
            m_label.text = string.Format(Language.Get("Text_TowerNums"), pInfo.m_range.Min, pInfo.m_range.Max);
        }
        else
        {
            m_label.text = string.Format(Language.Get("Text_TowerNum"), pInfo.m_range.Max);
        }

        // Old slots are removed first so that repeated calls don't stack rows.
        CUtil.DeleteAllChildren(m_slots);

        IcSlot pSlot = CUtil.AddChild(m_slots, m_templateSlot).GetComponent<IcSlot>();
        if (null != pSlot)
        {
            pSlot.SetAwardSlot(EAwardType.eAward_Money, bIsWeek ? pInfo.m_iWeekMoney : pInfo.m_iMoney, false);
        }

        pSlot = CUtil.AddChild(m_slots, m_templateSlot).GetComponent<IcSlot>();
        if (null != pSlot)
        {
            pSlot.SetAwardSlot(EAwardType.eAward_Courage, bIsWeek ? pInfo.m_iWeekCourage : pInfo.m_iCourage);
        }

        // Four item entries; an entry is skipped when its id or count is below 1, or when the item
        // manager finds no item.
        for (int j = 0; j < 4; j++)
        {
            int itemid = bIsWeek ? pInfo.m_WeekItem[j].m_iItemId : pInfo.m_Item[j].m_iItemId;
            int itemnum = bIsWeek ? pInfo.m_WeekItem[j].m_iItemNum : pInfo.m_Item[j].m_iItemNum;
            if (itemid < 1 || itemnum < 1)
            {
                continue;
            }

            CIsItem pItem = CGameWorld.GetItemManager().Search(itemid);
            if (pItem == null)
            {
                continue;
            }

            pSlot = CUtil.AddChild(m_slots, m_templateSlot).GetComponent<IcSlot>();
            if (null != pSlot)
            {
                pSlot.ServedObj = pItem;
                pSlot.Num = itemnum;
            }
        }

        // The grid is repositioned only after all children are added, so the new slots line up.
        m_slots.GetComponent<UIGrid>().Reposition();
    }

    public void HildLabel()
    {
        m_label.text = string.Empty;
    }
}
