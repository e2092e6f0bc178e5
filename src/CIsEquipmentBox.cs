/*
 * Holds the equipment worn by a monster, pet or NPC as an array with one slot per EEquipPart
 * value, and keeps the owner's temporary attributes in step with what is worn. Equipping and
 * unequipping move items between these slots and the main role's backpack. PetAttachItem and
 * PetDetachItem add or subtract each item's stats through m_owner.AddTmpAttr and then recompute
 * set bonuses. Set bonuses are recorded in m_listTaoZhuang so DownTaoZhuang can take them back
 * out. When the owner is the current fighting role, each change ends by copying its attributes to
 * CGameWorld.FightRole().
 */
using System.Collections.Generic;

// 怪物宠物以及NPC使用的装备容器
public class CIsEquipmentBox : CIsContainer
{ 
    /// <summary>
    /// Indexed by (int)EEquipPart and null where a slot is empty; GetAllItem hands out this same
    /// array, so writes through it bypass the attribute bookkeeping.
    /// </summary>
    public CIsObject[] m_PetItem = new CIsObject[(int)EEquipPart.EEP_Max];       // 装备列表

    /// <summary>
    /// Every set-bonus entry that UpTaoZhuangData has added to the owner; DownTaoZhuang subtracts
    /// and removes entries from here, so the two must stay paired.
    /// </summary>
    List<CIsAttrData> m_listTaoZhuang = new List<CIsAttrData>();


    public CIsEquipmentBox(CBaseCreature pPlayer) : base((int)EISContainerType.EICT_Equipment,1, pPlayer)
    {
        
    }
    // 清空
    public void ClearAllItem(bool bGet = false)
    {
        // With bGet true each item is detached first, so its stats leave the owner before the slot
        // is emptied; with false only the references are dropped and the attributes stay as they
        // were.
        for (int i = 0; i < (int)EEquipPart.EEP_Max; ++i)
        {
            if (bGet)
            {
                PetDetachItem(m_PetItem[i]);
            }
            m_PetItem[i] = null;
        }      
    }

    public CIsObject[] GetAllItem()
    {
        return m_PetItem;
    }

    //根据部位查找对象
    public CIsObject FindPetItemByPort(EEquipPart iPart)
    {
        // Out-of-range parts return null instead of indexing past the array.
        if (iPart<EEquipPart.EEP_NULL || iPart >= EEquipPart.EEP_Max)  return null;
        return m_PetItem[(int)iPart];
    }
    //根据Id
    public CIsObject FindPetItemById(int iId)
    {
        CIsObject pObj = null;
        for (int i = 0; i < (int)EEquipPart.EEP_Max; ++i)
        {
            pObj = m_PetItem[i];
            // Matching is by m_oId, and the first slot in part order wins if two items share an
            // id.
            if (pObj == null || pObj.m_oId != iId)
            {
                continue;
            }
            return pObj;
        }
        return null;
    }


    //读取怪物的装备信息
    public bool ReadServantEquipInfo(CG_CmdPacket pPacket, bool bReconnect)
    {
        // On reconnect the current gear is stripped with attribute removal before the packet is
        // read, so re-adding does not count the same stats twice.
        if (bReconnect)
        {
            ClearAllItem(true);
        }
        if (pPacket==null)
        {
            return false;
        }
        for (int i = 0; i < (int)EEquipPart.EEP_Max; ++i)
        {
            // The packet holds one id per slot in part order; an id of 0 marks an empty slot and
            // carries no item data after it.
            int iId = pPacket.ReadInt();
            if (iId==0) // 装备id
            {
                continue;
            }
            CIsObject pObj = new CIsObject();
            pObj.m_oId = iId;
            // A failed read returns at once, leaving any slots already filled by this loop
            // equipped.
            if (pObj.ReadDataInfo(pPacket,0)==false)
            {
                return false;
            }
            // bTry false performs the equip, and bReconnect true skips the hoster detach and
            // reattach around it.
            GivePetItem(pObj, false,null, true);
        }
        return true;
    }

    //从数据库读取宠物装备信息
    public bool ReadDBEquipInfo(CG_CmdPacket pPacket,IcRole pRole )
    {
        if (pPacket==null )
        {
            return false;
        }
        // A count of entries follows, each with its own header values and then the item's database
        // record.
        short iNum = pPacket.ReadShort();    // 包裹栏

        for (int i = 0; i < iNum; ++i)
        {
            int iPlayer = pPacket.ReadInt();  //玩家id
            short iRideId = pPacket.ReadShort();

            CIsObject obj = new CIsObject();
            obj.m_oId = 0;
            if (!obj.ReadDBData(pPacket) )
            {
                return false;
            }
            GiveDBPetItem(obj , pRole);
        }
        return true;
    }
    // 给宠物数据库中物品
    bool GiveDBPetItem(CIsObject obj, IcRole pRole)
    {
        // Unlike GivePetItem, this path checks no backpack or metier and does no strength
        // transfer; it writes the slot directly.
        if (obj == null || m_owner == null)
        {
            return false;
        }
        CIsItem pItem = obj.QueryItem();
        EEquipPart iPart = pItem.m_ePart;
        if (iPart < EEquipPart.EEP_NULL || iPart >= EEquipPart.EEP_Max)
        {
            return false;
        }

        // The slot is set before PetAttachItem, so the set count in PetAttachItem already includes
        // this item.
        m_PetItem[(int)iPart] = obj;

        // While the owner is helping a hoster (m_iHelpIndex >= 0), the change is bracketed by
        // AttachOrDetachServant(false) and (true) on the hoster, so the hoster lets go of the
        // servant before the attributes change and takes it back afterwards.
        if (m_owner.m_pHoster != null && m_owner.m_iHelpIndex >= 0)
        {
            m_owner.m_pHoster.AttachOrDetachServant(false, m_owner);
            PetAttachItem(obj);
            m_owner.m_pHoster.AttachOrDetachServant(true, m_owner);
        }
        else
        {
            PetAttachItem(obj);
        }

        // The item is also shown on the role only when IsCanShowItem allows it for that role type.
        if (pRole != null
            && pRole.IsCanShowItem(obj.QueryItem(), pRole.GetPlayerType()== ERoleType.EROLE_PLAYER))
        {
            pRole.SetShowItemType(obj.QueryItem(),obj.GetMingKeEffectLvl(),false);
        }
        return true;
    }

    // 给宠物物品
    // obj 为要添加是物品
    // bTry 尝试，如果为false表示操作了！！！
    // bReconnect 重新链接不需广播消息
    public bool GivePetItem(CIsObject obj, bool bTry, IcRole pRole = null, bool bReconnect = false)
    {
        if (obj == null)
        {
            return false;
        }
        CIsItem item = obj.QueryItem();
        if (item == null)
        {
            return false;
        }
        // A pet egg is first passed to the item manager with the current ride slot; with bTry true
        // it is only checked.
        if (item.m_eType == EIsType.EIS_PET_EGG)
        {
            if (CGameWorld.GetItemManager().GetRideByEgg(m_owner.GetTypeId(), obj, m_PetItem[(int)EEquipPart.EEP_Ride], bTry) == false)
            {
                return false;
            }
            // The item is queried again because the rest of the method must use what obj describes
            // after the egg call.
            item = obj.QueryItem();
            if (item == null)
            {
                return false;
            }
        }

        if (item.CanUseByMetier(m_owner) == false)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Metier);
            return false;
        }
       
        // 把物品放到到宠物的装备栏
        EEquipPart iPart = obj.QueryItem().m_ePart; // 装备部位 
        // 判断是否可以放到装备栏
        if (iPart < EEquipPart.EEP_NULL || iPart >= EEquipPart.EEP_Max)
        {
            return false;
        }

        // 判断主角的包裹是否可以放下
        CIsContainer backpack = CGameWorld.MainRole().GetBackPack();
        if (backpack==null)
        {
            return false;
        }
        // The backpack is only checked when the slot is occupied, because only then does an old
        // item have to go back into it.
        if (m_PetItem[(int)iPart] !=null && CGameWorld.MainRole().GetEmptyItemCount()<0)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return false;
        }

        // 检测操作完毕，尝试完毕
        if (bTry)
        {
            // A trial run stops here after all checks, with no slot, backpack or attribute change.
            return true;
        }
        // 玩家包裹中操作
        backpack.QueryItemId((int)obj.m_oId, true);

        // 判断执行强化继承操作
        int iAddStrengthLvl = 0;
        // Strength transfer: iAddStrengthLvl is old minus new strength. Old 8 and new 3 give 5, so
        // GetPetItem lowers the old item by 5 to 3 and the new one is raised by 5 to 8. If the new
        // item is stronger the difference is negative, GetPetItem leaves the old item alone and
        // the new one gets nothing added.
        CIsObject pOldObj = m_PetItem[(int)iPart];
        if (pOldObj != null)
        {
            iAddStrengthLvl = pOldObj.QueryData().GetAttr(EDataAttr.EDA_Strength) - obj.QueryData().GetAttr(EDataAttr.EDA_Strength);
            // The old item goes into the backpack and its slot is emptied before the new one is
            // attached, so its stats and set count are gone first; a failure here aborts the whole
            // equip.
            CIsObject pTmpObj = GetPetItem(iPart,false, -iAddStrengthLvl);
            if (pTmpObj == null)
            {
                return false;
            }
            // For a fashion armor being removed, the role's display goes back to its normal armor
            // if one is worn; otherwise the removed item's display is cleared.
            if (pRole != null && pRole.IsCanShowItem(pTmpObj.QueryItem(), false))
            {
                CIsObject pArmorObj = pRole.GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Armor);

                if (pTmpObj.QueryItem().m_eType == EIsType.EIS_SZ_Armor
                    && pArmorObj!=null)
                {
                    pRole.SetShowItemType(pArmorObj.QueryItem(), pArmorObj.GetMingKeEffectLvl(), false);
                }
                else
                {
                    pRole.SetShowItemType(pTmpObj.QueryItem(),0,true);
                }
            }
        }

        if (iAddStrengthLvl > 0)
        {
            obj.AddStrengthLvl(iAddStrengthLvl);
        }
        // The slot is written before PetAttachItem runs so the set count sees the new item.
        m_PetItem[(int)iPart] = obj;
        // On reconnect the hoster bracketing is skipped and the stats are only added to the owner.
        if (m_owner.m_pHoster != null && m_owner.m_iHelpIndex >= 0 && !bReconnect)
        {
            m_owner.m_pHoster.AttachOrDetachServant(false, m_owner);
            PetAttachItem(obj);
            m_owner.m_pHoster.AttachOrDetachServant(true, m_owner);
        }
        else
        {
            // 增加属性
            PetAttachItem(obj);
        }
        //主角刷下战斗力
        if (m_owner.m_iDataId == CGameWorld.FightRole().m_iDataId)
        {
            CGameWorld.FightRole().CopyAttr(m_owner);
        }
        return true;

    }

    // 取下宠物装备 = 返回宠物装备
    public CIsObject GetPetItem(EEquipPart ipart, bool bTry = false, int iDeleteStrength = 0)
    {
        // Returns the removed item, or the item that would be removed when bTry is true; null
        // means nothing changed.
        if (ipart < EEquipPart.EEP_NULL || ipart >= EEquipPart.EEP_Max || m_owner == null)
        {
            return null;
        }
        CIsObject obj = m_PetItem[(int)ipart];
        if (obj == null)
        {
            return null;
        }
        //主角包裹
        CIsContainer backpack = CGameWorld.MainRole().GetBackPack();
        if (backpack == null)
        {
            return null;
        }
        // 判断是否可以放到主角的背包
        if (CGameWorld.MainRole().GetEmptyItemCount() < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return null;
        }

        // 尝试成功，不用操作了！
        if (bTry)
        {
            return obj;
        }

        // 把物品放在主角的包裹中
        if (!backpack.Append(obj))
        {
            return null;
        }
        // The slot is cleared before PetDetachItem, so the set recount there no longer includes
        // this item.
        m_PetItem[(int)ipart] = null;

        if (m_owner.m_pHoster != null && m_owner.m_iHelpIndex >= 0)
        {
            m_owner.m_pHoster.AttachOrDetachServant(false, m_owner);
            PetDetachItem(obj);
            m_owner.m_pHoster.AttachOrDetachServant(true, m_owner);
        }
        else
        {
            PetDetachItem(obj);
        }
        
        // Only negative values lower strength, after the stats are removed; GivePetItem passes a
        // negative value when it moves strength onto the new item.
        if(iDeleteStrength < 0)
        {
            obj.AddStrengthLvl(iDeleteStrength);
        }

        //主角刷下战斗力
        if (m_owner.m_iDataId == CGameWorld.FightRole().m_iDataId)
        {
            CGameWorld.FightRole().CopyAttr(m_owner);
        }
        return obj;

    }

    //所有装备全部取下
    public void GetServantAllItem()
    {
        // Unequips everything into the main role's backpack, slot by slot, with the same detach
        // logic as GetPetItem.
        CIsContainer pContainer = CGameWorld.MainRole().GetBackPack();
        if (pContainer==null)
        {
            return;
        }

        for (int i = 0; i < (int)EEquipPart.EEP_Max; ++i)
        {
            CIsObject pObj = m_PetItem[i];
            if (pObj == null )
            {
                continue;
            }
            // The first item the backpack refuses stops the loop: later slots stay equipped, and
            // the fight-role refresh below is skipped.
            if(pContainer.Append(pObj) == false)
            {
                return;
            }
            m_PetItem[i] = null;

            if (m_owner.m_pHoster != null && m_owner.m_iHelpIndex >= 0)
            {
                m_owner.m_pHoster.AttachOrDetachServant(false, m_owner);
                PetDetachItem(pObj);
                m_owner.m_pHoster.AttachOrDetachServant(true, m_owner);
            }
            else
            {
                PetDetachItem(pObj);
            }
        }

        //主角刷下战斗力
        if(m_owner.m_iDataId == CGameWorld.FightRole().m_iDataId)
        {
            CGameWorld.FightRole().CopyAttr(m_owner);
        }
    }

    //项目的装备位置
    public EEquipPart GetItemUsePort(CIsObject pObj)
    {
        if (pObj == null)
        {
            return EEquipPart.EEP_NULL;
        }
        CIsObject oObj = null;
        // Matching is by reference, so an equal but separate object is not found; EEP_NULL is
        // returned when nothing matches.
        for (int iIndex = 0; iIndex < (int)EEquipPart.EEP_Max; ++iIndex)
        {
            oObj = m_PetItem[iIndex];
            if (oObj == pObj)
            {
                return (EEquipPart)iIndex;
            }
        }
        return EEquipPart.EEP_NULL;
    }

    //宠物附件物品
    public bool PetAttachItem(CIsObject pObject)
    {
        if (pObject == null)
        {
            return false;
        }
        CIsItem pItem = pObject.QueryItem();
        CIsData pData = pObject.QueryData();
        if (pItem == null || pData == null)
        {
            return false;
        }

        // The item's HP and MP data values are applied to the role attributes named by the
        // template's m_iRoleAttr1 and m_iRoleAttr2.
        int hp = pData.GetAttr(EDataAttr.EDA_HP);
        int mp = pData.GetAttr(EDataAttr.EDA_MP);       //本身添加的属性
        m_owner.AddTmpAttr((int)pItem.m_iRoleAttr1,hp);
        m_owner.AddTmpAttr((int)pItem.m_iRoleAttr2, mp);
        
        //额外的随机属性
        for (int i = 0; i < pData.m_iCountEndAttr; ++i)
        {
            switch (pData.m_endAttr[i].m_eAttrInfo)
            {
                case EAttrInfo.EAI_Normal:
                    // 金刚 魔封 只有一个角色需要
                    if (pData.m_endAttr[i].m_iIndex == (int)EServantAttr.ESA_CF_Value
                        || pData.m_endAttr[i].m_iIndex == (int)EServantAttr.ESA_PF_Value)
                    {
                        m_owner.AddTmpAttr((int)EServantAttr.ESA_CF_Value, pData.m_endAttr[i].m_iValid);
                        m_owner.AddTmpAttr((int)EServantAttr.ESA_PF_Value, pData.m_endAttr[i].m_iValid);
                    }
                    else
                    {
                        m_owner.AddTmpAttr(pData.m_endAttr[i].m_iIndex, pData.m_endAttr[i].m_iValid);
                    }
                    break;
                case EAttrInfo.EAI_All_Fastness:
                    m_owner.AddFastaness(pData.m_endAttr[i].m_iValid);
                    break;
            }
        }

        // 套装属性叠加
        stTaoZhuang pTaoZhuang = pItem.m_pTaoZhuang;
        if (pTaoZhuang != null)
        {
            DownTaoZhuang(pTaoZhuang.m_iId);
            //加上同套装的
            int cout = UpTaoZhuang(pTaoZhuang);
            if (cout >= JDefine.EQUIPMENTSUIT_ACTIVETY_NUM)
            {
                UpTaoZhuangData(pTaoZhuang, cout);
            }
        }
        return true;
    }

    // 宠物卸下物品
    public bool PetDetachItem(CIsObject pObject)
    {
        if (pObject == null)
        {
            return false;
        }
        CIsItem pItem = pObject.QueryItem();
        CIsData pData = pObject.QueryData();
        if (pItem == null || pData == null)
        {
            return false;
        }

        int iHp = pData.GetAttr(EDataAttr.EDA_HP);
        int iMp = pData.GetAttr(EDataAttr.EDA_MP);       //本身添加的属性
        // Mirrors PetAttachItem with each value negated; it must see the same data values the
        // attach used, or the owner's attributes drift.
        m_owner.AddTmpAttr((int)pItem.m_iRoleAttr1, -iHp);
        m_owner.AddTmpAttr((int)pItem.m_iRoleAttr2, -iMp);
        //额外的随机属性
        for (int i = 0; i < pData.m_iCountEndAttr; ++i)
        {
            switch (pData.m_endAttr[i].m_eAttrInfo)
            {
                case EAttrInfo.EAI_Normal:
                    // 金刚 魔封 只有一个角色需要
                    if (pData.m_endAttr[i].m_iIndex == (int)EServantAttr.ESA_CF_Value
                        || pData.m_endAttr[i].m_iIndex == (int)EServantAttr.ESA_PF_Value )
                    {
                        m_owner.AddTmpAttr((int)EServantAttr.ESA_CF_Value, -pData.m_endAttr[i].m_iValid);
                        m_owner.AddTmpAttr((int)EServantAttr.ESA_PF_Value, -pData.m_endAttr[i].m_iValid);
                    }
                    else
                    {
                        m_owner.AddTmpAttr(pData.m_endAttr[i].m_iIndex, -pData.m_endAttr[i].m_iValid);
                    }
                    break;
                case EAttrInfo.EAI_All_Fastness:
                    m_owner.AddFastaness(-pData.m_endAttr[i].m_iValid);
                    break;
            }
        }

        // 套装属性叠加
        stTaoZhuang pTaoZhuang = pItem.m_pTaoZhuang;
        if (pTaoZhuang != null)
        {
            // Removes this set's bonuses and applies them again for the pieces still worn, so the
            // detached item must already be out of its slot to lower the count.
            DownTaoZhuang(pTaoZhuang.m_iId);
            //检测套装的
            int cout = UpTaoZhuang(pTaoZhuang);
            if (cout >= JDefine.EQUIPMENTSUIT_ACTIVETY_NUM)
            {
                UpTaoZhuangData(pTaoZhuang, cout);
            }
        }
        return true;
    }


    // 重写读取更新数据的解包方法
    public override bool ReadUpdate(int type, CG_CmdPacket cmd)
    {
        switch (type)
        {
            case (int)EISContainerUpdateType.EICUT_Repertory:
                // Clear and Append act on the base container's storage, not on m_PetItem, so this
                // update does not touch equipped slots or attributes.
                Clear();
                short num = cmd.ReadShort();
                for (int i = 0; i < num; ++i)
                {
                    int iId = cmd.ReadInt();

                    CIsObject pData = new CIsObject();
                    pData.m_oId = iId;
                    if (pData.ReadDataInfo(cmd, 0) == false)
                    {
                        return false;
                    }
                    Append(pData);
                }
                break;
            // These two update types are accepted and ignored, still returning true.
            case (int)EISContainerUpdateType.EICUT_SOrder:
                break;
            case (int)EISContainerUpdateType.EICUT_SFind:
                break;
        }
        return true;
    }

    // 返回有多少件装备是一套的
    public int UpTaoZhuang(stTaoZhuang pTaoZhuang)
    {
        if (pTaoZhuang==null)
        {
            return 0;
        }
        CIsObject pObj = null;
        CIsItem pItem = null;
        int num = 0;
        for (int i = 0; i < (int)EEquipPart.EEP_Max; ++i)
        {
            pObj = m_PetItem[i];
            // Pieces are compared by stTaoZhuang reference, so only items sharing the same set
            // object count.
            if (pObj != null)
            {
                pItem = pObj.QueryItem();
                if (pItem == null)
                {
                    // An occupied slot without an item stops the count early and returns what has
                    // been counted so far.
                    return num;
                }
                stTaoZhuang pTmp = pItem.m_pTaoZhuang;
                if (pTmp == pTaoZhuang)
                {
                    ++num;
                }
            }
        }
        return num ;
    }

    void UpTaoZhuangData(stTaoZhuang pTaoZhuang,int iNum)
    {
        if (pTaoZhuang == null)
        {
            return;
        }
        // At the activation count iLvl is 1, one more piece gives 2, two more give 3, and anything
        // beyond is capped at 3; each level applies one more entry of m_pInfo in order.
        int iLvl = iNum - JDefine.EQUIPMENTSUIT_ACTIVETY_NUM + 1;
        if (iLvl < 1)
        {
            return;
        }
        if (iLvl > 3)
        {
            iLvl = 3;
        }
        for (int i = 0; i < iLvl; ++i)
        {
            CIsAttrData pData = pTaoZhuang.m_pInfo[i];
            if (pData == null)
            {
                // A missing tier stops here; the tiers already applied stay on the owner and in
                // m_listTaoZhuang.
                return;
            }
            if (pData.m_iIndex == (int)EServantAttr.ESA_CF_Value
                || pData.m_iIndex == (int)EServantAttr.ESA_PF_Value)
            {
                m_owner.AddTmpAttr((int)EServantAttr.ESA_CF_Value, pData.m_iValid);
                m_owner.AddTmpAttr((int)EServantAttr.ESA_PF_Value, pData.m_iValid);
            }
            else
            {
                m_owner.AddTmpAttr(pData.m_iIndex, pData.m_iValid);
            }
            // Each applied entry is recorded so DownTaoZhuang can subtract exactly what was added.
            m_listTaoZhuang.Add(pData);
        }
    }

    void DownTaoZhuang(int iId)
    {
        if (m_listTaoZhuang.Count<1)
        {
            return;
        }
        CIsAttrData pData = null;
        int num = 0;
        // An iId of 0 or less removes every recorded bonus; otherwise only entries whose
        // m_iTaoZhuangId matches are removed.
        while (num < m_listTaoZhuang.Count)
        {
            pData = m_listTaoZhuang[num];
            if (pData == null)
            {
                // A null entry empties the list without subtracting the entries still in it.
                m_listTaoZhuang.Clear();
                return;
            }
            if(iId >0 && iId != pData.m_iTaoZhuangId)
            {
                // num only advances on a skipped entry, because removing one shifts the next into
                // the same index.
                ++num;
                continue;
            }

            if (pData.m_iIndex == (int)EServantAttr.ESA_CF_Value
                || pData.m_iIndex == (int)EServantAttr.ESA_PF_Value)
            {
                m_owner.AddTmpAttr((int)EServantAttr.ESA_CF_Value, -pData.m_iValid);
                m_owner.AddTmpAttr((int)EServantAttr.ESA_PF_Value, -pData.m_iValid);
            }
            else
            {
                m_owner.AddTmpAttr(pData.m_iIndex, -pData.m_iValid);
            }
            m_listTaoZhuang.Remove(pData);
        }
    }

    /// <summary>
    /// Fighting power is the sum of each worn item's own GetZhanLi; empty slots add nothing.
    /// </summary>
    public int GetZhanLi()
    {
        int zhanli = 0;
        CIsObject obj = null;
        for (int i =0; i< (int)EEquipPart.EEP_Max;++i)
        {
            obj = m_PetItem[i];
            if (obj!=null)
            {
                zhanli += obj.GetZhanLi();
            }
            
        }
        return zhanli;
    }

    /// <summary>
    /// Each slot has a short header, and a value above 0 means item data of that size follows.
    /// A failed read leaves the slot empty.
    /// </summary>
    public void ReadLookItem( CG_CmdPacket pPacket)
    {
        CIsObject obj = null;
        short Head = 0;
        for (int i = 0; i < (int)EEquipPart.EEP_Max; i++)
        {
            // Every slot is emptied up front, without detaching, so the array shows only this
            // packet and the owner's attributes are never changed.
            m_PetItem[i] = null;
            Head = pPacket.ReadShort();
            if (Head > 0)
            {
                obj = new CIsObject();
                if (obj.ReadDataInfo(pPacket, Head))
                {
                    m_PetItem[i] = obj;
                }
                else
                {
                    obj = null;
                }
            }
        }
    }
}
