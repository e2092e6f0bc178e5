/*
 * Keeps a per-item-type debris count. ReceAllDebris fills it all at once and UpdateOneDebris
 * adjusts one entry, both reading shorts from a CG_CmdPacket. GetItemDebrisList turns the counts
 * for items of type EIS_ITEM_DEBRIS into CIsObject entries sorted by GetCompoundNum, highest
 * first, and caches whether the first entry can be combined. IsHasDebrisHeCheng returns that
 * cached answer. It rebuilds the list only when m_bIsCompareDebris is false, and ClearAllDebris
 * and UpdateOneDebris set it false after each change. The static comparers put nulls last and
 * higher values first.
 */
using System;
using System.Collections.Generic;

// GS上的碎片管理器
public class CDebrisManage
{
    public CDebrisManage()
    {

    }

    public void ClearAllDebris()
    {
        m_oAllDebris.Clear();
        m_bIsCompareDebris = false;
    }
    /// <summary>
    /// Replaces every count: the packet holds a short entry count followed by that many short
    /// key/value pairs. A repeated key keeps its last value, and zero values are stored as given.
    /// Always returns true.
    /// </summary>
    public bool ReceAllDebris(CG_CmdPacket pPacket)
    {
        ClearAllDebris();

        int iSize = pPacket.ReadShort();

        int iKey = 0;
        int iValue = 0;
        for (int i = 0; i < iSize; ++i)
        {
            iKey = pPacket.ReadShort();
            iValue = pPacket.ReadShort();
            m_oAllDebris[iKey] = iValue;
        }

        return true;
    }

    /// <summary>
    /// Reads one short key and one short new count. A missing key leaves iOldValue at 0, so the
    /// shown change is new minus old; for example old 3 and new 5 shows +2, and new 0 removes the
    /// key and shows -3. On a random map the same difference goes to the item collection.
    /// </summary>
    public bool UpdateOneDebris(CG_CmdPacket pPacket)
    {
        int iKey = pPacket.ReadShort();
        int iValue = pPacket.ReadShort();
        int iOldValue = 0;

        m_oAllDebris.TryGetValue(iKey, out iOldValue);
        m_bIsCompareDebris = false;

        if (iValue > 0)
        {
            m_oAllDebris[iKey] = iValue;
        }
        else
        {
            m_oAllDebris.Remove(iKey);
        }

        CIsItem pItem = CGameWorld.GetItemManager().Search(iKey);
        if (pItem != null)
        {
            IcCommonUIManager.Instance.ShowItemNumChange(pItem, iValue - iOldValue);
        }

        if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsRandomMap())
        {
           CGameWorld.GetItemCollection().AddItem(iKey, iValue - iOldValue);
        }

        return true;
    }

    public List<CIsObject> GetItemDebrisList()
    {
        // Calling this marks the combine check as computed; a change of the debris resets the
        // flag, so IsHasDebrisHeCheng computes it again.
        m_bIsCompareDebris = true;
        m_bIsCanCompound = false;

        List<CIsObject> oDebrisList = new List<CIsObject>();
        if (m_oAllDebris.Count < 1)
        {
            return oDebrisList;
        }

        CIsItem pItem = null;
        CIsObject pObject = null;

        CItemManager pItemManager = CGameWorld.GetItemManager();

        foreach (KeyValuePair<int, int> Iter in m_oAllDebris)
        {
            pItem = pItemManager.Search(Iter.Key);
            if (pItem != null && pItem.m_eType == EIsType.EIS_ITEM_DEBRIS)
            {
                pObject = new CIsObject();
                pObject.m_pItem = pItem;
                pObject.QueryData().SetAttr(0, Iter.Value);

                oDebrisList.Add(pObject);
            }
        }

        oDebrisList.Sort(CompareByDebris);

        // The list is sorted highest first, so only the first entry is checked: combining is
        // possible when its count in attribute 0 reaches that item's m_iVNum1.
        if (oDebrisList.Count > 0 && oDebrisList[0].QueryData().GetAttr(0) >= oDebrisList[0].m_pItem.m_iVNum1)
        {
            m_bIsCanCompound = true;
        }

        return oDebrisList;
    }

    /// <summary>
    /// Null entries sort after non-null ones; otherwise the higher GetCompoundNum comes first and
    /// equal values compare as 0.
    /// </summary>
    static int CompareByDebris(CIsObject x, CIsObject y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            if (y == null)
            {
                return -1;
            }
        }

        
        float fNumX = x.GetCompoundNum();
        float fNumY = y.GetCompoundNum();

        if (fNumX > fNumY)
        {
            return -1;
        }
        else if (fNumX < fNumY)
        {
            return 1;
        }

        return 0;
    }
    /// <summary>
    /// Orders role templates by the shared manager's GetCompoundNum, highest first, then by
    /// attribute 43, higher first; nulls go last.
    /// </summary>
    public static int CompareByDebris(IcRoleInfo x, IcRoleInfo y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            if (y == null)
            {
                return -1;
            }
        }

        float fNumX = CGameWorld.GetDebrisManage().GetCompoundNum(x);
        float fNumY = CGameWorld.GetDebrisManage().GetCompoundNum(y);

        if (fNumX > fNumY)
        { return -1; }
        else if (fNumX < fNumY)
        { return 1; }

        int iLvlX = x.GetAttr(43);
        int iLvlY = y.GetAttr(43);

        if (iLvlX > iLvlY)
        { return -1; }
        else if (iLvlY > iLvlX)
        { return 1; }

        return 0;
    }

    public static int CompareByDebris(CIsItem x, CIsItem y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            if (y == null)
            {
                return -1;
            }
        }


        float fNumX = x.GetCompoundNum();
        float fNumY = y.GetCompoundNum();

        if (fNumX > fNumY)
        {
            return -1;
        }
        else if ( fNumY > fNumX)
        {
            return 1;
        }

        return 0;
    }

    public int GetDebrisCount(int iTypeId)
    {
        int iValue = 0;

        m_oAllDebris.TryGetValue(iTypeId, out iValue);

        return iValue;
    }

    /// <summary>
    /// Returns debris held over debris needed as a float: needing 20 and holding 5 gives 0.25. Null
    /// info or a need of 0 returns 0 instead of dividing.
    /// </summary>
    public float GetCompoundNum(IcRoleInfo info)
    {
        if (info == null)
        {
            return 0.0f;
        }

        int iNumNeet = info.GetNeedDebrisNumByStar(-1);
        if (iNumNeet == 0)
        {
            return 0.0f;
        }

        int iNumNow = GetDebrisCount(info.GetNeedDebrisTypeId());

        return (float)iNumNow / iNumNeet;
    }

    /// <summary>
    /// The returned list is dropped; the call only refreshes m_bIsCanCompound.
    /// </summary>
    public bool IsHasDebrisHeCheng()
    {
        if (!m_bIsCompareDebris)
        {
            List<CIsObject> oDebrisList = GetItemDebrisList();
        }

        return m_bIsCanCompound;
    }

    /// <summary>
    /// False means the cached m_bIsCanCompound is out of date.
    /// </summary>
    private bool m_bIsCompareDebris;
    private bool m_bIsCanCompound;

    //<整形ID，数量>
    private Dictionary<int, int> m_oAllDebris = new Dictionary<int, int>();

}
