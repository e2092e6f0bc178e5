/*
 * Holds one inventory's items in two structures: a dictionary keyed by object id that decides
 * membership, and a fixed-length slot list whose positions mirror client grid cells. Server
 * packets arrive through ReadUpdate, which either clears and rebuilds everything through Append or
 * refreshes one item's data in place. Append, RemoveItem, QueryItemId with removal, and Clear keep
 * the two structures in step, so an object loses its slot whenever it leaves the dictionary. The
 * query methods scan only the dictionary, so their results follow dictionary enumeration order,
 * except GetItemNoTheseType, which sorts.
 */
using System;
using System.Collections.Generic;

/*//////////////////////////////////////////////////////////////////
//道具容器
//方便便利的操作道具，麻雀虽小，五脏俱全
//////////////////////////////////////////////////////////////////*/
public class CIsContainer
{
	//以服务器为准，只有少数容器有效.
	//个人背包 108格

	//------------------变量区-----------------
	private int	m_iMaxCount;		//容器最大容量:个
	/// <summary>
	/// Full grid size, width times height; the usable capacity m_iMaxCount is half of it.
	/// </summary>
	private int m_iVipMaxCount;
	private sbyte m_iWidth;			//容器大小：横
	private sbyte m_iHeight;		//容器大小：纵
	public CBaseCreature m_owner;	//容器所属

    // 道具数组，@long  OID
    public Dictionary<long, CIsObject> m_oCon = new Dictionary<long, CIsObject>();
	//道具索引数组，索引客户端格子
	private List<CIsObject> m_oItems = new List<CIsObject>();

	//------------------函数区-----------------
	public CIsContainer(sbyte iWidth,sbyte iHeight,CBaseCreature player)
	{
		m_iWidth = iWidth;
		m_iHeight = iHeight;
		m_iVipMaxCount = m_iWidth * m_iHeight;		//容器最大容量:个
		// Integer division rounds down: a 12 by 9 grid gives 108 for the VIP count and 54 usable
		// slots, while a 5 by 5 grid gives 25 and 12.
		m_iMaxCount = m_iVipMaxCount/2;		//容器最大容量:个

		m_owner = player;

		// The slot list is pre-filled with null up to the usable capacity so GetItem, Replace and
		// Append can index it directly; nothing else in this class adds to it, so it never grows
		// afterwards.
		while (m_oItems.Count < m_iMaxCount)
		{
			m_oItems.Add(null);
		}
	}

	//获取宽
	public System.SByte width
	{
		get
		{
			return m_iWidth;
		}
    }

	//获取高
	public System.SByte height
	{
		get
		{
			return m_iHeight;
		}
    }

	//获取最大container数量
	public System.Int32 maxCount
	{
		get
		{ 
			return m_iMaxCount; 
		}
	}

    public System.Int32 maxVipCount
    {
        get
        {
            return m_iVipMaxCount;
        }
    }

    /// <summary>
    /// 获取指定类型的道具
    /// </summary>
    /// <param name="id">道具ID</param>
    public CIsObject QueryItemId(System.Int32 id)
    {
        // Looks the item up without removing it.
        return QueryItemId(id, false);
    }
	
    //获取指定类型的道具
	///param="bGet">是否要返回并且删除</param>
	public CIsObject QueryItemId(System.Int32 id,System.Boolean bGet)
	{
        CIsObject tmp;
        // The int id widens to the long dictionary key; a missing id returns null whether or not
        // removal was asked for.
        if (!m_oCon.TryGetValue(id,out tmp)) return null;
		// When bGet is true the item leaves the dictionary and its shortcut slot in
		// m_oItems is freed.
		if(bGet)
		{
			m_oCon.Remove(id);
			int iSlot = GetItemSlot(tmp);
			if (iSlot >= 0) m_oItems[iSlot] = null;
		}
		return tmp;
	}

    //获取指定类型的道具
    public CIsObject QueryItemByTypeId(int iType)
    {
        // Matches on the catalogue item id from QueryItem, not the object id used as key, and
        // returns the first match in enumeration order or null; the metier lookup below works the
        // same way.
        foreach (CIsObject var in m_oCon.Values)
        {
            if (var.QueryItem().m_iItemID == iType) return var;
        }
        return null;
    }

    //获取指定类型的道具
    public CIsObject QueryItemByMetier(int iMetier)
    {
        foreach (CIsObject var in m_oCon.Values)
        {
            if (var.QueryItem().m_iMetier == iMetier) return var;
        }
        return null;
    }

    public bool IsHaveSameShowWing(CIsItem pItem)
    {
        // Only wing items are compared, so a null or non-wing argument gives false; the result is
        // true when any held wing shares the argument's show type, which includes the argument
        // itself if it is already held.
        if (pItem == null || pItem.m_eType != EIsType.EIS_Wing) return false;
        foreach (CIsObject var in m_oCon.Values)
        {
            if (var.QueryItem().m_eType == EIsType.EIS_Wing && var.QueryItem().m_iShowType == pItem.m_iShowType) return true;
        }
        return false;
    }


    //------------------ 快捷键索引格子 -----------------
    private int GetItemSlot(CIsObject pObject)
    {
        int iSlot = -1;
        if (pObject != null)
        {
            // IndexOf finds the first slot holding this exact object; the result is -1 for null or
            // for an object that has no slot.
            iSlot = m_oItems.IndexOf(pObject);
        }
        return iSlot;
    }

    public CIsObject GetItem(int iSlot)
    {
        // Indexes at or past the slot count give null instead of throwing, the same result as a
        // free slot.
        return iSlot < m_oItems.Count ? m_oItems[iSlot] : null;
    }


    /// <summary>
    /// 这个方法时与替换，不是挪动
    /// </summary>
    /// <param name="iSlot">被替换格子</param>
    /// <param name="pObject">(只有道具的OID和数量有效)</param>
    /// <returns></returns>
    public CIsObject Replace(int iSlot, CIsObject pObject)
    {
        // Starts as the incoming object, so an out-of-range slot hands it straight back and
        // nothing moves.
        CIsObject pSwap = pObject;        //被覆盖的对象
        if (iSlot < maxCount)
        {
            //获得被替换对象的格子索引
            int iOldSlot = GetItemSlot(pObject);
            //从原始格子拿走
            if (iOldSlot >= 0)
            {
                // Swap case: if pObject sits in slot 2 and slot 5 holds B, Replace(5, pObject)
                // puts B into slot 2 and pObject into slot 5, then returns B.
                pSwap = m_oItems[iSlot];
                m_oItems[iOldSlot] = pSwap;
                m_oItems[iSlot] = pObject;
            }
            else    //放在iSlot索引上
            {
                // An object with no slot overwrites iSlot, and the displaced object, possibly
                // null, is returned; the dictionary is not touched, so that object stays held but
                // has no slot.
                pSwap = m_oItems[iSlot];
                m_oItems[iSlot] = pObject;
            }
        }
        return pSwap;
    }

    //------------------ 添加道具 -----------------
    //是否可以添加
    //param="pObject"> 道具对象</param>
    public bool TryAppend(CIsObject pObject)
    {
        // Uses CIsObject's bool conversion to reject a missing object, and also refuses a
        // duplicate object id; capacity is not part of this test.
        if (!pObject) return false;
        if (m_oCon.ContainsKey(pObject.m_oId)) return false;
        return true;
    }

    //是否可以同时添加多个道具
    public bool TryAppendCount(System.Int16 iCount)
    {
        // Counts against dictionary entries, not free slots: with capacity 54 and 50 items held, 4
        // more pass and 5 fail.
        if (iCount + m_oCon.Count <= m_iMaxCount) return true;
        return false;
    }

    //param="pObject">道具对象</param>
    public bool Append(CIsObject pObject)
    {
        if (TryAppend(pObject))
        {
            // The item is keyed in without a capacity check, even when every slot is taken.
            m_oCon[pObject.m_oId] = pObject;

            //快键栏也加载它
            for (int i = 0, l = m_oItems.Count; i < l; ++i)
            {
                // Only the first free slot is taken; if none is free, the item stays in the
                // dictionary without a slot.
                if (m_oItems[i] == null)
                {
                    m_oItems[i] = pObject;
                    break;
                }
            }

            return true;
        }
        return false;

    }

    //当无法容纳道具时
    //param="iId">道具OID</param>

    public CIsObject RemoveItem(long iId)
    {
        // Unknown ids return null and leave both structures untouched.
        if (!m_oCon.ContainsKey(iId)) return null;
        CIsObject tmp = null;
        m_oCon.TryGetValue(iId,out tmp);
        // The dictionary entry goes away and the object's slot in m_oItems is freed.
        m_oCon.Remove(iId);
        int iSlot = GetItemSlot(tmp);
        if (iSlot >= 0) m_oItems[iSlot] = null;

        return tmp;
    }

    //无条件的删除容器内所有道具
    public void Clear()
    {
        // The dictionary is emptied and every slot in m_oItems is set back to null, so a
        // full update that follows re-appends items from the first slot.
        m_oCon.Clear();
        for (int i = 0; i < m_oItems.Count; ++i) m_oItems[i] = null;
    }

    //获取道具的数量
    public int Count(int iItemTypeID)
    {
        int iCount = 0;
        foreach (CIsObject var in m_oCon.Values)
        {
            // Entries that fail the object, item or data bool checks are skipped rather than
            // counted.
            if (var && var.QueryItem() && var.QueryData() && var.QueryItem().m_iItemID == iItemTypeID)
            {
                //如果不是装备
                if ((int)var.QueryItem().m_eType >= (int)EIsType.EIS_Drug)
                {
                    // Types at or after EIS_Drug in the enum add attribute 0 of their data, so one
                    // stacked entry can add many; earlier types count one each. For example, two
                    // entries holding 5 and 3 give 8.
                    iCount += var.QueryData().GetAttr(0);
                }
                else
                {
                    ++iCount;
                }
            }
        }
        return iCount;
    }

    //获取道具
    public int GetItemCount()
    {
        return m_oCon.Count;
    }

    //获取空道具栏数
    public int GetEmptyItemCount()
    {
        // Free space adds the main role's extra-bag save attribute to base capacity, whoever owns
        // this container. For example, 54 + 10 - 60 gives 4.
        return m_iMaxCount + 
            CGameWorld.MainRole().GetSaveAttr((int)Data.ESaveAttr.ESASE_Attr_ExtraBag) - m_oCon.Count;
    }

    //服务器通知客户端添加/修更道具
    public virtual bool ReadUpdate(int type, CG_CmdPacket cmd) 
    {
        // type selects the update kind; 22 and any value not listed read nothing and still return
        // true.
        switch (type)
        {
            case 0://全部更新
                {
                    // A container with no owner refuses a full update before anything is read from
                    // the packet.
                    if (m_owner == null) return false;
                    Clear();
                    // A short count comes first, then for each item an int object id followed by
                    // its data block in ReadDataInfo's format.
                    int l = cmd.ReadShort();
                    for (int i = 0; i < l; ++i)
                    {
                        int id = cmd.ReadInt();
                        CIsObject var = new CIsObject();
                        var.m_oId = id;
                        // A failed read returns false at once, leaving the items read so far in
                        // place and the rest of the packet unread.
                        if (!var.ReadDataInfo(cmd, 0)) return false;
                        // Append's result is ignored, so when an id repeats in the packet the
                        // first object is kept.
                        Append(var);
                    }
                }
                break;
            case 11://属性更新
            case 18://消耗品消耗
                {
                    // Packets still in writing mode are refused rather than read.
                    if (cmd.IsWritting()) return false;
                    int id = cmd.ReadInt();
                    CIsObject var = QueryItemId(id);
                    // If the id is unknown, the item's data block is left unread and true is still
                    // returned.
                    if (var != null)
                    {
                        var.QueryData().Clear();
                        // Type 0 is passed, so the equipment block is always expected in this
                        // data.
                        var.ReadDataInfo(cmd, 0);
                    }
                }
                break;
            case 22:
                break;
        }
        return true;
    }


    //----------查询----------
    /// <summary>
    /// 获取道具
    /// </summary>
    public List<CIsObject> GetItemByQuality(EIsQuality iQuality = EIsQuality.EIS_Max, bool bTother = false)
    {
        List<CIsObject> oObjs = new List<CIsObject>();
        foreach(CIsObject var in m_oCon.Values)
        {
            // EIS_Max, the default, means no filter; otherwise bTother flips the test from equal
            // to not equal.
            if (iQuality == EIsQuality.EIS_Max) 
            {
                oObjs.Add(var);
            }
            else if ((!bTother && var.QueryItem().m_eQLvl == iQuality) || (bTother && var.QueryItem().m_eQLvl != iQuality))
            {
                oObjs.Add(var);
            }
        }
        return oObjs;
    }

    public List<CIsObject> GetItemByIsType(EIsType iType = EIsType.EIS_Null, bool bTother = false)
    {
        List<CIsObject> oObjs = new List<CIsObject>();
        foreach (CIsObject var in m_oCon.Values)
        {
            // EIS_Null, the default, means no filter; otherwise bTother flips the test from equal
            // to not equal.
            if (iType == EIsType.EIS_Null)
            {
                oObjs.Add(var);
            }
            else if ((!bTother && var.QueryItem().m_eType == iType) || (bTother && var.QueryItem().m_eType != iType))
            {
                oObjs.Add(var);
            }
        }
        return oObjs;
    }

    //提取指定类型道具
    public List<CIsObject> GetItemByTypes(EIsType[] oType)
    {
        List<CIsObject> oObjs = new List<CIsObject>();
        foreach (CIsObject var in m_oCon.Values)
        {
            // There is no break after a match, so a type listed twice in oType adds the same item
            // twice.
            for (int i = 0; i < oType.Length; ++i)
            {
                if (var.QueryItem().m_eType == oType[i])
                {
                    oObjs.Add(var);

                }
            }
        }
        return oObjs;
    }

    /**
        提取能售卖出去的道具
    */
    public List<CIsObject> GetCanSellItems()
    {
        List<CIsObject> oObjs = new List<CIsObject>();
        foreach (CIsObject var in m_oCon.Values)
        {
            if (var.QueryItem().IsSell())
            {
                oObjs.Add(var);
            }
        }
        return oObjs;
    }

    /**
        提取能分解出去的道具
    */
    public List<CIsObject> GetCanDecomposeItems()
    {
        List<CIsObject> oObjs = new List<CIsObject>();
        foreach (CIsObject var in m_oCon.Values)
        {
            if (var.QueryItem().IsDecompose())
            {
                oObjs.Add(var);
            }
        }
        return oObjs;
    }

    //提取某职业可用的道具列表.
    public List<CIsObject> GetItemByRole(CBaseCreature pRole)
    {
        // A null role gives null, not an empty list.
        if (pRole == null) return null;
        List<CIsObject> oObjs = new List<CIsObject>();
        foreach (CIsObject var in m_oCon.Values)
        {
            if (var.QueryItem().CanUseByMetier(pRole)) oObjs.Add(var);
        }
        return oObjs;
    }

    public List<CIsObject> GetItemByTheseType(IcRole role, EIsType[] oType)
    {
        List<CIsObject> oObjs = new List<CIsObject>();
        // An empty type array gives an empty list rather than every item.
        if (oType.Length < 1) return oObjs;
        foreach (CIsObject var in m_oCon.Values)
        {
            for (int i = 0; i < oType.Length; ++i)
            {
                if (oType[i] == var.QueryItem().m_eType)
                {
                    oObjs.Add(var);
                    break;
                }
            }
        }
		return oObjs;
	}

    public List<CIsObject> GetItemByTheseType(IcRole role, EIsType[] oType,int iPin)
    {
        List<CIsObject> oObjs = new List<CIsObject>();
        if (oType.Length < 1) return oObjs;
        int iQua = 0;
        foreach (CIsObject var in m_oCon.Values)
        {
            // Recipe items take their grade from m_iVNum0; every other item takes it from
            // m_iCategory.
            if (var.QueryItem().m_eType == EIsType.EIS_COMPOSITE_PEIFANG)
            {
                iQua = var.QueryItem().m_iVNum0;
            }
            else
            {
                 iQua = var.QueryItem().m_iCategory;
            }    
            if (iQua < 1 || iQua >= 4)// iQua:1、2、3铜、银、金的颜色. 0是其他颜色的，4及4以上是传说的，橙色的，暂时不可以进行进阶.
            {
                continue;
            }
            else
            {
                // An iPin above zero keeps one grade only: with iPin 2, grade 3 items are skipped,
                // while iPin 0 keeps grades 1 to 3.
                if (iPin > 0 && iQua != iPin)
                {
                    continue;
                }
            }
            for (int i = 0; i < oType.Length; ++i)
            {
                if (oType[i] == var.QueryItem().m_eType)
                {
                    oObjs.Add(var);
                    break;
                }
            }
        }
        return oObjs;
    }

    public List<CIsObject> GetItemNoTheseType(IcRole role, EIsType[] oType)
    {
        List<CIsObject> oObjs = new List<CIsObject>();
        // An empty type array gives an empty list here too, not every item.
        if (oType.Length < 1) return oObjs;
        bool bOK = true;
        foreach (CIsObject var in m_oCon.Values)
        {
            bOK = true;
            for (int i = 0; i < oType.Length; ++i)
            {
                if (oType[i] == var.QueryItem().m_eType)
                {
                    bOK = false;
                    break;
                }
            }
            if (bOK)
            {
                oObjs.Add(var);
            }
        }
        // Sorting with Compare gives this exclusion result a fixed order, unlike the other
        // queries.
        oObjs.Sort(Compare);
        return oObjs;
    }

    private int Compare(CIsObject objX, CIsObject objY)
    {
        int iX = objX.QueryItem().m_iItemID;
        int iY = objY.QueryItem().m_iItemID;
        // Catalogue id 0 sorts before every other id, and non-zero ids sort ascending, for example
        // 0, 0, 12, 40.
        if (iX == 0)
        {
            if (iY == 0)
            {
                return 0;
            }
            return -1;
        }
        else if (iY == 0)
        {
            return 1;
        }
        else
        {
            if (iX > iY)
            {
                return 1;
            }
            else if (iX < iY)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    }

    /**
        提取灵魂包中的道具（10106—10120） 
    */
    public List<CIsObject> GetItemBySoul()
    {
        List<CIsObject> oObjs = new List<CIsObject>();
        foreach (CIsObject var in m_oCon.Values)
        {
            // Membership is decided by CItemDefine.IsSoulItem on the catalogue id.
            if (CItemDefine.IsSoulItem(var.QueryItem().m_iItemID))
            {
                oObjs.Add(var);
            }
        }
        return oObjs;
    }
}
