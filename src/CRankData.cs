/// <summary>
/// Holds one ranking entry and fills it from a CG_CmdPacket; ReadInfo and ReadPvpInfo read
/// different sets of fields in different orders, so each must match the layout of the packet it is
/// given.
/// </summary>
public class CRankData
{
    public int m_iTypeId;
    public int m_iLvl;
    public int m_iExp;
    public int m_iZhanLi;
    public int m_iShiLian;
    public int m_iShengDian;
    public int m_iPvPWinNum;    // pvp专用的赢的次数
    public string m_szName = string.Empty;
    public string m_szGuildName = string.Empty;

    public CRankData()
    {

    }
    public void ReadInfo(CG_CmdPacket pPacket)
    {
        m_iTypeId = pPacket.ReadShort();
        m_iLvl = pPacket.ReadShort();
        m_iExp = pPacket.ReadInt();
        m_iZhanLi = pPacket.ReadInt();
        m_iShiLian = pPacket.ReadInt();
        m_iShengDian = pPacket.ReadInt();
        m_szName = pPacket.ReadString();
        m_szGuildName = pPacket.ReadString();
    }

    /// <summary>
    /// Reads the name before the level, leaves m_iExp, m_iShiLian and m_iShengDian untouched, and
    /// fills m_iPvPWinNum instead.
    /// </summary>
    public void ReadPvpInfo(CG_CmdPacket pPacket)
    {
        m_iTypeId = pPacket.ReadShort();
        m_szName = pPacket.ReadString();
        m_iLvl = pPacket.ReadShort();
        m_iZhanLi = pPacket.ReadInt();
        m_iPvPWinNum = pPacket.ReadInt();
        m_szGuildName = pPacket.ReadString();
    }
}
