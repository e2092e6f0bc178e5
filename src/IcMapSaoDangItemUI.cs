/*
 * Fills one row of a sweep result: a heading label, plus one slot per reward entry cloned from a
 * template under the items container, then has the grid lay the slots out. The heading is either a
 * numbered run label or, for secret-realm sweeps, a fight name picked by the arena data manager's
 * current fight index. The row consumes that index by setting it back to -1. A row that ends with
 * no lookups that succeed shows the empty label instead.
 */
using UnityEngine;

public class IcMapSaoDangItemUI : MonoBehaviour
{
    #region 成员变量
    #region 序列化成员变量
    [SerializeField]
    private UILabel m_time;

    [SerializeField]
    private UILabel m_none;

    [SerializeField]
    private GameObject m_items;

    [SerializeField]
    private GameObject m_templateSlot;

    [SerializeField]
    private UIGrid m_grid;
    #endregion
    #endregion

    #region Get/Set方法

    private string AwardTime
    {
        set
        {
            if (m_time != null)
            {
                m_time.text = value;
            }
        }
    }

    private bool None
    {
        set
        {
            if (m_none != null)
            {
                m_none.enabled = value;
            }
        }
    }
    #endregion

    #region 公共功能方法
    /// <summary>
    /// Shortcut for a plain numbered row, which takes the branch that returns true.
    /// </summary>
    public bool SetData(stSaoDangAwardInfo info, int index)
    {
        return SetData(info, index, false, 0);
    }


    public bool SetData(stSaoDangAwardInfo info, int index, bool isMijing, int mijingId)
    {
        if (!isMijing)
        {
            // index is zero-based, so the first row (index 0) is formatted with 1.
            AwardTime = string.Format(Language.Get("FormatThisNum"), index + 1);
        }
        else
        {
            // With no pending fight index, false is returned and the row keeps its previous label
            // and slots.
            if (CGameWorld.GetArenaDataManage().m_iNowFightIndex == -1)
            {
                return false;
            }
            stMiJingPlayer mijingplayer = CGameWorld.MainRole().FindMiJing(mijingId);
            if (mijingplayer != null)
            {
                AwardTime = mijingplayer.pMiJingInfo.strFgtName[CGameWorld.GetArenaDataManage().m_iNowFightIndex];
            }
            // Reset so that only one row uses the index; another call in this mode returns false
            // until something sets the index again.
            CGameWorld.GetArenaDataManage().m_iNowFightIndex = -1;
        }
        CUtil.DeleteAllChildren(m_items);
        GameObject o = null;
        IcSlot slot = null;
        int itemNum = info.m_iItem.Length;
        bool haveItem = false;
        for (int i = 0; i < itemNum; ++i)
        {
            // Positive ids are items. Zero or negative ids are creature templates looked up by the
            // negated id, e.g. -37 looks up template 37.
            if (info.m_iItem[i].m_iItemId > 0)
            {
                CIsItem item = CGameWorld.GetItemManager().Search(info.m_iItem[i].m_iItemId);
                if (item != null)
                {
                    // Set on a successful lookup even if cloning the slot fails, so the empty
                    // label stays hidden.
                    haveItem = true;
                    o = CUtil.AddChild(m_items, m_templateSlot);
                    if (null != o)
                    {
                        slot = o.GetComponent<IcSlot>();
                        slot.ServedObj = item;
                        slot.Num = info.m_iItem[i].m_iItemNum;
                        slot.Name = item.QualityName;
                        slot.IsEnable = false;
                    }
                }
            }
            else
            {
                IcRoleInfo roleInfo = CGameWorld.GetRoleManager().FindCreatureTP((int)-info.m_iItem[i].m_iItemId);
                if (roleInfo != null)
                {
                    haveItem = true;
                    o = CUtil.AddChild(m_items, m_templateSlot);
                    if (null != o)
                    {
                        slot = o.GetComponent<IcSlot>();
                        slot.ServedObj = roleInfo;
                        slot.Num = info.m_iItem[i].m_iItemNum;
                        slot.Name = roleInfo.GetName();
                        // Only creature slots get SlotScale.
                        slot.SlotScale = true;
                        slot.IsEnable = false;
                    }
                }
            }
        }
        // The empty label is enabled only when no entry resolved to an item or creature.
        None = haveItem ? false : true;
        if (m_grid != null)
        {
            m_grid.Reposition();
        }
        return true;
    }
    #endregion
}
