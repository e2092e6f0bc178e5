/*
 * Runs the client side of a turn-based challenge match, from joining and matchmaking through role
 * selection to a series of one-on-one servant fights. ReadCmd dispatches each incoming challenge
 * packet to a reader, and the readers update the two-slot player array, the turn indexes and the
 * challenge panel. After the fight begins, the player's and the opponent's servants are copied
 * into two parallel arrays and fought slot by slot. m_iNowFightIndex selects the current pair, and
 * m_iFightingEndState keeps one win bit per slot. Each round's result goes to the server, and
 * ReadChallengeFightEnd advances to the next slot or shows the final ranking.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;

public class IcChallengeDataMange
{
    /// <summary>
    /// Two entries once ReadJoinOk has filled it, one per participant; null before a match is found
    /// and after ClearAll.
    /// </summary>
    public stChallengePlayer[] m_pPlayer = null;
    /// <summary>
    /// Slot of the participant whose turn it is to pick; compared against m_iMySelectIndex by
    /// IsMySelect.
    /// </summary>
    public int m_iNowPlayerIndex = 0;
    public int m_iMySelectIndex = 0;
    /// <summary>
    /// Team position being picked this turn; SendSelectRole writes it after the role id.
    /// </summary>
    public int m_iNowSelectIndex = 0;
    public int m_iEndSelectTime = 0;

    /// <summary>
    /// Copies of each side's servants taken when the fight begins, indexed by fight round; slot i
    /// of one array fights slot i of the other.
    /// </summary>
    public IcRole[] m_pMyServant = new IcRole[(int)CHAPTER.CHAPTER_TEAM_NUM];
    public IcRole[] m_pTarServant = new IcRole[(int)CHAPTER.CHAPTER_TEAM_NUM];
    public int m_iNowFightIndex = 0;
    /// <summary>
    /// Bit i is set when round i was won; the server's final value replaces it after the last
    /// round.
    /// </summary>
    public int m_iFightingEndState = 0;   //战斗的输赢

    //是否是我自己选择角色
    public bool IsMySelect
    {
        get
        {
            return m_iMySelectIndex == m_iNowPlayerIndex;
        }
    }

    //清理
    public void ClearAll()
    {
        m_iMySelectIndex = 0;
        m_iNowPlayerIndex = 0;
        m_iNowSelectIndex = 0;
        m_iEndSelectTime = 0;

        // Array length is CHAPTER_TEAM_NUM - 1, so the loop bound matches it; each player's
        // servants are deleted before the slot is dropped.
        if (m_pPlayer != null)
        {
            for (int i = 0; i < (int)CHAPTER.CHAPTER_TEAM_NUM - 1; ++i)
            {
                m_pPlayer[i].ClearAll();
                m_pPlayer[i] = null;
            }
        }
        m_pPlayer = null;
    }

    //处理c2r_challenge类协议
    public bool ReadCmd(CG_CmdPacket pPacket)
    {
        // Returns true for any non-null packet, including unknown commands, which are only logged.
        if (null == pPacket)
        {
            return false;
        }

        // The challenge wait is closed before the command is read, so any server reply ends a
        // pending wait started by one of the send methods.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeChallenge);

        sbyte sCmd = pPacket.ReadSByte();

        switch (sCmd)
        {
            case (sbyte)c2r_challenge.challenge_join_ok:
                {
                    ReadJoinOk(pPacket);
                    break;
                }
            case (sbyte)c2r_challenge.challenge_select_end:
                {
                    ReadSelectEnd(pPacket);
                    break;
                }
            case (sbyte)c2r_challenge.challenge_select_timeout:
                {
                    ReadAutoSelect();
                    break;
                }
            case (sbyte)c2r_challenge.challenge_reset_pipei:
                {
                    ReadResetPiPei();
                    break;
                }
            case (sbyte)c2r_challenge.challenge_fight_begin:
                {
                    BeginChallengeFight();
                    break;
                }
            case (sbyte)c2r_challenge.challenge_fight_end:
                {
                    ReadChallengeFightEnd(pPacket);
                    break;
                }
            case (sbyte)c2r_challenge.challenge_other_exit:
                {
                    ReadExitPiPei(pPacket);
                    break;
                }
            default:
                {
                    IcLog.LogError(string.Format("unhandled r2c_challenge command = {0}", sCmd));
                    break;
                }
        }
        return true;
    }

    public void ReadJoinOk(CG_CmdPacket pPacket)
    {
        // Packet layout: result byte, then a matched flag; when matched, the turn slot, the
        // selection end time and one player record per slot follow, in that order.
        EToClientMsg eResult = (EToClientMsg)pPacket.ReadSByte();
        if (eResult != EToClientMsg.Msg_Succes)
        {
            Language.ShowToClientMsg(eResult);
            return;
        }

        IcChallengePanel pPanel = IcCommonUIManager.Instance.ActivityManage.GetChallengeUI();
        if (null == pPanel)
        {
            return;
        }

        sbyte cPiPei = pPacket.ReadSByte();
        // Zero means no opponent yet, so only the matching state is shown and no player data is
        // read.
        if (0 == cPiPei)
        {
            pPanel.ShowPiPei(true);
        }
        else
        {
            //清理原来的数据
            ClearAll();

            //新的数据
            m_iNowPlayerIndex = (int)pPacket.ReadSByte();
            m_iEndSelectTime = pPacket.ReadInt();
            m_pPlayer = new stChallengePlayer[(int)CHAPTER.CHAPTER_TEAM_NUM - 1];
            for (int i = 0; i < (int)CHAPTER.CHAPTER_TEAM_NUM - 1; ++i)
            {
                m_pPlayer[i] = new stChallengePlayer();
                // ReadPlayerInfo returns true for the record of the local main role, so that
                // record's slot becomes m_iMySelectIndex; if none matches it stays 0 from
                // ClearAll.
                if (m_pPlayer[i].ReadPlayerInfo(pPacket))
                {
                    m_iMySelectIndex = i;
                }
            }
            m_iNowSelectIndex = 0;

            pPanel.BeginSelect();
        }
    }

    public void ReadExitPiPei(CG_CmdPacket pPacket)
    {
        EToClientMsg eResult = (EToClientMsg)pPacket.ReadSByte();
        if (eResult != EToClientMsg.Msg_Succes)
        {
            return;
        }

        ClosePiPei(null);
    }

    public void ReadSelectEnd(CG_CmdPacket pPacket)
    {
        EToClientMsg eResult = (EToClientMsg)pPacket.ReadSByte();
        if (eResult != EToClientMsg.Msg_Succes)
        {
            Language.ShowToClientMsg(eResult);
            return;
        }

        // An out-of-range slot or a missing player array returns before the turn fields are read,
        // so the previous turn state stays.
        int iIndex = (int)pPacket.ReadSByte();
        if (null == m_pPlayer || iIndex < 0 || iIndex >= m_pPlayer.Length)
        {
            return;
        }
        stChallengePlayer pPlayer = m_pPlayer[iIndex];
        if (null != pPlayer)
        {
            pPlayer.ReadRoleInfo(pPacket);
        }

        // Each pick carries the next turn: whose turn it is, which team position, and the new
        // deadline.
        m_iNowPlayerIndex = (int)pPacket.ReadSByte();
        m_iNowSelectIndex = (int)pPacket.ReadSByte();
        m_iEndSelectTime = pPacket.ReadInt();

        IcChallengePanel pPanel = IcCommonUIManager.Instance.ActivityManage.GetChallengeUI();
        if (null == pPanel)
        {
            return;
        }

        pPanel.UpdateSelectInfo();
    }

    /// <summary>
    /// Runs when the server reports the selection timed out, so the client picks for the player.
    /// </summary>
    private void ReadAutoSelect()
    {
        IcLog.Log("begin auto select role !");

        //自动选择战力第一的仆从
        IcRole pRole = GetServantByAutoSelect();
        // The wait is started only if a role was found and the packet was sent; its callback
        // EndAutoSelect repeats this selection.
        if (null != pRole && SendSelectRole(pRole.m_iDataId))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeChallenge, EndAutoSelect);
        }
    }

    public void EndAutoSelect()
    {
        ReadAutoSelect();
    }

    public void ReadResetPiPei()
    {
        // OK rejoins matching through SendJoinChallenge; Cancel clears the match data and closes
        // the selection UI.
        IcMessageBox.ShowMessage(Language.Get("TextAskResetPiPei"), Language.Get("OK"), Language.Get("Cancel"), ResetPiPei, ClosePiPei);
    }

    private void ResetPiPei(object[] args)
    {
        SendJoinChallenge();
    }

    private void ClosePiPei(object[] args)
    {
        ClearAll();

        IcChallengePanel pPanel = IcCommonUIManager.Instance.ActivityManage.GetChallengeUI();
        if (null == pPanel)
        {
            return;
        }

        pPanel.CloseSelectInfo();
    }

    //获取玩家信息
    public stChallengePlayer GetPlayerInfo(bool bMy)
    {
        // Requires m_pPlayer to be filled by ReadJoinOk. With two slots the opponent is whichever
        // slot is not ours: 0 gives 1, anything else gives 0.
        if (bMy)
        {
            return m_pPlayer[m_iMySelectIndex];
        }

        //对战玩家
        if (0 == m_iMySelectIndex)
        {
            return m_pPlayer[1];
        }
        return m_pPlayer[0];
    }

    public bool SendJoinChallenge()
    {
        // Both checks fail with a queued message and false. Once they pass, the result is true
        // whether or not the send succeeds; only a successful send starts the challenge wait.
        if (!IcActivityPanelManager.IsChallengeTime())
        {
            IcMessageQueue.PushMessage(Language.Get("TextNoChallengeTime"));
            return false;
        }

        //剩余次数
        if (CGameWorld.MainRole().GetChallengeNum() < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("TextTimeSurplus"));
            return false;
        }

        CNet pNet = CGameWorld.GetApp().MapNet;

        CG_CmdPacket pPacket = pNet.BeginWrite();
        pPacket.WriteShort((short)c2r_challenge.CMD_MM_CHALLENGE);
        pPacket.WriteByte((sbyte)c2r_challenge.challenge_join);

        if (pNet.Send(pPacket))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeChallenge, null);
        }
        return true;
    }

    public bool SendExitChallenge()
    {
        CNet pNet = CGameWorld.GetApp().MapNet;

        CG_CmdPacket pPacket = pNet.BeginWrite();
        pPacket.WriteShort((short)c2r_challenge.CMD_MM_CHALLENGE);
        pPacket.WriteByte((sbyte)c2r_challenge.challenge_exit);

        return pNet.Send(pPacket);
    }

    //发送选择的出战
    public bool SendSelectRole(int iDataId)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;

        CG_CmdPacket pPacket = pNet.BeginWrite();
        pPacket.WriteShort((short)c2r_challenge.CMD_MM_CHALLENGE);
        pPacket.WriteByte((sbyte)c2r_challenge.challenge_select_role);
        pPacket.WriteInt(iDataId);
        // The position comes from the current turn state, so it must be read after ReadSelectEnd
        // or ReadJoinOk has set it.
        pPacket.WriteByte((sbyte)m_iNowSelectIndex);

        return pNet.Send(pPacket);
    }

    //获取根据战力排序好的列表
    public List<IcRole> GetServantListByZhanLi()
    {
        // Removes every servant whose type id already appears in our player's picked slots,
        // stopping at the first empty slot. After RemoveAt, i is decremented so the element that
        // shifted into place is not skipped.
        List<IcRole> pList = CGameWorld.MainRole().GetServantRoleList(false);
        stChallengePlayer pPlayer = GetPlayerInfo(true);
        for (int i = 0; i < pList.Count; ++i)
        {
            IcRole pRole = pList[i];
            for (int j = 0; j < (int)CHAPTER.CHAPTER_TEAM_NUM; ++j)
            {
                if (null == pPlayer.m_pServant[j])
                {
                    break;
                }
                if (pPlayer.m_pServant[j].GetTypeId() == pRole.GetTypeId())
                {
                    pList.RemoveAt(i);
                    i--;
                    break;
                }
            }
        }

        // Sorts in descending ZhanLi, for example 500 before 300, so GetServantByAutoSelect takes
        // the strongest remaining servant.
        pList.Sort(Compare);//根据战力由高向低排序

        return pList;
    }

    public IcRole GetServantByAutoSelect()
    {
        List<IcRole> pList = GetServantListByZhanLi();

        return pList.Count > 0 ? pList[0] : null;
    }

    //根据战力大小排序
    static int Compare(CBaseCreature x, CBaseCreature y)
    {
        // Nulls sort before all creatures; otherwise a higher ZhanLi returns -1 and so comes
        // first.
        if (null == x)
        {
            if (null == y)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        if (null == y)
        {
            return 1;
        }

        int iX = x.GetZhanLi();
        int iY = y.GetZhanLi();

        if (iX > iY)
        {
            return -1;
        }
        else if (iX < iY)
        {
            return 1;
        }

        return 0;
    }

    //是否赢得了战斗
    private bool SetFightWin(int iIndex)
    {
        if (iIndex < 0 || iIndex >= (int)CHAPTER.CHAPTER_TEAM_NUM)
        {
            return false;
        }
        // Sets bit iIndex, for example round 2 ORs in 4; the 0x1F mask keeps the shift within the
        // int's 32 bits.
        m_iFightingEndState |= (1 << (iIndex & 0x1F));

        return true;
    }
    public bool IsFightWin(int iIndex)
    {
        if (iIndex < 0 || iIndex >= (int)CHAPTER.CHAPTER_TEAM_NUM)
        {
            return false;
        }

        // Same bit layout as SetFightWin; out-of-range rounds read as not won.
        return (0 == (m_iFightingEndState & (1 << iIndex))) ? false : true;
    }

    public int GetFightWinNum()
    {
        int iNum = 0;
        // Counts set bits only among the first CHAPTER_TEAM_NUM rounds.
        for (int i = 0; i < (int)CHAPTER.CHAPTER_TEAM_NUM; ++i)
        {
            if (0 != (m_iFightingEndState & (1 << i)))
            {
                iNum++;
            }
        }
        return iNum;
    }

    private void BeginChallengeFight()
    {
        // Either player missing aborts before any state changes, so the scene is not switched.
        stChallengePlayer pSelf = GetPlayerInfo(true);
        if (null == pSelf)
        {
            return;
        }
        stChallengePlayer pTar = GetPlayerInfo(false);
        if (null == pTar)
        {
            return;
        }
        for (int i = 0; i < (int)CHAPTER.CHAPTER_TEAM_NUM; ++i)
        {
            // Copies references only, so the fight arrays share the role objects owned by the
            // player records.
            m_pMyServant[i] = pSelf.m_pServant[i];
            m_pTarServant[i] = pTar.m_pServant[i];
        }

        m_iNowFightIndex = 0;
        m_iFightingEndState = 0;

        CGameWorld.MainRole().ClearFightServant();
        // Only the servant for round 0 is put in the fight list; ReadChallengeFightEnd swaps in
        // the next one per round.
        CGameWorld.MainRole().AddServantToFightList(m_pMyServant[m_iNowFightIndex]);

        CGameWorld.GetSceneManager().ChangeToChallenge();
    }

    //初始化各个试炼对手
    public void LoadOpponent(UnityEngine.Vector3 bornpoint, UnityEngine.Quaternion rotation, System.Action<IcRole> action)
    {
        IcRole pRole = m_pTarServant[m_iNowFightIndex];
        if (null != pRole)
        {
            // The opponent for the current round is marked as a role entity and as an arena copy,
            // then registered and spawned at the given pose before the callback receives it.
            pRole.SetAttr((int)CreatureAttribKey.BG_EntityTypeIndex, (int)eEntityType.eEntityType_Role);
            pRole.SetAttr((int)EPA.EPA_ARENA_ROLE_ROLE_TYPE, (int)EArenaRoleTypeFlag.EART_Copy);
            CGameWorld.GetRoleManager().AddRole(pRole);
            pRole.m_initPosition = bornpoint;
            pRole.m_initRotation = rotation;
            pRole.Enable();

            if (null != action)
            {
                action(pRole);
            }
        }
    }

    //开始倒计时
    public void StartCountdown()
    {
        IcArenaFightUI pFightUI = IcCommonUIManager.Instance.ArenaFightUI;
        if (null != pFightUI)
        {
            pFightUI.SetFigntRole();
            // A 60-second countdown; SetAutoFight is its auto-fight callback and TimeOutByFighting
            // runs when it expires.
            pFightUI.StartCountdown(60, SetAutoFight, TimeOutByFighting);
        }
    }

    private void TimeOutByFighting()
    {
        // If either fighter is already dead, the death path has reported the round, so nothing is
        // done.
        if (!m_pMyServant[m_iNowFightIndex].IsAlive() || !m_pTarServant[m_iNowFightIndex].IsAlive())
        {
            return;
        }

        // On timeout the higher ZhanLi wins; a tie counts as our loss, because our servant is then
        // reported dead.
        if (m_pMyServant[m_iNowFightIndex].GetZhanLi() > m_pTarServant[m_iNowFightIndex].GetZhanLi())
        {
            OnBattleRoleDead(m_pTarServant[m_iNowFightIndex].m_iDataId);
        }
        else
        {
            OnBattleRoleDead(m_pMyServant[m_iNowFightIndex].m_iDataId);
        }
    }

    //设置所有人是否自动战斗
    private void SetAutoFight(bool enable)
    {
        CGameWorld.MainRole().SetFightServantAutoFight(enable);
        // The index can pass the last slot after ReadChallengeFightEnd's final increment, so it is
        // clamped before indexing the opponent array.
        if (m_iNowFightIndex >= (int)CHAPTER.CHAPTER_TEAM_NUM)
        {
            m_iNowFightIndex = (int)CHAPTER.CHAPTER_TEAM_NUM - 1;
        }
        m_pTarServant[m_iNowFightIndex].SetAutoFight(enable);
    }

    //只打死一个人一波就完,用来区分是否赢了 或者意境 死亡 以 血量小于0，
    public void OnBattleRoleDead(int iDataId)
    {
        if (m_iNowFightIndex < 0 || m_iNowFightIndex >= (int)CHAPTER.CHAPTER_TEAM_NUM)
        {
            return;
        }
        // Deaths of any role other than the two current fighters are ignored.
        if (m_pTarServant[m_iNowFightIndex].m_iDataId != iDataId && m_pMyServant[m_iNowFightIndex].m_iDataId != iDataId)
        {
            return;
        }

        //我赢了
        bool level = (m_pTarServant[m_iNowFightIndex].m_iDataId == iDataId);
        if (level)
        {
            SetFightWin(m_iNowFightIndex);
        }

        SetAutoFight(false);//取消自动战斗

        if (IcCommonUIManager.Instance.ArenaFightUI != null) IcCommonUIManager.Instance.ArenaFightUI.StopCorout();//停止UI协程

        SendChallengEnd(m_iNowFightIndex, level);
    }

    public void ReadChallengeFightEnd(CG_CmdPacket pPacket)
    {
        // Only the reply for the next round is accepted; a stale or repeated index is dropped.
        int iNext = pPacket.ReadSByte();
        if (iNext != (m_iNowFightIndex + 1))
        {
            return;
        }

        //服务器走的比我们快1步
        if (!CGameWorld.GetMap().IsChallengeMap())
        {
            return;
        }

        // While rounds remain, the next servant replaces the fight list and the map is reset for
        // the new pair. After the last round the packet also carries the final win bits, a timer
        // and a rank.
        m_iNowFightIndex++;
        if (m_iNowFightIndex < (int)CHAPTER.CHAPTER_TEAM_NUM)
        {
            CGameWorld.MainRole().ClearFightServant();
            CGameWorld.MainRole().AddServantToFightList(m_pMyServant[m_iNowFightIndex]);
            CGameWorld.GetMap().ResetChallenge();
        }
        else
        {
            m_iFightingEndState = pPacket.ReadInt();
            int iTimer = pPacket.ReadInt();
            int iRank = pPacket.ReadInt();

            IcArenaFightUI pFightUI = IcCommonUIManager.Instance.ArenaFightUI;
            if (null != pFightUI)
            {
                pFightUI.UpdateChallengeInfo(iRank, iTimer);
            }
            else
            {
                //没有战斗界面时，直接返回主城
                CGameWorld.GetSceneManager().ReturnToCity();
            }
        }
    }

    //发送战斗结果
    private void SendChallengEnd(int iIndex, bool bWin)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;

        CG_CmdPacket pPacket = pNet.BeginWrite();
        pPacket.WriteShort((short)c2r_challenge.CMD_MM_CHALLENGE);
        pPacket.WriteByte((sbyte)c2r_challenge.challenge_fight_end);
        pPacket.WriteByte((sbyte)iIndex);
        // If the send succeeds, a wait starts whose callback EndWait sends the same round result
        // again.
        pPacket.WriteByte(bWin ? (sbyte)1 : (sbyte)0);//玩家赢与否
        if (pNet.Send(pPacket))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeChallenge, EndWait);
        }
    }

    private void EndWait()
    {
        // Rebuilds the result from the stored win bit, so a resend matches the first send.
        SendChallengEnd(m_iNowFightIndex, IsFightWin(m_iNowFightIndex));
    }
}
