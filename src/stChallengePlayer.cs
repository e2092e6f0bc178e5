/*
 * Holds one challenge participant's header and the servants they pick, filled from challenge
 * packets. ReadPlayerInfo reads the header in a fixed field order and reports whether the record
 * is the local main role. ReadRoleInfo creates a disabled servant in the slot the packet names.
 * ClearAll deletes any servants held.
 */
using ProtoBuf;
using ProtoBuf.Meta;

public class stChallengePlayer
{
    //玩家基本信息
    public int m_iDataId;
    public string m_szName = string.Empty;
    public int m_iTypeId;
    public int m_iLevel;
    public int m_iZhanLi;

    //玩家出战的仆从
    public IcRole[] m_pServant = new IcRole[(int)CHAPTER.CHAPTER_TEAM_NUM];

    public stChallengePlayer()
    {
    }

    //清理
    public void ClearAll()
    {
        m_iDataId = 0;
        m_szName = string.Empty;
        m_iTypeId = 0;
        m_iLevel = 0;
        m_iZhanLi = 0;
        for (int i = 0; i < (int)CHAPTER.CHAPTER_TEAM_NUM; ++i)
        {
            if (null != m_pServant[i])
            {
                m_pServant[i].Delete();
                m_pServant[i] = null;
            }
        }
    }

    public bool ReadPlayerInfo(CG_CmdPacket pPacket)
    {
        m_iDataId = pPacket.ReadInt();
        m_szName = pPacket.ReadString();
        m_iTypeId = pPacket.ReadShort();
        m_iLevel = pPacket.ReadSByte();
        m_iZhanLi = pPacket.ReadInt();

        // True marks the local player's record; the caller uses it to learn its own slot.
        return (m_iDataId == CGameWorld.MainRole().m_iDataId);
    }

    public bool ReadRoleInfo(CG_CmdPacket pPacket)
    {
        int iPos = pPacket.ReadSByte();
        // An out-of-range or already-filled slot returns false before the remaining role fields
        // are read.
        if (iPos < 0 || iPos >= m_pServant.Length)
        {
            return false;
        }
        if (null != m_pServant[iPos])
        {
            return false;
        }

        int iZhanLi = pPacket.ReadInt();
        int iTypeId = pPacket.ReadShort();
        int iDataId = pPacket.ReadInt();
        // The role is disabled and flagged with IsNoDeleteRole until the fight enables it; this
        // record owns it, and ClearAll deletes it.
        IcRole pRole = CGameWorld.GetRoleManager().CreateRole(iTypeId, 0, false, true, true);
        if (null == pRole)
        {
            return false;
        }

        pRole.Disable();
        pRole.m_iDataId = iDataId;
        pRole.IsNoDeleteRole = true;
        if (!pRole.ReadServantAddInfo(pPacket, false))
        {
            return false;
        }

        m_pServant[iPos] = pRole;
        return true;
    }

}
