/*
 * Plain data records for game configuration and server replies, such as shop entries, charge
 * tiers, reward tables, arena and tower rank awards and gem slots, mostly bare fields filled by
 * other code. A few carry logic. The VIP shop entry reads its fields from a command packet and,
 * after a balance check, writes a purchase command to the map connection. Several reward records
 * count matching types in fixed arrays by one shared rule. An attribute record builds a display
 * string, and the award reply parses two counted lists from a packet and appends them to a
 * StringBuilder.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class stItemAdvance
{
    public int m_iLvl;
    public int m_iNextItemId;
    public int m_iNeedItemId;
    public int m_iNeedItemNum;
    public int m_iNeedMoney;
}

public class stVipShopData
{
    public int m_iIndex;
    public int m_iItemId;
    public int m_iNum;
    public int m_iScript;
    public int m_iNeedLv;
    public EShopMoneyType m_iMoneyType;
    public int m_iNeedMoney;
    public int m_iBuyType;
    public int m_iBuyPremise;
    public int m_iVarNumIndex;
    public int m_iValueIndex;
    public int m_iPage;
    public int m_iPageIndex;
    public int m_srcMoney;
    public int m_iLimitType;
    /// <summary>
    /// Sixteen slots indexed by VIP level, matching the 0..15 range that GetBuyNumMax accepts;
    /// ReadData does not fill them.
    /// </summary>
    public int[] m_iBuyNumMax = new int[16];
    public string ItemName{get;set;}
    public string m_strInfo = string.Empty;

    /// <summary>
    /// Returns the slot for a level from 0 to 15. Any other level, such as -1 or 16, yields 0
    /// instead of an IndexOutOfRangeException, so callers read it as "no purchases allowed".
    /// </summary>
    public int GetBuyNumMax(int iVipLv)
    {
        if (iVipLv >= 0 && iVipLv <= 15)
        {
            return m_iBuyNumMax[iVipLv];
        }

        return 0;
    }

    /// <summary>
    /// The total is unit price times count, e.g. 50 × 3 = 150. VipMoney goes through the role's
    /// TryUseVipMoney and RongYu is only compared with a saved attribute. Any other money type
    /// returns false with no message. True reflects only the balance check: when there is no map
    /// connection or no packet, nothing is sent but true is still returned.
    /// </summary>
    public bool SendBuyVipShopItem(int iBuyNum)
    {
        int iConsume = m_iNeedMoney * iBuyNum;
        switch (m_iMoneyType)
        {
            case EShopMoneyType.EShopMoneyType_VipMoney:
                {
                    if (!CGameWorld.MainRole().TryUseVipMoney(iConsume))
                    {
                        Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
                        return false;
                    }
                }
                break;
            case EShopMoneyType.EShopMoneyType_RongYu:
                {
                    // Unlike the VipMoney branch, no Try-call is made here; the value of saved
                    // attribute 15 is compared with the total and left unchanged on this path.
                    if (CGameWorld.MainRole().GetSaveAttr(15) < iConsume)
                    {
                        Language.ShowToClientMsg(EToClientMsg.Msg_Err_RongYu);
                        return false;
                    }
                }
                break;
            default:
                return false;
        }
        
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                // Write order: a short command 1016, an int 0, a byte 9, then the entry index and
                // count. Index and count are narrowed to short, so values outside the short range
                // wrap.
                packet.WriteShort((short)1016);
                packet.WriteInt(0);

                packet.WriteByte((sbyte)9);
                packet.WriteShort((short)m_iIndex);
                packet.WriteShort((short)iBuyNum);	// 购买的数量

                net.Send(packet);
            }
        }
        return true;
    }

    /// <summary>
    /// Reads one shop entry in a fixed field order that must match the sender. An index of -1 stops
    /// the read and returns false before any other field is consumed. m_iScript, m_iPageIndex,
    /// m_iLimitType, m_iBuyNumMax, ItemName and m_strInfo are not touched here.
    /// </summary>
    public bool ReadData(CG_CmdPacket pPacket, out int index)
    {
        m_iIndex = pPacket.ReadShort();
        // The out index is set before the -1 check, so a caller sees the terminator value even
        // when false is returned.
        index = m_iIndex;
        if (m_iIndex == -1)
        {
            return false;
        }
        m_iItemId = pPacket.ReadShort();
        m_iNum = pPacket.ReadInt();
		m_iNeedLv = pPacket.ReadShort();
		m_iNeedMoney = pPacket.ReadInt();
		// These six fields arrive as signed bytes, so each is limited to -128..127.
		m_iPage = pPacket.ReadSByte();
		m_iBuyPremise = pPacket.ReadSByte();
		m_iVarNumIndex = pPacket.ReadSByte();
		m_iValueIndex = pPacket.ReadSByte();
		// Any byte value is cast without validation. An unknown money type later falls into the
		// default branch of SendBuyVipShopItem and fails there.
		m_iMoneyType = (EShopMoneyType)pPacket.ReadSByte();
		m_iBuyType = pPacket.ReadSByte();
        m_srcMoney = pPacket.ReadInt();

        return true;
    }
}

public class stVipChargeData
{
    public int m_iPId;
    public string m_strPName;
    public int m_iPrice;
    public int m_iType;
    public int m_iWPrice;
    public int m_iDiamond;
    public string m_strPCode;
    public int m_iBase;
    public int m_iFirst;
}

public class stItemInfo
{
    public int m_iItemId;
    public int m_iItemNum;

    public stItemInfo(){ m_iItemId = 0; m_iItemNum = 0; }
    public stItemInfo(int iId, int iNum){ m_iItemId = iId; m_iItemNum = iNum; }
}

public class stDayAward
{
	/// <summary>
	/// Type and value are parallel: slot i of m_iAwardType describes slot i of m_iAwardValue.
	/// </summary>
	public int[] m_iAwardType = new int[3];
	public int[] m_iAwardValue = new int[3];

	public stDayAward()
	{
		for (int i = 0; i < 3; ++i)
		{
			m_iAwardType[i] = 0;
			m_iAwardValue [i] = 0;
		}
	}

    //获取指定奖励类型的个数
    public int GetAwardTypeCount(int awardType)
    {
        // A negative awardType counts every slot with any negative type, e.g. types {-2, 5, -1}
        // queried with -7 give 2. A non-negative awardType counts exact matches, but a match on 0
        // is never counted, so querying 0 always gives 0 and empty slots are ignored. A null array
        // counts as 0.
        int iAllArayCnt = m_iAwardType == null ? 0 : m_iAwardType.Length;
        int count = 0;
        for (int i = 0; i < iAllArayCnt; ++i)
        {
            int iVal = m_iAwardType[i];
            if (awardType < 0)
            {
                if (iVal < 0)
                {
                    count++;
                }
            }
            else
            {
                if (awardType == iVal)
                {
                    if (iVal != 0)
                    {
                        count++;
                    }
                }
            }
        }
        return count;
    }
}

public class stLevelAward
{
	public int m_iIndex;
	public int m_iNeedLvl;
	public int[] m_iAwardType = new int[3];
	public int[] m_iAwardValue = new int[3];

	public stLevelAward()
	{
		m_iIndex = 0;
		m_iNeedLvl = 0;
		for (int i=0; i< 3;++i)
		{
			m_iAwardType[i] = 0;
			m_iAwardValue [i] = 0;
		}
	}

	/// <summary>
	/// Same rule as stDayAward: a negative argument counts all negative slots whatever their value,
	/// and a zero argument always returns 0.
	/// </summary>
	public int GetAwardTypeCount(int awardType)
	{
		int iAllArayCnt = m_iAwardType == null ? 0 : m_iAwardType.Length;
		int count = 0;
		for (int i = 0; i < iAllArayCnt; ++i)
		{
			int iVal = m_iAwardType[i];
			if (awardType < 0)
			{
				if (iVal < 0)
				{
					count++;
				}
			}
			else
			{
				if (awardType == iVal)
				{
                    if(iVal != 0)
					    count++;
				}
			}
		}
		return count;
	}
}

public class stVipLvlPkg
{
	public int 		m_iNeedLvl;
	public int 		m_originalPrice;
	public int 		m_currentPrice;
	/// <summary>
	/// Four parallel slots, with type at index i paired with value at index i; the constructor
	/// zeroes both.
	/// </summary>
	public int[] 	m_iItemType = new int[4];
	public int[] 	m_iItemValue = new int[4];

	public stVipLvlPkg()
	{
		m_iNeedLvl = 0;
		m_originalPrice = 0;
		m_currentPrice = 0;
		for (int i=0; i< 4;++i)
		{
			m_iItemType[i] = 0;
			m_iItemValue [i] = 0;
		}
	}

	/// <summary>
	/// Same counting rule over four slots, e.g. types {3, 3, 0, 0} with itemType 3 give 2, while
	/// itemType 0 gives 0.
	/// </summary>
	public int GetItemTypeCount(int itemType)
	{
		int iAllArayCnt = m_iItemType == null ? 0 : m_iItemType.Length;
		int count = 0;
		for (int i = 0; i < iAllArayCnt; ++i)
		{
			int iVal = m_iItemType[i];
			if (itemType < 0)
			{
				if (iVal < 0)
				{
					count++;
				}
			}
			else
			{
				if (itemType == iVal)
				{
					if(iVal != 0)
					count++;
				}
			}
		}
		return count;
	}
}

public class stOnlineGift
{
	public int iNeedTime;
	public int[] iAwardId = new int[3];
	public int[] iAwardNum = new int[3];

	/// <summary>
	/// Counts by award id with the same rule. The int arrays start at 0 without a constructor, so
	/// unfilled slots never match a non-negative query.
	/// </summary>
	public int GetItemTypeCount(int itemType)
	{
		int iAllArayCnt = iAwardId == null ? 0 : iAwardId.Length;
		int count = 0;
		for (int i = 0; i < iAllArayCnt; ++i)
		{
			int iVal = iAwardId[i];
			if (itemType < 0)
			{
				if (iVal < 0)
				{
					count++;
				}
			}
			else
			{
				if (itemType == iVal)
				{
					if(iVal != 0)
						count++;
				}
			}
		}
		return count;
	}
}

public class stConsumeAwardData
{
	public int iNeedConsumeVipMoney;
	public int[] iAwardId = new int[3];
	public int[] iAwardNum = new int[3];

	/// <summary>
	/// Identical counting rule over the three award ids; a zero id is never counted.
	/// </summary>
	public int GetItemTypeCount(int itemType)
	{
		int iAllArayCnt = iAwardId == null ? 0 : iAwardId.Length;
		int count = 0;
		for (int i = 0; i < iAllArayCnt; ++i)
		{
			int iVal = iAwardId[i];
			if (itemType < 0)
			{
				if (iVal < 0)
				{
					count++;
				}
			}
			else
			{
				if (itemType == iVal)
				{
					if(iVal != 0)
						count++;
				}
			}
		}
		return count;
	}
}

public class stHotSellingBonusData
{
	public int[] iAwardId = new int[4];
	public int[] iAwardNum = new int[4];

	/// <summary>
	/// Identical counting rule over four award ids instead of three.
	/// </summary>
	public int GetItemTypeCount(int itemType)
	{
		int iAllArayCnt = iAwardId == null ? 0 : iAwardId.Length;
		int count = 0;
		for (int i = 0; i < iAllArayCnt; ++i)
		{
			int iVal = iAwardId[i];
			if (itemType < 0)
			{
				if (iVal < 0)
				{
					count++;
				}
			}
			else
			{
				if (itemType == iVal)
				{
					if(iVal != 0)
						count++;
				}
			}
		}
		return count;
	}
}

public class stSaoDangAwardInfo
{
	public int m_iMoney;
	public int m_iExp;
	public stItemInfo[] m_iItem = new stItemInfo[4];

	/// <summary>
	/// Fills all four slots with zeroed stItemInfo objects, so readers can index m_iItem without
	/// null checks.
	/// </summary>
	public stSaoDangAwardInfo()
	{
		for (int i=0;i<4;i++)
		{
			m_iItem[i] = new stItemInfo();
		} 
	}
}

public struct stMaterialDefault
{
    public int m_iId;
    public int m_iActivityId;
    public int m_iMallId;
    public string m_iTip;

    /// <summary>
    /// Differs from default(stMaterialDefault), whose id is 0 and tip null, by giving id -1 and an
    /// empty tip. Being a struct, each get returns a fresh value.
    /// </summary>
    public static stMaterialDefault Default
    {
        get
        {
            stMaterialDefault defaultSt = new stMaterialDefault();
            defaultSt.m_iId = -1;
            defaultSt.m_iActivityId = 0;
            defaultSt.m_iMallId = 0;
            defaultSt.m_iTip = string.Empty;
            return defaultSt;
        }
    }
}

public struct stHeiShiConfig
{
	public int m_iId;
	public string m_iName;
	public string m_iPath;
	public int m_iRefreshTime;
	public int m_iMoneyRefreshNum;
	public int m_iGemRefreshNum;
	public int m_iRefreshNumPerGroup;
	public int m_iPayType;
	public int m_iGroupNum;

  	/// <summary>
  	/// Matches a zero-initialised struct except that the name and path are empty strings rather
  	/// than null.
  	/// </summary>
  	public static stHeiShiConfig Default
  	{
		get
		{
			stHeiShiConfig defaultSt = new stHeiShiConfig();
			defaultSt.m_iId = 0;
			defaultSt.m_iName = string.Empty;
			defaultSt.m_iPath = string.Empty;
			defaultSt.m_iRefreshTime = 0;
			defaultSt.m_iMoneyRefreshNum = 0;
			defaultSt.m_iGemRefreshNum = 0;
			defaultSt.m_iRefreshNumPerGroup = 0;
			defaultSt.m_iPayType = 0;
			defaultSt.m_iGroupNum = 0;
			return defaultSt;
		}
  	}
}

public class stPvpAwardInfo
{
	public int m_iVipMoney; //竞技场vip货币
	public int m_iMoney;
	public int m_iPvpMoney; //竞技场货币
	public CMhRange m_iRank = new CMhRange();
    public stItemInfo[] m_Item = new stItemInfo[2];

	/// <summary>
	/// Fills both item slots with zeroed entries so they are never null.
	/// </summary>
	public stPvpAwardInfo()
	{
        for (int i = 0; i < 2; i++)
        {
            m_Item[i] = new stItemInfo();
        }
	}
}

public class stArenaTowerAward
{
    public int m_iMoney;
    public int m_iCourage;
    public int m_iLiBaoId;
	public int m_iWeekMoney;
	public int m_iWeekCourage;
    public CMhRange m_range = new CMhRange();
    public stItemInfo[] m_Item = new stItemInfo[4];

	public stItemInfo[] m_WeekItem = new stItemInfo[4];

    /// <summary>
    /// Fills the four per-rank items and the four weekly items in the same loop, so both arrays are
    /// fully non-null.
    /// </summary>
    public stArenaTowerAward()
    {
        for (int i = 0; i < 4; i++)
        {
            m_Item[i] = new stItemInfo();
			m_WeekItem[i] = new stItemInfo();
        }
    }
}

public class stTaoZhuang
{
    public int m_iId;
    public string m_strName = String.Empty;
    public string m_strTitleName = String.Empty;
    public string m_strFirstName = String.Empty;
    public int m_iHuoDongNum;
    /// <summary>
    /// Three slots are allocated, but the elements stay null until other code assigns them.
    /// </summary>
    public CIsAttrData[] m_pInfo = new CIsAttrData[3];
}

/// <summary>
/// 合成打造配置
/// </summary>
public class stHeChengProbablity
{
    public int m_iType;// 1,绿装  2,蓝装 3-紫装
    public int m_iProbablity;
}



public class stEquipTuiJian
{
    public int m_iEquipType;//类型 1-装备 2-时装
    public int m_iRoleType;//角色
    public int m_iCount;//装备个数
    public List<int> m_items = new List<int>();
}

public class stNewEnhanceInfo
{
    public int m_iItemId;
    public int m_iItemCount;
    public int m_iValue;
    public int m_iCoef;
    public int m_iBaseLuck;
}


public class stPolishedInfo
{
    public int m_iCoef;
    public int m_iItemId;
    public int m_iItemCount;
}


public class stOtherAttr
{
    public int m_iOpenLvl;
    public int m_iAttrId;
    public int m_iAttrNum;

    /// <summary>
    /// If the attribute id is not found, an empty string is returned. The all-fastness attribute
    /// uses a localised label and every other attribute uses the role attribute string for its
    /// index. An open level above 1 adds a gray open-level note; otherwise the plain form is used,
    /// e.g. name X, value 12 and level 1 give "X+12".
    /// </summary>
    public string GetStrInfo()
    {
        String str = String.Empty;

        CIsObjectAttr objATTR =CGameWorld.GetItemManager().FindObjectAttr(m_iAttrId);
        if (objATTR == null)
        {
            return str;
        }

        string strAttrName = objATTR.m_eAttrInfo != EAttrInfo.EAI_All_Fastness ? CRoleDefine.GetRoleAttrString(objATTR.m_iIndex) : Language.Get("ROLE_ALL_FASTNESS");
        if (this.m_iOpenLvl > 1)
        {
            str = IcColorDB.GetColorFormatStr(IcColorDB.gray, String.Format("{0}+{1}({2})", strAttrName, m_iAttrNum, String.Format(Language.Get("StrengthOpenLvl"), m_iOpenLvl)) );
        }
        else
        {
            str = String.Format("{0}+{1}", strAttrName, m_iAttrNum); 
        }
        return str;
    }
}


public class stGetAward
{
    /// <summary>
    /// Keys are unique, so a repeated award type in a reply makes ReadCmd's Add throw
    /// ArgumentException.
    /// </summary>
    public Dictionary<EAwardType, int> m_oValues = new Dictionary<EAwardType, int>();
    /// <summary>
    /// Item ids map to counts, both read as shorts; a duplicated id in a packet also throws on Add.
    /// </summary>
    public Dictionary<short, short> m_oItems = new Dictionary<short, short>();

    void Clear()
    {
        m_oValues.Clear();
        m_oItems.Clear();
    }
    /// <summary>
    /// Clears first, so a null packet leaves both dictionaries empty as well as returning false.
    /// The layout is a signed-byte count of (short id, short count) items, then a signed-byte count
    /// of (byte type, int value) pairs. A zero or negative count reads nothing for that list.
    /// </summary>
    public bool ReadCmd(CG_CmdPacket pPacket)
    {
        Clear();
        if (pPacket == null)
        {
            return false;
        }

        SByte defxCount = pPacket.ReadSByte();
        for (int i = 0; i < defxCount; ++i)
        {
            short key = pPacket.ReadShort();
            short value = pPacket.ReadShort();
            m_oItems.Add(key, value);
        }

        defxCount = pPacket.ReadSByte();
        for (int i = 0; i < defxCount; ++i)
        {
            EAwardType key = (EAwardType)pPacket.ReadSByte();
            // A type of 0 is skipped after its int is read, so the next key stays aligned.
            int value = pPacket.ReadInt();
            if ((int)key == 0)
            {
                continue;
            }
            m_oValues.Add(key, value);
        }

        return true;
    }

    /// <summary>
    /// A null builder is ignored. Typed values are appended before items, each through
    /// CItemManager.AppendStringBuilder with the award type cast to int, in dictionary enumeration
    /// order.
    /// </summary>
    public void AppendStringBuilder(StringBuilder sb)
    {
        if (sb == null)
        {
            return;
        }

        foreach (var irr in m_oValues)
        {
            CItemManager.AppendStringBuilder(sb, (int)irr.Key, irr.Value);
        }

        foreach (var irr in m_oItems)
        {
            CItemManager.AppendStringBuilder(sb, irr.Key, irr.Value);
        }
    }
}

public class stLueDuoInfo
{
    public int m_iId;//活动掠夺Xml表的ID
    public int m_iPage;//标签页
    public int m_iItemId;//掠夺物品ID
    public int m_iItemNum;//掠夺物品数量
}


/// <summary>
/// 活动精英副本掠夺配置
/// </summary>
public class stHeroShiLianInfo
{
    public int m_iId;
    public int m_iType;
    public int m_iDifficulty;
    public int m_iOpenLvl;
    public int m_iMapId;
}

public class stQiRiLiBao
{
    public int m_iDay;
    public int m_iNeedGem;
    public EAwardType[] m_iAwardType = new EAwardType[4];
    public int[] m_iAwardNum = new int[4];
}

public class stQiRiHuoYueAward
{
    public EAwardType[] m_iAwardType = new EAwardType[4];
    public int[] m_iAwardNum = new int[4];
}

public class stQiRiHuoYueInfo
{
    public int m_iType;
    public string m_szInfo = string.Empty;
    public string m_szIcon = string.Empty;
}

public class stQiRiQianDao
{
	public int m_iDay;
	public List<stItemInfo> m_awardItems = new List<stItemInfo>();
}

public class stConBuyInfo
{
	public int m_iCeng;   //层数
	public int m_iOldPrise;  //原  价格
	public int m_iNowPrise; //折扣  价格
	public List<stItemInfo> m_awardItems = new List<stItemInfo>();
}


public class stCollExchangeInfo
{
    public int iIndex;
    public int iGiveItemId; //支持获取的道具id
    public int iSuiPian;
    /// <summary>
    /// The four slots are not filled here, unlike stSaoDangAwardInfo, so each element starts null.
    /// </summary>
    public stItemInfo[] itemInfos = new stItemInfo[4];       //所需道具
}

public class stAideInfo
{
    public int m_iId;
    public string m_strName = string.Empty;
    public int m_iCategory;
    public int m_iStar;
    public int m_iOpenLvl;
    public string m_strInfo = string.Empty;
}

public class stGemHolePriceInfo
{
    public EEquipPart equipType;
    public Dictionary<int, GemSlotInfo> allGemInfo = new Dictionary<int, GemSlotInfo>();
}

public class GemSlotInfo
{
    public int slotIndex;
    public int needLevel;
    public int cost;
    public int canEquipType;
}

public class stGemExtraAttr
{
    public int neeedlvl;
    public Dictionary<int,int> addAttr = new Dictionary<int,int>();
}
