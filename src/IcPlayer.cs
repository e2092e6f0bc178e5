/*
 * Keeps the local player's client-side state and builds its requests to the server. Servants live
 * in a dictionary keyed by id. From it, the fixed formation array m_zhenServants and the parallel
 * help array m_pHelpServant are chosen, and InitZhenFigthServants copies the filled formation
 * slots into the ordered m_fightServants list that battle code iterates. Several int arrays (save
 * attributes, player vars, countdown stamps) are filled from server packets. They are then read
 * back by decoders that treat one value as decimal digit groups or as bit flags. Request methods
 * write a packet on MapNet or LoginNet and usually start an app wait, and the server's reply comes
 * back through the Read/Update methods here.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

public class IcPlayer : IcRole
{
    /// <summary>
    /// Set from the login packet in ReadMainRoleInitInfo. AddServant compares each incoming
    /// servant's m_iDataId with it to pick the born servant, and GetLevel compares it with the
    /// fight role's data id.
    /// </summary>
    public int m_iBornServantDataId;
    /// <summary>
    /// While this is set, CanAddZhuZhanServant refuses. AddZhenServant clears it, and the stored
    /// MyZhuZhanServant preference, once that same role is sent into the formation.
    /// </summary>
    public IcRole m_pNowZhuZhan;
    public short m_iYuanZhengBoxJiangId;
    public int m_iGuildZhiWei;
    public int m_iGuildQiZhi;

    // vip bao
    private int m_iVipBao;     // vip宝箱
    /// <summary>
    /// If any bit of iSte is already set, the call returns with nothing changed. For example, with
    /// m_iVipBao = 1 and iSte = 3, 3 &amp; 1 = 1 &gt; 0, so bit 2 is not added either. Pass one
    /// flag per call to be sure each flag is recorded.
    /// </summary>
    public void AddVipBao(int iSte)
    {
        if (IsCheckVipbao(iSte))
        {
            return;
        }
        m_iVipBao |= iSte;
    }

    /// <summary>
    /// True when iSte and the stored flags share at least one bit. An iSte of zero gives false.
    /// </summary>
    private bool IsCheckVipbao(int iSte)
    {
        return (iSte & m_iVipBao) > 0;
    }

    /// <summary>
    /// Checks run in a fixed order before the request goes out: current secret-realm data, at least
    /// 2 Naili, enough chapter stars, and the realm not yet fully finished. The first failing check
    /// shows its own message and stops, so only one error is shown at a time.
    /// </summary>
    public void SendLookMijing()
    {
        stMiJingData pData = CGameWorld.GetUIDataManager().NowMiJingData;
        if (pData == null){
            return;
        }

        // With Naili below 2 the request is never sent. The purchase description is shown only
        // when GetGemBuyTypeDesc can build it, but the method returns in either case.
        if (CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrType.ESaveType_Naili) < 2)
        {
            string szRest = string.Empty;
            if (CGameWorld.MainRole().GetGemBuyTypeDesc(EGemBuyType.Naili, ref szRest))
            {
                
                if (null != IcCommonUIManager.Instance.TextEffectUIManage)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetSelectionTip(szRest, 3);
                }
            }
            return;
        }

        // The star total is looked up by the data's land id. It must reach iNeedStar; equal is
        // enough.
        if (pData.iNeedStar > CGameWorld.MainRole().GetChapterStar(pData.iLandId))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_ChapterStar);
            return;
        }

        // A null record means the player has no progress entry for this realm yet, which is
        // treated as not finished.
        stMiJingPlayer pPlayMiJing = CGameWorld.MainRole().FindMiJing(pData.iId);
        if (null != pPlayMiJing && pPlayMiJing.IsCheckEven((int)eMiJingState.ELastFightAll))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Mijng_All_End);
            return;
        }

        // The payload is two header values, a sub-command byte of 1 and the realm id narrowed to
        // short. The packet itself is sent with EWaitTypeNone, and the MiJing wait is started
        // afterwards by a separate WaitStart call.
        CNet net = CGameWorld.GetApp().MapNet;
        CG_CmdPacket packet = net.BeginWrite();
        packet.WriteShort(977);
        packet.WriteByte(106);
        packet.WriteByte(1);
        packet.WriteShort((short)pData.iId);
        net.SendNew(packet, EWaitType.EWaitTypeNone);
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMiJing);
    }

    /// <summary>
    /// Uses the same header and id layout as SendLookMijing but with a sub-command byte of 3. Only
    /// the presence of the current realm data is checked here, not Naili or stars.
    /// </summary>
    public void SendFightWinMijing()        // 猎魔战斗通知
    {
        stMiJingData pData = CGameWorld.GetUIDataManager().NowMiJingData;
        if (null == pData)
        {
            IcLog.LogError("miJing Data is null！");
            return;
        }

        // 发送猎魔通知
        CNet net = CGameWorld.GetApp().MapNet;
        CG_CmdPacket packet = net.BeginWrite();
        packet.WriteShort(977);
        packet.WriteByte(106);
        packet.WriteByte(3);
        packet.WriteShort((short)pData.iId);
        net.SendNew(packet, EWaitType.EWaitTypeNone);
        // EndWait is handed to WaitStart. Whenever it is called back, it sends the same notice
        // again and opens a new wait, so every callback produces one more packet.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMiJing, EndWait);
    }

    private void EndWait()
    {
        SendFightWinMijing();
    }

    /// <summary>
    /// Holds the skills built by the last AddAllFightServatAttrByJunXian call so that
    /// RemoveAllFightServatAttrByJunXian can undo exactly those bonuses. Add clears this list
    /// without undoing anything, so run Remove before running Add again.
    /// </summary>
    private List<CBaseSkill> m_allJunXianSkill = new List<CBaseSkill>();
    /// <summary>
    /// Builds one skill per id returned for m_iJunXianId and levels each from the save attribute,
    /// then applies every skill's attributes to each current fight servant. It also collects a
    /// green "name: +value" line for every skill with a positive attribute type and value. The
    /// effect and the text are shown only when the QiuLi attribute read last is positive.
    /// </summary>
    public void AddAllFightServatAttrByJunXian()
    {
        m_allJunXianSkill.Clear();

        Dictionary<int, int> mapHelp = new Dictionary<int, int>();
        List<CBaseSkill> fightServantBufferSkillList = new List<CBaseSkill>();
        List<int> iArray = CGameWorld.GetRoleManager().GetJunXianSkillById(m_iJunXianId);

        for (int i = 0; i < iArray.Count; i++)
        {
            CBaseSkill pSkill = CGameWorld.GetSkillManager().GetNewSkill(iArray[i], (int)eSkillSource.ESkillSource_JunXian);
            if (pSkill != null)
            {
                // The level comes from the loop position i and not from the skill id, so the order
                // of ids from GetJunXianSkillById must match the digit pairs packed in the
                // JunxianSkill save attribute (see GetJunXianSkillLvl).
                pSkill.LevelUpToMon(GetJunXianSkillLvl(i));
                m_allJunXianSkill.Add(pSkill);
            }
        }

        int nFightQIuli = 0;
        CBaseSkill pJunXianSkill = null;

        List<string> allShowArray= new List<string>();
        for (int i = 0; i < m_allJunXianSkill.Count; i++)
        {
            pJunXianSkill = m_allJunXianSkill[i];
            if (null != pJunXianSkill && null != pJunXianSkill.m_pAttrInfo)
            {     
                IcRole pRole = null;
                for (int j = 0; j < m_fightServants.Count; j++)
                {
                    pRole = m_fightServants[j];
                    if (null != pRole){ 
                        // The bonuses go to whoever is in m_fightServants at this moment. Servants
                        // added to the list later do not receive them.
                        pJunXianSkill.ChangeRoleAttr(pRole);
                    }
                }

                // This value is overwritten on every skill that has attribute info, so only the
                // last such skill in the list decides whether the effect below plays.
                nFightQIuli = pJunXianSkill.GetAttr((int)eRoleAttr.eRA_QiuLi);
                int nAddAttr =pJunXianSkill.m_pAttrInfo.m_iRoleAttr1;
                // The displayed amount is read with GetValidAttr on the defense attribute, while
                // the label comes from m_iRoleAttr1. A line is added only when both are above
                // zero.
                int nAddAttrValue= pJunXianSkill.GetValidAttr((int)eRoleAttr.eRA_Defense);
                if( nAddAttr>0 && nAddAttrValue>0){
                    allShowArray.Add(string.Format("[00ff00]{0}: +{1}[-]", CRoleDefine.GetRoleAttrString(nAddAttr), nAddAttrValue));
                }
            }
        }

        // The effect id is nFightQIuli itself, placed at the fight role's position. allShowArray
        // can be empty here and is still passed to SetEffect.
        if (nFightQIuli > 0)
        {
            Vector3 pos = CGameWorld.FightRole().GetPosition();
            CGameWorld.GetEffectManager().AddEffectPosition(nFightQIuli, pos);

            if (null != IcCommonUIManager.Instance.TextEffectUIManage)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(allShowArray);
            }
        }
    }

    /// <summary>
    /// Reverses each stored skill on every role that is in the fight list now. If that list changed
    /// since the Add call, the decrease lands on a different set of servants. The stored list is
    /// emptied afterwards, so a second Remove does nothing.
    /// </summary>
    public void RemoveAllFightServatAttrByJunXian()
    {
        CBaseSkill pJunXianSkill = null;
        for (int i = 0; i < m_allJunXianSkill.Count; i++)
        {
            pJunXianSkill = m_allJunXianSkill[i];
            if (null != pJunXianSkill && null != pJunXianSkill.m_pAttrInfo)
            {
                IcRole pObj = null;
                for (int j = 0; j < m_fightServants.Count; j++)
                {
                    pObj = m_fightServants[j];
                    if (null != pObj)
                    {
                        pJunXianSkill.DecRoleAttr(pObj);
                    }
                }
            }
        }
       
        m_allJunXianSkill.Clear();
    }

    /// <summary>
    /// Sends the trial result for the trial bound to iMapId: the header, a sub-command byte of 107,
    /// the trial id as short and a win flag of 1 or 0. An unknown map id is only logged. The
    /// ShiLian wait starts only when Send reports success.
    /// </summary>
    public void SendShiLianEnd(int iMapId, bool bWin)
    {
        stHeroShiLianInfo pInfo = CGameWorld.GetItemManager().FindShiLianByMapId(iMapId);
        if (null == pInfo)
        {
            IcLog.Log(string.Format("can't find hero shilian info for mapid={0}", iMapId));
            return;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort(977);
                packet.WriteByte(107);
                packet.WriteShort((short)pInfo.m_iId);
                packet.WriteByte((sbyte)(bWin ? 1 : 0));
                if (net.Send(packet))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeShiLian);
                }
            }
        }
    }

    /// <summary>
    /// The first kill task's m_killId is reinterpreted as an EOpenUIType, so the task must have at
    /// least one kill entry. BeiZhan is done once formation slot 1 or 2 is filled. UseItem is done
    /// once any servant-type role has an item. StrengtuItem is done once any servant can strengthen
    /// an item. Every other type gives false.
    /// </summary>
    public bool CheckIsFinishedUI(IcTask pTask)
    {
        if (null == pTask)
        {
            return false;
        }

        switch ((EOpenUIType)pTask.m_killTasks[0].m_killId)
        {
            case EOpenUIType.EOpenUIType_BeiZhan:
                {
                    // Only slots 1 and 2 are checked. Slot 0 is skipped because the formation
                    // comment says it holds the player's base role and is not left empty.
                    for (int i = 1; i < 3; i++){
                        if (null != m_zhenServants[i])
                        {
                            return true;
                        }
                    }
                }
                break;
            case EOpenUIType.EOpenUIType_UseItem:
                {
                    foreach (IcRole pRole in m_servants.Values)
                    {
                        if (null != pRole && pRole.GetPlayerType() == ERoleType.EROLE_SERVANT)
                        {
                            if (pRole.IsHaveItem())
                            {
                                return true;
                            }
                        }
                    }
                }
                break;
            case EOpenUIType.EOpenUIType_StrengtuItem:
                {
                    foreach (IcRole pRole in m_servants.Values)
                    {
                        if(null != pRole && pRole.IsStrengthItem()){
                            return true;
                        }
                    }
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// m_iDefault below 1 gives false and exactly 1 gives true; only larger values evaluate the
    /// event. For example, with m_iDefault = 2, type EventUseHero, m_iValue1 = 2 and one fight
    /// servant standing at position 2, the method returns false. Unhandled event types give false.
    /// </summary>
    public bool GetStarEventDefault(stStarEvent pInfo)
    {
        if (null == pInfo)
        {
            return false;
        }
        if (pInfo.m_iDefault < 1)
        {
            return false;
        }
        if (1 == pInfo.m_iDefault)
        {
            return true;
        }
        switch (pInfo.m_eType)
        {
            case eStarEventType.EventHeroZhen:
                // This case reads fight servants through CGameWorld.MainRole(), while EventUseHero
                // reads this instance's m_fightServants. The two agree only when this object is
                // the main role.
                int nCountFight = CGameWorld.MainRole().GetFightServantCount();
                IcRole pRole = null;
                for (int i = 0; i < nCountFight; i++)
                {
                    pRole = CGameWorld.MainRole().GetFightServant(i);
                    if (null != pRole && pRole.GetTypeId() == pInfo.m_iValue1)
                    {
                        return true;
                    }
                }
                break;
            case eStarEventType.EventUseHero:
                // Returns true only when no fight servant stands at position m_iValue1, including
                // when the fight list is empty.
                for (int i = 0; i < m_fightServants.Count; i++)
                {
                    IcRole pServant = m_fightServants[i];
                    if (null != pServant && (int)pServant.GetFightPosition() == pInfo.m_iValue1)
                    {
                        return false;
                    }
                }
                return true;
        }
        return false;
    }

    #region 奇遇
    /// <summary>
    /// Returns the first servant whose equip box holds a pet item with this id, in dictionary
    /// enumeration order, or null when none does.
    /// </summary>
    public CBaseCreature FindServantByItemId(int ioId)
    {
        foreach (KeyValuePair<long,IcRole> data in m_servants)
        {
            if(null!=data.Value){ 
                if (null != data.Value.GetEquipBox().FindPetItemById(ioId))
                {
                    return data.Value;
                }
            }
        }

        return null;
    }

    public bool SendQiYuan(int iTypeId, bool bGem)
    {
        // Only validates a draw request and sends nothing. All checks read the main role, not this
        // instance.
        IcPlayer player = CGameWorld.MainRole();

        // FindServantByTypeId applies the 1001–1003 type remapping, so those ids match their
        // remapped servants.
        CBaseCreature pSevant = player.FindServantByTypeId(iTypeId);
        if (null == pSevant)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Servant);
            return false;
        }

        // The QiYuan save attribute packs several values in decimal: the tens digit is today's
        // draw count and everything from the hundreds up is the bound servant type. For example,
        // 120523 gives a count of 23 / 10 = 2 and a bound type of 1205.
        int nPlayerServantNum = player.GetSaveAttr((int)ESaveAttrType.ESaveType_QiYuan);
        int nNowNum = nPlayerServantNum % 10;
        int nPlayerNum = nPlayerServantNum % 100 / 10;

        // Paying with gems lifts only the daily limit of 3. The bound-type and cooldown checks
        // below still apply.
        if (nPlayerNum >= 3 && !bGem)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
            return false;
        }

        int nServantData = nPlayerServantNum / 100;
        // A bound type of 0 means no servant is bound today, so any type passes.
        if (nServantData > 0 && nServantData != iTypeId)
        {
            // 今日已有卡牌
            IcMessageQueue.PushMessage(Language.Get("Text_NoCurrentQiYuanHero"));
            return false;
        }

        // 抽卡冷却
        if (player.GetPlayerDownTime(EPlayerTime.EPlayerTime_QiYuan) > 0)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Time);
            return false;
        }

        return true;
    }

    // 发送奇遇
    public bool SendQiYuanToServer(int iTypeId, bool bGem)
    {
        // Performs its own checks and then sends the draw request: the activity header, the QiYuan
        // command, the type id as short and a gem flag byte. It returns true even when no net or
        // packet was available, so true means only that the checks passed.
        IcPlayer player = CGameWorld.MainRole();

        // 扣取定力数量
        if (bGem)
        {
            // TryUseVipMoney only compares the balance with 50 and leaves it unchanged. The
            // balance check runs before the GemQiYuan state check, so a player short of gems sees
            // the gem error even if the gem draw is already used.
            if (!player.TryUseVipMoney(50))
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
                return false;
            }

            if (player.IsSaveState(ESaveAttrStateType.ESaveAttrState_GemQiYuan))
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_AlreadyCard);
                return false;
            }
        }
        else
        {
            // 抽卡冷却
            if (player.GetPlayerDownTime(EPlayerTime.EPlayerTime_QiYuan) > 0)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Time);
                return false;
            }
        }

        // 发送奇遇
        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort(1030);
                // The unchecked cast keeps compilation working even if the enum value does not fit
                // in a signed byte; the value is then written as its wrapped byte.
                packet.WriteByte(unchecked((sbyte)EActivityCmd.EActivityCmd_QiYuan));

                packet.WriteShort((short)iTypeId);
                packet.WriteByte((sbyte)(bGem ? 1 : 0));
              
                net.Send(packet);
                // The activity wait starts whether or not Send succeeded.
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeActivity);
            }
        }
        return true;
    }
    #endregion
    #region vip consumption
    /// <summary>
    /// VIP currency balance. SetVipMoney and AddVipMoney clamp it at zero; for example, adding -30
    /// to 20 leaves 0, not -10.
    /// </summary>
    private int m_iVipMenoy;

    public void SetVipMoney(int inum)
    {
        m_iVipMenoy = inum;
        if (m_iVipMenoy < 0)
        {
            m_iVipMenoy = 0;
        }
    }

    public void AddVipMoney(int inum)
    {
        m_iVipMenoy += inum;
        if (m_iVipMenoy < 0)
        {
            m_iVipMenoy = 0;
        }
    }

    public int GetVipMoney()
    {
        return m_iVipMenoy;
    }

    /// <summary>
    /// Reports whether inum is positive and no larger than the balance. The balance is not deducted
    /// here. Zero or negative amounts give false.
    /// </summary>
    public bool TryUseVipMoney(int inum)
    {
        if (inum <= 0)
        {
            return false;
        }

        if (m_iVipMenoy < inum)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same test as TryUseVipMoney, but against the TongBan save attribute instead of the VIP
    /// balance.
    /// </summary>
    public bool TryUseTongBan(int inum)
    {
        if (inum <= 0)
        {
            return false;
        }

        if (m_saveAttr[(int)ESaveAttrType.ESaveType_TongBan] < inum)
        {
            return false;
        }
        return true;
    }

    #endregion
    #region playerVar
    /// <summary>
    /// One int per eVarPlayer slot. It is filled in bulk by ReadValue, in part by ReadClearValue
    /// and one slot at a time by UpdateValue. Many slots are decoded further as digit groups or bit
    /// flags by the helpers below.
    /// </summary>
    private int[] m_iPlayerVar = new int[(int)eVarPlayer.eVP_MaxLen];        // 玩家状态

    /// <summary>
    /// Reads exactly eVP_MaxLen ints in slot order, so the packet must carry that many.
    /// </summary>
    public bool ReadValue(CG_CmdPacket cmd)
    {
        for (int i = 0; i < (int)eVarPlayer.eVP_MaxLen; i++)
        {
            m_iPlayerVar[i] = cmd.ReadInt();
        }

        return true;
    }

    public bool ReadClearValue(CG_CmdPacket cmd)
    {
        // Overwrites the slots from eVP_ClearVar_1 through eVP_ClearVar_8 inclusive, assuming
        // those enum values are contiguous. Reads one int per slot.
        for (int i = (int)eVarPlayer.eVP_ClearVar_1; i <= (int)eVarPlayer.eVP_ClearVar_8; ++i)
        {
            m_iPlayerVar[i] = cmd.ReadInt();
        }
        return true;
    }

    public bool UpdateValue(CG_CmdPacket cmd)
    {
        // The index arrives as a signed byte. When it is out of range the method returns before
        // reading the int value, which is left unread in the packet.
        int index = cmd.ReadSByte();
        if (index < 0 || index >= (int)eVarPlayer.eVP_MaxLen)
        {
            return false;
        }

        int dat = cmd.ReadInt();

        m_iPlayerVar[index] = dat;

        return true;
    }
    #endregion

    #region playerVar

    /// <summary>
    /// An out-of-range index is ignored without any signal.
    /// </summary>
    public void SetPlayerVar(int index, int v)
    {
        if (index < 0 || index >= (int)eVarPlayer.eVP_MaxLen)
        {
            return;
        }

        m_iPlayerVar[index] = v;
    }

    /// <summary>
    /// Returns -1 for an out-of-range index. Decoders built on this, such as GetCheckPlayerVarDec,
    /// then work on -1 as if it were a value.
    /// </summary>
    public int GetPlayerVar(int index)
    {
        if (index < 0 || index >= (int)eVarPlayer.eVP_MaxLen)
        {
            return -1;
        }

        return m_iPlayerVar[index];
    }

    /// <summary>
    /// A bit test: true when v shares any set bit with the slot. v = 0 or a bad index gives false.
    /// </summary>
    public bool IsPlayerVar(int index, int v)
    {
        if (index < 0 || index >= (int)eVarPlayer.eVP_MaxLen)
        {
            return false;
        }

        int ret = (v & m_iPlayerVar[index]);
        if (0 == ret)
        {
            return false;
        }

        return true;
    }
    #endregion

    #region save attribute

    /// <summary>
    /// Indexed by ESaveAttrType. GetSaveAttr, SetSaveAttr and AddSaveAttr do no bounds check, so a
    /// bad index throws IndexOutOfRangeException. UpdateSaveAttr checks the range first.
    /// </summary>
    private int[] m_saveAttr = new int[(int)ESaveAttrType.ESaveType_Max];
    public int m_deadSceneId;
    public bool m_bInvitedByPromotion;
    public int GivePetItemNum;

    public bool UpdateSaveAttr(CG_CmdPacket cmd)
    {
        // Reads a signed byte index and, only if it is valid, the new int. The old value is kept
        // so that the change can be shown as a delta.
        int index = cmd.ReadSByte();
        if (index < 0 || index >= (int)ESaveAttrType.ESaveType_Max)
        {
            return false;
        }

        int oldvalue = m_saveAttr[index];
        int dat = cmd.ReadInt();

        m_saveAttr[index] = dat;

        switch ((ESaveAttrType)index)
        {
            case ESaveAttrType.ESaveType_TongBan:
                // While IcBuyTypeUI is open, a TongBan change returns here, before the money
                // refresh and before ShowSaveAttrAdd, so no delta is shown for it.
                if (null != IcBuyTypeUI.Instance){
                    return true;
                }
                if (null != IcCommonUIManager.Instance.HeroEquipManage)
                {
                    IcCommonUIManager.Instance.HeroEquipManage.UpdateMoney();
                }
                break;
            default:
                break;
        }

        // The delta is new minus old; for example, old 100 and new 130 show +30. A drop passes a
        // negative amount.
        IcCommonUIManager.Instance.ShowSaveAttrAdd(index, (dat - oldvalue));
        return true;
    }
    #endregion

    #region 玩家保存下整的时间戳 秒为单位

    /// <summary>
    /// Absolute end times in seconds on the server clock, per the region title. GetPlayerDownTime
    /// turns them into remaining seconds.
    /// </summary>
    private int[] m_iPlayerDownTime = new int[(int)EPlayerTime.EPlayerTime_Max];        // 玩家保存时间

    // 访问玩家下整时间列表
    public void LookDownTime(EPlayerTime iIndex)
    {
        // Asks the server to resend one timer: the activity header, the SetDownTime command and
        // the timer index byte. No wait is started, and the answer arrives through UpdateDownTime.
        if (iIndex < 0 || iIndex >= EPlayerTime.EPlayerTime_Max)
        {
            return;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort(1030);
                packet.WriteByte((int)EActivityCmd.EActivityCmd_SetDownTime);

                packet.WriteByte((sbyte)iIndex);

                net.Send(packet);
            }
        }
    }

    public bool UpdateDownTime(CG_CmdPacket cmd)
    {
        // A negative index means the full list follows (EPlayerTime_Max ints); otherwise a single
        // int follows for that slot.
        EPlayerTime iIndex = (EPlayerTime)cmd.ReadSByte();

        if (iIndex < 0)
        {
            for (int i = 0; i < (int)EPlayerTime.EPlayerTime_Max; ++i)
            {
                m_iPlayerDownTime[i] = cmd.ReadInt();
            }
        }
        else
        {
            // A too-large index returns false and leaves the value unread in the packet.
            if (iIndex >= EPlayerTime.EPlayerTime_Max)
            {
                return false;
            }

            int dat = cmd.ReadInt();

            m_iPlayerDownTime[(int)iIndex] = dat;
        }

        return true;
    }

    public int GetPlayerDownTime(EPlayerTime index)
    {
        if (index < 0 || index >= EPlayerTime.EPlayerTime_Max)
        {
            return 0;
        }

        // Remaining time is the stamp minus the current server time, floored at 0. For example,
        // stamp 1000 at serverTime 940 gives 60, and at 1010 it gives 0. An invalid index also
        // gives 0, which callers treat as no cooldown.
        int ret = m_iPlayerDownTime[(int)index] - CGameWorld.GetApp().serverTime;
        if (ret < 0)
        {
            ret = 0;
        }
        return ret;
    }

    /// <summary>
    /// Stores a raw end stamp, not a duration; pass serverTime plus the wait in seconds.
    /// </summary>
    public void SetPlayerDownTime(int index, int iValue)
    {
        if (index < 0 || index >= (int)EPlayerTime.EPlayerTime_Max)
        {
            return;
        }
        m_iPlayerDownTime[index] = iValue;
    }
    #endregion

    #region 获取玩家状态上每一位的状态
    /// <summary>
    /// 获取玩家状态上每一位的状态 iIndex 多少玩家状态index iDecIndex  第几位
    /// </summary>
    /// <returns></returns>
    public int GetCheckPlayerVarDec(int idx, int iDecIndex)
    {
        // idx[0-n] iDecIndex[0-3]

        if (iDecIndex < 0 || iDecIndex >= (int)EVarPlayerDecIndex.EVarPlayer_Max)
        {
            // -1 signals a digit-pair position outside EVarPlayer_Max.
            return -1;
        }

        // Each var packs two decimal digits per position, and the divisor is 100 raised to
        // iDecIndex. For example, a var of 70305 with iDecIndex 1 gives 70305 / 100 = 703, and 703
        // % 100 = 3. A bad idx makes GetPlayerVar return -1, which yields -1 at position 0 and 0
        // at higher positions.
        int iPlayer = GetPlayerVar(idx);
        int iVarDec = 1;    // 1  100 10000 1000000
        for (int i = 0; i < iDecIndex; ++i)
        {
            iVarDec *= 100;
        }
        return (iPlayer / iVarDec) % 100;
    }
    #endregion

    #region 读取写入存储属性

    public int GetSaveAttr(int idx)
    {
        // No range check; the caller must pass a valid ESaveAttrType index.
        return m_saveAttr[idx];
    }

    public void SetSaveAttr(int idx, int value)
    {
        m_saveAttr[idx] = value;
    }

    public void AddSaveAttr(int idx, int add)
    {
        m_saveAttr[idx] += add;
    }
    #endregion

    #region 玩家状态
    public bool IsSaveState(ESaveAttrStateType iType)
    {
        // The enum value itself is the bit mask tested against the RoleState save attribute.
        // Values below ESaveAttrState_Min give false without any test.
        if (iType < (ESaveAttrStateType)ESaveAttrStateType.ESaveAttrState_Min)
        {
            return false;
        }

        return 0 != (((int)iType) & m_saveAttr[(int)ESaveAttrType.ESaveType_RoleState]);
    }

    // 设置buff type 的状态
    public bool SetSaveState(ESaveAttrStateType iType, bool bClear)
    {
        // Values below the minimum are rejected.
        if (iType < (ESaveAttrStateType)ESaveAttrStateType.ESaveAttrState_Min)
        {
            return false;
        }
        int iState = (int)iType;
        if (bClear)
        {
            // Clearing ANDs with the complement, so only the given bits drop. For example, state
            // 0b0110 cleared with 0b0100 leaves 0b0010. Setting ORs the bits in.
            iState = ~iState;
            m_saveAttr[(int)ESaveAttrType.ESaveType_RoleState] &= iState;
        }
        else
        {
            m_saveAttr[(int)ESaveAttrType.ESaveType_RoleState] |= iState;
        }
        return true;
    }

    #endregion

    #region 玩家 活动状态
    public bool IsHuoDongState(EHuoDongStateType iType)
    {
        // Works like IsSaveState but against the HuoDong save attribute. The 7-day activity
        // methods below build masks by shifting and cast them to this enum.
        if (iType < EHuoDongStateType.EHuoDongState_Min)
        {
            return false;
        }

        return 0 != (((int)iType) & m_saveAttr[(int)ESaveAttrType.ESaveType_HuoDong]);
    }

    // 设置buff type 的状态
    public bool SetHuoDongState(EHuoDongStateType iType, bool bClear)
    {
        // Works like SetSaveState but on the HuoDong attribute; it changes only the local copy.
        if (iType < EHuoDongStateType.EHuoDongState_Min)
        {
            return false;
        }
        int iState = (int)iType;
        if (bClear)
        {
            iState = ~iState;
            m_saveAttr[(int)ESaveAttrType.ESaveType_HuoDong] &= iState;
        }
        else
        {
            m_saveAttr[(int)ESaveAttrType.ESaveType_HuoDong] |= iState;
        }
        return true;
    }
    #endregion

    public int GetUseNumByDay(EUseNumType iIndex)
    {
        // An invalid type returns the enEvenNum_9 value instead of a digit.
        if (iIndex < 0 || iIndex >= EUseNumType.EUseNumMax)
        {
            return (int)eEvenNum.enEvenNum_9;
        }

        // UseCount holds one decimal digit per usage type, selected by the type's position. For
        // example, UseCount 3021 with type 2 gives 3021 / 100 = 30, and 30 % 10 = 0.
        int iNum = GetSaveAttr((int)ESaveAttrType.ESaveType_UseCount);
        int iVarDec = 1;    // 1  10 100 1000   
        for (int i = 0; i < (int)iIndex; ++i)
        {
            iVarDec *= ((int)eEvenNum.enEvenNum_10);
        }
        return (iNum / iVarDec) % ((int)eEvenNum.enEvenNum_10);
    }

    public int GetBuyNumByDay(EGemBuyType iType)
    {
        // Works like GetUseNumByDay, but reads the GemBuyNum attribute. The digit is today's
        // purchase count for the type and serves as the price index in GetGemBuyTypeNeed.
        if (iType < 0 || iType >= EGemBuyType.EGemBuy_Max)
        {
            return ((int)eEvenNum.enEvenNum_9);
        }

        int iNum = GetSaveAttr((int)ESaveAttrType.ESaveType_GemBuyNum);
        int iVarDec = 1;    // 1  10 100 1000   
        for (int i = 0; i < (int)iType; ++i)
        {
            iVarDec *= ((int)eEvenNum.enEvenNum_10);
        }
        return (iNum / iVarDec) % ((int)eEvenNum.enEvenNum_10);
    }

    // 重生
    public void ResurrectAll()
    {
        // Every fight servant is resurrected first. Then, on a normal client dungeon map, every
        // servant other than the fight role is teleported to a random spot near the fight role,
        // which must exist in that case.
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            IcRole pServant = m_fightServants[i];
            if (null == pServant)
            {
                continue;
            }
            pServant.OnResurrectNew();
        }

        if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsNormalClientDungeonMap())
        {
            for (int i = 0; i < m_fightServants.Count; i++)
            {
                IcRole pServant = m_fightServants[i];
                if (null == pServant || pServant == CGameWorld.FightRole())
                {
                    continue;
                }
                Vector3 pos = CGameWorld.FightRole().CalcRandomPositionNearby(false);
                pServant.TelePort(pos);
            }
        }
    }

    /// <summary>
    /// Compares object references, so a different object for the same servant data gives false.
    /// </summary>
    public bool IsBornServant(IcRole role)
    {
        if (null == role)
        {
            return false;
        }
        if (role == m_bornServant)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True for a fight servant other than the one the player currently controls.
    /// </summary>
    public bool IsAssistFightServant(IcRole role)
    {
        if (null == role)
        {
            return false;
        }

        if (role != CGameWorld.FightRole() && IsFightServant(role))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Positions and enables every fight servant except the controlled one. The servant at list
    /// index 1 gets the alternate assist position flag. onLoaded is added with +=, so each call
    /// subscribes it again to the same servants.
    /// </summary>
    public void EnableAssistFightServant(Action<IcRole> init, IcRole.OnLoaded onLoaded)
    {
        for (int i = 0; i < m_fightServants.Count; ++i)
        {
            IcRole obj = m_fightServants[i];
            if (null == obj || obj == CGameWorld.FightRole())
            {
                continue;
            }

            obj.m_initPosition = CGameWorld.FightRole().CalcAssistPosition(true, i == 1);

            obj.Enable();
            if (null != init)
            {
                init(obj);
            }

            if (null != onLoaded)
            {
                obj.OnRoleLoaded += onLoaded;
            }
        }
    }

    /// <summary>
    /// 远征打Boss和竞技场暂时坐标写死不区分配置表，这个函数处理的是固定坐标
    /// </summary>
    /// <param name="init"></param>
    /// <param name="onLoaded"></param>
    public void EnableAssistArenaTowerServant(Vector3 bornpoint, Action<IcRole> init, IcRole.OnLoaded onLoaded)
    {
        // True when the fight list has an odd number of entries, counting null entries; for
        // example, 3 gives true. Unlike EnableAssistFightServant, this loop includes the
        // controlled fight role.
        bool bIsRight = !(m_fightServants.Count % 2 == 0);
        for (int i = 0; i < m_fightServants.Count; ++i)
        {
            IcRole obj = m_fightServants[i];
            if (null == obj)
            {
                continue;
            }

            obj.m_initPosition = IcArenaTower.Instance.GetRolePosition(bornpoint, true, i, bIsRight);
            obj.Enable();
            if (null != init)
            {
                init(obj);
            }

            if (null != onLoaded)
            {
                obj.OnRoleLoaded += onLoaded;
            }
        }
    }

    /// <summary>
    /// Only servants that are still alive are killed. Dead(false) is passed the same flag for each
    /// of them.
    /// </summary>
    public void MakeFightServantAllDead()
    {
        for (int i = 0; i < m_fightServants.Count; ++i)
        {
            IcRole obj = m_fightServants[i];
            if (null == obj)
            {
                continue;
            }

            if (obj.IsAlive())
            {
                obj.Dead(false);
            }
        }
    }

    /// <summary>
    /// Counts a dead servant as alive when it can still relive through a skill, so a team with only
    /// reviving members is not yet defeated.
    /// </summary>
    public bool IsHaveFightServantAlive()
    {
        for (int i = 0; i < m_fightServants.Count; ++i)
        {
            IcRole obj = m_fightServants[i];
            if (null == obj)
            {
                continue;
            }
            if (obj.IsAlive() || obj.CanReliveViaSkill())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts non-null fight servants that are not alive. The result is an sbyte.
    /// </summary>
    public sbyte GetFightServantDeadNum()
    {
        sbyte num = 0;
        for (int i = 0; i < m_fightServants.Count; ++i)
        {
            IcRole obj = m_fightServants[i];
            if (null == obj)
            {
                continue;
            }
            if (obj.IsAlive())
                continue;
            num += 1;
        }
        return num;
    }

    public void SetFightServantAutoFight(bool enable)
    {
        // Null entries are skipped. Dead servants also get the flag, unlike SetAutoFightServant.
        for (int i = 0; i < m_fightServants.Count; i = i + 1)
        {
            IcRole pServant = m_fightServants[i];
            if (null == pServant)
            {
                continue;
            }
            pServant.SetAutoFight(enable);
        }
    }

    public void UpdateFollowTarget()
    {
        // Without a fight role nothing changes. Otherwise every other fight servant follows the
        // controlled role.
        IcRole fightRole = CGameWorld.FightRole();
        if (null == fightRole)
        {
            return;
        }
        for (int i = 0; i < m_fightServants.Count; ++i)
        {
            IcRole pServant = m_fightServants[i];
            if (null == pServant || pServant == fightRole)
            {
                continue;
            }
            pServant.SetFollowTarget(fightRole);
        }
    }

    /// <summary>
    /// Clears m_iDayState for every servant, inside and outside the formation.
    /// </summary>
    public void ClearAllServantDayState()
    {
        foreach (IcRole role in m_servants.Values)
        {
            if (null != role)
            {
                role.m_iDayState = 0;
            }
        }
    }

    #region Servants
    /// <summary>
    /// Returns the live dictionary itself, so changes made through it change this roster.
    /// </summary>
    public Dictionary<long, IcRole> GetAllServant()
    {
        return m_servants;
    }

    /// <summary>
    /// Keeps servants whose m_iZhenIndex is negative, meaning not placed in any formation slot. The
    /// order follows dictionary enumeration.
    /// </summary>
    public List<IcRole> GetAllServantListNoZhen()
    {
        IcGuildDataManage mData = CGameWorld.GetGuildDataManage();
        List<IcRole> temp = new List<IcRole>();
        foreach (IcRole data in m_servants.Values)
        {
            if (null == data)
            {
                continue;
            }
            if (data.m_iZhenIndex >= 0)
            {
                continue;
            }
            temp.Add(data);
        }
        return temp;
    }

    public int GetServantCount()
    {
        return m_servants.Count;
    }
    /// <summary>
    /// Set by AddServant, InitBornServant or SetBornServant, and cleared when that servant is
    /// removed.
    /// </summary>
    private IcRole m_bornServant;
    /// <summary>
    /// AddServant keys entries by m_iId, while RemoveServant and IsServant use GetId(); the two
    /// must return the same value for removal to work.
    /// </summary>
    private Dictionary<long, IcRole> m_servants = new Dictionary<long, IcRole>();

    // [0]不置空 玩家基础 [1] [2]置空的话需要伙伴信息
    public IcRole[] m_zhenServants = new IcRole[ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT];

    /// <summary>
    /// Built from the formation by InitZhenFigthServants. Index 0 is skipped by
    /// AddFightServantEnterMap and IsAllFightServantsLoaded, and index 1 gets the alternate assist
    /// position.
    /// </summary>
    public List<IcRole> m_fightServants = new List<IcRole>();

    public IcRole GetZhenServant(int idx)
    {
        // Returns null for an out-of-range index as well as for an empty slot.
        if (idx < 0 || idx >= (int)ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT)
        {
            return null;
        }
        return m_zhenServants[idx];
    }

    /// <summary>
    /// Scans every formation slot and help slot. It reports true when another slot (not fightIndex
    /// or helpIndex) already holds the same type id, or when the role's type equals the main role's
    /// own servant type. The main-role check runs only when a slot is occupied, so with an empty
    /// formation and no helpers the result is false.
    /// </summary>
    public bool IsHasExistServant(IcRole role, int fightIndex, int helpIndex)
    {
        if (null != role)
        {
            for (int i = 0; i < (int)ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT; ++i)
            {
                if (null != m_zhenServants[i])
                {
                    if (role.GetTypeId() == m_zhenServants[i].GetTypeId() && i != fightIndex)
                    {
                        return true;
                    }
                    else if (IsHasSameCreateRole(role))
                    {
                        return true;
                    }
                }
                if (null != m_pHelpServant[i])
                {
                    if (role.GetTypeId() == m_pHelpServant[i].GetTypeId() && i != helpIndex)
                    {
                        return true;
                    }
                    else if (IsHasSameCreateRole(role))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True when the role's type id equals the main role's servant type id; null gives false.
    /// </summary>
    bool IsHasSameCreateRole(CBaseCreature role)
    {
        if (null == role)
        {
            return false;
        }
        return CGameWorld.MainRole().GetServantTypeId() == role.GetTypeId();
    }

    /// <summary>
    /// True as soon as one servant is found that is neither in the formation nor in any help slot.
    /// </summary>
    public bool IsHasFenJieServant()
    {
        foreach (KeyValuePair<long,IcRole> data in m_servants)
        {
            if (!IsZhenServant((CBaseCreature)data.Value) && !IsHasHelpServant(data.Value.m_iDataId))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsFightServant(CBaseCreature role)
    {
        if (null == role)
        {
            return false;
        }

        // Matching is by reference; a null role gives false.
        for (int i = 0; i < m_fightServants.Count; ++i)
        {
            if (role == m_fightServants[i])
            {
                return true;
            }
        }

        return false;
    }

    public bool IsZhenServant(CBaseCreature role)
    {
        if (null != role)
        {
            for (int i = 0; i < (int)ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT; ++i)
            {
                if (role == m_zhenServants[i])
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Matches by type id rather than by reference, so any copy of that servant type counts.
    /// </summary>
    public bool IsZhenServant(int typeId)
    {
        for (int i = 0; i < (int)ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT; ++i)
        {
            if (null != m_zhenServants[i])
            {
                if (m_zhenServants[i].GetTypeId() == typeId)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void UpLineHp(CG_CmdPacket pPacket)
    {
        // Reads one int per formation slot in slot order, including empty slots, so the packet
        // stays aligned. Only positive values overwrite hp; zero or negative values leave the
        // current hp in place.
        if (null != pPacket)
        {
            for (int i = 0; i < (int)ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT; ++i)
            {
                int hp = pPacket.ReadInt();
                if (null != m_zhenServants[i])
                {
                    if (hp > 0)
                    {
                        m_zhenServants[i].SetAttr((int)eRoleAttr.eRA_hp, hp);
                    }
                }
            }
        }
    }

    public bool IsFullZhenServant()
    {
        // True only when every slot is filled.
        for (int i = 0; i < (int)ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT; ++i)
        {
            if (null == m_zhenServants[i])
            {
                return false;
            }
        }
        return true;
    }

    public bool CanAddZhenServant()
    {
        // Looks only at the first min(slot count, servant count) slots. For example, with 2
        // servants and slots [A, null, null], slot 1 is empty and the result is true; with 1
        // servant only slot 0 is checked.
        int count = GetServantCount();
        for (int i = 0; i < ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT && i < count; ++i)
        {
            if (null == m_zhenServants[i])
            {
                return true;
            }
        }
        return false;

    }

    public bool CanAddZhuZhanServant()
    {
        // 40级
        if (CGameWorld.MainRole().GetLevel() < 40)
        {
            return false;
        }

        if (null != m_pNowZhuZhan)
        {
            return false;
        }
        // More than 3 servants are required, so exactly 3 is not enough.
        return GetServantCount() > 3;
    }

    public int MyZhuZhanServant
    {
        get
        {
            // Stored in PlayerPrefs, so it survives restarts. An unset key reads 0, which the list
            // builders treat as no ZhuZhan servant.
            return PlayerPrefs.GetInt("myZhuZhanDataId");
        }
        set
        {
            PlayerPrefs.SetInt("myZhuZhanDataId", value);
        }
    }

    public int GetFightServantCount()
    {
        return m_fightServants.Count;
    }

    public int GetAliveFightServantCount(){
        int result = 0;
        // Null entries are not counted.
        for (int i = 0, loopCount = m_fightServants.Count; i < loopCount; i = i + 1)
        {
            IcRole fightServant = m_fightServants[i];
            if (null != fightServant && fightServant.IsAlive())
            {
                result += 1;
            }
        }
        return result;
    }

    public int GetFightPositionServantCount(eFightPosition fp, bool alive = true)
    {
        int result = 0;
        for (int i = 0, loopCount = m_fightServants.Count; i < loopCount; i = i + 1)
        {
            IcRole fightServant = m_fightServants[i];
            // Nulls and other positions are never counted; with alive true, dead servants are
            // skipped as well.
            if (null != fightServant && fightServant.GetFightPosition() == fp && (!alive || fightServant.IsAlive()))
            {
                result += 1;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first match in list order. With alive true, dead matches are skipped and the
    /// search goes on.
    /// </summary>
    public IcRole GetFightPositionServant(eFightPosition fp, bool alive = true)
    {
        for (int i = 0, loopCount = m_fightServants.Count; i < loopCount; i = i + 1)
        {
            IcRole fightServant = m_fightServants[i];
            if (null != fightServant && fightServant.GetFightPosition() == fp)
            {
                if (!alive || fightServant.IsAlive())
                {
                    return fightServant;
                }
            }
        }
        return null;
    }

    public IcRole RemoveZhenServant(int idx, bool bReconnect = false)
    {
        // Returns the role that was removed, or null for a bad index or an empty slot.
        if (idx < 0 || idx >= (int)ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT)
        {
            return null;
        }
        IcRole role = m_zhenServants[idx];
        if (null != role)
        {
            role.m_iZhenIndex = -1;

            if (!bReconnect)
            {
                // The slot's help bonus is taken off this role unless this is a reconnect;
                // reconnect state is restored from the server instead.
                InitOneHelpJiang(idx, false);
            }
        }
        m_zhenServants[idx] = null;
        return role;
    }

    /// <summary>
    /// Setting the same role again does nothing. A role that is currently someone's helper must
    /// first be released from its help slot, and the call is aborted if GetServantJiang fails.
    /// </summary>
    public void SetZhenServant(int idx, IcRole role, bool bReconnect = false)
    {
        if (idx < 0 || idx >= (int)ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT)
        {
            return;
        }

        if (m_zhenServants[idx] == role)
        {
            return;
        }

        // GetServantJiang returns false when that help slot is already empty, so a role whose
        // m_iHelpIndex points at an empty slot is refused.
        if (null != role && role.m_iHelpIndex >= 0 && role.m_iHelpIndex < ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT && !GetServantJiang(role.m_iHelpIndex))
        {
            return;
        }

        // The previous occupant is removed first, which also takes its help bonus off.
        if (null != m_zhenServants[idx])
        {
            RemoveZhenServant(idx, bReconnect);
        }

        if (null != role)
        {
            // 从原有的位置移置空
            if (role.m_iZhenIndex >= 0 && role.m_iZhenIndex < (int)ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT)
            {
                m_zhenServants[role.m_iZhenIndex] = null;
            }

            // The help servant for slot idx is applied to the new occupant afterwards, so the
            // bonus follows the slot, not the role.
            role.m_iZhenIndex = idx;
            m_zhenServants[idx] = role;

            if (!bReconnect)
            {
                InitOneHelpJiang(idx, true);
            }
        }
    }

    public IcRole GetBornServant()
    {
        return m_bornServant;
    }

    public void SetBornServant(IcRole role)
    {
        m_bornServant = role;
    }

    public void AddServant(IcRole role)
    {
        if (null != role)
        {
            // A servant with the same id replaces the old entry. A different entry of the same
            // servant type is also removed through RemoveServantByTypeId, so each type appears at
            // most once.
            long key = role.m_iId;
            if (m_servants.ContainsKey(key))
            {
                RemoveServant(role);
            }

            if (null != FindServantByTypeId(role.GetTypeId()))
            {
                RemoveServantByTypeId(role);
            }

            m_servants.Add(key, role);

            // The born servant is chosen here only while online. In offline use InitBornServant
            // sets it.
            if (CGameWorld.IsGameOnline())
            {
                if (0 != m_iBornServantDataId)
                {
                    if (m_iBornServantDataId == role.m_iDataId)
                    {
                        SetBornServant(role);
                    }
                }
            }

            // New or replaced servants always start outside the formation; SetZhenServant places
            // them.
            role.m_iZhenIndex = -1;
        }
    }

    /// <summary>
    /// Only roles of type EROLE_SERVANT are listed. bNoFight drops formation members, and bSort
    /// orders by Compare (level, then Quenlily, both descending).
    /// </summary>
    public List<IcRole> GetServantList(bool bSort = false, bool bNoFight = false)
    {
        List<IcRole> result = new List<IcRole>();
        foreach (IcRole data in m_servants.Values)
        {
            if (data.GetPlayerType() == ERoleType.EROLE_SERVANT)
            {
                if (bNoFight && data.m_iZhenIndex >= 0)
                    continue;

                result.Add(data);
            }
        }
        if (bSort)
        {
            result.Sort(Compare);
        }
        return result;
    }

    /// <summary>
    /// Lists every entry regardless of role type. Nulls are included as well and are sorted to the
    /// front by Compare.
    /// </summary>
    public List<IcRole> GetServantRoleList(bool bSort = false)
    {
        List<IcRole> result = new List<IcRole>();
        foreach (IcRole data in m_servants.Values)
        {
            result.Add(data);
        }
        if (bSort)
        {
            result.Sort(Compare);
        }
        return result;
    }

    /// <summary>
    /// Always sorted with CompareMecenary.
    /// </summary>
    public List<IcRole> GetServantRoleListByMecenary()
    {
        List<IcRole> result = new List<IcRole>();
        foreach (IcRole data in m_servants.Values)
        {
            result.Add(data);
        }
        result.Sort(CompareMecenary);

        return result;
    }

    /// <summary>
    /// Nulls go first. After that, servants that FindMyMecenary does not find (the bIsFind flags
    /// are true for "not found") go before hired ones, and ties fall back to Compare.
    /// </summary>
    private static int CompareMecenary(CBaseCreature x, CBaseCreature y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            return -1;
        }
        if (y == null)
        {
            return 1;
        }


        bool bIsFindX = (null == CGameWorld.GetGuildDataManage().FindMyMecenary(x.m_iDataId));
        bool bIsFindY = (null == CGameWorld.GetGuildDataManage().FindMyMecenary(y.m_iDataId));

        if (bIsFindX && !bIsFindY)
        {
            return -1;
        }
        else if (!bIsFindX && bIsFindY)
        {
            return 1;
        }

      

        return Compare(x, y);
    }


    /// <summary>
    /// Nulls go first, then higher level first, then higher Quenlily first. For example, a level 30
    /// servant goes before a level 25 one, and two level 30 servants are ordered by Quenlily.
    /// </summary>
    private static int Compare(CBaseCreature x, CBaseCreature y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }

            return -1;
        }

        if (y == null)
        {
            return 1;
        }

        int iLvlX = x.GetAttr((int)eRoleAttr.eRA_level);
        int iLvlY = y.GetAttr((int)eRoleAttr.eRA_level);

        if (iLvlX > iLvlY)
        {
            return -1;
        }
        else if (iLvlX < iLvlY)
        {
            return 1;

        }

        int iQuenId = x.GetAttr((int)eRoleAttr.eRA_Quenlily);
        int iQuenId1 = y.GetAttr((int)eRoleAttr.eRA_Quenlily);

        if (iQuenId > iQuenId1)
        {
            return -1;
        }
        else if (iQuenId < iQuenId1)
        {
            return 1;
        }
        return 0;
    }

    public int GetServantListCount()
    {
        return m_servants.Count;
    }

    public List<IcRole> GetServantListByLvl(int iLv1 = 0)
    {
        // The main role's servants, sorted by level, are the source list.
        List<IcRole> lstAll = CGameWorld.MainRole().GetServantRoleList(true);

        int j = 0;
        List<IcRole> lstTmp = new List<IcRole>();
        // Formation members come first in slot order, and j counts them so the ZhuZhan servant can
        // be inserted just after them.
        for (int i = 0; i < ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT; ++i)
        {
            IcRole pHelpRole = CGameWorld.MainRole().GetZhenServant(i);
            if (pHelpRole != null)
            {
                lstTmp.Add(pHelpRole);
                ++j;
            }
         }

        int iZhuZhanId = CGameWorld.MainRole().MyZhuZhanServant;

        for (int i = 0; i < lstAll.Count; ++i)
        {
            if (CGameWorld.MainRole().IsZhenServant(lstAll[i]))
            {
                continue;
            }
            // The first servant matching the stored ZhuZhan id is inserted at position j, right
            // after the formation members. Setting j to -1 stops any later insertion. All other
            // non-formation servants keep their sorted order.
            if (j >= 0 && iZhuZhanId != 0 && lstAll[i].m_iDataId == iZhuZhanId)
            {
                lstTmp.Insert(j, lstAll[i]);
                j = -1;
            }
            else
            {
                lstTmp.Add(lstAll[i]);
            }
        }
        return lstTmp;
    }

    /// <summary>
    /// Takes the GetServantListByLvl order and drops servants already registered as mercenaries.
    /// </summary>
    public List<IcRole> GetGuildYongBingList()
    {
        List<IcRole> arrayGuildRole = new List<IcRole>();
        List<IcRole> lstTmp = new List<IcRole>();

        lstTmp = GetServantListByLvl();

        for (int i = 0; i < lstTmp.Count; ++i)
        {
            if (!IsContainMecenary(lstTmp[i]))
            {
                arrayGuildRole.Add(lstTmp[i]);
            }
        }
        return arrayGuildRole;
    }

    private bool IsContainMecenary(IcRole role)
    {
        // Null is reported as contained, so null entries are filtered out of the mercenary list.
        if (null == role)
        {
            return true;
        }
        if (null != (CGameWorld.GetGuildDataManage().FindMyMecenary(role.m_iDataId)))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Formation members come first in slot order, followed by all other servants by level. There
    /// is no ZhuZhan special case here.
    /// </summary>
    public List<CBaseCreature> GetBasecreatureListByLvl()
    {
        List<IcRole> lstAll = CGameWorld.MainRole().GetServantRoleList(true);

        List<CBaseCreature> lstTmp = new List<CBaseCreature>();

        //主将放在第一位
        for (int i = 0; i < ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT; ++i)
        {
            IcRole pHelpRole = CGameWorld.MainRole().GetZhenServant(i);
            if (null != pHelpRole)
            {
                lstTmp.Add(pHelpRole);
            }
        }


        for (int i = 0; i < lstAll.Count; ++i)
        {
            if (!CGameWorld.MainRole().IsZhenServant(lstAll[i]))
            {
                lstTmp.Add(lstAll[i]);
            }
        }

        return lstTmp;
    }

    public int GetServantListByAttr(out List<IcRoleInfo> pList)
    {
        // Starts from the role manager's list for metier 0. The out list is rebuilt in this order:
        // formation roles, then owned roles outside the formation sorted by Compare, then unowned
        // entries sorted by debris.
        pList = CGameWorld.GetRoleManager().GetServantListByMetire(0);

        List<CBaseCreature> iArray = new List<CBaseCreature>();
        List<IcRoleInfo> arryNotHave = new List<IcRoleInfo>();
        CBaseCreature pRole = null;

        for (int i = 0; i < pList.Count; ++i)
        {
            pRole = FindServantByTypeId(pList[i].GetTypeId());
            if (null != pRole)
            {
                if (pRole.m_iZhenIndex < 0)
                {
                    iArray.Add(pRole);
                }
            }
            else
            {
                arryNotHave.Add(pList[i]);
            }
        }
        iArray.Sort(Compare);
        arryNotHave.Sort(CDebrisManage.CompareByDebris);


        int iIndex = 0;
        //主将放在第一位
        for (int i = 0; i < ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT; ++i)
        {
            pRole = GetZhenServant(i);
            if (null != pRole)
            {
                // Formation members are inserted at the front in slot order. iIndex moves so they
                // keep that order.
                iArray.Insert(iIndex, pRole);
                ++iIndex;
            }
        }
        pList.Clear();
        for (int i = 0; i < iArray.Count; ++i)
        {
            if (null != iArray[i] && null != iArray[i].GetRoleInfo())
            {
                pList.Add(iArray[i].GetRoleInfo());
            }
        }

        for (int i = 0; i < arryNotHave.Count; ++i)
        {
            pList.Add(arryNotHave[i]);
        }

        // The returned count is the number of owned entries, formation members included. Callers
        // can use it as the boundary between owned and unowned entries in pList.
        return iArray.Count;
    }

    public int GetItemListByDebris(out List<CIsItem> pList)
    {
        // Each weapon is sorted into one of three groups: skipped, when its servant already wields
        // a weapon of that metier or the backpack holds one; listed, when the servant exists
        // without one; or placed in the not-have group, when the servant is missing.
        pList = CGameWorld.GetItemManager().GetZSWeaponItems();

        List<CIsItem> iArray = new List<CIsItem>();
        List<CIsItem> arryNotHave = new List<CIsItem>();

        CBaseCreature pRole = null;
        for (int i = 0; i < pList.Count; ++i)
        {
            pRole = FindServantByTypeId(pList[i].m_iMetier);
            if (null != pRole)
            {
                CIsObject wpn = pRole.GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Weapon);
                if (null != wpn && wpn.m_pItem.m_iMetier == pList[i].m_iMetier)
                {
                    continue;
                }
                else if (null != m_pBackPack.QueryItemByMetier(pList[i].m_iMetier))
                {
                    continue;
                }
                else
                {
                    iArray.Add(pList[i]);
                }   
            }
            else
            {
                arryNotHave.Add(pList[i]);
            }
        }

        iArray.Sort(CDebrisManage.CompareByDebris);

        pList.Clear();
        for (int i = 0; i < iArray.Count; ++i)
        {
            pList.Add(iArray[i]);
        }

        for (int i = 0; i < arryNotHave.Count; ++i)
        {
            pList.Add(arryNotHave[i]);
        }

        // The result is the number of weapons in the first group, which comes before the not-have
        // group in pList.
        return iArray.Count;
    }

    public IcRole GetServant(long roleId)
    {
        IcRole role;
        // TryGetValue leaves role null when the id is absent.
        m_servants.TryGetValue(roleId, out role);
        return role;
    }

    public IcRole GetServantByDataId(int dataId)
    {
        // This is a linear scan. When several servants share a data id, the first in enumeration
        // order wins.
        foreach (IcRole data in m_servants.Values)
        {
            if (null != data)
            {
                if (data.m_iDataId == dataId)
                {
                    return data;
                }
            }
        }

        return null;
    }

    public IcRole FindServantByTypeId(int iTypeId)      // 查找伙伴，考虑转生
    {
        // Ids 1001–1003 are moved up by 210 before the comparison with GetServantTypeId; for
        // example, 1002 is looked up as 1212.
        if (1001 <= iTypeId && 1003 >= iTypeId)       // 特殊京剧转生职业
        {
            iTypeId += 210;
        }
        foreach (IcRole data in m_servants.Values)
        {
            if (null != data)
            {
                if (data.GetServantTypeId() == iTypeId)
                {
                    return data;
                }
            }
        }

        return null;
    }

    public void RemoveServant(IcRole role)
    {
        if (null != role)
        {
            if (m_bornServant == role)
            {
                m_bornServant = null;
            }
            // SetZhenServant ignores an out-of-range index, so for a role outside the formation
            // (index -1) this step does nothing. For a placed role it empties the slot and removes
            // the help bonus.
            SetZhenServant(role.m_iZhenIndex, null);
            role.m_iZhenIndex = -1;
            m_servants.Remove(role.GetId());
        }
    }

    public void RemoveServantByTypeId(IcRole role)
    {
        if (null != role)
        {
            if (m_bornServant == role)
            {
                m_bornServant = null;
            }

            SetZhenServant(role.m_iZhenIndex, null);
            role.m_iZhenIndex = -1;

            // Removes the first entry with the same m_iBornTypeId, which may be a different object
            // from role. The return right after Remove ensures the dictionary is not enumerated
            // again after it changed.
            foreach (IcRole servant in m_servants.Values)
            {
                if (null != servant)
                {
                    if (servant.m_iBornTypeId == role.m_iBornTypeId)
                    {
                        m_servants.Remove(servant.GetId());
                        return;
                    }
                }
            }

        }
    }

    public IcRole RemoveServant(int iRoleId)
    {
        IcRole role = null;
        // The int id is widened to the long key. A miss returns null and changes nothing.
        if (m_servants.TryGetValue(iRoleId, out role))
        {
            RemoveServant(role);

            return role;
        }

        return null;
    }

    public bool IsServant(IcRole role)
    {
        if (null != role)
        {
            return m_servants.ContainsKey(role.GetId());
        }

        return false;
    }

    /// <summary>
    /// Matches by data id, unlike the reference overload that uses the dictionary key.
    /// </summary>
    public bool IsServant(int iDataid)
    {
        foreach (IcRole info in m_servants.Values)
        {
            if(null != info){
                if (info.m_iDataId == iDataid)
                {
                    return true;
                }
             }
        }

        return false;
    }

    public void ClearAll()
    {
        // Clears player info first, then the roster, formation and help slots.
        ClearInfo();
        ClearAllServant();
    }

    private void ClearInfo()
    {
        m_iGuildId = 0;
        m_iEnemyGuildId = 0;
        guildName = string.Empty;
        m_iGuildZhiWei = 0;
        m_iGuildQiZhi = 0;
        m_iJunXianId = 0;
        m_iZhenIndex = -1;

        // A new zeroed array replaces the old one, so every save attribute reads 0 until the
        // server resends it.
        m_saveAttr = null;
        m_saveAttr = new int[(int)ESaveAttrType.ESaveType_Max];
    }

    private void ClearAllServant()
    {
        // The fight list is not cleared here; InitZhenFigthServants rebuilds it from the
        // formation.
        m_bornServant = null;
        m_servants.Clear();
        for (int i = 0; i < (int)ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT; ++i)
        {
            m_zhenServants[i] = null;
            m_pHelpServant[i] = null;
        }
    }

    public void CopySnapShotToServants()
    {
        foreach (IcRole role in m_servants.Values)
        {
            if (null != role)
            {
                // Every servant takes the player's server position. The player's hp is then copied
                // onto the controlled fight role, which must exist.
                role.m_serverPositionX = this.m_serverPositionX;
                role.m_serverPositionZ = this.m_serverPositionZ;
            }
        }

        int hp = GetAttr((int)eRoleAttr.eRA_hp);
        CGameWorld.FightRole().SetAttr((int)eRoleAttr.eRA_hp, hp);
    }

    public IcRole InitBornServant()
    {
        // Creates a servant of the player's own type with a fresh app id, makes it the born
        // servant and places it in formation slot 0.
        long roleId = CGameWorld.GetApp().CreateId();
        IcRole role = CGameWorld.GetRoleManager().CreateServant(GetTypeId(), roleId, 0);

        if (null != role)
        {
            SetBornServant(role);
            SetZhenServant(0, role);
        }

        return role;
    }

    public void InitOtherFightServantForOfflineTest()
    {
        int[] ids = CGameWorld.GetGameHandler().m_offlineTestServants;
        if (null == ids)
        {
            return;
        }

        // Slot i takes ids[i - 1], starting from slot 1. The loop stops at whichever runs out
        // first, so one id fills only slot 1.
        for (int i = 1; i < m_zhenServants.Length && i - 1 < ids.Length; ++i)
        {
            int typeId = ids[i - 1];
            long roleId = CGameWorld.GetApp().CreateId();
            IcRole role = CGameWorld.GetRoleManager().CreateServant(typeId, roleId, 0);

            if (null != role)
            {
                SetZhenServant(i, role);
            }
        }
    }

    public void LogServants()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(GetLogName() + " servants:");
        foreach (IcRole servant in m_servants.Values)
        {
            if (null != servant)
            {
                sb.AppendLine(string.Format("{0} {1}", servant.GetLogName(), m_bornServant == servant ? ", bornServant" : string.Empty));
            }
        }
    }

    /// <summary>
    /// The born servant, unknown data ids and dead servants return null without sending. Otherwise
    /// only the change request is sent; the fight list itself is not changed here.
    /// </summary>
    public IcRole ChangeFightChong(int iDataId)
    {
        if (null != m_bornServant && m_bornServant.m_iDataId == iDataId)
        {
            return null;
        }
        IcRole pServant = GetServantByDataId(iDataId);
        if (null == pServant)
        {
            return null;
        }
        if (!pServant.IsAlive())
        {
            return null;
        }

        CGameWorld.GetRoleManager().SendChangeFightServant(iDataId);
        return pServant;
    }

    public IcRole FindZhenServantType(int iType)
    {
        for (int i = 0; i < (int)ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT; ++i)
        {
            // Compares GetServantTypeId, which AddZhenServant uses to reject a second copy of the
            // same type.
            if (m_zhenServants[i] != null && m_zhenServants[i].GetServantTypeId() == iType)
            {
                return m_zhenServants[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Validates and then sends a formation request: the player header, the ZhenServant command,
    /// the data id and the slot index byte. The local formation is not changed; that happens when
    /// the server's answer is applied through SetZhenServant. A negative index is allowed only
    /// while some slot is still empty.
    /// </summary>
    public bool AddZhenServant(IcRole pRole, int iIndex = -1)
    {
        if (iIndex >= ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT)
        {
            return false;
        }

        if (null != FindZhenServantType(pRole.GetTypeId()))
        {
            IcMessageQueue.PushMessage(Language.Get("TextSameHero"));

            return false;
        }

        if (pRole.m_iZhenIndex >= 0)
        {
            return false;
        }

        if (iIndex < 0 && IsFullZhenServant())
        {
            return false;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort(1013);
                packet.WriteByte((int)EPlayerCmd.EPlayerCmd_ZhenServant);
                packet.WriteInt(pRole.m_iDataId);
                packet.WriteByte((sbyte)iIndex);

                if (net.Send(packet))
                {
                    // Filling slot 2 or higher triggers a recheck of UI tasks such as the BeiZhan
                    // check in CheckIsFinishedUI.
                    if (iIndex > 1)
                    {
                        CGameWorld.GetTaskManager().CheckFinishedUITask();
                    }
                    // A ZhuZhan servant moved into the formation stops being the ZhuZhan servant,
                    // and the stored preference is reset to 0.
                    if (null != m_pNowZhuZhan && m_pNowZhuZhan == pRole)
                    {
                        MyZhuZhanServant = 0;
                        m_pNowZhuZhan = null;
                    }
                    return true;
                }
            }
        }

        return false;
    }

    public bool SendRemoveZhenServant(sbyte iIndex)
    {
        // Nothing is sent for an empty or invalid slot. The return value is Send's result.
        if (null == CGameWorld.MainRole().GetZhenServant(iIndex))
        {
            return false;
        }
        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort(1013);
                packet.WriteByte((int)EPlayerCmd.EPlayerCmd_NoZhenServant);
                packet.WriteByte(iIndex);
                return net.Send(packet);
            }
        }
        return false;
    }

    /// <summary>
    /// Compares GetTypeId, not GetServantTypeId, so the 1001–1003 remapping in FindServantByTypeId
    /// does not apply here.
    /// </summary>
    public List<IcRole> GetServantListByTypeId(int iTypeId)
    {
        List<IcRole> rsList = new List<IcRole>();
        foreach (IcRole data in m_servants.Values)
        {
            if (null != data)
            {
                if (data.GetTypeId() == iTypeId)
                {
                    rsList.Add(data);
                }
            }
        }
        return rsList;
    }

    public int GetServantNumByTypeId(int iTypeId)
    {
        List<IcRole> rsList = new List<IcRole>();
        rsList = GetServantListByTypeId(iTypeId);
        return rsList.Count;
    }

    /// <summary>
    /// Sums combat power over every servant in the roster.
    /// </summary>
    public int GetAllJiangSumZhanLi()
    {
        int iAllZhanLi = 0;
        foreach (IcRole servant in m_servants.Values)
        {
            iAllZhanLi += servant.GetZhanLi();
        }
        return iAllZhanLi;
    }

    /// <summary>
    /// Sums combat power over the filled formation slots only; GetPlunderIndex uses this value.
    /// </summary>
    public int GetAllZhanLi()
    {
        int iAllZhanLi = 0;
        for (int i = 0; i < (int)ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT; ++i)
        {
            if (m_zhenServants[i] != null)
            {
                iAllZhanLi += m_zhenServants[i].GetZhanLi();
            }
        }
        return iAllZhanLi;
    }

    /// <summary>
    /// Reads the main role's JunxianSkill save attribute, two decimal digits per skill, and adds 1
    /// so that a stored 0 means level 1. For example, 20507 at index 1 gives 20507 / 100 = 205, 205
    /// % 100 = 5, and a level of 6. Indexes outside 0–4 return -1.
    /// </summary>
    public int GetJunXianSkillLvl(int index)
    {
        if (index < 0 || index > 4)
            return -1;
        int inum = 1;
        for (int i = 0; i < index; ++i)
        {
            inum *= 100;
        }
        int iLevel = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrType.ESaveType_JunxianSkill);
        int ilv = (iLevel / inum) % 100;
        return (ilv + 1);
    }


    public int GetDoEven(int iDayIndex, int index)
    {
        int iReturn = 0;
        // Only the Power, RongZlian and Exploit attributes are decoded. Any other attribute gives
        // 0.
        if (iDayIndex == (int)ESaveAttrType.ESaveType_Power ||
            iDayIndex == (int)ESaveAttrType.ESaveType_RongZlian ||
            iDayIndex == (int)ESaveAttrType.ESaveType_Exploit)
        {
            if (index < 0 || index > (int)eEvenNum.enEvenNum_9)
            {
                return 0;
            }

            int iVarDec = 1;    // 1  10 100 1000 
            for (int i = 0; i < index; ++i)
            {
                iVarDec *= ((int)eEvenNum.enEvenNum_10);
            }

            // The value is widened to long before dividing; the digit at position index is
            // returned. For example, 4720 at index 1 gives 472 % 10 = 2.
            long iPlayer = GetSaveAttr(iDayIndex);

            iReturn = (int)((iPlayer / iVarDec) % ((int)eEvenNum.enEvenNum_10));
        }
        return iReturn;
    }

    public bool IsAllFightServantsLoaded()
    {
        // An empty list counts as not loaded.
        if (m_fightServants.Count < 1)
        {
            return false;
        }
        // Index 0 is skipped, so only the other fight servants must exist; null entries are
        // ignored.
        for (int i = 1; i < m_fightServants.Count; i++)
        {
            IcRole pServant = m_fightServants[i];
            if (null == pServant)
            {   
                continue;
            }
            if (!pServant.IsExist())
            {
                return false;
            }
        }
        return true;
    }

    public void InitZhenFigthServants()
    {
        // Rebuilds the fight list in slot order from the filled formation slots. Each added role
        // gets IsFightServant set.
        ClearFightServant();
        for (int i = 0; i < ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT; ++i)
        {
            if (null != m_zhenServants[i])
            {
                AddServantToFightList(m_zhenServants[i]);
            }
        }
    }
    public void AddFightServantEnterMap()
    {
        if (m_fightServants.Count < 1)
        {
            return;
        }
        // Index 0 is skipped; each other servant is registered with the role manager and starts
        // with auto-fight off.
        for (int i = 1; i < m_fightServants.Count; ++i)
        {
            if (null != m_fightServants[i])
            {
                CGameWorld.GetRoleManager().AddRole(m_fightServants[i]);
                m_fightServants[i].SetAutoFight(false);
            }
        }
    }

    // 出战佣兵的进入初始化
    public void InitAllFightServantHp(CBaseMap pMap)
    {
        // Resurrects everyone first, then sets hp to the maximum. On YuanZheng maps hp is scaled
        // by the servant's stored percentage, multiplying before dividing; for example, max 5000
        // at 40 gives 5000 * 40 / 100 = 2000. A stored percentage of 0 leaves the servant alive
        // with 0 hp.
        if (null == pMap || m_fightServants.Count < 1)
        {
            return;
        }

        bool bYuanZhengMap = pMap.IsYuanZhengMap();

        CGameWorld.MainRole().ResurrectAll();
        for (int i = 0; i < m_fightServants.Count; ++i)
        {
            if (null != m_fightServants[i])
            {
                int iMaxHp = m_fightServants[i].GetValidAttr((int)eRoleAttr.eRA_maxhp);
                if (bYuanZhengMap)
                {
                    iMaxHp *= m_fightServants[i].m_iYzHpPercentage;
                    iMaxHp /= 100;
                }
                m_fightServants[i].SetAttr((int)eRoleAttr.eRA_hp, iMaxHp);
            }
        }
    }

    public void ResetAllFightServantSkillCoolDown()
    {
        for (int i = 0; i < m_fightServants.Count; ++i)
        {
            if (null != m_fightServants[i])
            {
                // Clears skill cooldowns on every non-null fight servant, alive or not.
                m_fightServants[i].ClearSkillCoolDown();
            }
        }
    }

    public void ClearFightServant()
    {
        m_fightServants.Clear();
    }

    public void AddServantToFightList(IcRole pServant)
    {
        if (null == pServant)
        {
            return;
        }
        // Adding the same role twice creates two entries in the list.
        m_fightServants.Add(pServant);
        pServant.IsFightServant = true;
    }

    public void RemoveServantToFightList(IcRole pServant)
    {
        if (null == pServant)
        {
            return;
        }
        // List.Remove drops only the first occurrence. The flag is cleared even if the role was
        // not in the list.
        m_fightServants.Remove(pServant);
        pServant.IsFightServant = false;
    }

    public bool GetFightServantIndex(IcRole role, out int index)
    {
        // index stays -1 when the role is absent or null.
        index = -1;
        if (null == role)
        {
            return false;
        }
        for (int i = 0; i < m_fightServants.Count; ++i)
        {
            if (null != m_fightServants[i])
            {
                if (role == m_fightServants[i])
                {
                    index = i;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Finds the role at position efp, counting the controlled fight role first. Among the others,
    /// one with strictly higher valid hp replaces the current pick. For example, candidates with
    /// 800 and 1200 hp give the 1200 one, and on equal hp the earlier candidate stays. The fight
    /// role must not be null.
    /// </summary>
    public IcRole GetFightPosition(eFightPosition efp, bool mustAlive = true)
    {
        IcRole pRole = null;
        IcRole pFight = CGameWorld.FightRole();
        if (pFight.GetFightPosition() == efp)
        {
            if (!mustAlive || pFight.IsAlive())
            {
                pRole = pFight;
            }
        }
        for (int i = 0, loopCount = m_fightServants.Count; i < loopCount; i = i + 1)
        {
            IcRole pFightServant = m_fightServants[i];
            if (null == pFightServant || pFightServant == pFight  || (mustAlive && !pFightServant.IsAlive()))
            {
                continue;
            }

            if (pFightServant.GetFightPosition() == efp)
            {
                if (null == pRole)
                {
                    pRole = pFightServant;
                }
                else
                {
                    if (pRole.GetValidAttr((int)eRoleAttr.eRA_hp) < pFightServant.GetValidAttr((int)eRoleAttr.eRA_hp))
                    {
                        pRole = pFightServant;
                    }
                }
            }
        }

        return pRole;
    }

    public IcRole GetFightServant(int idx)
    {
        // Bounds are checked against the current list size.
        if (idx < 0 || idx >= m_fightServants.Count)
        {
            return null;
        }
        return m_fightServants[idx];
    }

    public IcRole GetAliveFightServant()
    {
        for (int i = 0; i < m_fightServants.Count; ++i)
        {
            // Returns the first living fight servant in list order, or null.
            if (null != m_fightServants[i] && m_fightServants[i].IsAlive())
            {
                return m_fightServants[i];
            }
        }
        return null;
    }

    public void SetAutoFightServant(bool bAuto)
    {
        for (int i = 0; i < m_fightServants.Count; ++i)
        {
            // Dead servants are left unchanged here, unlike SetFightServantAutoFight.
            if (null != m_fightServants[i] && m_fightServants[i].IsAlive())
            {
                m_fightServants[i].SetAutoFight(bAuto);
            }
        }
    }
    #endregion

    #region 远征
    /// <summary>
    /// Monster hp per stage. Reads and sends always use 16 entries, while SetYuanZhengMonsterHp
    /// limits indexes by YUANZHENG_MAX_GUANQIA.
    /// </summary>
    public int[] m_iYuanZhengMoseHp = new int[16];
    public void ReadYuanZhengMonsterHp(CG_CmdPacket pPacket)
    {
        // Zeroes every entry and then reads 16 ints in order.
        ClearYuanZhengMonsterHp();
        for (int i = 0; i < 16; ++i)
        {
            m_iYuanZhengMoseHp[i] = pPacket.ReadInt();
        }
    }

    public void ClearYuanZhengMonsterHp()
    {
        for (int i = 0; i < 16; ++i)
        {
            m_iYuanZhengMoseHp[i] = 0;
        }
    }

    public void ReadAllServantYuanZhengHp(CG_CmdPacket pPacket)
    {
        // Every servant's percentage is reset first, so servants missing from the packet end at 0.
        ClearYuanZhengAllServantHp();
        // The packet is a run of (int data id, sbyte percent) pairs ending at data id 0. Pairs for
        // unknown data ids are read and dropped.
        while (true)
        {
            int ServanetDataId = pPacket.ReadInt();
            if (0 == ServanetDataId)
            {
                break;
            }
            sbyte iZhenduanHp = pPacket.ReadSByte();

            IcRole pServant = GetServantByDataId(ServanetDataId);
            if (null != pServant)
            {
                pServant.m_iYzHpPercentage = iZhenduanHp;
            }
        }
        // The trailing value packs the helper as data id * 1000 + percent; for example, 123045
        // means data id 123 at 45%. It is stored raw in the YuanZhengHelp save attribute.
        int iHelpDataId = pPacket.ReadInt();
        {
            SetSaveAttr((int)ESaveAttrType.ESaveType_YuanZhengHelp, iHelpDataId);
        }
        IcRole pMecenary = CGameWorld.GetGuildDataManage().m_pYuanZhengMecenary;
        // If the cached mercenary is not the one named, the cached reference is dropped instead of
        // being updated.
        if (null != pMecenary && (iHelpDataId / 1000) == pMecenary.m_iDataId)
        {
            pMecenary.m_iYzHpPercentage = (sbyte)(iHelpDataId % 1000);
        }
        else
        {
            CGameWorld.GetGuildDataManage().m_pYuanZhengMecenary = null;
        }
    }

    public void ClearYuanZhengAllServantHp()
    {
        foreach (IcRole pRole in m_servants.Values)
        {
            if (null != pRole)
            {  
                pRole.m_iYzHpPercentage = 0;
            }
        }
    }

    public List<IcRole> m_pYuanZhengHero = new List<IcRole>();
    /// <summary>
    /// Called before the hero list is refilled; SendYuanZhengEnd reports whatever the list holds.
    /// </summary>
    public void ClearYuanZhengHero()
    {
        m_pYuanZhengHero.Clear();
    }

    public void AddYuanZhengHero(IcRole pHero)
    {
        if (null == pHero)
        {
            return;
        }
        // A hero is added only while the count is at most 6, so the list can reach 7 entries.
        if (6 < m_pYuanZhengHero.Count)
        {
            return;
        }
        m_pYuanZhengHero.Add(pHero); 
    }

    public void SetYuanZhengMonsterHp(int iIndex, int iHp)
    {
        if (iIndex < 0 || iIndex >= (int)SMapConstDefine.YUANZHENG_MAX_GUANQIA)
        {
            return;
        }
        // Negative hp is stored as 0.
        if (iHp < 0)
        {
            iHp = 0;
        }
        m_iYuanZhengMoseHp[iIndex] = iHp;

    }

    public bool CheckCanYuanZheng()
    {  
        // The YuanZheng save attribute is the current box index and must lie in [0,
        // YUANZHENG_MAX_BOX).
        int iIndex = GetSaveAttr((int)ESaveAttrType.ESaveType_YuanZheng);
        if (iIndex < 0 || iIndex >= (int)SMapConstDefine.YUANZHENG_MAX_BOX)
        {
            return false;
        }
        // At least 2 empty bag slots are required; with fewer, the full-bag tip is shown.
        if (GetEmptyItemCount() < 2)
        {

            if (null != IcCommonUIManager.Instance.TextEffectUIManage)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "activitypanel", EMaterialDefault.EMD_Back);
            }
            return false;
        }
        if (iIndex >= (int)SMapConstDefine.YUANZHENG_MAX_BOX)
        {
            IcMessageBox.ShowMessage(Language.Get("IsYuanZhengMax"));
            return false;
        }
        stYuanZhengAward pAward = CGameWorld.GetTrialManager().GetYuanZhengAward(iIndex);
        if (null != pAward)
        {
            int iMain = CGameWorld.MainRole().GetLevel();
      
            // A level below the award's minimum only shows a message; the method still returns
            // true.
            if (iMain < pAward.m_iMinLvl)
            {
                IcMessageBox.ShowMessage(string.Format(Language.Get("FormatShiLianNeed"), pAward.m_iMinLvl));
            }
        }
        return true;
    }
    #endregion

    #region 远征结束通知
    public void SendYuanZhengEnd(int iLvl, bool bWin)
    {
        // Nothing is sent without at least one hero.
        if (m_pYuanZhengHero.Count < 1)
        {
            return;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort(977);
                // Layout: the header, the YuanZheng command, the level byte, the win byte and the
                // hero count, then per hero the data id. A win adds a hp-percent byte per hero,
                // and a loss appends 16 monster hp ints after the heroes.
                packet.WriteByte((int)EMiJingCmd.EMiJingCmd_YuanZheng);

                packet.WriteByte((sbyte)iLvl);
                packet.WriteByte((sbyte)(bWin ? 1 : 0));
                packet.WriteByte((sbyte)m_pYuanZhengHero.Count);

                for (int i = 0; i < m_pYuanZhengHero.Count; i = i + 1)
                {
                    packet.WriteInt(m_pYuanZhengHero[i].m_iDataId);
                    if (bWin)
                    {
                        int maxValue = m_pYuanZhengHero[i].GetValidAttr((int)eRoleAttr.eRA_maxhp);
                        int hp = m_pYuanZhengHero[i].GetAttr((int)eRoleAttr.eRA_hp);
                        // The percentage is current hp * 100 / max, clamped to 0–100. For example,
                        // 750 of 3000 gives 25. It is kept on the hero for the next
                        // InitAllFightServantHp.
                        m_pYuanZhengHero[i].m_iYzHpPercentage = (sbyte)Mathf.Clamp(hp * 100 / maxValue, 0, 100);
                        IcLog.Log(string.Format("<color=yellow> 远征数据日志： {0} hp = {1} </color>", m_pYuanZhengHero[i].GetName(), m_pYuanZhengHero[i].m_iYzHpPercentage));
                        packet.WriteByte(m_pYuanZhengHero[i].m_iYzHpPercentage);
                    }
                    else
                    {
                        // A loss zeroes each hero's stored percentage without sending one.
                        m_pYuanZhengHero[i].m_iYzHpPercentage = 0;
                    }
                }
                if (!bWin)
                {
                    for (int i = 0; i < 16; ++i)
                    {
                        packet.WriteInt(m_iYuanZhengMoseHp[i]);
                    }
                }

                // The end wait starts only after a successful send.
                if (net.Send(packet))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeYuanZhengEnd);
                }
            }
        }
    }
    #endregion

    #region 猎魔相关
    public void ReadUpdateMijng(CG_CmdPacket cmd)
    {
        // A short count is followed by that many (short id, short state) pairs.
        int nCount = cmd.ReadShort();

        for (int i = 0; i < nCount; ++i)
        {
            int iId = cmd.ReadShort();
            int iState = cmd.ReadShort();
            AddMijing(iId, iState);
        }
    }

    public stMiJingPlayer AddMijing(int iId, int iState)
    {
        // A fresh record replaces any existing entry for the id, so older fields such as
        // iNowFightIndex are lost.
        stMiJingPlayer pMiJIng = new stMiJingPlayer();
        pMiJIng.iState = iState;
        pMiJIng.pMiJingInfo = CGameWorld.GetRoleManager().FindMiJing(iId);

        m_oAllMiJing[iId] = pMiJIng;

        return pMiJIng;
    }

    public stMiJingPlayer FindMiJing(int iId)
    {
        stMiJingPlayer pJing = null;
        m_oAllMiJing.TryGetValue(iId, out pJing);

        return pJing;
    }

    public void UpdateMijingOne(CG_CmdPacket cmd)   // 猎魔通知更新
    {
        // An unknown id gets a new record first. The state is then passed to SetCheckEven even on
        // a new record.
        int iId = cmd.ReadShort();
        int iState = cmd.ReadShort();

        stMiJingPlayer pJing = FindMiJing(iId);
        if (null == pJing)
        {
            pJing = AddMijing(iId, iState);
        }
        pJing.SetCheckEven(iState);

        // The fight index is the base-2 logarithm of the state, truncated to an int.
        pJing.iNowFightIndex = (int)Mathf.Log(iState, 2);   
    }

    private Dictionary<int, stMiJingPlayer> m_oAllMiJing = new Dictionary<int, stMiJingPlayer>();
    #endregion

    #region 掠夺
    public int GetPlunderIndex(int iZhanLi)
    {
        // Compares the player's formation power with the target's. Equal or lower gives Cheap, a
        // lead of under 6000 gives Normal, and more gives Victory. For example, 20000 against
        // 15000 is under 21000, so Normal.
        int iAllZhanLi = GetAllZhanLi();

        if (iAllZhanLi <= iZhanLi)
        {
            return (int)eFortunePlunderType.eFPT_Cheap;
        }

        if (iAllZhanLi < iZhanLi + 6000)
        {
            return (int)eFortunePlunderType.eFPT_Normal;
        }

        return (int)eFortunePlunderType.eFPT_Victory;
    }
    #endregion

    public string m_strPromotionId = string.Empty;

    #region 主将 佣兵 经验处理

	public int GetCanAddMaxExp(CBaseCreature pServant)
    {
        // Returns the experience a servant can still gain before matching the born servant's level
        // and current experience. A missing servant or born servant gives 0.
        if (null == pServant || null == m_bornServant)
        {
            return 0;
        }

        int iMainLvl = m_bornServant.GetAttr((int)eRoleAttr.eRA_level);
        int iFightLvl = pServant.GetAttr((int)eRoleAttr.eRA_level);

        int iReturn = 0;
        if (iMainLvl > iFightLvl)
        {
            // Lower-level servant: the rest of its current level, plus every full level between
            // them, plus the born servant's current experience. For example, main level 5 with 30
            // exp and servant level 3 with 10 exp give GetLevelExe(3) - 10 + GetLevelExe(4) + 30.
            iReturn = CGameWorld.GetRoleManager().GetLevelExe(iFightLvl) - pServant.GetAttr((int)eRoleAttr.eRA_NowExe);

            for (int i = (iFightLvl + 1); i < iMainLvl; i++)
            {
                iReturn += CGameWorld.GetRoleManager().GetLevelExe(i);
            }

            iReturn += m_bornServant.GetAttr((int)eRoleAttr.eRA_NowExe);
        }
        else if (iMainLvl == iFightLvl)
        {
            // At the same level only the experience difference remains. A servant above the main
            // level falls through with 0.
            iReturn = m_bornServant.GetAttr((int)eRoleAttr.eRA_NowExe) - pServant.GetAttr((int)eRoleAttr.eRA_NowExe);
        }

        if (iReturn < 0)
        {
            iReturn = 0;
        }
        return iReturn;
    }

    #endregion

    #region 每日奖励
    /// <summary>
    /// Checks are run in order: day index in range, day reached (the SignNum save attribute modulo
    /// 100 is the highest signed day), not yet claimed, and award data present. The bag check runs
    /// only when message is true, so silent calls pass even with a full bag.
    /// </summary>
    public bool TryDayAward(int dayIndex, bool message = false)
    {
        if (dayIndex < (int)EDayAward.EDayAward_Day || dayIndex > (int)EDayAward.EDayAward_Max)
        {
            return false;
        }

        int iDayMax = GetSaveAttr((int)ESaveAttrType.ESaveType_SignNum) % 100;
        if (dayIndex > iDayMax)
        {
            return false;
        }

        if (IsDayAward(dayIndex))
        {
            if (message)
            {
                IcMessageQueue.PushMessage(Language.Get("Day_Award_Already"));
            }
            return false;
        }

        stDayAward pInfo = CGameWorld.GetItemManager().GetDayAward(dayIndex);
        if (null == pInfo)
        {
            return false;
        }

        // The bag counts as full when empty slots are fewer than either the item rewards or the
        // JiangHun rewards.
        bool isFullBag = ((CGameWorld.MainRole().GetEmptyItemCount() < pInfo.GetAwardTypeCount((int)ETypeAward.ETypeAward_Item)) ||
                        (CGameWorld.MainRole().GetEmptyItemCount() < pInfo.GetAwardTypeCount((int)ETypeAward.ETypeAward_JiangHun)));

        if (message)
        {
            if (null == m_pBackPack || isFullBag)
            {

                if (null != IcCommonUIManager.Instance.TextEffectUIManage)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "libaopanel", EMaterialDefault.EMD_Back);
                }
                return false;
            }
        }
        return true;
    }

    public bool IsDayAward(int dayIndex)
    {
        // Claimed flags are bits of the DayAward save attribute at dayIndex modulo 32; for
        // example, day 3 tests mask 8.
        int idx = dayIndex % 32;
        long el = 1;
        el <<= idx;

        long add = GetSaveAttr((int)ESaveAttrType.ESaveType_DayAward);
        if ((add & el) != 0)
        {
            return true;
        }

        return false;
    }

    public bool IsVipAward(int index)
    {
        // Same bit test as IsDayAward, but on the VIPAward attribute.
        int idx = index % 32;
        long el = 1;
        el <<= idx;
        int add = GetSaveAttr((int)ESaveAttrType.ESaveType_VIPAward);
        if ((add & el) != 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 等级奖励
    /// </summary>
    public bool TryLevelAward(int iIndex, bool message = false)
    {
        // Checks run in order: index range, not yet claimed, award data present, fight role
        // present and level reached. Only message true adds user text and the full-bag check.
        if (iIndex < 0 || iIndex >= (int)EDayAward.EDayAward_Level)
        {
            return false;
        }
        if (IsLevelAward(iIndex))
        {
            if (message)
            {
                IcMessageQueue.PushMessage(Language.Get("Award_Already"));
            }
            return false;
        }

        stLevelAward pInfo = CGameWorld.GetItemManager().GetLvlAward(iIndex);
        if (null == pInfo)
        {
            return false;
        }

        if (null == CGameWorld.FightRole() || CGameWorld.MainRole().GetLevel() < pInfo.m_iNeedLvl)
        {
            if (message)
            {
                IcMessageQueue.PushMessage(Language.Get("Level_Unsatisfied"));
            }

            return false;
        }

        bool isFullBag = ((CGameWorld.MainRole().GetEmptyItemCount() < pInfo.GetAwardTypeCount((int)ETypeAward.ETypeAward_Item)) ||
                    (CGameWorld.MainRole().GetEmptyItemCount() < pInfo.GetAwardTypeCount((int)ETypeAward.ETypeAward_JiangHun)));

        if (message)
        {
            if (null == m_pBackPack || isFullBag)
            {

                if (null != IcCommonUIManager.Instance.TextEffectUIManage)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "libaopanel", EMaterialDefault.EMD_Back);
                }
                return false;
            }
        }
        return true;
    }

    public bool IsLevelAward(int iIndex)
    {
        // Index i is stored at bit i + 1, so index 0 tests mask 2.
        int idx = (iIndex + 1) % 32;
        long el = 1;
        el <<= idx;
        long add = GetSaveAttr((int)ESaveAttrType.ESaveType_LvlAward);
        if ((add & el) != 0)
        {
            return true;
        }
        return false;
    }

    public bool IsContainLevelTip()
    {
        CItemManager pItemManger = CGameWorld.GetItemManager();

        int iLvlAwardMax = pItemManger.GetLvlAwardCount();
        if (iLvlAwardMax < 1)
        {
            return false;
        }

        // Silent TryLevelAward calls skip the bag check, so a level tip appears even with a full
        // bag.
        for (int i = 0; i < iLvlAwardMax; ++i)
        {
            bool bAlready = IsLevelAward(i);
            if (bAlready)
            {
                continue;
            }
            if (CGameWorld.MainRole().TryLevelAward(i))
            {
                return true;
            }
        }

        return false;
    }

    public bool IsContainDailyTip()
    {
        CItemManager pItemManger = CGameWorld.GetItemManager();

        int iDayMax = pItemManger.GetDayAwardCount();
        if (iDayMax < 1)
        {
            return false;
        }
        for (int i = 0; i < iDayMax; ++i)
        {
            // Days are 1-based here, so loop i checks day i + 1.
            bool bAlready = IsDayAward(i + 1);
            if (bAlready)
            {
                continue;
            }
            if (CGameWorld.MainRole().TryDayAward(i + 1))
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region vip

    public int GetFreeFortuneWheelChance()
    {
        stVipLevel pVipWheel = CGameWorld.GetItemManager().GetVipPower(GetVipLv());
        if (null != pVipWheel)
        {
            // Used spins come from digit pair 0 of eVP_UseIndex_0. The free count is the VIP
            // allowance minus that, floored at 0.
            int iHasUse = GetCheckPlayerVarDec((int)eVarPlayer.eVP_UseIndex_0, (int)EVarPlayerDecIndex.EVarPlayer_0);

            return Mathf.Max(0, pVipWheel.m_iZhuanPanNum - iHasUse);
        }

        return 0;
    }

    public int GetFortuneWheelVipLvlLimit()
    {
        // Returns the lowest VIP level whose table grants any wheel spins, or -1 if none does.
        int curVipLvl = -1;

        for (int i = 0; i < (int)EVipLevel.EVipLevel_Max; ++i)
        {
            stVipLevel pWheelVip = CGameWorld.GetItemManager().GetVipPower(i);
            if (null != pWheelVip && pWheelVip.m_iZhuanPanNum > 0)
            {
                curVipLvl = i;
                break;
            }
        }

        return curVipLvl;
    }

    public int GetMaxUseNumByVipLvl(EUseNumType iType)
    {
        // Types before EUseNum_ShiLian or past the maximum give 0, as does a missing VIP row.
        if (iType < EUseNumType.EUseNum_ShiLian || iType >= EUseNumType.EUseNumMax)
        {
            return 0;
        }

        stVipLevel pVip = CGameWorld.GetItemManager().GetVipPower(GetVipLv());
        if (null != pVip){
            return pVip.m_iMaxUseNum[(int)iType];
        }

        return 0;
    }

    #endregion
    #region export or import mapId
    public void CacheDeadSceneId()
    {
        // Keeps the old value when no map is loaded.
        if (null != m_NowMap)
        {
            m_deadSceneId = m_NowMap.m_iId;
        }
    }

    public int GetLevel()
    {
        // The controlled fight role's level is preferred when it is the born servant. Otherwise
        // the born servant's level is used, and only without one the player's own level.
        int iLvl = 1;

        if (null != CGameWorld.FightRole() && CGameWorld.FightRole().m_iDataId == m_iBornServantDataId)
        {
            iLvl = CGameWorld.FightRole().GetAttr((int)eRoleAttr.eRA_level);
        }
        else if (null != GetBornServant())
        {
            iLvl = GetBornServant().GetAttr((int)eRoleAttr.eRA_level);
        }
        else
        {
            iLvl = GetAttr((int)eRoleAttr.eRA_level);
        }
        return iLvl;
    }
    #endregion

    #region target effect

    /// <summary>
    /// The last target passed in. Its outline is removed when the target changes.
    /// </summary>
    IcRole prevTarget;
    public void SetTargetEffect(IcRole pTarget)
    {
        // A new target loses nothing when it is the same object. Passing null removes the previous
        // outline and sets no new one.
        if (prevTarget != pTarget)
        {
            if (null != prevTarget)
            {
                prevTarget.SetOutline(false, Color.red);
            }

            IcRole pMain = CGameWorld.FightRole();

            if (null != pMain)
            {
                // Only targets the fight role can attack get the red outline.
                if (null != pTarget && pTarget.CanAttackBy(pMain))
                {
                    if (!pTarget.IsOutLine())
                    {
                        pTarget.SetOutline(true, Color.red);
                    }
                }

                prevTarget = pTarget;

            }
        }
    }
    #endregion


    #region addplayer bag
    public int GetItemCount(int iTypeId)
    {
        CIsItem pItem = CGameWorld.GetItemManager().Search(iTypeId);
        if (null == pItem)
        {
            return 0;
        }
        // Debris items are counted by the debris manager and all others by the main role's
        // backpack. Unknown type ids give 0.
        if (pItem.m_eType == EIsType.EIS_ITEM_DEBRIS || pItem.m_eType == EIsType.EIS_SEVANT_DEBRIS)
        {
            return CGameWorld.GetDebrisManage().GetDebrisCount(iTypeId);
        }
        else
        {
            return CGameWorld.MainRole().GetBackPack().Count(iTypeId);
        }
    }

    public bool IsHaveSameShowWing(CIsItem pItem)
    {
        if (null == pItem || pItem.m_eType != EIsType.EIS_Wing)
        {
            return false;
        }

        // True when the fight role already wears a wing with the same show type, or the backpack
        // holds one.
        CIsObject pWing = CGameWorld.FightRole().GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Wing);
        if (null != pWing && pWing.QueryItem().m_iShowType == pItem.m_iShowType)
        {
            return true;
        }

        return m_pBackPack.IsHaveSameShowWing(pItem);
    }

    public bool CompoundItem(CIsItem pItem)
    {
        // A free bag slot is checked before the item itself, so a full bag reports an error even
        // for an invalid item.
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return false;
        }

        if (null == pItem)
        {
            return false;
        }

        if (pItem.m_eType != EIsType.EIS_ITEM_DEBRIS)
        {
            return false;
        }

        // The debris's m_iVNum0 names the item it combines into; a wing result is refused when a
        // wing with the same look is owned.
        CIsItem cPiece = CGameWorld.GetItemManager().Search(pItem.m_iVNum0);
        if (cPiece == null)
        {
            return false;
        }
        if (cPiece.m_eType == EIsType.EIS_Wing)
        {
            if (IsHaveSameShowWing(cPiece))
            {
                IcMessageQueue.PushMessage(Language.Get("TextHaveSameWing"));
                return false;
            }
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (null != pNet)
        {
            CG_CmdPacket packet = pNet.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort(1006);
                packet.WriteByte(14);
                packet.WriteInt(pItem.m_iItemID);
                // Returns Send's result; no wait is started.
                return pNet.Send(packet);
            }
        }
        return false;
    }
    #endregion

    #region look palyer
    /// <summary>
    /// Two caches of the same objects, by data id and by name, filled together by
    /// ReadLookPlayerInfo.
    /// </summary>
    private Dictionary<int, stArenaLookData> m_oAllLookPlayer = new Dictionary<int, stArenaLookData>();
    private Dictionary<string, stArenaLookData> m_oAllLookPlayerName = new Dictionary<string, stArenaLookData>();

    /// <summary>
    /// A positive id looks up the id cache and anything else looks up the name cache; a hit is
    /// returned at once. A miss sends a request on LoginNet, with the name only when the id is
    /// below 1, and returns null. The answer arrives through ReadLookPlayerInfo.
    /// </summary>
    public stArenaLookData SendLookPlayerInfo(int iDataId, string szName = "")
    {
        stArenaLookData pData = null;
        if (iDataId > 0)
        {
            if (m_oAllLookPlayer.TryGetValue(iDataId, out pData))
            {
                return pData;
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(szName) && m_oAllLookPlayerName.TryGetValue(szName, out pData))
            {
                return pData;
            }
        }

        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (null != pNet)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (null != pPacket)
            {
                pPacket.WriteShort(1102);
                pPacket.WriteByte((int)EConfigCmd.EConfigCmd_LookPlayer);
                pPacket.WriteInt(iDataId);
                if (iDataId < 1)
                {
                    pPacket.WriteString(szName);
                }
                pNet.Send(pPacket);
            }
        }
        // The wait starts even when no packet could be sent.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena);
        return null;
    }

    public void ReadLookPlayerInfo(CG_CmdPacket pPacket)
    {
        if (null == pPacket)
        {
            return;
        }
        stArenaLookData pInfo = new stArenaLookData();
        pInfo.ReadInfo(pPacket);

        // Dictionary.Add throws ArgumentException when the id or name is already cached. Clear
        // with ClearLookPlayerInfo before the same player is read again.
        m_oAllLookPlayer.Add(pInfo.m_iDataId, pInfo);
        m_oAllLookPlayerName.Add(pInfo.m_szName, pInfo);

        if (null != IcCommonUIManager.Instance.ArenaPanelManage)
        {
            IcCommonUIManager.Instance.ArenaPanelManage.ShowLookPlayerUI(pInfo);
        }
        if (null != IcCommonUIManager.Instance.RankingPanelManage)
        {
            IcCommonUIManager.Instance.RankingPanelManage.ShowLookPlayerUI(pInfo);
        }
    }

    public void ClearLookPlayerInfo()
    {
        m_oAllLookPlayer.Clear();
        m_oAllLookPlayerName.Clear();
    }

    public int GetChallengeNum()
    {
        // Digit 8 of the Power attribute is the challenge count. From server hour 20 on, while the
        // Challenge state bit is clear, the VIP maximum is used instead.
        int nIndex = CGameWorld.MainRole().GetDoEven((int)ESaveAttrType.ESaveType_Power, (int)EVarPlayerDecIndex.EVarPlayer_8);

        if (CGameWorld.GetApp().GetServerTime().Hour >= 20 && !CGameWorld.MainRole().IsSaveState( ESaveAttrStateType.ESaveAttrState_Challenge))
        {
            nIndex = CGameWorld.GetItemManager().GetVipMaxNum((int)ESaveAttrType.ESaveType_Power, (int)EVarPlayerDecIndex.EVarPlayer_8);
        }
        return nIndex;
    }
    #endregion

    public int m_iVipLvl;

    public int GetVipLv()
    {
        return m_iVipLvl;
    }

    public string GetAddStringByHelpIndex(int iIndex)
    {
        // Unknown indexes give an empty string.
        string szReturn = null;
        switch (iIndex)
        {
            case (int)eHelpIndex.eAttribute_Hp:
                szReturn = CRoleDefine.GetRoleAttrString((int)eRoleAttr.eRA_maxhp);
                break;
            case (int)eHelpIndex.eAttribute_Defense:
                szReturn = Language.Get("TextDefense");
                break;
            case (int)eHelpIndex.eAttribute_Blast:
                szReturn = Language.Get("TextAttack");
                break;
            default:
                szReturn = string.Empty;
                break;
        }
        return szReturn;
    }

    /// <summary>
    /// Help servant for formation slot i. Its bonus applies to m_zhenServants[i] through
    /// ChangeHelpServant.
    /// </summary>
    public CBaseCreature[] m_pHelpServant = new CBaseCreature[ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT];

    public bool IsHasHelpServant(int dataId)
    {
        IcPlayer playerInfo = CGameWorld.MainRole();

        // Only the first 3 help slots of the main role are searched.
        for (int i = 0; i < 3; ++i)
        {
            if (null != playerInfo.m_pHelpServant[i])
            {
                if (playerInfo.m_pHelpServant[i].m_iDataId == dataId)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public int GetAddValueByHelpIndex(int iIndex)
    {
        // The percentage comes from GetNewEvenNum. HP is max hp times that percent; for example,
        // 10000 at 5 gives 500.
        int ievenNum = GetNewEvenNum(iIndex);
        switch (iIndex)
        {
            case (int)eHelpIndex.eAttribute_Hp:
                return (int)(GetValidAttr((int)eRoleAttr.eRA_maxhp) * ievenNum * 0.01f);
            case (int)eHelpIndex.eAttribute_Defense:
                // Defense and attack average two stats with integer division before scaling. For
                // example, 300 and 201 at 10 give (3000 + 2010) / 2 = 2505, and 2505 * 0.01
                // truncates to 25. Unknown indexes give -1.
                return (int)(((GetValidAttr((int)eRoleAttr.eRA_PhysicalDefense) * ievenNum) +
                    (GetValidAttr((int)eRoleAttr.eRA_MagicDefense) * ievenNum)) / 2 * 0.01f);
            case (int)eHelpIndex.eAttribute_Blast:
                return (int)(((GetValidAttr((int)eRoleAttr.eRA_FormWuli) * ievenNum) +
                    (GetValidAttr((int)eRoleAttr.eRA_FormMofa) * ievenNum)) / 2 * 0.01f);
        }
        return -1;
    }
    /// <summary>
    /// 给将
    /// </summary>
    public bool GiveServantJiang(int iServantId, sbyte iHelpIndex, bool bSend = false)
    {
        // The index must be a valid slot and the servant must exist outside the formation. With
        // bSend only the request is sent, and the local change waits for the server.
        if (iHelpIndex < 0 || iHelpIndex >= ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT)
        {
            return false;
        }
        IcRole pRole = GetServantByDataId(iServantId);
        if (null == pRole || pRole.m_iZhenIndex >= 0)
        {
            return false;
        }
        if (bSend)
        {
            return SendGiveServantJiang(iServantId, iHelpIndex);
        }

        // The servant leaves its old help slot and whoever stood in the new one is taken back
        // before the link and the bonus are set.
        if (pRole.m_iHelpIndex >= 0 && pRole.m_iHelpIndex < ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT)
        {
            GetServantJiang(pRole.m_iHelpIndex);
        }
        // Releasing the target slot first takes its previous helper's bonus off the slot's
        // formation role.
        GetServantJiang(iHelpIndex);
        pRole.m_iHelpIndex = iHelpIndex;
        m_pHelpServant[iHelpIndex] = pRole;
        // The new link is applied to whatever role currently occupies formation slot iHelpIndex.
        InitOneHelpJiang(iHelpIndex, true);
        return true;
    }

    /// <summary>
    /// 取消将
    /// </summary>
    public bool GetServantJiang(int iHelpIndex, bool bSend = false)
    {
        // Returns false for a bad index or an empty slot. With bSend only the request is sent.
        if (iHelpIndex < 0 || iHelpIndex >= ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT)
        {
            return false;
        }
        CBaseCreature pRole = m_pHelpServant[iHelpIndex];
        if (null == pRole)
        {
            return false;
        }
        if (bSend)
        {
            return SendGetServantJiang(iHelpIndex);
        }

        CBaseCreature pRoleMain = m_zhenServants[iHelpIndex];
        if (null != pRoleMain)
        {
            // The bonus is removed before the link is cut, while the formation role is still
            // known.
            pRoleMain.ChangeHelpServant(pRole, false);
        }

        pRole.m_iHelpIndex = -1;
        m_pHelpServant[iHelpIndex] = null;
        return true;
    }

    private bool SendGiveServantJiang(int iServantId, sbyte iHelpIndex)
    {
        // Layout: the player header, the GiveServantJiang command, the servant data id and the
        // slot byte.
        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort(1013);
                packet.WriteByte((int)EPlayerCmd.EPlayerCmd_GiveServantJiang);
                packet.WriteInt(iServantId);
                packet.WriteByte(iHelpIndex);
                return net.Send(packet);
            }
        }
        return false;
    }

    private bool SendGetServantJiang(int iHelpIndex)
    {
        // Layout: the player header, the ChangeServantJiang command and the slot byte.
        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort(1013);
                packet.WriteByte((int)EPlayerCmd.EPlayerCmd_ChangeServantJiang);
                packet.WriteByte((sbyte)iHelpIndex);
                return net.Send(packet);
            }
        }
        return false;
    }

    // 将所有的将归位到武将上
    public void InitAllHelpJiang()
    {
        // Adds the bonus for every slot that has both roles. Calling it while bonuses are already
        // on adds them again.
        for (int i = 0; i < ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT; ++i)
        {
            InitOneHelpJiang(i, true);
        }
    }

    // 将一个将归位到武将上
    public bool InitOneHelpJiang(int iIndex, bool bAdd)
    {
        // Returns true for any valid slot, even when nothing was applied because a role was
        // missing.
        if (iIndex < 0 || iIndex >= ConstantDefineManager.ZHEN_SERVANTS_MAX_COUT)
        {
            return false;
        }
        CBaseCreature pMainRole = m_zhenServants[iIndex];
        if (null != pMainRole)
        {
            CBaseCreature pHelpRole = m_pHelpServant[iIndex];
            if (null != pHelpRole)
            {
                pMainRole.ChangeHelpServant(pHelpRole, bAdd);
            }
        }
        return true;
    }

    #region snapshot	

    public bool ReadSnapShotAsMainRole(CG_CmdPacket pPacket)
    {
        if (null == pPacket)
        {
            return false;
        }

        // Field order: hp, an int that is read only to keep alignment, then the x and z shorts.
        int iHp = pPacket.ReadInt();
        int iLastHp = GetAttr((int)eRoleAttr.eRA_hp);
        SetAttr((int)eRoleAttr.eRA_hp, iHp);

        int iRmb = pPacket.ReadInt();
        m_serverPositionX = pPacket.ReadShort();
        m_serverPositionZ = pPacket.ReadShort();
        // Copies the new position to the servants and the new hp to the fight role.
        CopySnapShotToServants();

        int iAddHp = iHp - iLastHp;
        // The heal number is shown only for gains on maps with id 110 or higher.
        if (iAddHp > 0 && null != CGameWorld.GetMap() && CGameWorld.GetMap().m_iId >= 110)
        {
            CGameWorld.FightRole().AddDamageUIText(eDamageType.AddHp, iAddHp);
        }

        return true;
    }
    #endregion

    #region check container

    public bool ReadMainRoleInitInfo(CG_CmdPacket cmd)
    {
        // The role is removed from the manager under its old id before the id is overwritten, and
        // re-added with AddRole at the end.
        CGameWorld.GetRoleManager().RemoveRole(m_iId);

        m_iId = cmd.ReadInt();

        m_iTypeId = cmd.ReadShort();

        IcRoleInfo pRoleTP = CGameWorld.GetRoleManager().FindCreatureTP(GetTypeId());
        if (null != pRoleTP)
        {
            // Template data is applied before the rest of the fields, so values read afterwards,
            // such as level, override the template.
            Init(pRoleTP);
        }

        m_iDataId = cmd.ReadInt();
        int posX = cmd.ReadShort();
        int posZ = cmd.ReadShort();

        m_initPosition = CGameWorld.GetSceneManager().GetPosition(posX, posZ);
        int iLvl = cmd.ReadShort();
        SetAttr((int)eRoleAttr.eRA_level, iLvl);
        m_name = cmd.ReadString();
        m_iVipLvl = cmd.ReadSByte();

        m_iBornServantDataId = cmd.ReadInt();
        // The weapon byte is read only to keep the packet aligned.
        sbyte pWeapon = cmd.ReadSByte();

        m_iMapId = cmd.ReadShort();
        IcOpActivityData.onlineGiftGetTime = cmd.ReadInt();
        IcOpActivityData.onlineGiftIndex = cmd.ReadSByte();

        CGameWorld.MainRole().m_strPromotionId = cmd.ReadString();
        int iInvited = cmd.ReadSByte();
        CGameWorld.MainRole().m_bInvitedByPromotion = iInvited == 1 ? true : false;
        CGameWorld.MainRole().m_iHuoDongTimeAward = cmd.ReadInt();

        CGameWorld.MainRole().m_i7DayHDEndTime = cmd.ReadInt();

        ChangeRoleGoName();

        CGameWorld.GetRoleManager().AddRole(this);

        if (null != IcCommonUIManager.Instance.GetCityUIManager())
        {
            IcCommonUIManager.Instance.GetCityUIManager().OnCityUiEnable();
        }

        if (null != IcCommonUIManager.Instance.CityHandUIManage)
        {
            IcCommonUIManager.Instance.CityHandUIManage.OnCityHandleEnable();
        }

        return true;
    }

    public int GetMinHpRateByFightList()
    {
        // Starts at 100, so an empty fight list reports 100.
        int iMinHp = 100;

        CBaseCreature pFightServant = null;
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            pFightServant = m_fightServants[i];
            if (null != pFightServant) 
            {
					int iHp = pFightServant.GetHpRate();
					if (iHp < iMinHp)
					{
						iMinHp = iHp;
					}
			}
        }

        return iMinHp;
    }
    #endregion

    // daily charge
    public int GetDailyChargeAccumDay()
    {
        // eVar_DailyAccumGem packs accumDay * 1000000 + chargeNum * 1000 + state. For example,
        // 3012005 means 3 days, 12 charged and state 5.
        int iValue = GetPlayerVar((int)eVarPlayer.eVar_DailyAccumGem);
        int iAccumDay = iValue / 1000000;
        return iAccumDay;
    }

    public int GetDailyChargeNum()
    {
        int iValue = GetPlayerVar((int)eVarPlayer.eVar_DailyAccumGem);
        int iAccumDay = iValue / 1000000;
        return (iValue - iAccumDay * 1000000) / 1000;
    }

    public int GetDailyChargeState()
    {
        int iValue = GetPlayerVar((int)eVarPlayer.eVar_DailyAccumGem);
        return iValue % 1000;
    }

    public void GetDailyChargeVars(out int accumDay, out int chargeNum, out int state)
    {
        int iValue = GetPlayerVar((int)eVarPlayer.eVar_DailyAccumGem);
        accumDay = iValue / 1000000;
        chargeNum = (iValue - accumDay * 1000000) / 1000;
        state = iValue % 1000;
    }

    public bool HasDailyChargeAward()
    {
        int accumDay, chargeNum, state;
        CGameWorld.MainRole().GetDailyChargeVars(out accumDay, out chargeNum, out state);
        // Awards 3 and 5 are skipped, and so are awards whose state bit is already set. Award 0
        // needs chargeNum at least the required VIP money; award i needs at least i + 1
        // accumulated days.
        for (int i = 0; i < (int)EDailyChargeAward.EDailyChargeAward_Max; i = i + 1)
        {
            if (i == (int)EDailyChargeAward.EDailyChargeAward_3)
            {
                continue;
            }
            if (i == (int)EDailyChargeAward.EDailyChargeAward_5)
            {
                continue;
            }
            if (0 != (state & (1 << i)))
            {
                continue;
            }
            stConsumeAwardData pConsumeData = CGameWorld.GetItemManager().GetDailyChargeData(i);
            if (null != pConsumeData)
            {
                if (i == (int)EDailyChargeAward.EDailyChargeAward_0)
                {
                    if (chargeNum >= pConsumeData.iNeedConsumeVipMoney)
                    {
                        return true;
                    }
                }
                else
                {
                    if (accumDay >= (i + 1))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public bool HasGrowthPlanAward()
    {
        bool bHas = false;
        CItemManager pItemMng = CGameWorld.GetItemManager();
        int nCount = pItemMng.GetGrowthPlanDataCount();
        for (int i = 0; i < nCount; ++i)
        {
            // Bit i set means tier i is claimed. An unclaimed tier counts when the var is at least
            // 1 and the level reaches the tier's first award field, converted to an int.
            if (CGameWorld.MainRole().IsPlayerVar((int)eVarPlayer.eVar_GrowthPlanIndex, (1 << i)))
            {
                bHas = false;
            }
            else
            {
                stConsumeAwardData pData = CGameWorld.GetItemManager().GetGrowthPlanData(i);
                if (null != pData)
                {
                    int vipLv = CGameWorld.MainRole().GetPlayerVar((int)eVarPlayer.eVar_GrowthPlanIndex);
                    int roleLv = CGameWorld.MainRole().GetLevel();
                    if (vipLv >= 1 && roleLv >= System.Convert.ToInt32(pData.iAwardId[(int)EVarPlayerDecIndex.EVarPlayer_0]))
                    {
                        bHas = true;
                        break;
                    }
                }
            }
        }
        return bHas;
    }

    public bool IsNew7Day()
    {
        // True while server time is before the 7-day end stamp from the login packet.
        return CGameWorld.GetApp().serverTime < m_i7DayHDEndTime;
    }

    public bool IsHave7DayActivity()
    {
        // Requires the activity period and the UI to be open, then any one of the three
        // sub-rewards.
        if (!IsNew7Day() || !IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivity))
        {
            return false;
        }
        if (CanGetQiRiLiBao() || CanGetQiRiHuoYue() || CanGetQiRiQianDao())
        {
            return true;
        }
        return false;
    }

    public int m_iHuoDongTimeAward;
    public int m_i7DayHDEndTime;

    public bool SendGetQiRiLiBao(int iDay)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                // Layout: the 7-day header, the LiBao command and the day byte. The wait starts
                // only after a successful send.
                packet.WriteShort(1114);
                packet.WriteByte((int)EQiRiCmd.EQiRiCmd_LiBao);
                packet.WriteByte((sbyte)iDay);

                if (net.Send(packet))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeQiRiActivity);
                    return true;
                }
            }
        }
        return false;
    }
        public bool CanGetQiRiLiBao(){        
            // Checks run in order: UI open, then not yet activated, stage 0 claimed without stage
            // 1, stage 0 claimable but unclaimed, and stage 2 claimable but unclaimed. Any match
            // gives true.
            if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivityLiBao))
			{
				return false;
			}
			if (!IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_JiHuo))
			{
				return true;
			}
			if (IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0) && !IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_1))
			{
				return true;
			}
			if (IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0_Can) && !IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0))
			{
				return true;
			}
			if (IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_2_Can) && !IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_2))
			{
				return true;
			}
			return false;
        }

        public bool CanGetQiRiHuoYue(){
            if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivityHuoYue))
			{
				return false;
			}
			if (IsHuoDongState(EHuoDongStateType.EHuoDongState_7_HuoYue_Get))
			{
				return false;
			}
			int iCount = 0;
			// Counts the seven HuoYue day flags, masks 64 << i from 64 up to 4096, and compares
			// the count with EQiRiHuoYueType_Max.
			for (int i = 0; i < 7; i++){
                int iState = 64 << i;
				if (IsHuoDongState((EHuoDongStateType)iState))
				{
					iCount++;
				}
			}
			return iCount >= (int)EQiRiHuoYueType.EQiRiHuoYueType_Max;        
        }

        public bool SendGetQiRiHuoYue()
        {
            CNet net = CGameWorld.GetApp().MapNet;
            if (null != net)
            {
                CG_CmdPacket packet = net.BeginWrite();
                if (null != packet)
                {
                    // Layout: the 7-day header and the HuoYue command, with no extra data.
                    packet.WriteShort(1114);
                    packet.WriteByte((int)EQiRiCmd.EQiRiCmd_HuoYue);

                    if (net.Send(packet))
                    {
                        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeQiRiActivity);
                        return true;
                    }
                }
            }
            return false;
        }
        public bool SendGetQiRiQianDao(int iDay, int iNowDay){  
             // A set Day_Can flag means today's sign-in is done; the method then refuses.
             if (IsHuoDongState(EHuoDongStateType.EHuoDongState_7_QianDao_Day_Can))
			{
				IcMessageQueue.PushMessage(Language.Get("Text_TodayAlreadyQianDao"));
				return false;
			}
			// Each day's sign-in flag is 16384 << iDay; for example, day 2 tests 65536. Future
			// days beyond iNowDay are also refused.
			int iState = 16384 << iDay;
			if (IsHuoDongState((EHuoDongStateType)iState))
			{
				IcMessageQueue.PushMessage(Language.Get("Text_AlreadyQianDao"));
				return false;
			}
			if (iDay > iNowDay)
			{
				IcMessageQueue.PushMessage(Language.Get("TextQianDaoErrroTime"));
				return false;
			}        
			CNet net = CGameWorld.GetApp().MapNet;
			if (null != net)
			{
                CG_CmdPacket packet = net.BeginWrite();
				if (null != packet)
				{
					packet.WriteShort(1114);
					packet.WriteByte(2);
					packet.WriteByte((sbyte)iDay);
					if (net.Send(packet))
					{
						CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeQiRiActivity);
						return true;
					}
				}
			}
			return false;        
        }

        public bool SendGetQiRiQianDaoBox(int iDay){
             // Each reward box flag is 2097152 << iDay; a set flag means the box is already taken.
             int iState = 2097152 << iDay;
			if (IsHuoDongState((EHuoDongStateType)iState))
			{
				Language.ShowToClientMsg(EToClientMsg.Msg_Err_IsAlreadyGet);
				return false;
			}        
			CNet net = CGameWorld.GetApp().MapNet;
			if (null != net)
			{
                CG_CmdPacket packet = net.BeginWrite();
				if (null != packet)
				{
					packet.WriteShort(1114);
					packet.WriteByte(3);
					packet.WriteByte((sbyte)iDay);
					if (net.Send(packet))
					{
						CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeQiRiActivity);
						return true;
					}
				}
			}
			return false;        
        }
        public bool CanGetQiRiQianDao(){            
            if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivityQianDao))
			{
				return false;
			}
			// Not yet signed today already gives true.
			if (!IsHuoDongState(EHuoDongStateType.EHuoDongState_7_QianDao_Day_Can))
			{
				return true;
			}
			int iCount = 0;
			int iState = 0;
			for (int i = 0; i < 7; i++)
			{
				// Counts the seven day flags, then offers any of the 3 boxes whose flag is clear
				// and whose m_iDay is reached.
				iState = 16384 << i;
				if (IsHuoDongState((EHuoDongStateType)iState))
				{
					iCount++;
				}
			}
			for (int j = 0; j < 3; j++){
				stQiRiQianDao pInfo = CGameWorld.GetItemManager().m_qiriQianDaoAward[j];
				iState = 2097152 << j;
				if (!IsHuoDongState((EHuoDongStateType)iState) && iCount >= pInfo.m_iDay)
				{
					return true;
				}
			}
			return false;
        }

    /// <summary>
    /// Bit productId set means that product has been charged before.
    /// </summary>
    private int m_iFirstState;

    public void SetFirstState(int state)
    {
        m_iFirstState = state;
    }

    public bool IsFirstCharge(int productId)
    {
        // For example, productId 2 tests mask 4; a clear bit means first charge.
        if ((m_iFirstState & (1 << productId)) != 0)
        {
            return false;
        }
        return true;
    }

    public void SurplusMonthDays()
    {
        // The var is an end stamp in seconds since the epoch. Appending seven zeros turns seconds
        // into ticks, 10^7 per second.
        long iValue = GetPlayerVar((int)eVarPlayer.eVar_MonthVIP);

        //设置起始时间
        DateTime pStartTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        TimeSpan iStartTimespan = new TimeSpan(long.Parse(iValue + "0000000"));
        //设置当前时间
        DateTime pNowTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        TimeSpan iNowTimespan = new TimeSpan(long.Parse(CGameWorld.GetApp().serverTime + "0000000"));
        //时间计算
        pStartTime = pStartTime.Add(iStartTimespan);
        pNowTime = pNowTime.Add(iNowTimespan);

        TimeSpan t1 = new TimeSpan(pStartTime.Ticks);
        TimeSpan t2 = new TimeSpan(pNowTime.Ticks);
        // Duration takes the absolute difference, so a past stamp also shows a positive span. For
        // example, 90061 seconds shows 1 day 1 hour 1 minute.
        TimeSpan iJianTimespan = t2.Subtract(t1).Duration();

        //算出时间差 
        string szShengYuTime = iJianTimespan.Days.ToString() + Language.Get("DAY") + iJianTimespan.Hours + Language.Get("HOUR") + iJianTimespan.Minutes + Language.Get("MINUTE");
        szShengYuTime = string.Format(Language.Get("SurplusMonthDays"), szShengYuTime);

        IcMessageQueue.PushMessage(szShengYuTime);

    }

    public bool IsVIPMonth()
    {
        long iValue = GetPlayerVar((int)eVarPlayer.eVar_MonthVIP);

        // A stamp at or before the current server time means the month card has ended.
        if (iValue <= CGameWorld.GetApp().serverTime)
        {
            return false;
        }

        return true;
    }

    public bool CanGetMonthCardAward()
    {
        int nIndex = 1;

        // The loop builds the place value of the digit selected by EVarPlayer_1. The
        // HuoDongMonthCard digit at that place must be at least 1.
        for (int i = 0; i < (int)EVarPlayerDecIndex.EVarPlayer_1; ++i)
        {
            nIndex *= ((int)eEvenNum.enEvenNum_10);
        }
        int nPlayerType = GetSaveAttr((int)ESaveAttrType.ESaveType_HuoDongMonthCard);
        int nNowNum = (nPlayerType / nIndex) % ((int)eEvenNum.enEvenNum_10);
        if (nNowNum < 1)
        {

            return false;
        }

        return true;
    }

    public bool SendBuyLianGouGift(int iDay)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                // Layout: the 7-day header, the LianGouLiBao command and the day byte.
                packet.WriteShort(1114);
                packet.WriteByte((int)EQiRiCmd.EQiRiCmd_LianGouLiBao);
                packet.WriteByte((sbyte)iDay);

                if (net.Send(packet))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeQiRiActivity);
                    return true;
                }
            }
        }
        return false;
    }

    public int m_iNowCourageSeaMapId;
    /// <summary>
    /// -1 means no card data has been read; IsInitCourageSeaOk checks this.
    /// </summary>
    public int m_iNowCourageCardIndex = -1;
    /// <summary>
    /// One entry per card slot. Slots whose item id was 0 stay null.
    /// </summary>
    public stItemInfo[] m_pCourageCard = new stItemInfo[(int)EMaxSeaCard.EMaxSeaCard_Num];
    /// <summary>
    /// card
    /// </summary>
    private void ClearShowCard()
    {
        m_iNowCourageSeaMapId = 0;
        m_iNowCourageCardIndex = -1;
        for (int i = 0; i < (int)EMaxSeaCard.EMaxSeaCard_Num; ++i)
        {
            m_pCourageCard[i] = null;
        }
    }

    public void ReadInitShowCard(CG_CmdPacket pPacket)
    {
        // The map id is kept even when the count is below 1; the index then stays -1.
        ClearShowCard();

        m_iNowCourageSeaMapId = pPacket.ReadShort();
        sbyte iCount = pPacket.ReadSByte();
        if (iCount < 1)
        {       
            return;
        }
        m_iNowCourageCardIndex = 0;

        // A short item id is read for every slot regardless of the count, and a short amount
        // follows only when the id is positive.
        for (int i = 0; i < (int)EMaxSeaCard.EMaxSeaCard_Num; ++i)
        {
            stItemInfo pItem = new stItemInfo();
            pItem.m_iItemId = pPacket.ReadShort();
            if (pItem.m_iItemId > 0)
            {
                pItem.m_iItemNum = pPacket.ReadShort();
                m_pCourageCard[i] = pItem;
            }

        }
        return;
    }

    public bool IsInitCourageSeaOk()
    {
        return m_iNowCourageCardIndex >= 0;
    }

    public bool SendGetCourageCard()
    {
        CBaseMap pMap = CGameWorld.GetMap();
        if (null == pMap)
        {

            return false;
        }

        // The request is allowed only on the map the cards were read for.
        if (pMap.m_iId != m_iNowCourageSeaMapId)
        {
            IcMessageQueue.PushMessage(Language.Get("Msg_NotThisMap"));
            return false;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                // Layout: the item header, the GetSaoDang command and the current card index byte.
                packet.WriteShort(1112);
                packet.WriteByte((int)EItemCmd.EItemCmd_GetSaoDang);
                packet.WriteByte((sbyte)m_iNowCourageCardIndex);

                if (net.Send(packet))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGetCard);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// buy gem
    /// </summary>

    /// <summary>
    /// 获取购买类型需要耗费的状态
    /// </summary>
    public bool GetGemBuyTypeNeed(EGemBuyType iType, ref int iNeedGem, ref int iIndex)
    {
        stGemBuyInfo pInfo = CGameWorld.GetItemManager().FindGemBuyInfo(iType);
        if (null == pInfo)
        {
            return false;
        }
        // Today's purchase count for the type is the index into the price table. A count outside
        // EGemBuyMax_Num gives false.
        iIndex = CGameWorld.MainRole().GetBuyNumByDay(iType);
        if (iIndex < 0 || iIndex >= (int)EGemBuyMax.EGemBuyMax_Num)
        {
            return false;
        }
        iNeedGem = pInfo.m_iNeedGem[iIndex];
        return true;
    }
    /// <summary>
    /// 描述购买类型
    /// </summary>
    public bool GetGemBuyTypeDesc(EGemBuyType iType, ref string szInfo)
    {
        stGemBuyInfo pInfo = CGameWorld.GetItemManager().FindGemBuyInfo(iType);
        if (null == pInfo)
        {
            return false;
        }
        // Builds the tip from the price, the amount for today's count and the award name.
        int iNum = CGameWorld.MainRole().GetBuyNumByDay(iType);
        if (iNum < 0 || iNum >= (int)EGemBuyMax.EGemBuyMax_Num)
        {
            return false;
        }
        szInfo = string.Format(Language.Get("UseMoney_BuyType"), pInfo.m_iNeedGem[iNum], pInfo.m_iAddNum[iNum], IcSlot.GetAwardName(pInfo.m_iAwardType));
        return true;
    }

    /// <summary>
    /// 发送GEM请求消息
    /// </summary>
    public void SendGemBuyType(EGemBuyType iType, int iNum)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                // Layout: the activity header, the BuyAwardLimit command, the type byte and the
                // amount byte. The wait starts only after a successful send.
                packet.WriteShort(1030);
                packet.WriteByte((int)EActivityCmd.EActivityCmd_BuyAwardLimit);
                packet.WriteByte((sbyte)iType);
                packet.WriteByte((sbyte)iNum);
                if (net.Send(packet))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGemBuy);
                }
            }
        }
    }
}
