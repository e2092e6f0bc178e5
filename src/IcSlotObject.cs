/*
 * Represents one item instance: a CIsData attribute block plus a CIsItem definition looked up from
 * the item manager by the data's ID. The instance is filled from a packet in one of three layouts
 * (full data, DB data, or a ground drop), and each read fails when the ID has no definition. It
 * exposes display fields through the slot interface, and from the attribute slots it computes
 * combat score, sell value, enhancement, inscription and polish experience. The methods treat
 * attribute 0 as amount or count, 1 as strength level, 2 and 3 as attack and defense, and 4 and 5
 * as their per-level growth.
 */
using UnityEngine;
using System;


/// <summary>
/// Contract for anything shown in a UI slot: display name, quality name, icon sprite name, overlay
/// text and slot kind.
/// </summary>
public interface IcSlotObject
{
    string Name {get;}
    string QualityName {get;}

    string IconSprite { get; }

    string Text { get; }

    eSlotType Type { get; }
}

/// <summary>
/// Item instance that fills a slot; m_pItem caches the definition that m_oData's ID points to.
/// </summary>
public class CIsObject : IcSlotObject
{
    #region 方法
    /// <summary>
    /// Looks the definition up only when the cache is empty; a failed search leaves it null, so the
    /// next call searches again.
    /// </summary>
    public CIsItem QueryItem()
    {
        if (m_pItem == null)
        {
            int iItemId = QueryData().m_iID;
            m_pItem = CGameWorld.GetItemManager().Search(iItemId);
        }

        return m_pItem;
    }

    //点击道具详细信息时，需要的数据需要外接来。
    public CIsData QueryData()
    {
        return m_oData;
    }

    /// <summary>
    /// An iId below 1 means the short ID is read from the packet; otherwise the given ID is used
    /// and the packet is not read for it. On an unknown ID this returns false with the rest of the
    /// record unread, because the remaining layout depends on the item type.
    /// </summary>
    public bool ReadDataInfo(CG_CmdPacket cmd, short iId = 0)
    {
        if (iId < 1)
        {
            m_oData.m_iID = cmd.ReadShort();
        }
        else
        {
            m_oData.m_iID = iId;
        }
        m_pItem = CGameWorld.GetItemManager().Search(m_oData.m_iID);
        if (m_pItem == null)
        {
            IcLog.LogWarning(string.Format("CIsObject::ReadDataInfo itemId({0}) not found", m_oData.m_iID));
            return false;
        }
        return m_oData.ReadDataInfo(cmd, this.m_pItem.m_eType);
    }

    /// <summary>
    /// Same as ReadDataInfo but always reads the ID, and the remaining layout does not depend on
    /// the item type.
    /// </summary>
    public bool ReadDBData(CG_CmdPacket cmd)
    {
        m_oData.m_iID = cmd.ReadShort();
        m_pItem = CGameWorld.GetItemManager().Search(m_oData.m_iID);
        if (m_pItem == null)
        {
            IcLog.LogWarning(string.Format("CIsObject::ReadDBData itemId({0}) not found", m_oData.m_iID));
            return false;
        }
        return m_oData.ReadDBData(cmd);
    }
    //是否已经是个人物品
    public bool IsProtected(float time)
    {
        if (time - this.m_dropTime < 31f)
        {
            return true;
        }
        return false;
    }
    //是否已经超时自动消失
    public bool IsExist(float time)
    {
        if (time - this.m_dropTime < 59f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Field order must match the sender: object id (int), item id, X, Z (shorts), host id and
    /// delay id (ints), then an amount short only for money. An unknown item returns false before
    /// that amount would be read.
    /// </summary>
    public bool ReadSeeInfo(CG_CmdPacket cmd)
    {
        m_oId = cmd.ReadInt();
        Int16 iItemId = cmd.ReadShort();
        m_dropServerX = cmd.ReadShort();
        m_dropServerZ = cmd.ReadShort();
        m_iHostDataID = cmd.ReadInt();
        this.m_iDropDelayId = cmd.ReadInt();
        m_pItem = CGameWorld.GetItemManager().Search(iItemId);
        if (m_pItem == null)
        {
            return false;
        }
        if (m_pItem.m_eType == EIsType.EIS_Money)
        {
            Int16 tempAmount = cmd.ReadShort();
            m_oData.SetAttr(0, tempAmount);
        }
        return true;
    }
    #endregion
    #region 变量成员
    public long m_oId;
    public CIsItem m_pItem;

    /// <summary>
    /// Created with the object, so the null checks on it below only fail if it is reassigned.
    /// </summary>
    public CIsData m_oData = new CIsData();
    public bool m_bCompositeSelect = false;
    /// <summary>
    /// Baseline for IsProtected and IsExist.
    /// </summary>
    public float m_dropTime;
    public long m_dropTriggerId;
    public int m_dropServerX;

    public int m_dropServerZ;

    public long m_iHostDataID;
   
    public long m_iDropDelayId;

    #endregion
    #region IcSlotObject
    public  string Name
	{
	    get {
            if(m_pItem != null)
                return m_pItem.Name;
            return String.Empty;
        }
	}

    public string QualityName
    {
        get
        {
            if (m_pItem != null)
                return m_pItem.QualityName;
            return String.Empty;
        }
    }

    /// <summary>
    /// Writes a type byte, the object id cut to int, then a servant data id. That id is nonzero
    /// only when the object is not in the main role's backpack and a servant is found for it;
    /// otherwise 0 is written.
    /// </summary>
    public void WriteChatInfo(CG_CmdPacket cmd)
    {
        cmd.WriteByte((sbyte)(int)CSynChat.CHAT_ITEM_INFO);//类型道具
        cmd.WriteInt((int)m_oId);

        //自己召唤的伙伴类型道具可能出现两种情况: a.取出即带在身上的b.被锁在宠物箱里的
        CIsObject itemTemp = CGameWorld.MainRole().GetBackPack().QueryItemId((int)m_oId);
        if (itemTemp == null)
        {
            CBaseCreature servant = CGameWorld.MainRole().FindServantByItemId((int)m_oId);
            if (servant != null)
            {
                cmd.WriteInt(servant.m_iDataId);
            }
            else
            {
                cmd.WriteInt(0);
            }
        }
        else
        {
            cmd.WriteInt(0);
        }
    }
    public  string IconSprite
	{
	    get{
                // Null when no definition is loaded.
                return m_pItem ? m_pItem.DisplayPic : null;
        }
	}
	
    public string Text
	{
	    get{
            // Shows attribute 0 as plain digits, or "0" when there is no data.
            return m_oData ? m_oData.GetAttr(0).ToString() : "0";
        }
	}

    public eSlotType Type
    {
        get
        {
            return eSlotType.IsObject;
        }
    }	
	#endregion
    #region 装备属性相关
        //该物体评为多少战力
        public int GetZhanLi()
        {
            int iRetValue = 0;
            if (m_pItem != null && m_oData != null)
            {
                //基本属性
                iRetValue += m_oData.GetAttr(2) * CRoleManager.g_oZhanLiFen[m_pItem.m_iRoleAttr1] / 10;//攻
                iRetValue += m_oData.GetAttr(3) * CRoleManager.g_oZhanLiFen[m_pItem.m_iRoleAttr2] / 10;//防

                //OSN附加属性
                iRetValue += m_oData.GetZhanLi();
            }
            return iRetValue;
        }

        public int GetBaseZhanLi()
        {
            int iRetValue = 0;
            if (m_oData != null)
            {
                int iStrengthLvl = m_oData.GetAttr(1);
                //基本属性
                iRetValue += (m_oData.GetAttr(2) - (iStrengthLvl * m_oData.GetAttr(4) / 100)) * CRoleManager.g_oZhanLiFen[m_pItem.m_iRoleAttr1] / 10;//攻
                iRetValue += (m_oData.GetAttr(3) - (iStrengthLvl * m_oData.GetAttr(5) / 100)) * CRoleManager.g_oZhanLiFen[m_pItem.m_iRoleAttr2] / 10;//防
            }
            return iRetValue;
        }

        //如果失去物品将得到的灵气、不一定真正暗示格子里的物品
        public int GetPrice(bool bOnlyBase = false)
        {
            if (m_pItem == null || m_oData == null)
            {
                return 0;
            }
            int iRetValue = 0;
            if ((int)m_pItem.m_eType <= (int)EIsType.EIS_Weapon && m_pItem.m_iCapacity > 0)
            {
                int iCapacity = m_oData.GetAttr(0) * 100 / m_pItem.m_iCapacity;
                if (iCapacity >= 100)
                {
                    iRetValue = m_pItem.m_iSellPrice;
                }
                else
                {
                    iRetValue = m_pItem.m_iSellPrice * iCapacity / 100;
                }
            }
            else
            {
                iRetValue = m_pItem.m_iSellPrice * m_oData.GetAttr(0);
            }

            if (bOnlyBase)
            {
                return iRetValue;
            }

            if (m_oData.GetAttr(1) > 0)
            {
                int lvlUpNeedItem = 0;
                int lvlUpNeedItemNum = 0;
                iRetValue += CGameWorld.GetItemManager().GetStrengthItemConsume(this, ref lvlUpNeedItem, ref lvlUpNeedItemNum);
            }
            return iRetValue;
        }

        //批量强化增加强化等级,可能传进来的是 0 OR 负数
        public bool QianghuaItem(int iAddLvl,IcRole pRole = null)
        {
            CIsData isdata = QueryData();
            CIsItem isitem = QueryItem();
            if (isdata == null || isitem == null)
            {
                return false;
            }
            if (iAddLvl < 1)
            {
                IcMessageQueue.PushMessage(Language.Get("TextStrengthItemFail"));
                return true;
            }

            if (pRole != null)
            {
                if (pRole.m_pHoster != null && pRole.m_iHelpIndex >= 0)
                {
                    pRole.m_pHoster.AttachOrDetachServant(false, pRole);
                }
                pRole.GetEquipBox().PetDetachItem(this);
            }

            isdata.AddAttr(1, iAddLvl);//强化等级
            isdata.AddAttr(2, isdata.GetAttr(4) * iAddLvl / 100);//物攻  成长
            isdata.AddAttr(3, isdata.GetAttr(5) * iAddLvl / 100);//物防

            if (pRole != null)
            {
                pRole.GetEquipBox().PetAttachItem(this);
                if (pRole.m_pHoster != null && pRole.m_iHelpIndex >= 0)
                {
                    pRole.m_pHoster.AttachOrDetachServant(true, pRole);
                }
                if (pRole.m_iDataId == CGameWorld.FightRole().m_iDataId)//是第二主角宠物
                {
                    CGameWorld.FightRole().CopyAttr(pRole);
                }
            }

            return true;
        }

        /// <summary>
        /// Maps inscription count to tier 0–3, with 0 when there is no definition or its maximum is
        /// 0. A full count gives 3; otherwise the integer percentage decides: with a maximum of 10,
        /// 7 gives 70% and tier 1, and 8 gives 80% and tier 2.
        /// </summary>
        public int GetMingKeEffectLvl()
        {
            if (m_pItem == null)
            {
                return 0;
            }
            int iMingKeMax = m_pItem.m_iMingKeMax;
            if (iMingKeMax == 0)
            {
                return 0;
            }
            if (m_oData.m_iMingKeNum >= iMingKeMax)
            {
                return 3;
            }
            int iRate = m_oData.m_iMingKeNum * 100 / iMingKeMax;//刻印结果率
            if (iRate >= 50)
            {
                if (iRate >= 80)
                {
                    return 2;
                }
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// White and Green need 1, Blue needs 3, and every other quality needs 5.
        /// </summary>
        public int GetMingKeNeedNum()
        {
            EIsQuality eQLvl = QueryItem().m_eQLvl;
            int iMingKeNeedNum = 1;
            if (eQLvl == EIsQuality.EIS_White || eQLvl == EIsQuality.EIS_Green)
            {
                iMingKeNeedNum = 1;
            }
            else if (eQLvl == EIsQuality.EIS_Blue)
            {
                iMingKeNeedNum = 3;
            }
            else
            {
                iMingKeNeedNum = 5;
            }
            return iMingKeNeedNum;
        }

        //获得可合成的物品，受合成物最大容量控制、仅能判断有一个达到合成需求
        public float GetCompoundNum()
        {
            //byte_0 是 当前值，byte_1 是最大，byte_2 是铭刻
            float byte_0_CurrentValue = m_oData.GetAttr(0);
            float byte_0_MaxValue = m_pItem.m_iVNum1;

            return byte_0_CurrentValue / byte_0_MaxValue;
        }

        //获得成长评分
        public float GetChengZhang()
        {
            if (m_oData.GetAttr(5) > 0)
            {
                return (float)(m_oData.GetAttr(4) + m_oData.GetAttr(5)) / 200.0f;
            }
            return (float)m_oData.GetAttr(4) / 100.0f;
        }

        //比较专用
        public int GetChengZhangCompare()
        {
            return m_oData.GetAttr(4) + m_oData.GetAttr(5);
        }


        //返回带颜色s更精确
        public string GetMingKeQualityString(bool bMax = false)
        {
            int iLvl = 0;
            if (bMax)
            {
                iLvl = 3;
            }
            else
            {
                iLvl = GetMingKeEffectLvl();
            }

            return IcColorDB.GetColorFormatStr(CItemDefine.GetColorByMingKeLvl(iLvl), Language.Get(string.Format("MingKe_{0}", iLvl)));
        }


        //不主动刷新客户端数据、需要外部负责
        public void AddMingKe(short iAddNum)
        {
            this.m_oData.m_iMingKeNum += iAddNum;
            this.m_oData.AddAttr(2, iAddNum);
            this.m_oData.AddAttr(3, iAddNum);
        }
    #endregion

        //品质结算经验
        public int GetPolishedExp()
        {
            if (this.m_pItem == null)
            {
                return 0;
            }
            if (this.m_pItem.m_eType == EIsType.EIS_POLISHED)
            {
                return (int)this.m_pItem.m_iVNum0;
            }
            if (this.m_pItem.m_eQLvl >= EIsQuality.EIS_Purple)
            {
                return -5 + (int)this.m_pItem.m_eQLvl * 5;
            }
            return 6 + (int)this.m_pItem.m_eQLvl * 2;
        }

        //品质最多装满经验
        public int GetMaxPolishedExp()
        {
            if (this.m_pItem == null)
            {
                return 1000;
            }
            switch (this.m_pItem.m_eQLvl)
            {
                case EIsQuality.EIS_Green:
                    {
                        return 50;
                    }
                case EIsQuality.EIS_Blue:
                    {
                        return 100;
                    }
                case EIsQuality.EIS_Purple:
                    {
                        return 200;
                    }
                case EIsQuality.EIS_Orange:
                    {
                        return 300;
                    }
                case EIsQuality.EIS_Red:
                    {
                        return 400;
                    }
            }
            return 1000;
        }

        /// <summary>
        /// Rejects a zero step, missing data, or a resulting level outside 0–99, and changes
        /// nothing in those cases. Negative steps are allowed, and C# integer division truncates
        /// toward zero, so growth 250 with −3 removes 7.
        /// </summary>
        public bool AddStrengthLvl(int iAddLvl)
        {
            if (iAddLvl == 0 || m_oData == null)
            {
                return false;
            }
            int iAfterAdd = m_oData.GetAttr(1);
            iAfterAdd += iAddLvl;
            if (iAfterAdd < 0 || iAfterAdd >= 100)
            {
                return false;
            }

            m_oData.AddAttr(1, iAddLvl);//强化等级
            m_oData.AddAttr(2, m_oData.GetAttr(4) * iAddLvl / 100);//物攻
            m_oData.AddAttr(3, m_oData.GetAttr(5) * iAddLvl / 100);//物防
            return true;
        }


        //是否可以进行粉碎提炼
        public bool IsCanFuse()
        {
            if (QueryItem().m_iAdvanceDif < 5)
            {
                return false;
            }
            if (QueryData().GetAttr(1) < 50)
            {
                return false;
            }
            return true;
        }

    /// <summary>
    /// Lets an instance be tested directly in conditions, true when the reference is not null.
    /// </summary>
    public static implicit operator bool(CIsObject obj)
    {
        return obj != null;
    }
}
