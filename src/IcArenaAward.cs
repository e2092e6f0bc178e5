/*
 * Fills one arena reward row with its rank text and a grid of award slots. UpdateInfo formats the
 * rank range, then clears the slot container and adds one slot per nonzero currency award followed
 * by one per valid item, copying the template slot each time, and finally repositions the grid.
 * StringRank returns the last formatted rank text.
 */
using UnityEngine;

public class IcArenaAward : MonoBehaviour
{
    [SerializeField]
    private UILabel m_label;

    [SerializeField]
    private GameObject m_slots;

    [SerializeField]
    private GameObject m_templateSlot;

    private string m_strRank = string.Empty;

    public string StringRank
    {
        get
        {
            return m_strRank;
        }
    }

    /// <summary>
    /// bMyRank marks the row of the player's own rank, whose ranks the panel shows in its own
    /// label; the row then shows no rank.
    /// </summary>
    public void UpdateInfo(stPvpAwardInfo pInfo, bool bMyRank)
    {
        if (pInfo == null)
        {
            return;
        }

        // A range such as 4 to 10 shows "4-10"; a single rank 3 shows "3".
        if (pInfo.m_iRank.Max != pInfo.m_iRank.Min)
        {
            m_strRank = string.Format("{0}-{1}", pInfo.m_iRank.Min, pInfo.m_iRank.Max);
        }
        else
        {
            m_strRank = pInfo.m_iRank.Max.ToString();
        }
        if (m_label != null)
        {
            m_label.text = bMyRank ? string.Empty : string.Format(Language.Get("RankFormat"), m_strRank);
        }

        // Without a container or template only the text is updated, and the old slots stay.
        if (m_slots == null || m_templateSlot == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_slots);
        AddAwardSlot(EAwardType.eAward_Money, pInfo.m_iMoney);
        AddAwardSlot(EAwardType.eAward_RongYu, pInfo.m_iPvpMoney);
        AddAwardSlot(EAwardType.eAward_YuanBao, pInfo.m_iVipMoney);
        for (int i = 0; i < pInfo.m_Item.Length; i++)
        {
            // Entries with an id or count below one are skipped, as are ids the item manager
            // cannot find.
            if (pInfo.m_Item[i].m_iItemId < 1 || pInfo.m_Item[i].m_iItemNum < 1)
            {
                continue;
            }
            CIsItem pItem = CGameWorld.GetItemManager().Search(pInfo.m_Item[i].m_iItemId);
            if (pItem == null)
            {
                continue;
            }
            IcSlot pSlot = CUtil.AddChild(m_slots, m_templateSlot).GetComponent<IcSlot>();
            if (null != pSlot)
            {
                pSlot.ServedObj = pItem;
                pSlot.Num = pInfo.m_Item[i].m_iItemNum;
            }
        }
        UIGrid grid = m_slots.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    private void AddAwardSlot(EAwardType eType, int iNum)
    {
        // Currency awards below one add no slot.
        if (iNum < 1)
        {
            return;
        }
        IcSlot pSlot = CUtil.AddChild(m_slots, m_templateSlot).GetComponent<IcSlot>();
        if (null != pSlot)
        {
            pSlot.SetAwardSlot(eType, iNum);
        }
    }
}
