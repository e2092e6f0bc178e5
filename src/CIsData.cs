/*
 * Holds the per-instance state of one item: a flat integer attribute array, up to four end
 * attributes and four inlay attributes kept in pre-allocated slots with live counts, and two
 * bit-flag state words. ReadDataInfo fills it from a server packet and ReadDBData from a stored
 * record. Both resolve attribute ids through the item manager's FindObjectAttr and then call
 * AddEndAttr or AddInlayAttr, which append at the current count. Other members read the array,
 * combine end attributes into a power score, and look up a display item lazily for show type, icon
 * and name.
 */
using System;
using Macros;

/*//////////////////////////////////////////////////////////////
//item的动态数据
//可以存档在传送给客户端的数据区
//////////////////////////////////////////////////////////////*/
public class CIsData
{
    //基本信息
    public const int ItemInfo_BASE_PlayAttr = 0x01;
    /// <summary>
    /// These are bits of the first flag byte read by ReadDataInfo, which tests 0x01, 0x02 and 0x04
    /// by literal value; BASE_INLAY_ATTR is instead compared against the item type.
    /// </summary>
    public const int ItemInfo_BASE_XIANZHI = 0x02;
    public const int ItemInfo_BASE_END_ATTR = 0x04;
    public const int ItemInfo_BASE_TMP_END_ATTR = 0x08;
    public const int ItemInfo_BASE_LEVEL = 0x10;
    public const int ItemInfo_BASE_INLAY_ATTR = 0x40;

    //装备信息
    public const int ItemInfo_Equip_FuWen = 0x01;
    /// <summary>
    /// Bits of the equipment flag byte; ReadDataInfo reads extra fields only for MingKe, COLOR and
    /// Cus_Equipshow.
    /// </summary>
    public const int ItemInfo_Equip_MingKe = 0x02;
    public const int ItemInfo_Equip_COLOR = 0x04;
    public const int ItemInfo_Equip_Soul = 0x08;
    public const int ItemInfo_Equip_Cus_Equipshow = 0x10;

    public int m_iID;					//包ID
    public Int64 m_HostId;              //拥有者ID
    public Int32 m_iDataId;          //道具ID

    private Int32 m_iPlayAttrTime;		//遗失时间
    /// <summary>
    /// Set from flag bit 0x1 in ReadDataInfo or by SetPlayAttr; the state is a bit set tested by
    /// IsPlayAttr.
    /// </summary>
    private Int32 m_iPlayAttrState;		//特殊状态，下一级的时间在道具表里

    //一个商品最多可以附带的属性数目
    public Byte m_iCountEndAttr;
    /// <summary>
    /// Number of live inlay entries; slots at or past this count are unused, and the same holds for
    /// m_iCountEndAttr with m_endAttr.
    /// </summary>
    public Byte m_iCountInlayAttr;
    public CIsAttrData[] m_endAttr;
    public CIsAttrData[] m_inlayAttr;
    public bool m_bBaseAttr;
    //----------强化相关属性----------
    public Int32 m_iNullNum;		//追加属性为[None]的次数             服务器不下发
    public Int16 m_iMingKeNum;		//追加的命刻属性数量         4 —— 卡片数量

    /// <summary>
    /// Indexed by ItemAttribute values; Copy moves it as raw bytes.
    /// </summary>
    public int[] m_attr = new int[(int)ItemAttribute.ITEM_ATTR_Max];

    public Int16 m_iItemDown;

    //装备的展示类型
    public System.Int32 m_iShowTypeItemId;
    /// <summary>
    /// Cache of the item found for m_iShowTypeItemId, filled on first use by the show type getters.
    /// </summary>
    public CIsItem m_pShowTypeItem;

    //状态，使用，删除等
    public System.Int32 m_iState;

    public CIsData()
    {
        // All four slots of each array are created up front, so the Add and Set methods only
        // overwrite them and never allocate.
        m_endAttr = new CIsAttrData[4];
        for (int i = 0; i < 4; ++i)
        {
            m_endAttr[i] = new CIsAttrData();
        }
        // inlay
        m_inlayAttr = new CIsAttrData[4];
        for (int i = 0; i < 4; ++i)
        {
            m_inlayAttr[i] = new CIsAttrData();
        }
    }

    //获取属性
    public int GetAttr(int idx) { return m_attr[idx]; }
    public int GetAttr(EItemAttr idx) { return m_attr[(int)idx]; }
    public void SetAttr(int idx, int value) { m_attr[idx] = value; }
    public void AddAttr(int idx, int add) { m_attr[idx] += add; }

    //获取选项中属性
    public int GetAttrSum() { return GetAttr(2) + GetAttr(3); }

    // 获取选项中强化属性
    public int GetEnhanceSum() { return (GetAttr(4) + GetAttr(5)) / 100; }

    //添加AttrData
    public bool AddEndAttr(int num, CIsObjectAttr tmp) { return AddEndAttr(num, tmp, 0); }
	public bool AddEndAttr(int num, CIsObjectAttr tmp,short iId)
	{
		// Appends at index m_iCountEndAttr; the count moves only when the slot's SetAttr succeeds,
		// so after a rejection the next append targets the same slot.
		if (m_iCountEndAttr >= 4 || tmp == null)
		{
			return false;
		}
		if (m_endAttr[m_iCountEndAttr] != null && m_endAttr[m_iCountEndAttr].SetAttr(num, tmp, iId))
		{
			m_iCountEndAttr++;
			return true;
		}
		return false;
	}

	public bool SetEndAttr(int iIndex,int num, CIsObjectAttr tmp)
	{
		if(iIndex <0 || iIndex >= 4 || tmp == null)
		{
			return false;
		}
		// Gaps are refused: with two entries, index 2 appends, index 3 returns false, and index 0
		// or 1 overwrites in place without changing the count.
		if(m_iCountEndAttr < iIndex)
		{
			return false;
		}
		if(iIndex == m_iCountEndAttr)
		{
			return AddEndAttr(num, tmp,0);
		}
		else
		{
			if(m_endAttr[iIndex].SetAttr(num, tmp,0))
			{
				return true;
			}
		}
		return false;
	}
	
	// 添加属性到inlay中
	public bool AddInlayAttr(int num, CIsObjectAttr tmp) { return AddInlayAttr(num, tmp, 0); }
	public bool AddInlayAttr(int num, CIsObjectAttr tmp, short iId)
	{
		// Same append rule as AddEndAttr, capped at four inlay entries.
		if (m_iCountInlayAttr >= 4 || tmp == null)
		{
			return false;
		}
		if (m_inlayAttr[m_iCountInlayAttr].SetAttr(num, tmp, iId))
		{
			++m_iCountInlayAttr;
			return true;
		}
		return false;
	}

	public bool SetInlayAttr(int iIndex, int num, CIsObjectAttr tmp)
	{
		// Same index rules as SetEndAttr: append at the count, overwrite below it, refuse above
		// it.
		if (iIndex < 0 || iIndex >= 4)
		{
			return false;
		}
		if (m_iCountInlayAttr < iIndex)
		{
			return false;
		}
		if (iIndex == m_iCountInlayAttr)
		{
			return AddInlayAttr(num, tmp,0);
		}
		else
		{
            if (m_inlayAttr[iIndex].SetAttr(num, tmp,0))
			{
				return true;
			}
		}
		return false;
	}

    //清除所有动态数据
    public void Clear()
    {
        ClearEndAttr();
        ClearInlayAttr();
    }

    public void ClearEndAttr()
    {
		// Only live entries are reset; the count then drops to zero so later appends start from
		// slot 0.
		for(int i = 0;i < m_iCountEndAttr;i++)
		{
			m_endAttr[i].Clear();
		}
        m_iCountEndAttr = 0;
    }

	public void ClearInlayAttr()
	{
		for (int i = 0; i < m_iCountInlayAttr; i++)
		{
			m_inlayAttr[i].Clear();
		}
		m_iCountInlayAttr = 0;
	}

    public bool IsJiaoYi()
    {
        return true;
    }

	//iState:0 解锁时间未到期，1 解锁时间到期
	public void SetPlayAttr(int iTime, int iState)
	{
		// A negative argument leaves that field alone: SetPlayAttr(-1, 2) changes only the state.
		if(iTime >= 0)
			m_iPlayAttrTime = iTime;
		if(iState >= 0)
			m_iPlayAttrState = iState;
	}


	//------如果以后的类似状态太多，就改成32位Flags
	//是否处于IsPlayAttr状态  iState时间未到，1解锁免费的时间到了等待快结束，2解开了的状态。
	public bool IsPlayAttr(int v)
	{
		// True when any bit of v is set in the state, so IsPlayAttr(6) is true for state 4.
		int iTmp = m_iPlayAttrState & v;
		return iTmp != 0 ? true : false;
	}

	//设置某些状态，传进来一个flag，如果是BingPlayAttr就加互或ItemState_IsPlayAttr
	public void SetIsPlayAttr(int v, bool bAdd)
	{
		if (bAdd)
		{
			m_iPlayAttrState |= v;
		}
		else
		{
			// Clearing uses the complement: state 5 with v 4 becomes 1.
			v = ~v;
			m_iPlayAttrState &= v;
		}
	}

    public void Copy(CIsData pData)
    {
        if (pData == null) return;
        // The length is in bytes, four per int, so the whole array is covered.
        System.Buffer.BlockCopy(pData.m_attr, 0, m_attr, 0, (int)ItemAttribute.ITEM_ATTR_Max * 4);// sizeof(int));
        m_HostId = pData.m_HostId;
        m_iID = pData.m_iID;
        m_iCountEndAttr = pData.m_iCountEndAttr;
		m_iCountInlayAttr = pData.m_iCountInlayAttr;
        // Only live slots are copied; play state, m_iItemDown, the show type fields, m_iDataId and
        // m_iState are left as they were.
        for (int i = 0; i < m_iCountEndAttr; i++)
        {
            m_endAttr[i].Copy(pData.m_endAttr[i]);
        }
        for (int i = 0; i < m_iCountInlayAttr; i++)
        {
            m_inlayAttr[i].Copy(pData.m_inlayAttr[i]);
        }
    }

    //服务器上，道具的BaseData和ExtraData的格式自定义，服务器为了节省存储容量，相应的话也有组装，
    //服务器数据库存的时候会把BaseData和ExtraData转换为相应的一些过程量，
    //比如一个道具被有三种属性，我就分为三组ExtraData，每组4各属性，用来描述这个道具；
    //如果这个属性的属性值大于65535的话，会出现两个属性组；
    //数据库中对这个属性预留了存储空间,然后因为一个物品在数据库里对应了多份数据(BaseData)，所以数据库就做了拆包组装；
    //这是服务器这么设计的原因，BaseData和ExtraData最终还是属性。
    //属性可以分为重要属性(ItemAttribute)和他属性(ItemAttrType).
    //为了可以让客户端也方便的使用属性，客户端也自己做了一层封装.

    //读取道具属性,对应服务器的CApplyData;
    //对应服务器的用于取Container数据的CRoleView:: Put(CPlayer* pPlayer,int iEnumType,int iSortType,int iFilterType)   
    //调用TransByte(3样97格列)->Put(CPlayerItem* pPlayerItem)->CPlayerBag::TransBuyte(CByteBuffer& xBuffer)->CPlayerBag::WriteTo(BYTE*& pData)
    public bool ReadDataInfo(CG_CmdPacket cmd, EIsType type)
    {
		// Clear resets both attribute counts first, so end attributes from the packet fill from
		// slot 0; m_attr changes only where the packet supplies values.
		Clear();

        int iPlayAttrTime = 0;
        Int16 iPlayAttrValue = 0;

        m_iPlayAttrState = 0;
        m_iPlayAttrTime = 0;

        // This flag byte decides which optional fields follow, read in the fixed order 0x1, 0x10,
        // 0x02, 0x04; any other order would misalign the rest of the packet.
        int SetMark = cmd.ReadSByte();

        if ((SetMark & 0x1) != 0)
        {
            m_iPlayAttrState = cmd.ReadShort();
            m_iPlayAttrTime = cmd.ReadInt();
        }

        if ((SetMark & ItemInfo_BASE_LEVEL) != 0)
        {
            iPlayAttrValue = cmd.ReadShort();
        }

        // The level is stored even when bit 0x10 is off, as 0.
        SetAttr((int)ItemAttribute.ATTR_LEVEL, iPlayAttrValue);

        if ((SetMark & 0x02) != 0)
        {
            // Read only to keep the packet aligned; the value is not stored.
            iPlayAttrTime = cmd.ReadInt();
        }

        sbyte extract = 0;

        if ((SetMark & 0x04) != 0)
        {
            // Number of extra attribute pairs read at the end; it stays zero when bit 0x04 is off.
            extract = cmd.ReadSByte();
            //对应服务器的CApplyData::GetState()
        }

        //---------------------------base attributes, required----------------------------
        iPlayAttrValue = cmd.ReadShort();
        //装备上，这个值是Durability,在Container里，这个值是数量
        SetAttr((int)ItemAttribute.ATTR_DURABILITY, iPlayAttrValue);
        m_iItemDown = cmd.ReadShort();
        //对应服务器的CApplyData::_WriteInfoTo()

        if ((int)type < ItemInfo_BASE_INLAY_ATTR)
        {
            // The equipment block is present only when the numeric item type is below 0x40;
            // ReadUpdate passes 0, so it is always read there.
            sbyte Mark = cmd.ReadSByte();

            m_iMingKeNum = 0;
            if ((Mark & ItemInfo_Equip_MingKe) != 0)
            {
                m_iMingKeNum = cmd.ReadShort();
            }

            m_iNullNum = 0;
            if ((Mark & ItemInfo_Equip_COLOR) != 0)
            {
                m_iNullNum = cmd.ReadInt();
            }

            if ((Mark & ItemInfo_Equip_Cus_Equipshow) != 0)
            {
                m_iShowTypeItemId = cmd.ReadInt();
            }

            // Reads one int per attribute from ATTR_SLOTNUM up to ITEM_ATTR_Max; lower indexes
            // keep their earlier values.
            for (int i = (int)ItemAttribute.ATTR_SLOTNUM; i < (int)ItemAttribute.ITEM_ATTR_Max; ++i)
            {
                SetAttr(i, cmd.ReadInt());
            }
        }

        //---------------------------extra attributes------------------------------
        //根据GetState()差异读取服务器发来的数据，对应服务器的CApplyData::Write_EquipInfoTo()
        for (int i = 0; i < extract; ++i)
        {
            short iId = cmd.ReadShort();
            short iValue = cmd.ReadShort();
            CIsObjectAttr tmp = CGameWorld.GetItemManager().FindObjectAttr(iId);
            // An unknown id is skipped after its pair has been read, so the stream stays aligned;
            // pairs past the fourth stored entry are dropped by AddEndAttr.
            if (tmp == null) continue;

            // A negative id marks the pair: the slot keeps the negative id, and the shared
            // attribute from the item manager lookup is left unchanged.
            AddEndAttr(iValue, tmp, iId);
        }

        // Always returns true.
        return true;
    }

    //读取数据库数据
    public bool ReadDBData(CG_CmdPacket pPacket)
    {
        // These three header fields are read and not stored; only the attribute array, the
        // attribute pairs and one flagged field are kept.
        Int16 iAttrLen = pPacket.ReadShort();	//这个值是attr
        Int32 iThisType = pPacket.ReadInt();	//类型 
        Int32 iLevel = pPacket.ReadInt();		//级别

        int i = 0;
        for (; i < (int)ItemAttribute.ITEM_ATTR_Max; ++i)
        {
            m_attr[i] = pPacket.ReadInt(); //耐久感觉暂时用不上  //IsDurablity
        }

        Int16 iId, iValue;
        // Up to six end pairs; an id of 0 ends the list with no value after it, and pairs five and
        // six are read but discarded because only four slots exist.
        for (i = 0; i < 6; ++i)
        {
            iId = pPacket.ReadShort();
            if (iId == 0)
            {
                break;
            }
            iValue = pPacket.ReadShort();
            if (i >= 4)
            {
                continue;
            }
            CIsObjectAttr tmp = CGameWorld.GetItemManager().FindObjectAttr(iId);
            if (tmp == null) continue;
            AddEndAttr(iValue, tmp, iId);
        }

        // The inlay list reads the same way with up to four pairs. Counts are not reset in this
        // method, so new entries append after any already held, up to four.
        for (i = 0; i < 4; ++i)
        {
            iId = pPacket.ReadShort();
            if (iId == 0)
            {
                break;
            }
            iValue = pPacket.ReadShort();
            CIsObjectAttr tmp = CGameWorld.GetItemManager().FindObjectAttr(iId);
            if (tmp == null) continue;
            AddInlayAttr(iValue, tmp, iId);
        }


        Int16 iReserved = pPacket.ReadShort();
        // Each set bit adds one field in bit order: 1, 4, 8 and 16 add an int each, and 32 and 64
        // add a short each; only the 32 field is kept, as m_iMingKeNum.
        int cWhichToModify = pPacket.ReadSByte();

        Int32 iModify = 0;
        if ((1 & cWhichToModify) != 0)
        {
            iModify = pPacket.ReadInt();
        }

        iModify = 0;
        if ((4 & cWhichToModify) != 0)
        {
            int iPlayAttrTime = pPacket.ReadInt();

        }

        iModify = 0;
        if ((8 & cWhichToModify) != 0)
        {
            int iObjectGet = pPacket.ReadInt();

        }

        if ((16 & cWhichToModify) != 0)
        {
            int iLostTime = pPacket.ReadInt();

        }

        if ((32 & cWhichToModify) != 0)
        {
            m_iMingKeNum = pPacket.ReadShort();

        }
        if ((64 & cWhichToModify) != 0)
        {
            Int16 iFormula_Speed = pPacket.ReadShort();

        }

        return true;
    }

    //查询是否含有某种属性
    public bool IsHaveGroupAttr(int iGroup)
    {
        // Only live end entries with a resolved attribute are checked.
        for(int i = 0; i < m_iCountEndAttr; ++i)
        {
            if (m_endAttr[i].m_pAttr != null && m_endAttr[i].m_pAttr.m_iGroup == iGroup) return true;
        }
        return false;
    }

    private bool RemoveDurability(int num)
    {
        // Nothing happens at zero. Otherwise num is subtracted, and a result at or below zero is
        // clamped to 0 and reported as true: 5 minus 7 gives 0 and true, while 5 minus 3 gives 2
        // and false.
        if (GetAttr((int)ItemAttribute.ATTR_DURABILITY) > 0)
        {
            AddAttr((int)ItemAttribute.ATTR_DURABILITY, -num);
            if (GetAttr((int)ItemAttribute.ATTR_DURABILITY) <= 0)
            {
                SetAttr((int)ItemAttribute.ATTR_DURABILITY, 0);
                return true;
            }
        }
        return false;
    }

    //将从服务器获取到的一组阻隔对象添加到自身的属性列表
    private int AddBlockNew(CIsObject pObj, CIsData pTmp, bool bTry)
    {
        // The source must carry exactly one end attribute, which is the one placed.
        if (!pTmp || pTmp.m_iCountEndAttr != 1)
        {
            return -1;
        }
        for (int i = 0; i < m_iCountInlayAttr; ++i)
        {
            // Takes the first live inlay slot marked EAI_Block; with bTry only its index is
            // returned and nothing changes.
            if (m_inlayAttr[i].m_eAttrInfo == EAttrInfo.EAI_Block)
            {
                if (bTry)
                {
                    return i;
                }
                else
                {
                    if (m_inlayAttr[i].Copy(pTmp.m_endAttr[0]))
                    {
                        // After a successful copy the slot's id is negated.
                        m_inlayAttr[i].m_iId = (short)-m_inlayAttr[i].m_iId;
                        return i;
                    }
                    return -1;
                }
            }
        }
        return -1;
    }

    public bool SetShowTypeAndDisplayPic(System.Int32 iShowTypeItemId)
    {
        m_iShowTypeItemId = iShowTypeItemId;
        return true;
    }
    //获取武器等阶
    public System.Int32 GetShowType()
    {
        int iShowType = 0;
        // Ids of 0 or below return 0 without a lookup; a failed search leaves the cache empty, so
        // it is retried on the next call.
        if (m_iShowTypeItemId > 0)
        {
            if (!m_pShowTypeItem)
            {
                m_pShowTypeItem = CGameWorld.GetItemManager().Search(m_iShowTypeItemId);
            }
            if(m_pShowTypeItem)
            {
                iShowType = m_pShowTypeItem.m_iShowType;
            }
        }
        return iShowType;
    }

    //获取武器icon名字
    public string GetDisplayPic()
    {
        string DisplayPic = null;

        // Same lazy lookup as GetShowType; the result is null when the id is unset or not found.
        if (m_iShowTypeItemId > 0)
        {
            if(!m_pShowTypeItem)
            {
                m_pShowTypeItem = CGameWorld.GetItemManager().Search(m_iShowTypeItemId);
            }
            if(m_pShowTypeItem)
            {
                DisplayPic = m_pShowTypeItem.DisplayPic;
            }
        }
        return DisplayPic;
    }

    //获取武器等阶名称
    public string GetShowTypeName()
    {
        string strShowTypeName = null;
        // Same lazy lookup, returning the display item's name or null.
        if (m_iShowTypeItemId > 0)
        {
            if (!m_pShowTypeItem)
            {
                m_pShowTypeItem = CGameWorld.GetItemManager().Search(m_iShowTypeItemId);
            }
            if (m_pShowTypeItem)
            {
                strShowTypeName = m_pShowTypeItem.Name;
            }
        }
        return strShowTypeName;
    }

    public bool IsState(int v)
    {
        // Same any-bit test as IsPlayAttr, applied to m_iState.
        int iTmp = v & m_iState;
        return iTmp != 0 ? true : false;
    }

    //设置某些状态，传进来一个flag，如果是BingPlayAttr就加互或ItemState_IsPlayAttr
    private void SetState(int v, bool bAdd)
    {
        if (bAdd)
        {
            m_iState |= v;
        }
        else
        {
            v = ~v;
            m_iState &= v;
        }
    }

	//input:  CIsType
	//return: 装备战力.
	public int GetZhanLi()
	{
		int	iValZhanLi = 0;
		// Only EAI_Normal entries score. Each adds its value times the factor for its index,
		// divided by 10 per entry with integer division, so 30 times 25 adds 75 and 3 times 3 adds
		// 0.
		for(int i = 0;i < m_iCountEndAttr;i++)
		{
			if(m_endAttr[i].m_eAttrInfo == EAttrInfo.EAI_Normal)
			{
				iValZhanLi += m_endAttr[i].m_iValid * CRoleManager.g_oZhanLiFen[m_endAttr[i].m_iIndex]/10;
			}
		}
		return iValZhanLi;
	}

    //判断instance是否有效
    public static implicit operator bool(CIsData data)
    {
        // Lets callers write if (data) or if (!data) as a null check.
        if (data == null) return false;
        return true;
    }

}
