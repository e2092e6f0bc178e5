/*
 * Holds the daily activity and hero activity data as it arrives in server packets, and answers the
 * panel's questions about it. The daily task list, the points total and a chest-taken bit field
 * are filled by ReadAllHuoYueInfo and then patched by UpdateHuoYueInfo and UpdateState; each of
 * these then pokes the gift panel to redraw. Hero tasks are kept twice: in a list of definitions,
 * and in a dictionary of progress keyed by task type. Every reader consumes the packet in a fixed
 * order, so the field order must match the sender exactly.
 */
using System.Collections.Generic;

/// <summary>
/// The daily activity (huo yue) and the hero activity, as the server sends them under
/// eStaticR2CChengJiu: the task list, the points, which of the three chests are taken, and the hero
/// tasks with their progress.
/// </summary>
public class IcHuoYueDataManage
{
    //宝箱需要的活跃度
    private static readonly int[] AWARD_NEED_FEN = new int[] { 20, 60, 100 };

    private List<stHuoYueInfo> m_huoYueList = new List<stHuoYueInfo>();
    private int m_iHuoYueFen;
    //宝箱领取状态，第i位表示第i个宝箱已领取
    private int m_iAwardState;

    //英雄活跃
    private List<stHeroHuoYue> m_heroHuoYueList = new List<stHeroHuoYue>();
    /// <summary>
    /// This is keyed by task type, so a type sent twice keeps only its last progress while the list
    /// holds both definitions.
    /// </summary>
    private Dictionary<EHeroHuoYueType, stHeroHuoYueInfo> m_heroHuoYueInfo = new Dictionary<EHeroHuoYueType, stHeroHuoYueInfo>();
    public IcRoleInfo m_pNowHero;

    public int NowZhaoHuanTypeId { get; set; }
    public int NowZhaoHuanCount { get; set; }

    #region 每日活跃
    /// <summary>
    /// Points (short), chest state (byte), task count (byte), then per task id, done count, max
    /// count and points, each a short.
    /// </summary>
    public void ReadAllHuoYueInfo(CG_CmdPacket pPacket)
    {
        // A full reload replaces every entry, and panels may hold references to the old ones.
        m_huoYueList.Clear();
        m_iHuoYueFen = pPacket.ReadShort();
        m_iAwardState = pPacket.ReadByte();
        int iCount = pPacket.ReadByte();
        for (int i = 0; i < iCount; ++i)
        {
            stHuoYueInfo info = new stHuoYueInfo();
            info.m_iId = pPacket.ReadShort();
            info.m_iNowCount = pPacket.ReadShort();
            info.m_iMaxCount = pPacket.ReadShort();
            info.m_iFen = pPacket.ReadShort();
            m_huoYueList.Add(info);
        }
        // The panel is redrawn only if it exists, so the data is current even while the panel is
        // closed.
        IcLibaoPanelManager pPanel = LiBaoPanel();
        if (pPanel != null)
        {
            pPanel.UpdateHuoYue();
        }
    }

    /// <summary>
    /// Task id and its new done count, then the new points, each a short.
    /// </summary>
    public void UpdateHuoYueInfo(CG_CmdPacket pPacket)
    {
        int iId = pPacket.ReadShort();
        int iNowCount = pPacket.ReadShort();
        m_iHuoYueFen = pPacket.ReadShort();
        // An unknown id leaves the list unchanged, and the panel still receives the index (-1) and
        // redraws the points.
        int index = FindHuoYueIndex(iId);
        if (index >= 0)
        {
            // Entries are objects, so a display holding this entry sees the new count without
            // being given it again.
            m_huoYueList[index].m_iNowCount = iNowCount;
        }
        IcLibaoPanelManager pPanel = LiBaoPanel();
        if (pPanel != null)
        {
            pPanel.UpdateHuoYueItem(index);
            pPanel.UpdateCurrentHuoYue();
        }
    }

    //宝箱领取状态(byte)
    public void UpdateState(CG_CmdPacket pPacket)
    {
        m_iAwardState = pPacket.ReadByte();
        IcLibaoPanelManager pPanel = LiBaoPanel();
        if (pPanel != null)
        {
            pPanel.UpdateOnReceiveHuoYueAward();
        }
    }

    private IcLibaoPanelManager LiBaoPanel()
    {
        // This is null when the common UI manager or its gift panel is missing, and every caller
        // checks for it.
        return IcCommonUIManager.Instance != null ? IcCommonUIManager.Instance.LiBaoManage : null;
    }

    public int FindHuoYueIndex(int iId)
    {
        for (int i = 0; i < m_huoYueList.Count; ++i)
        {
            if (m_huoYueList[i].m_iId == iId)
            {
                return i;
            }
        }
        return -1;
    }

    public List<stHuoYueInfo> GetHuoYueList()
    {
        return m_huoYueList;
    }

    public int GetHuoYueFen()
    {
        return m_iHuoYueFen;
    }

    //全部任务做满能得到的活跃度
    public int GetHuoYueMaxFen()
    {
        // For example, tasks of (max 5, 2 points each) and (max 3, 10 points each) give 10 + 30 =
        // 40.
        int iMax = 0;
        for (int i = 0; i < m_huoYueList.Count; ++i)
        {
            iMax += m_huoYueList[i].m_iMaxCount * m_huoYueList[i].m_iFen;
        }
        return iMax;
    }

    public int GetAwardNeedFen(int index)
    {
        if (index < 0 || index >= AWARD_NEED_FEN.Length)
        {
            // An index outside 0 to 2 needs int.MaxValue points, so a "points >= need" test is
            // always false for it.
            return int.MaxValue;
        }
        return AWARD_NEED_FEN[index];
    }

    public bool IsHuoYueAward(int index)
    {
        // The index should be 0 to 31; C# masks the shift count, so 32 tests bit 0 again.
        return (m_iAwardState & (1 << index)) != 0;
    }

    //有可以领取的宝箱
    public bool IsHasNoTakeHuoYue()
    {
        for (int i = 0; i < AWARD_NEED_FEN.Length; ++i)
        {
            // For example, with 65 points and state 1, chest 0 is taken, chest 1 (60) can be
            // taken, and the method returns true.
            if (!IsHuoYueAward(i) && m_iHuoYueFen >= AWARD_NEED_FEN[i])
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region 英雄活跃
    /// <summary>
    /// Hero type id (short), task count (byte), then per task its type (byte), needed count and
    /// award count (shorts), done count (short) and whether the award is taken (byte).
    /// </summary>
    public void ReadHeroHuoYueAll(CG_CmdPacket pPacket)
    {
        m_heroHuoYueList.Clear();
        m_heroHuoYueInfo.Clear();
        // The hero is resolved from its template id. An id with no template leaves m_pNowHero
        // null.
        m_pNowHero = CGameWorld.GetRoleManager().FindCreatureTP(pPacket.ReadShort());
        int iCount = pPacket.ReadByte();
        for (int i = 0; i < iCount; ++i)
        {
            stHeroHuoYue pHuoYue = new stHeroHuoYue();
            pHuoYue.m_eType = (EHeroHuoYueType)pPacket.ReadByte();
            pHuoYue.m_iNeedCount = pPacket.ReadShort();
            pHuoYue.m_iAwardCount = pPacket.ReadShort();
            // The description comes from the language table keyed by the task type's number, for
            // example "HeroHuoYue_2".
            pHuoYue.m_szDesc = Language.Get(string.Format("HeroHuoYue_{0}", (int)pHuoYue.m_eType));
            stHeroHuoYueInfo pInfo = new stHeroHuoYueInfo();
            pInfo.m_eType = pHuoYue.m_eType;
            pInfo.m_iFinishedCount = pPacket.ReadShort();
            // Any nonzero byte counts as taken.
            pInfo.m_bIsAward = pPacket.ReadByte() != 0;
            m_heroHuoYueList.Add(pHuoYue);
            m_heroHuoYueInfo[pInfo.m_eType] = pInfo;
        }
    }

    //完成一次
    public void AddHeroHuoYue(EHeroHuoYueType eType)
    {
        // A type that was never loaded is ignored, both here and in FinishedHeroHuoYue.
        stHeroHuoYueInfo pInfo = FindHeroHuoYueInfo(eType);
        if (pInfo != null)
        {
            ++pInfo.m_iFinishedCount;
        }
    }

    //奖励已领取
    public void FinishedHeroHuoYue(EHeroHuoYueType eType)
    {
        stHeroHuoYueInfo pInfo = FindHeroHuoYueInfo(eType);
        if (pInfo != null)
        {
            pInfo.m_bIsAward = true;
        }
    }

    public stHeroHuoYue FindHeroHuoYue(EHeroHuoYueType eType)
    {
        for (int i = 0; i < m_heroHuoYueList.Count; ++i)
        {
            if (m_heroHuoYueList[i].m_eType == eType)
            {
                return m_heroHuoYueList[i];
            }
        }
        return null;
    }

    public stHeroHuoYueInfo FindHeroHuoYueInfo(EHeroHuoYueType eType)
    {
        stHeroHuoYueInfo pInfo = null;
        m_heroHuoYueInfo.TryGetValue(eType, out pInfo);
        return pInfo;
    }

    public List<stHeroHuoYue> GetHeroHuoYueInfoList()
    {
        return m_heroHuoYueList;
    }

    //有做满但没领取的英雄活跃
    public bool IsHaveHeroHuoYueAward()
    {
        for (int i = 0; i < m_heroHuoYueList.Count; ++i)
        {
            stHeroHuoYueInfo pInfo = FindHeroHuoYueInfo(m_heroHuoYueList[i].m_eType);
            // A task counts only when it has progress, its award is not taken, and the done count
            // has reached the need. For example, 5 done out of 5 needed with no award taken
            // returns true.
            if (pInfo != null && !pInfo.m_bIsAward && pInfo.m_iFinishedCount >= m_heroHuoYueList[i].m_iNeedCount)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
