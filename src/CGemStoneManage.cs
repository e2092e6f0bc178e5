/*
 * Holds gem objects keyed by an int id, each a CIsObject whose attribute 0 serves as its count.
 * ReceAllGems either reloads the whole map or changes one count, UpdateOneGems adds one object and
 * RemoveItem drops one. Each of these changes sets m_bIsCompareDebris to false. GetItemGemsList
 * returns the objects sorted by count and then smithing level, and caches whether the first can be
 * combined. IsHasDebrisHeCheng rebuilds that cache only when the flag is false.
 */
using System;
using System.Collections.Generic;

// GS上的宝石碎片管理器
public class CGemStoneManage
{
    public CGemStoneManage()
    {

    }

    public void ClearAllDebris()
    {
        m_oAllGems.Clear();
        m_bIsCompareDebris = false;
    }
   
    public bool getGemdata(int gem_oid)
    {
       return m_oAllGems.ContainsKey(gem_oid);
    }

    //动态更新宝石列表
    public bool ReceAllGems(int updatetype, CG_CmdPacket pPacket)
    {
        m_bIsCompareDebris = false;
        // Type 0 rebuilds the map: a short count, then per entry an int key and the object's data
        // from ReadDataInfo. A failed read returns false and keeps the entries read so far.
        if (updatetype == 0) //UR_GOOD_LIST 
        {
            ClearAllDebris();
            int iSize = pPacket.ReadShort();

            for (int i = 0; i < iSize; ++i)
            {

                int iKey = pPacket.ReadInt();
                CIsObject oids = new CIsObject();
                oids.m_oId = iKey;
                if (!oids.ReadDataInfo(pPacket, (byte)0)) { return false;}

                m_oAllGems.Add(iKey, oids);
            }
        }
        else if (updatetype == 22)
        {
            // Reads an int key; the short count is read only when the key is already held, so for
            // an unknown key nothing more is read. A rise in the count is shown. On a random map
            // the item collection gets the difference under the item id even when it is negative;
            // for example 7 down to 2 adds -5.
            int iKey = pPacket.ReadInt();

            CIsObject oids;
            if (m_oAllGems.TryGetValue(iKey, out oids))
            {
                int iValue = pPacket.ReadShort();
                int iOldValue = oids.QueryData().GetAttr(0);

                oids.QueryData().SetAttr(0, iValue);

                if (iValue - iOldValue > 0)
                {
                    IcCommonUIManager.Instance.ShowItemNumChange(oids, iValue - iOldValue);
                }

                if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsRandomMap())
                {
                    CGameWorld.GetItemCollection().AddItem(oids.m_pItem.m_iItemID, iValue - iOldValue);
                }
            }
        }
        
        // Any other update type reads nothing from the packet and still returns true.
        return true;
    }

   

    /// <summary>
    /// Adds one object read the same way as in a full reload and shows its whole attribute-0 count
    /// as the change.
    /// </summary>
    public bool UpdateOneGems(CG_CmdPacket pPacket)
    {
        int iKey = pPacket.ReadInt();
        CIsObject oids = new CIsObject();
        oids.m_oId = iKey;
        if (!oids.ReadDataInfo(pPacket,(byte)0)) { return false;}	
        m_oAllGems.Add(iKey, oids);
        m_bIsCompareDebris = false;
        //宝石碎片数量变化
        if (oids != null)
        {
            IcCommonUIManager.Instance.ShowItemNumChange(oids, oids.QueryData().GetAttr(0));
        }
        return true;
    }

    /// <summary>
    /// Returns true and marks the cache stale only when the key was present.
    /// </summary>
    public bool RemoveItem(CG_CmdPacket pPacket)
    {
        int iKey = pPacket.ReadInt();

        CIsObject pItem;
        if (m_oAllGems.TryGetValue(iKey, out pItem))
        {
            m_oAllGems.Remove(iKey);
            m_bIsCompareDebris = false;
            return true;
        }
        return false;
    }

    public List<CIsObject> GetItemGemsList()
    {
        m_bIsCompareDebris = true;
        m_bIsCanCompound = false;
        List<CIsObject> oDebrisList = new List<CIsObject>();
        if (m_oAllGems.Count < 1)
        {
            return oDebrisList;
        }
        foreach (CIsObject Iter in m_oAllGems.Values)
        {
            oDebrisList.Add(Iter); 
        }

        oDebrisList.Sort(CompareByGems);

        // With the largest count first, a first count of at least 5 sets m_bIsCanCompound; for
        // example counts 6 and 2 allow combining, counts 4 and 4 do not.
        if (oDebrisList.Count > 0 && oDebrisList[0].QueryData().GetAttr(0) >= 5)                //合成数量
        {
            m_bIsCanCompound = true;
        }

        return oDebrisList;
    }

    static int CompareByGems(CIsObject x, CIsObject y)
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

        float fNumX = x.QueryData().GetAttr(0);
        float fNumY = y.QueryData().GetAttr(0);

        if (fNumX > fNumY)
        {
            return -1;
        }
        else if (fNumX < fNumY)
        {
            return 1;
        }
        // When counts are equal, the higher smithing level sorts first. Equal levels compare
        // as equal.
        if (x.m_pItem.m_iSmithingLvl > y.m_pItem.m_iSmithingLvl)
        {
            return -1;
        }
        return x.m_pItem.m_iSmithingLvl < y.m_pItem.m_iSmithingLvl ? 1 : 0;
    }

    public int GetGemsCount(int iTypeId)
    {
        
        return 0;
    }

    public bool IsHasDebrisHeCheng()
    {
        if (!m_bIsCompareDebris)
        {
            List<CIsObject> oDebrisList = GetItemGemsList();
        }

        return m_bIsCanCompound;
    }

    private bool m_bIsCompareDebris;
    private bool m_bIsCanCompound;

    //<整形ID，宝石ID>
    private Dictionary<int, CIsObject> m_oAllGems = new Dictionary<int, CIsObject>();

}
