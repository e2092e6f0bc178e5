/*
 * Handles team packets from the server and the client's side of group boss fights. RecvL2CTeam
 * dispatches on a leading sub-command byte to create, update or drop the single IcTeam. For boss
 * fights it tracks one active roster, either a sign-up (m_pNowFightBaoMing) or a friend-created
 * fight (m_pNowFightFriend). IsBigBoss is true while either exists, and then new join or create
 * requests are refused. The usual flow is this: a Send method writes a request and opens a wait
 * state, and a Read or Create handler closes it and builds the roster. Add and remove packets then
 * edit the slots, the lock packet sets m_block to forbid leaving, and the start packet drops the
 * roster.
 */
using UnityEngine;

public class IcTeamManager
{
    /// <summary>
    /// Null while the player has no team; created on the first ECC_MyTeam packet and reset to null
    /// by DeleteTeam.
    /// </summary>
    private IcTeam m_team;

    /// <summary>
    /// Set by ReadLockBigBoss and cleared by the start packet, by a non-zero removal code and by
    /// Clear. While it is true, SendLeaveBigBoss refuses to send.
    /// </summary>
    private bool m_block;

	private CBigBossBaoMing m_pNowFightBaoMing;
	/// <summary>
	/// Taken from the sign of the boss id passed to SendAddBigBoss; ReadAllFriendBigBoss forces it
	/// to true.
	/// </summary>
	public bool m_bIsWorldAdd;
    
	private CBigBossFriend m_pNowFightFriend;
    /// <summary>
    /// Stored by ReadInviteMsg and reused by the agree and refuse requests, so only the most recent
    /// invitation can be answered.
    /// </summary>
    private int m_iFriendId;
    private int m_iFightId;
	//是否快速组队
    public bool IsQuickTeam;

    public IcTeamManager()
    {
    }

    public IcTeam GetTeam(){return m_team;}
    public bool InitAll()
    {
        return true;
    }
    /// <summary>
    /// Returns false only for a null packet, or for ECC_Pk when there is no team. Any other
    /// sub-type returns true and leaves the rest of the packet unread.
    /// </summary>
    public bool RecvR2CTeam(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int iType = (int)pPacket.ReadSByte();
        switch (iType)
        {
        case (int)EToClientCmd.ECC_Pk:
            {
                if (m_team == null)
                    return false;
                int iDataId = pPacket.ReadInt();
                //策划需求，队伍里的宠物不再显示名字
                int iPetTpId = pPacket.ReadShort();
                int byPos = pPacket.ReadSByte();
                if (iDataId != CGameWorld.MainRole().m_iDataId)
                {
                    IcRole role = m_team.GetAvatarRole(iDataId);
                    if (role != null)
                    {
                    }
                }
            } break;
        }

        return true;
    }
    public void RecvL2CTeam(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return;
        int iType = pPacket.ReadSByte();
        switch (iType)
        {
            case (int)EToClientCmd.ECC_MyTeam:
                {
                    //info
                    if (m_team == null)
                        m_team = new IcTeam();
                    if (m_team != null)
                    {
                        // Read before the member data, but assigned only after ReadAllInfo,
                        // because ReadAllInfo calls ClearAll, which zeroes m_iId.
                        int teamId = pPacket.ReadInt();
                        if (!m_team.ReadAllInfo(pPacket))
                            IcLog.LogError(string.Format("recv team {0} info error.", teamId));
                        m_team.m_iId = teamId;
                    }

                } break;
            //解散
            case (int)(TeamOperRet.TOR_JIESAN):   
                {
                    // Unlinks every member role from the team before the team object is dropped.
                    DeleteTeam();

                } break;
            //退出
            case (int)(TeamOperRet.TOR_EXIT):
                {
                    if (m_team != null)
                    {
                        // Layout: id of the member who left, then the id of the new leader.
                        int iLeaveId = pPacket.ReadInt();
                        int iLeaderId = pPacket.ReadInt();
                        m_team.LeaveTeam(iLeaveId, iLeaderId);
                    }
                } break;
            //离线
            case (int)(TeamOperRet.TOR_LXOFF):
                {
                    if (m_team != null)
                    {
                        int leaveId = pPacket.ReadInt();
                        int leaderId = pPacket.ReadInt();
                        m_team.OffLine(leaveId, leaderId);
                    }
                } break;
            //驱离
            case (int)(TeamOperRet.TOR_ERROR):
                {
                    // Nothing more is read for this sub-type.
                    break;
                }
            //设置队长
            case (int)(TeamOperRet.TOR_SETZZ):
                {
                    if (m_team != null)
                    {
                        // Layout: team id, leader id, then the position block that ReadTeamXYInfo
                        // reads for that member.
                        int team_id = pPacket.ReadInt();
                        int leaderId = pPacket.ReadInt();
                        m_team.ReadTeamXYInfo(leaderId, pPacket);
                    }
                } break;
            // Unknown sub-types are logged and the rest of the packet is left unread.
            default:
                IcLog.LogError(string.Format("Unhandled l2c_team cmd = {0}", iType));
                break;
        }
    }
    public void DeleteTeam()
    {
        if (m_team != null)
        {
            m_team.DeleteTeam();
            m_team = null;
        }
    }

	/// <summary>
	/// Answer to SendAddBigBoss; it closes the wait that request opened. Any friend fight is
	/// dropped first, and the packet is ignored while a sign-up roster already exists. On success
	/// with a known boss it builds the roster, marks a quick team and opens the selection UI; boss
	/// 5 opens its own panel instead. For an unknown boss it switches to the activity panel, stores
	/// the failed lookup result in worldBoss and sets the goto target.
	/// </summary>
	public void ReadAllBaoMingBigBoss( CG_CmdPacket pPacket )
	{
        m_pNowFightFriend = null;
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeAddFriendFight);
		if (pPacket == null || m_pNowFightBaoMing != null)
			return;
        EToClientMsg type = (EToClientMsg)pPacket.ReadSByte();
        if (type == EToClientMsg.Msg_Succes)
        {
            int iBossId = (int)pPacket.ReadShort();
            CBigBossBaseInfo pInfo = CGameWorld.GetSceneManager().FindBigBoss(iBossId);
            if (pInfo != null)
            {
                // The player's own id comes before the three roster slots.
                int iMyId = pPacket.ReadInt();
                m_pNowFightBaoMing = new CBigBossBaoMing();
                m_pNowFightBaoMing.ReadAllInfo(pPacket);
                m_pNowFightBaoMing.SetBaseInfo(pInfo);
                m_pNowFightBaoMing.m_iMyId = iMyId;
                IsQuickTeam = true;
                if (iBossId == 5)
                {
                    IcCommonUIManager.Instance.ActivityManage.ShowNvShenPanel(pInfo);
                }
                else
                {
                    IcCommonUIManager.Instance.TeamManager.ShowTeamSelect(true);
                }
            }
            else
            {
                IcCommonUIManager.Instance.DeleteWindow("citychat");
                IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
                if (iBossId == 5)
                {
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ShouHuNvShen;
                }
                else
                {
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Team;
                }
                IcCommonUIManager.Instance.worldBoss = pInfo;
            }
        }
        else
        {
            Language.ShowToClientMsg(type);
        }
		
	}
	/// <summary>
	/// Layout: slot index, then a player record. The record goes to the sign-up roster if one
	/// exists, otherwise to the friend fight. A zero-id record or no active roster drops it without
	/// refreshing the UI.
	/// </summary>
	public void ReadPlayerAddToBigBoss( CG_CmdPacket pPacket )
	{
        if (pPacket == null)
            return;
        sbyte iIndex = pPacket.ReadSByte();
        CBigBossPlayer decPlayer = new CBigBossPlayer();
        if (!decPlayer.ReadBigBossPlayer(pPacket))
        {
            decPlayer = null;
            return;
        }
        if (m_pNowFightBaoMing != null)
        {
            m_pNowFightBaoMing.AddPlayer(iIndex, decPlayer);
        }
        else if (m_pNowFightFriend != null)
        {
            m_pNowFightFriend.AddPlayer(iIndex, decPlayer);
        }
        else
            return;

        if (IcCommonUIManager.Instance.TeamSelectedUIManage)
        {
            IcCommonUIManager.Instance.TeamSelectedUIManage.UpdateTeamPlayer();
        }
	}
    
	/// <summary>
	/// The leading byte is 0 for a single departure, followed by that player's data id. Any other
	/// value is an EToClientMsg code that drops both rosters and unlocks leaving. If the departing
	/// player is the local player, their roster is discarded.
	/// </summary>
	public void ReadPlayerRemoveForBigBoss(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return;
        sbyte iCout = pPacket.ReadSByte();
        if (iCout == 0)
        {
            int iDataId = pPacket.ReadInt();
            if (m_pNowFightBaoMing != null)
            {
                if (m_pNowFightBaoMing.RemovePlayer(iDataId))
                {
                    if (iDataId == m_pNowFightBaoMing.m_iMyId)
                        m_pNowFightBaoMing = null;
                }
            }
            else if (m_pNowFightFriend != null)
            {
                if (m_pNowFightFriend.RemovePlayer(iDataId))
                {
                    if (iDataId == m_pNowFightFriend.m_iMyId)
                        m_pNowFightFriend = null;
                }
            }
        }
        else
        {
            Language.ShowToClientMsg((EToClientMsg)iCout);
            m_pNowFightBaoMing = null;
            m_pNowFightFriend = null;
            m_block = false;
        }
        if (IcCommonUIManager.Instance.TeamSelectedUIManage)
        {
            IcCommonUIManager.Instance.TeamSelectedUIManage.UpdateTeamPlayer();
        }
    }

    private bool IsBigBoss()
    {
        if (m_pNowFightBaoMing != null || m_pNowFightFriend != null)
        {
            return true;
        }
        return false;
    }
    
	/// <summary>
	/// Leaves the team, the invitation ids and the flags untouched.
	/// </summary>
	public void Clear()
	{
		m_pNowFightBaoMing = null;
        m_pNowFightFriend = null;
        m_block = false;
	}

    /// <summary>
    /// Checks run in order: no active roster, known boss, level, remaining daily count, a free bag
    /// slot. A negative id means a world join; for example, -7 sets m_bIsWorldAdd, looks up boss 7
    /// and sends -7 again. Boss 5 checks daily counter type 3 and every other boss checks type 6.
    /// Returns true once the packet is sent and the wait is started.
    /// </summary>
    public bool SendAddBigBoss(int iBossId, int iFriendFightId = 0)
    {
        if (IsBigBoss())
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_IsBaoMing);
            return false;
        }
		m_bIsWorldAdd = (iBossId < 0);
		iBossId    = Mathf.Abs(iBossId);
        CBigBossBaseInfo baoMing = CGameWorld.GetSceneManager().FindBigBoss(iBossId);
        if (baoMing == null)
        {
            return false;
        }
        if (CGameWorld.MainRole().GetLevel() < baoMing.m_iFbLvl)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Lvl);
            return false;
        }
        int iType = iBossId == 5 ? 3 : 6;
        if (CGameWorld.MainRole().GetDoEven((short)(DailyEventType.DET_FB_COUNT), iType) < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
            return false;
        }
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return false;
        }
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)CG_CmdID.CG_DETAIL_INFO);
                pPacket.WriteByte((sbyte)EToServerMsg.EToServerMsg_AddBigBoss);
                pPacket.WriteShort(m_bIsWorldAdd ? (short)-iBossId : (short)iBossId);
                pPacket.WriteInt(iFriendFightId);
                net.Send(pPacket);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeAddFriendFight);
                return true;
            }
        }  
        return false;
    }
    /// <summary>
    /// Returns true when there is nothing to leave. It returns false while the fight is locked or
    /// when no packet could be written. The roster itself is cleared only when the server's removal
    /// packet arrives.
    /// </summary>
    public bool SendLeaveBigBoss()
    {
        if (!IsBigBoss())
            return true;
        if (m_block)
        {
            IcMessageQueue.PushMessage(Language.Get("TextLockFight"));
            return false;
        }
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)CG_CmdID.CG_DETAIL_INFO);
                pPacket.WriteByte((sbyte)EToServerMsg.EToServerMsg_RemoveBigBoss);
                net.Send(pPacket);
                return true;
            }
        } 
        return false;
    }
    /// <summary>
    /// Returns 0 when there is no friend fight.
    /// </summary>
    public int GetNowFightFriendId()
    {
        return m_pNowFightFriend != null ? m_pNowFightFriend.m_oId : 0;
    }
	/// <summary>
	/// Returns whichever roster exists; a CBigBossFriend is returned as its base type. If neither
	/// exists the result is null, and it is also null if both are set.
	/// </summary>
	public CBigBossBaoMing GetNowBigBoss()
	{
		if (m_pNowFightFriend == null)
			return m_pNowFightBaoMing;
		else if (m_pNowFightBaoMing == null) 
            return m_pNowFightFriend;
        return null;
	}
    /// <summary>
    /// Checks a free bag slot, then daily counter type 6. If a roster is still active it asks to
    /// leave and returns false, so the caller must retry after the server confirms the removal.
    /// </summary>
    public bool SendCreateFriendBigBoss(short iBigBossId)
    {
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
        {


            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(
                    Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "activitypanel", EMaterialDefault.EMD_Back);
            }
            return false;
        }
        if (CGameWorld.MainRole().GetDoEven((short)(DailyEventType.DET_FB_COUNT), 6) < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
            return false;
        }
        if (IsBigBoss())
        {
			SendLeaveBigBoss();
            return false;
        }
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)CG_CmdID.CG_DETAIL_INFO);
                pPacket.WriteByte((sbyte)EToServerMsg.EToServerMsg_CreateFriendBigBoss);
                pPacket.WriteShort(iBigBossId);
                net.Send(pPacket);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeCreateFriendFight);
            }
        }
        return true;
    }
    /// <summary>
    /// Nothing changes locally; m_block is set only when the lock packet reaches ReadLockBigBoss.
    /// </summary>
    public void SendBeginLockBigBossFighting( bool bQuick )
    {
        if( !IsBigBoss() )
            return;
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)CG_CmdID.CG_DETAIL_INFO);
                pPacket.WriteByte((sbyte)EToServerMsg.EToServerMsg_LockBigBossFighting);
                pPacket.WriteByte((sbyte)(bQuick ? 1 : 0));
                net.Send(pPacket);
            }
        }
    }
    /// <summary>
    /// Answer to SendCreateFriendBigBoss; it closes that wait and drops any sign-up roster. Success
    /// layout: boss id, fight id (m_oId), then the creator's record. The creator is placed in slot
    /// 0 and is both the leader and the local player.
    /// </summary>
    public void CreateBigBossFriend(CG_CmdPacket pPacket)
    {
        m_pNowFightBaoMing = null;
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeCreateFriendFight);
        EToClientMsg type = (EToClientMsg)pPacket.ReadSByte();
        if (type == EToClientMsg.Msg_Succes)
        {
            int iBossId = (int)pPacket.ReadShort();
            CBigBossBaseInfo pInfo = CGameWorld.GetSceneManager().FindBigBoss(iBossId);
            if (pInfo != null)
            {
                m_pNowFightFriend = new CBigBossFriend();
                m_pNowFightFriend.SetBaseInfo(pInfo);
                m_pNowFightFriend.m_oId = pPacket.ReadInt();
                CBigBossPlayer pPlayer = new CBigBossPlayer();
                pPlayer.ReadBigBossPlayer(pPacket);
                m_pNowFightFriend.AddPlayer(0, pPlayer);
                m_pNowFightFriend.m_pHander = pPlayer;
                m_pNowFightFriend.m_iMyId = pPlayer.m_iDataId;
                IcMessageQueue.PushMessage(Language.Get("TextCreateTeamOk"));
                IcCommonUIManager.Instance.TeamManager.ShowTeamSelect(false);
            }
        }
        else
        {
            Language.ShowToClientMsg(type);
        }
        
    }
    /// <summary>
    /// Requires the player's own friend fight. Unlike the other requests, it goes over MapNet with
    /// a map command id. Layout: friend id, fight id, boss id.
    /// </summary>
    public void SendInviteFriendAddBigBoss( int iFriendId, short iBossId)
    {
        if (m_pNowFightFriend == null)
            return;
        CBigBossBaseInfo pInfo = CGameWorld.GetSceneManager().FindBigBoss(iBossId);
        if (pInfo == null)
        {
            IcMessageQueue.PushMessage(string.Format("找不到该boss副本, id={0}", iBossId));
            return;
        }
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ClientMapCmd.CMC_DETAIL_INFO);
                pPacket.WriteByte((sbyte)EToServerMsg.EToServerMsg_AddFriendToBigBoss);
                pPacket.WriteInt(iFriendId);
                pPacket.WriteInt(m_pNowFightFriend.m_oId);
                pPacket.WriteShort(iBossId);
                net.Send(pPacket);
            }
        }
    }
    /// <summary>
    /// Ignored while the player is already in a roster. The friend and fight ids are stored before
    /// the friend lookup, so they change even when the sender is not in the local friend list, in
    /// which case no notice or invitation entry is added.
    /// </summary>
    public void ReadInviteMsg(CG_CmdPacket pPacket)
    {
        EToClientMsg type = (EToClientMsg)pPacket.ReadSByte();
        if (type != EToClientMsg.Msg_Succes)
        {
            Language.ShowToClientMsg(type);
            return;
        }
        if (IsBigBoss())
        {
            return;
        }
        m_iFriendId = pPacket.ReadInt();
        m_iFightId = pPacket.ReadInt();
        int iBossId = pPacket.ReadShort();
        IcFriendData pFriFriendData = CGameWorld.GetSocialityData().FindFriend(m_iFriendId);
        if (pFriFriendData == null)
            return;
        CBigBossBaseInfo pInfo = CGameWorld.GetSceneManager().FindBigBoss(iBossId);
        if (pInfo != null)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatFriendHelp"),pFriFriendData.m_strName,pInfo.m_name));
            IcTeamInvit pManager = CGameWorld.GetTeamInvit();
            if (pManager != null)
            {
                pManager.AddInvit(m_iFriendId, m_iFightId, pInfo);
            }
            IcCommonUIManager.Instance.CityHandUIManage.UpdateTeamButton();
        }
    }
    /// <summary>
    /// Answers the most recently stored invitation, and does nothing while the player is in a
    /// roster.
    /// </summary>
    public void SendAgreeAddFriendBigBoss()
    {
        if (IsBigBoss())
            return;
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(1090);
                pPacket.WriteByte((sbyte)EToServerMsg.EToServerMsg_AgreeAddFriendToBigBoss);
                pPacket.WriteInt(m_iFriendId);
                pPacket.WriteInt(m_iFightId);
                net.Send(pPacket);
            }
        }
    }
    /// <summary>
    /// Only the fight id is sent.
    /// </summary>
    public void SendRefuseAddFriendBigBoss()
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(1090);
                pPacket.WriteByte((sbyte)EToServerMsg.EToServerMsg_RefuseAddFriendToBigBoss);
                pPacket.WriteInt(m_iFightId);
                net.Send(pPacket);
            }
        }
    }

    /// <summary>
    /// Result of joining a friend's fight; it closes the same wait type as the sign-up request and
    /// is ignored while a sign-up roster exists. CBigBossFriend.ReadAllInfo reads the leader id and
    /// then the slots. The flags mark a world join that is not a quick team, and the UI is sent to
    /// the team entry of the activity panel.
    /// </summary>
    public void ReadAllFriendBigBoss(CG_CmdPacket pPacket)
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeAddFriendFight);
        if (pPacket == null || m_pNowFightBaoMing != null)
            return;
        EToClientMsg type = (EToClientMsg)pPacket.ReadSByte();
        if (type == EToClientMsg.Msg_Succes)
        {
            int iBossId = (int)pPacket.ReadShort();
            CBigBossBaseInfo pInfo = CGameWorld.GetSceneManager().FindBigBoss(iBossId);
            if (pInfo != null)
            {
                int iMyId = pPacket.ReadInt();
                m_pNowFightFriend = new CBigBossFriend();
                m_pNowFightFriend.SetBaseInfo(pInfo);
                m_pNowFightFriend.ReadAllInfo(pPacket);
                m_pNowFightFriend.m_iMyId = iMyId;
                m_bIsWorldAdd = true;
                IsQuickTeam = false;
                IcCommonUIManager.Instance.worldBoss = pInfo;
                IcCommonUIManager.Instance.DeleteWindow("citychat");
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Team;
            }
        }
        else
        {
            Language.ShowToClientMsg(type);
        }
    }

    /// <summary>
    /// A refusal from a sender not in the local friend list shows nothing.
    /// </summary>
    public void RefuseMyFriendInvite(CG_CmdPacket pPacket)
    {
        int iFriendId = pPacket.ReadInt();
        IcFriendData pFriend = CGameWorld.GetSocialityData().FindFriend(iFriendId);
        if (pFriend == null)
            return;

        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatFriendRefuse"), pFriend.m_strName));
    }

    /// <summary>
    /// The packet carries a countdown in seconds. m_block is set even with no roster, but the
    /// countdown is shown only when a roster and the selection window both exist.
    /// </summary>
    public void ReadLockBigBoss(CG_CmdPacket pPacket)
    {
        int iSecond = pPacket.ReadShort();
        //策划需求牵入后不允许退出战斗了
        m_block = true;
		if ((m_pNowFightBaoMing != null || m_pNowFightFriend != null) && IcCommonUIManager.Instance.TeamSelectedUIManage)
        {
            IcCommonUIManager.Instance.TeamSelectedUIManage.UpdateCoolDown(iSecond);
        }
        else
        {
        }
    }

    public void ReadStartFightBigBoss(CG_CmdPacket pPacket)
    {
		// The roster's player array is handed to the UI data manager before the roster references
		// are cleared below.
		CGameWorld.GetUIDataManager().m_teamRole = GetNowBigBoss().m_pPlayer ;

        m_block = false;
        if (m_pNowFightBaoMing != null)
        {
            m_pNowFightBaoMing = null;
        }
        else if (m_pNowFightFriend != null)
        {
            m_pNowFightFriend = null;
        }
        else
        {
        }
        // A zero result shows a failure message and sends the player back to the city.
        sbyte bSuccess = pPacket.ReadSByte();
        if (bSuccess == 0)
        {
            IcMessageQueue.PushMessage(Language.Get("Text_CreatDuiWuFail"));
            CGameWorld.GetSceneManager().ReturnToCity();
        }
      }

}

/// <summary>
/// One roster entry as sent by the server.
/// </summary>
public class CBigBossPlayer
{
    public int m_iDataId;
    public short m_iLvl;
    public string m_szName = string.Empty;  
    public int m_iZhanLi;
    public int m_iOldDoTime;
    public short m_iTypeId;
    /// <summary>
    /// Pass iDataId when the caller has already read the id from the packet. A zero id returns
    /// false and leaves the rest of the record unread.
    /// </summary>
    public bool ReadBigBossPlayer(CG_CmdPacket cmd, int iDataId = 0)
    {
        if (iDataId > 0)
            m_iDataId = iDataId;
        else
            m_iDataId = cmd.ReadInt();
        if (m_iDataId == 0)
            return false;
        m_iTypeId = cmd.ReadShort();
        m_iLvl  = cmd.ReadShort();
        m_iZhanLi = cmd.ReadInt();
        m_szName = cmd.ReadString();
        return true;
    }
}
/// <summary>
/// Roster of a boss fight, with players stored at the slot index the server sends.
/// </summary>
public class CBigBossBaoMing
{
    public CBigBossPlayer[] m_pPlayer = new CBigBossPlayer[IcUtil.MAX_TEAM_MEMNUM];
    public int m_iMyId;
    public CBigBossBaseInfo m_pInfo;
    public int m_iTime;
    /// <summary>
    /// Clears the first matching slot and announces the departure. Returns false for a zero id or
    /// an id not found.
    /// </summary>
    public bool RemovePlayer(int iDataId)
    {
        if (iDataId == 0)
            return false;
        for (int i = 0; i < IcUtil.MAX_TEAM_MEMNUM; ++i)
        {
            if (m_pPlayer[i] != null && m_pPlayer[i].m_iDataId == iDataId)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("FormatQuitTeam"), m_pPlayer[i].m_szName));
                m_pPlayer[i] = null;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Overwrites whatever is in the slot and announces the join. An out-of-range index returns
    /// false without a message.
    /// </summary>
    public bool AddPlayer(int iIndex, CBigBossPlayer pPlayer)
    {
        if (pPlayer == null)
            return false;
        if (iIndex < 0 || iIndex >= IcUtil.MAX_TEAM_MEMNUM)
            return false;
        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatJoinTeam"), pPlayer.m_szName));
        m_pPlayer[iIndex] = pPlayer;
        return true;
    }
    /// <summary>
    /// True only when every slot is filled; IsNoRole is the reverse check, true only when every
    /// slot is empty.
    /// </summary>
    public bool IsAllOk()
    {
        for (int i = 0; i < IcUtil.MAX_TEAM_MEMNUM; ++i)
        {
            if (m_pPlayer[i] == null)
                return false;
        }
        return true;
    }
    public bool IsNoRole()
    {
        for (int i = 0; i < IcUtil.MAX_TEAM_MEMNUM; ++i)
        {
            if (m_pPlayer[i] != null)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Three entries, each starting with an id. An id of 0 or less leaves that slot as it was and
    /// reads nothing more for it; for example, ids 12, 0, 0 read one full record into slot 0.
    /// </summary>
    public void ReadAllInfo(CG_CmdPacket pPacket)
    {
        int iId = 0;
        for (int i = 0; i < 3; ++i)
        {
            iId = pPacket.ReadInt();
            if (iId > 0)
            {
                m_pPlayer[i] = new CBigBossPlayer();
                m_pPlayer[i].ReadBigBossPlayer(pPacket, iId);
            }
        }
    }
    public void SetBaseInfo(CBigBossBaseInfo pInfo)
    {
        m_pInfo = pInfo;
    }
}

/// <summary>
/// Friend-created fight: adds the fight id and the leader entry.
/// </summary>
class CBigBossFriend : CBigBossBaoMing
{
    public int m_oId;
    public CBigBossPlayer m_pHander;
    /// <summary>
    /// Hides the base method rather than overriding it, so it runs only through a CBigBossFriend
    /// reference, as in ReadAllFriendBigBoss. The leader id comes first; if it is 0 nothing more is
    /// read.
    /// </summary>
    public new void ReadAllInfo(CG_CmdPacket pPacket)
    {
        int iId = pPacket.ReadInt();
        if (iId > 0)
        {
            base.ReadAllInfo(pPacket);
            SetHander(iId);
        }
        
    }
    /// <summary>
    /// Picks the leader by data id among the filled slots; returns false and keeps the previous
    /// leader when no slot matches.
    /// </summary>
    public bool SetHander(int iDataId)
    {
        for (int i = 0; i < IcUtil.MAX_TEAM_MEMNUM; ++i)
        {
            if (m_pPlayer[i] != null && m_pPlayer[i].m_iDataId == iDataId)
            {
                m_pHander = m_pPlayer[i];
                return true;
            }
        }
        return false;
    }
}
