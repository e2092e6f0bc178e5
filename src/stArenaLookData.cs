/// <summary>
/// What the arena and the rankings show of a looked-at player: who he is, his rank and wins, and
/// the three servants he fights with.
/// </summary>
public class stArenaLookData
{
    public const int MAX_SERVANT_NUM = 3;

    public int m_iDataId;
    public string m_szName = string.Empty;
    public int m_iTypeId;
    public int m_iLevel;
    public int m_iZhanLi;
    public int m_iRank;
    public int m_iWinNum;
    public string m_szGuildName = string.Empty;
    public IcRole[] m_oServant = new IcRole[MAX_SERVANT_NUM];

    public void ReadInfo(CG_CmdPacket pPacket)
    {
        m_iDataId = pPacket.ReadInt();
        m_szName = pPacket.ReadString();
        m_iTypeId = pPacket.ReadShort();
        m_iLevel = pPacket.ReadShort();
        m_iZhanLi = pPacket.ReadInt();
        m_iRank = pPacket.ReadInt();
        m_iWinNum = pPacket.ReadInt();
        m_szGuildName = pPacket.ReadString();
        for (int i = 0; i < MAX_SERVANT_NUM; i++)
        {
            // A type id of 0 leaves the slot empty and has nothing after it.
            int iTypeId = pPacket.ReadShort();
            if (iTypeId < 1)
            {
                continue;
            }
            IcRole pRole = CGameWorld.GetRoleManager().CreateRole(iTypeId, 0, false, true, true);
            if (null == pRole)
            {
                return;
            }
            // Shown only in the look panel, never put into a map.
            pRole.Disable();
            pRole.IsNoDeleteRole = true;
            pRole.ReadServantAddInfo(pPacket, false);
            m_oServant[i] = pRole;
        }
    }
}
