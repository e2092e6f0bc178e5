/*
 * Client-side state and network messages for arena PVP, plunder fights, LuanZhan fights and the
 * MiJing and ShiLian award screens. Send methods write a short command, a one-byte subcommand and
 * any payload to LoginNet or MapNet, and often start a wait. The matching Read methods consume the
 * server reply field by field in a fixed order, fill the lists and arrays here, then change scene
 * or refresh UI. A fight runs in this order: ReadFightInfo or ReadPlunderPlayerInfo fills the
 * three opponent slots, LoadOpponent places them, StartCountdown arms the timer, and the first of
 * OnBattleRoleDead or TimeOut to decide the outcome reaches SetFightingEnd. SetFightingEnd acts
 * only once per fight, until ClearFight or StartCountdown resets the ended flag.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class IcArenaDataManage
{
    public const sbyte MAX_FIGHT_JILU_NUM = 10;
    /// <summary>
    /// Size of m_pLookInfo; ReadUpdateCanPvpPlayer reads at most this many opponents per reply.
    /// </summary>
    public const sbyte MAX_SHOW_PVP_PLAYER_NUM = 4;             //显示可pvp 玩家 个数

    /// <summary>
    /// Countdown length in seconds handed to ArenaFightUI.StartCountdown; when it runs out, TimeOut
    /// ends the fight as a loss.
    /// </summary>
    public const int LOSE_TIME = 60;       //60秒后时间到

    //自己数据
    public int m_iMyRank;

    /// <summary>
    /// Opponent from slot 0 if it could be created; LoadOpponent places the other opponents around
    /// it, or at the born point when this is null.
    /// </summary>
    private IcRole m_pLeader;

    //能pvp玩家数据
    public stArenaData[] m_pLookInfo = new stArenaData[MAX_SHOW_PVP_PLAYER_NUM];

    //正在打的宠物
    public IcRole[] m_pTarServant = new IcRole[3];

    //查看pvp的排名索引信息(0 表示 第1名...) 可以 <= 最大显示名字个数 MAX_SHOW_PVP_PLAYER_NUM
    public int m_iRankIndex = -1;

    //战斗记录
    public List<stJiLuData> m_pAllJiLu = new List<stJiLuData>();

    /// <summary>
    /// Set to true by ReadAllPvpJiLu, after which ShowAllPvpJiLu sends nothing; this class never
    /// sets it back to false.
    /// </summary>
    private bool m_bIsShow;

    /// <summary>
    /// Guards SetFightingEnd and OnBattleRoleDead so one fight reports its result once.
    /// </summary>
    private bool m_bBattleEnded;
    private IcCoroutine m_endBattleHandler;

    //奖励
    private stArenaAwardData m_arenaAwardData;
    private stGetYuanZhengAwardData m_yuanZhengAwardData;

    //正打的掠夺数据
    public stArenaData NowFightRole { get; set; }

    //掠夺名单
    private List<stPlunderInfo> m_plunderList = new List<stPlunderInfo>();

    //掠夺奖励数据
    public List<stItemInfo> m_pLueDuoAward = new List<stItemInfo>();       //新获得的道具

    //秘境挑战
    public int m_iNowMiJingId;
    public int m_iNowFightIndex = -1;        //当前
    public List<stItemInfo> m_pMiJingAward = new List<stItemInfo>();

    //试炼岛
    public int m_iNowShiLianId;
    public List<stItemInfo> m_pShiLianAward = new List<stItemInfo>();        //获取物品(没有获得数量为0xFFFF--固定0xFFFF)

    //排名范围显示
    public int ShowRankIndex
    {
        get { return m_iRankIndex; }
        set { m_iRankIndex = value; }
    }

    /// <summary>
    /// Drops both the cached opponent ranking and the current fight's opponents.
    /// </summary>
    public void ClearAll()
    {
        ClearCanPvp();
        ClearFight();
    }

    /// <summary>
    /// Nulling every slot lets IsCanShowPvp report no data, so OpenArenaPanel asks the server
    /// again.
    /// </summary>
    private void ClearCanPvp()
    {
        m_iMyRank = 0;
        for (int i = 0; i < MAX_SHOW_PVP_PLAYER_NUM; i++)
        {
            m_pLookInfo[i] = null;
        }
    }

    //判断是否有排名数据
    private bool IsCanShowPvp()
    {
        for (int i = 0; i < MAX_SHOW_PVP_PLAYER_NUM; i++)
        {
            if (m_pLookInfo[i] != null)
                return true;
        }

        return false;
    }

    //初始化 对手 排名
    public void ReadUpdateCanPvpPlayer(CG_CmdPacket pPacket)
    {
        // Clearing first means slots past the last entry read stay null; a reply with 2 entries
        // fills slots 0 and 1 and leaves 2 and 3 empty.
        ClearCanPvp();

        m_iMyRank = pPacket.ReadInt();
        stArenaData pInfo;
        for (int i = 0; i < MAX_SHOW_PVP_PLAYER_NUM; i++)
        {
            pInfo = new stArenaData();
            // Reading stops at the first entry that fails to read, so a short list needs no count
            // field.
            if (!pInfo.ReadInfo(pPacket))
                break;
            m_pLookInfo[i] = pInfo;
        }

        // The Unity object's bool conversion skips the refresh when the arena panel does not
        // exist.
        if (IcCommonUIManager.Instance.ArenaPanelManage)
            IcCommonUIManager.Instance.ArenaPanelManage.UpdateInfo();
    }

    /// <summary>
    /// 清除战斗数据
    /// </summary>
    public void ClearFight()
    {
        // Resetting the ended flag lets the next fight report its result.
        m_bBattleEnded = false;
        m_pLeader = null;

        for (int i = 0; i < 3; i++)
        {
            m_pTarServant[i] = null;
        }

        // Stops the end-of-battle coroutine if one was stored.
        if (m_endBattleHandler != null)
        {
            m_endBattleHandler.Stop();
        }
    }

    //读取两方战斗详细数据
    public bool ReadFightInfo(CG_CmdPacket pPacket)
    {
        //清除数据
        ClearFight();

        // Closes the arena wait that SendFightPlayerByRank opened, whether or not the reply
        // reports success.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);

        // Only Msg_None is followed by fight data; any other code is shown to the player and
        // nothing else is read.
        EToClientMsg iRet = (EToClientMsg)pPacket.ReadSByte();
        if (iRet == EToClientMsg.Msg_None)          //成功
        {
            //1.读取双方数据
            //战力差
            sbyte iDifPower = pPacket.ReadSByte();   //+ : 自己战力- 对方战力	- : 正常处理, +: 对方战力- 自己战力

            //对方数据
            int iServantNum = pPacket.ReadSByte();  //阵容数量 1-3
            // A count outside 1 to 3 returns false with the slots already cleared and the scene
            // unchanged.
            if (iServantNum < 1 || iServantNum > 3)
            {
                IcLog.LogError(String.Format("pvp servant count is error! count={0}", iServantNum));
                return false;
            }

            for (int i = 0; i < iServantNum; i++)
            {
                short iServantId = pPacket.ReadShort();
                // For an id below 1, no fight data is read for that entry and its slot stays null.
                if (iServantId < 1)
                    continue;

                IcRole pTestRole = CGameWorld.GetRoleManager().CreateArenaOpponent(iServantId);
                if (pTestRole != null)
                {
                    pTestRole.ReadDbFightInfo(pPacket);
                    pTestRole.SetAttr((int)ERoleAttr.ERA_FACTION, (int)EFaction.EF_TWO);
                    m_pTarServant[i] = pTestRole;
                    // Only slot 0 becomes the leader, so if slot 0 is skipped or fails, m_pLeader
                    // stays null.
                    if (i == 0)
                        m_pLeader = pTestRole;
                }
                else
                {
                    // A role that could not be created still has its fight data read, into a bare
                    // role, so the following reads stay in step.
                    pTestRole = new IcRole();
                    pTestRole.InitContainer(false);
                    pTestRole.ReadDbFightInfo(pPacket);
                }
            }

            //战力均衡
            if (iDifPower != 10)
            {
                //对战力强的对手加强处理 填入除1000的万分比
                for (int i = 0; i < iServantNum; i++)
                {
                    if (m_pTarServant[i] != null)
                        m_pTarServant[i].ChangeFightAttr(iDifPower / 10.0f);
                }
            }

            // The fight type chosen in the UI data decides between the LuanZhan scene and the
            // arena scene.
            if (CGameWorld.GetUIDataManager().VSMapType == EPvpFightType.LuanZhan)
                CGameWorld.GetSceneManager().ChangeToLuanZhan();
            else
                CGameWorld.GetSceneManager().ChangeToArena();
        }
        else
        {
            Language.ShowToClientMsg(iRet);
        }

        // True means the packet was consumed, even when the server returned an error code; false
        // only comes from a bad opponent count.
        return true;
    }

    //打开竞技场界面
    public bool OpenArenaPanel()
    {
        // With cached opponents the caller gets true at once; otherwise a request is sent, false
        // is returned, and the data arrives later through ReadUpdateCanPvpPlayer.
        if (IsCanShowPvp())
            return true;
        else
        {
            SendUpdateCanPvpPlayer();
        }

        return false;
    }

    //请求 所有可挑战 pvp 玩家
    public bool SendUpdateCanPvpPlayer()
    {
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ENetCmd.NETCMD_TODB);
                pPacket.WriteByte((sbyte)ETodbSubCmd.TODBSUBCMD_ARENA_PVP_PLAYER);
                // The wait starts and true is returned only if the send succeeded.
                if (pNet.Send(pPacket))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena);
                    return true;
                }
            }
        }
        return false;
    }

    //向服务器发送请求战斗(指定排名的人)
    public void SendFightPlayerByRank(stArenaData pData)
    {
        if (pData == null)
            return;

        // At least one empty bag slot is needed before a challenge is sent.
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
        {
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "activitypanel", EMaterialDefault.EMD_Back);
            }
            return;
        }

        // Challenging an entry with the main role's own data id is refused with a message.
        if (pData.m_iDataId == CGameWorld.MainRole().m_iDataId)
        {
            IcMessageQueue.PushMessage(Language.Get("TextPvpMainErr"));
            return;
        }

        // The current fight data is saved before the request goes out.
        IcCommonUIManager.Instance.SaveOldFightData(false);

        if (SendGetPvpPlayerInfo(pData.m_iDataId, pData.m_iRank))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena);

            // NowFightRole is set only when the request was sent, so SendResetPvpRank later
            // reports the right opponent.
            CGameWorld.GetArenaDataManage().NowFightRole = pData;
        }
    }

    //请求 对手详细信息
    private bool SendGetPvpPlayerInfo(int iDataId, int iRank)
    {
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ENetCmd.NETCMD_TODB);
                pPacket.WriteByte((sbyte)ETodbSubCmd.TODBSUBCMD_ARENA_PVP_PLAYER_INFO);
                //客户端用
                pPacket.WriteInt(iDataId);
                pPacket.WriteInt(iRank);
                return pNet.Send(pPacket);
            }
        }
        return false;
    }

    //设置pvp正常退出战斗状态
    public void SendResetPvpRank(bool bWin)
    {
        if (NowFightRole == null)
        {
            IcLog.Log("error, NowfightRole is null");
            return;
        }

        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ENetCmd.NETCMD_TODB);
                pPacket.WriteByte((sbyte)ETodbSubCmd.TODBSUBCMD_ARENA_EXIT_FIGHT);
                pPacket.WriteInt(NowFightRole.m_iDataId);
                pPacket.WriteInt(NowFightRole.m_iRank);
                // Payload after the subcommand: opponent data id, opponent rank, then 1 for a win
                // or 0 for a loss.
                pPacket.WriteByte((sbyte)(bWin ? 1 : 0));
            }
            pNet.Send(pPacket);
            // EndWait, which returns to the city, is handed to WaitStart with the arena wait.
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena, EndWait);
        }

        // Cleared even when no connection exists, so a repeat call only logs and returns.
        NowFightRole = null;
    }

    //设置乱斗正常退出战斗状态
    public void SendResetLuanZhanRank(bool bWin)
    {
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ENetCmd.NETCMD_LUANZHAN);
                pPacket.WriteByte((sbyte)ETodbSubCmd.TODBSUBCMD_LZ_EXIT_FIGHT);
                pPacket.WriteByte((sbyte)(bWin ? 1 : 0));
            }
            pNet.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng, EndWait);
        }
    }

    public void EndWait()
    {
        CGameWorld.GetSceneManager().ReturnToCity();
    }

    //领取排名奖励 (服务器会自动压入物品)
    public void SendGetPvpRankAward()
    {
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ENetCmd.NETCMD_TODB);
                pPacket.WriteByte((sbyte)ETodbSubCmd.TODBSUBCMD_ARENA_PVP_GET_AWARD);
                // Sends the rank held from the last can-PVP reply, or 0 after ClearCanPvp.
                pPacket.WriteInt(m_iMyRank);
            }
            pNet.Send(pPacket);
        }
    }

    //购买 pvp 次数
    public void SendBuyPvpDownTime()
    {
        // Goes through MapNet, not LoginNet, under the player-ex command.
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ENetCmd.NETCMD_PLAYER_EX);
                pPacket.WriteByte((sbyte)EPlayerExCmd.PlayerExCmd_ADD_PVP_TIME);
            }
            pNet.Send(pPacket);

            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena);
        }
    }

    //请求pvp 历史记录
    public bool ShowAllPvpJiLu()
    {
        // After the history has been read once, no new request is sent and false is returned.
        if (m_bIsShow)
            return false;

        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ENetCmd.NETCMD_TODB);
                pPacket.WriteByte((sbyte)ETodbSubCmd.TODBSUBCMD_ARENA_ALL_JILU);
                return pNet.Send(pPacket);
            }
        }

        return false;
    }

    //增加一条PVP记录
    public void ReadAddOnePvpJiLu(CG_CmdPacket pPacket)
    {
        stJiLuData pInfo = new stJiLuData();
        pInfo.ReadInfo(pPacket);
        m_pAllJiLu.Insert(0, pInfo);

        IcLog.Log("add one pvp jilu !");
    }

    //读取pvp 历史记录
    public void ReadAllPvpJiLu(CG_CmdPacket pPacket)
    {
        m_bIsShow = true;

        // Entries read here are appended after any that ReadAddOnePvpJiLu already inserted.
        int iCount = pPacket.ReadSByte();
        stJiLuData pData = null;
        for (int i = 0; i < iCount; i++)
        {
            pData = new stJiLuData();
            pData.ReadInfo(pPacket);
            m_pAllJiLu.Add(pData);
        }

        IcLog.Log("read all pvp jilu!");

        if (IcCommonUIManager.Instance.ArenaPanelManage)
            IcCommonUIManager.Instance.ArenaPanelManage.UpdateAllJiLu();
    }

    //加载对手，以及他的伙伴
    public void LoadOpponent(Vector3 bornpoint, Quaternion rotation, Action<IcRole> action)
    {
        // Each live slot gets a start position, the shared rotation and the attack flag, is added
        // to the role manager, then is passed to the action.
        for (int j = 0; j < 3; j++)
        {
            IcRole pRole = m_pTarServant[j];
            if (pRole != null)
            {
                // Non-leader opponents stand at the leader's assist positions, with the flag true
                // for slot 1 and false for slot 2; if there is no leader, all of them use
                // bornpoint.
                if (pRole != m_pLeader && m_pLeader != null)
                {
                    pRole.m_initPosition = m_pLeader.CalcAssistPosition(true, j == 1);
                }
                else
                {
                    pRole.m_initPosition = bornpoint;
                }

                pRole.m_initRotation = rotation;
                pRole.SetAttr((int)ERoleAttr.ERA_ATTR, (int)ERoleAttrType.ERAT_FLAGS_ATTACK);
                CGameWorld.GetRoleManager().AddRole(pRole);

                //做点操作
                if (action != null)
                {
                    action.Invoke(pRole);
                }
            }
        }
    }

    /// <summary>
    /// The player's side is checked first, so if both sides have no one left alive the fight counts
    /// as a loss.
    /// </summary>
    public void OnBattleRoleDead()
    {
        if (m_bBattleEnded)
            return;

        if (!CGameWorld.MainRole().IsHaveFightServantAlive())
        {
            SetFightingEnd(false);
        }
        else if (!IsHaveOpponentAlive())
        {
            SetFightingEnd(true);
        }
    }

    /// <summary>
    /// Passes SetAutoFight and TimeOut to the fight UI as callbacks for the LOSE_TIME countdown.
    /// </summary>
    public void StartCountdown()
    {
        m_bBattleEnded = false;

        if (IcCommonUIManager.Instance.ArenaFightUI != null)
        {
            IcCommonUIManager.Instance.ArenaFightUI.StartCountdown(
                LOSE_TIME,
                SetAutoFight,
                TimeOut);
        }
    }

    void TimeOut()
    {
        // Running out of time counts as a loss.
        SetFightingEnd(false);
    }

    //是否双方都退出战斗
    private void SetFightingEnd(bool bWin)
    {
        // Only the first call in a fight acts; later deaths or a late timeout are ignored.
        if (m_bBattleEnded)
            return;

        if (IcCommonUIManager.Instance.ArenaFightUI != null)
            IcCommonUIManager.Instance.ArenaFightUI.StopCorout();

        // Auto fight is turned off for both sides before the result is sent.
        SetAutoFight(false);

        m_bBattleEnded = true;

        //胜负处理
        if (CGameWorld.GetMap().m_iId == (int)ECopyMap.ECopyMap_PvpLueDuo)	//掠夺
        {
            if (bWin)
            {
                //可以自动领取掠夺奖励物品
                SendGetPlunderAward();
            }
            else
            {
                IcCommonUIManager.Instance.ShowResurrePanel();
            }
        }
        else if (CGameWorld.GetMap().m_iId == (int)ECopyMap.ECopyMap_LuanZhan)	//乱斗
        {
            SendResetLuanZhanRank(bWin);
        }
        else	//竞技
        {
            SendResetPvpRank(bWin);
        }

        // Asks the current map to show the reconnect waiting UI while the result is pending.
        if (CGameWorld.IsGameOnline() && CGameWorld.GetMap() != null)
        {
            CGameWorld.GetMap().m_bShowReconnectWaitingUI = true;
        }
    }

    //是否有对手存活
    bool IsHaveOpponentAlive()
    {
        for (int i = 0; i < 3; i++)
        {
            IcRole tRole = m_pTarServant[i];
            if (tRole != null && tRole.IsAlive())
                return true;
        }
        return false;
    }

    //set autofight in batle
    private void SetAutoFight(bool enable)
    {
        // The main role's fighting servants and every opponent that is not null get the same
        // setting.
        CGameWorld.MainRole().SetFightServantAutoFight(enable);

        for (int i = 0; i < 3; i++)
        {
            IcRole tRole = m_pTarServant[i];
            if (tRole != null)
                tRole.SetAutoFight(enable);
        }
    }

    public void ReadPvpResultData(CG_CmdPacket pPacket)
    {
        // Each result packet replaces the previous award data.
        m_arenaAwardData = new stArenaAwardData();
        m_arenaAwardData.ReadInfo(pPacket);
    }

    public stArenaAwardData GetPvpResultData()
    {
        return m_arenaAwardData;
    }

    public void ReadYuanZhengAwardData(CG_CmdPacket pPacket)
    {
        m_yuanZhengAwardData = new stGetYuanZhengAwardData();
        m_yuanZhengAwardData.ReceInfo(pPacket);

        IcGetAward getAward = IcGetAward.CreateInstance();
        if (getAward != null)
        {
            // At most four items are shown; with 6 items only indexes 0 to 3 are set.
            for (int i = 0; i < 4 && i < m_yuanZhengAwardData.m_iItems.Count; i++)
            {
                getAward.SetAward(i, m_yuanZhengAwardData.m_iItems[i].m_iItemId, m_yuanZhengAwardData.m_iItems[i].m_iItemNum);
            }

            getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
        }
    }

    public stGetYuanZhengAwardData GetYuanZhengAwardData()
    {
        return m_yuanZhengAwardData;
    }

    //记录掠夺id
    public int LueDuoId { get; set; }

    //请求掠夺
    public void SendGetPlunderList(int iId)
    {
        // Checks run in this order before anything is sent: a free bag slot, a known plunder
        // entry, a known item, and the debris rule below.
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
        {
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "worldmapui", EMaterialDefault.EMD_Back);
            }
            return;
        }

        stLueDuoInfo pInfo = CGameWorld.GetItemManager().GetLueDuoById(iId);
        if(pInfo == null)
            return;

        CIsItem pItem = CGameWorld.GetItemManager().Search(pInfo.m_iItemId);
        if(pItem == null)
            return;

        //判断是否拥有一张的碎片
        if(pItem.m_eType == EIsType.EIS_ITEM_DEBRIS && pItem.m_eQLvl >= EIsQuality.EIS_Orange && CGameWorld.GetDebrisManage().GetDebrisCount(pItem.m_iItemID)<1)
        {
            IcMessageQueue.PushMessage(String.Format(Language.Get("FormatLueDuo"), pItem.QualityName));
            return;
        }

        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ENetCmd.NETCMD_TODB);
                // The request carries no payload; LueDuoId is stored after sending so
                // SendGetPlunderAward can send it back.
                pPacket.WriteByte((sbyte)ETodbSubCmd.TODBSUBCMD_PLUNDER);

                pNet.Send(pPacket);
                this.LueDuoId = iId;
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLueDuoUpdate);
            }
        }
    }

    public void ReadPlunderList(CG_CmdPacket pPacket)
    {
        if(pPacket == null)
            return;

        // Entries are read until ReadInfo fails, and any whose name matches the main role's name
        // by a culture-sensitive compare is left out.
        m_plunderList.Clear();

        stPlunderInfo pInfo;
        while (true)
        {
            pInfo = new stPlunderInfo();
            if (pInfo.ReadInfo(pPacket))
            {
                if (string.Compare(pInfo.m_szName, CGameWorld.MainRole().GetName()) != 0)
                {
                    m_plunderList.Add(pInfo);
                }
            }
            else
                break;
        }

        if (IcCommonUIManager.Instance.ActivityManage != null)
        {
            IcCommonUIManager.Instance.ActivityManage.UpdateLueDuoList();
        }
    }

    //随机获取 5个 掠夺列表数据
    public List<stPlunderInfo> GetRandPlunderList()
    {
        // With 5 or fewer entries all are returned; otherwise a partial Fisher-Yates shuffle picks
        // 5 distinct ones.
        List<stPlunderInfo> pList = new List<stPlunderInfo>();
        int iSrcNum = m_plunderList.Count;
        if (iSrcNum <= 5)
        {
            for (int i = 0; i < iSrcNum; i++)
            {
                pList.Add(m_plunderList[i]);
            }
        }
        else
        {
            for (int i = 0; i < 5; i++)
            {
                // Random.Range with int arguments excludes the upper bound, so index i draws from
                // i to Count - 1; with 8 entries, step 0 draws from 0 to 7 and swaps the pick into
                // slot 0.
                int iIndex = UnityEngine.Random.Range(i, iSrcNum);
                stPlunderInfo pInfo = m_plunderList[iIndex];
                m_plunderList[iIndex] = m_plunderList[i];
                m_plunderList[i] = pInfo;

                pList.Add(pInfo);
            }
        }

        //排序
        pList.Sort(stPlunderInfo.Compare);

        //数据结果
        return pList;
    }



    //再次挑战,,记录原来队伍id
    public int OldLueDuoId { get; set; }

    //请求掠夺战斗
    public void SendPlunderFight(int iDataId)
    {
        // Below 2 of this saved attribute, no request is sent and a purchase tip is shown if
        // GetGemBuyTypeDesc fills one.
        if (CGameWorld.MainRole().GetSaveAttr((int)ERoleSaveAttr.ERSA_NAI) < 2)
        {
            //设置 恢复耐力
            String strTip = String.Empty;
            if (CGameWorld.MainRole().GetGemBuyTypeDesc(EGemBuyType.Naili, ref strTip))
            {
                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetSelectionTip(strTip, 3);
                }
            }
        }
        else
        {
            CNet pNet = CGameWorld.GetApp().MapNet;
            if (pNet != null)
            {
                CG_CmdPacket pPacket = pNet.BeginWrite();
                if (pPacket != null)
                {
                    pPacket.WriteShort((short)ENetCmd.NETCMD_MAP_LOGIC);
                    pPacket.WriteByte((sbyte)EMapLogicCmdType.CMD_CREATE_PLUNDER_BATTLE);
                    pPacket.WriteInt(iDataId);

                    pNet.Send(pPacket);
                    // Stored after sending so AgainPlunderFight can repeat the same request.
                    this.OldLueDuoId = iDataId;
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLueDuoFight);
                }
            }
        }
    }

    //重新开始
    public void AgainPlunderFight()
    {
        SendPlunderFight(OldLueDuoId);
    }

    //记录当前的 战斗擂台的索引
    int LueDuoIndex { get; set; }

    //读取掠夺玩家数据
    public bool ReadPlunderPlayerInfo(CG_CmdPacket pPacket)
    {
        ClearFight();

        // The index byte comes before the opponent count, so it is read first.
        LueDuoIndex = (int)pPacket.ReadSByte();

        //对方数据
        int iServantNum = pPacket.ReadSByte();  //阵容数量 0-3
        // Any count outside 1 to 3 returns false without changing scene.
        if (iServantNum < 1 || iServantNum > 3)
        {
            IcLog.LogError(String.Format("pvp servant count is error! count={0}", iServantNum));
            return false;
        }
        for (int i = 0; i < iServantNum; i++)
        {
            short iServantId = pPacket.ReadShort();
            if (iServantId < 1)
                continue;

            IcRole pTestRole = CGameWorld.GetRoleManager().CreateArenaOpponent(iServantId);
            if (pTestRole != null)
            {
                pTestRole.ReadDbFightInfo(pPacket);
                pTestRole.SetAttr((int)ERoleAttr.ERA_FACTION, (int)EFaction.EF_TWO);
                m_pTarServant[i] = pTestRole;
                if (i == 0)
                    m_pLeader = pTestRole;
            }
            else
            {
                pTestRole = new IcRole();
                pTestRole.InitContainer(false);
                pTestRole.ReadDbFightInfo(pPacket);
            }
        }

        //战力差        +: 对方战力- 自己战力
        int iPoint = pPacket.ReadSByte();
        //进入战斗必须有耐力
        if (!CGameWorld.MainRole().IsSaveState(ESaveAttrStateType.ESaveAttrState_LueDuo))
            iPoint = 3;

        //战力均衡(对战力强的对手加强处理)
        if (iPoint != 10)
        {
            for (int i = 0; i < iServantNum; i++)
            {
                if (m_pTarServant[i] != null)
                    m_pTarServant[i].ChangeFightAttr(iPoint / 10f);
            }
        }

        // Reached for any valid count, so a parsed packet always ends in the plunder scene.
        CGameWorld.GetSceneManager().ChangeToPlunder();
        return true;
    }

    //请求掠夺奖励
    public void SendGetPlunderAward()
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ENetCmd.NETCMD_MAP_LOGIC);
                pPacket.WriteByte((sbyte)EMapLogicCmdType.CMD_PLUNDER_BATTLE_AWARD);
                // Both values are cast to sbyte, which keeps only the low 8 bits; 200 would be
                // sent as -56.
                pPacket.WriteByte((sbyte)LueDuoId);         //描述掠夺擂台的"索引"信息
                pPacket.WriteByte((sbyte)LueDuoIndex);      //索引

                pNet.Send(pPacket);

                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLueDuoAward);
            }
        }
    }

    //记录碎片id
    public int DebrisId { get; set; }

    //读取掠夺奖励
    public bool ReadPlunderAward(CG_CmdPacket pPacket)
    {
        // Closes the wait started by SendGetPlunderAward before reading.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLueDuoAward);

        //清空物品
        m_pLueDuoAward.Clear();
        //清空碎片
        DebrisId = 0;
        
        // On success the reply holds two ints for fixed item ids 1 and 2, a short item id, a short
        // count only when that id is positive, then an sbyte count of id and count pairs.
        EToClientMsg iRet = (EToClientMsg)pPacket.ReadSByte();
        if (iRet == EToClientMsg.Msg_None)          //成功
        {
            stItemInfo pInfo;
            //玩家获得的金币
            pInfo = new stItemInfo();
            pInfo.m_iItemId = 1;
            pInfo.m_iItemNum = pPacket.ReadInt();
            m_pLueDuoAward.Add(pInfo);

            pInfo = new stItemInfo();
            pInfo.m_iItemId = 2;
            pInfo.m_iItemNum = pPacket.ReadInt();
            m_pLueDuoAward.Add(pInfo);
            //玩家获得的物品
            short siItemID = pPacket.ReadShort();
            // When the id is 0 or less no count is read, DebrisId stays 0, and no entry is added.
            if (siItemID > 0)
            {
                pInfo = new stItemInfo();
                pInfo.m_iItemId = siItemID;
                pInfo.m_iItemNum = pPacket.ReadShort();
                DebrisId = siItemID;

                m_pLueDuoAward.Add(pInfo);
            }


            int iCount = pPacket.ReadSByte();
            for (int i = 0; i < iCount; i++)
            {
                pInfo = new stItemInfo();
                pInfo.m_iItemId = pPacket.ReadShort();
                pInfo.m_iItemNum = pPacket.ReadShort();
                m_pLueDuoAward.Add(pInfo);
            }

            //关闭所有窗口
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_LueDuoAward_OK;
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
            IcCommonUIManager.Instance.ShowWindow("fightSuccessPanel", EWindowOpenType.EWT_None, false);
        }
        else
        {
            Language.ShowToClientMsg(iRet);
        }
        // Returns true whether or not the server reported success.
        return true;
    }

    //读取秘境奖励(奖励为整数，并且包含物品)
    public bool ReadMiJingAward(CG_CmdPacket pPacket)
    {
        //清空物品
        m_pMiJingAward.Clear();

        // Read order: short id, sbyte single flag, two ints for ids 1 and 2, an sbyte item count
        // with id and count pairs, then an sbyte flag with up to two more entries.
        m_iNowMiJingId = pPacket.ReadShort();

        sbyte iSingle = pPacket.ReadSByte();

        stItemInfo pInfo;
        //玩家获得的金币
        pInfo = new stItemInfo();
        pInfo.m_iItemId = 1;
        pInfo.m_iItemNum = pPacket.ReadInt();
        // Entries for ids 1 and 2 are added only when their amount is above 0.
        if (pInfo.m_iItemNum > 0)
        {
            m_pMiJingAward.Add(pInfo);
        }
        else
        {
            pInfo = null;
        }

        pInfo = new stItemInfo();
        pInfo.m_iItemId = 2;
        pInfo.m_iItemNum = pPacket.ReadInt();
        if (pInfo.m_iItemNum > 0)
        {
            m_pMiJingAward.Add(pInfo);
        }
        else
        {
            pInfo = null;
        }

        //玩家获得的物品
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; i++)
        {
            pInfo = new stItemInfo();
            pInfo.m_iItemId = pPacket.ReadShort();
            pInfo.m_iItemNum = pPacket.ReadShort();
            m_pMiJingAward.Add(pInfo);
        }

        //获得宠物
        sbyte iHasCute = pPacket.ReadSByte();

        // Only the value 1 is followed by two entries; for each one an id of 0 has no count after
        // it and adds nothing.
        if (iHasCute == 1)
        {
            for (int i = 0; i < 2; i++)
            {
                short iCuteId = pPacket.ReadShort();
                if (iCuteId != 0)
                {
                    pInfo = new stItemInfo();
                    pInfo.m_iItemId = iCuteId;
                    pInfo.m_iItemNum = pPacket.ReadShort();
                    m_pMiJingAward.Add(pInfo);
                }
            }
        }

        // A single flag of 0 shows the full result panel; any other value passes the id to the
        // world map UI, if it exists, and skips the panel.
        if (iSingle == 0)
        {
            //关闭所有窗口
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MiJingAward;
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
            IcCommonUIManager.Instance.ShowWindow("fightSuccessPanel", EWindowOpenType.EWT_None, false);
        }
        else if (null != IcCommonUIManager.Instance.WorldMapUIManage)
        {
            IcCommonUIManager.Instance.WorldMapUIManage.CloseWait();
            IcCommonUIManager.Instance.WorldMapUIManage.ReadMiJingSaoDang(m_iNowMiJingId);
        }
        return true;
    }


    //读取试炼岛奖励
    public bool ReadShiLianAward(CG_CmdPacket pPacket)
    {
        //清空物品
        m_pShiLianAward.Clear();

        m_iNowShiLianId = pPacket.ReadShort();

        stItemInfo pInfo;
        //玩家获得的金币
        pInfo = new stItemInfo();
        pInfo.m_iItemId = 1;
        pInfo.m_iItemNum = pPacket.ReadInt();
        m_pShiLianAward.Add(pInfo);

        pInfo = new stItemInfo();
        pInfo.m_iItemId = 2;
        pInfo.m_iItemNum = pPacket.ReadInt();
        m_pShiLianAward.Add(pInfo);

        //玩家获得的物品
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; i++)
        {
            pInfo = new stItemInfo();
            pInfo.m_iItemId = pPacket.ReadShort();
            pInfo.m_iItemNum = pPacket.ReadShort();
            m_pShiLianAward.Add(pInfo);
        }

        //关闭所有窗口
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ShiLianAward;
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("fightSuccessPanel", EWindowOpenType.EWT_None, false);

        return true;
    }
}
