public class stArenaData
{
    public int m_iDataId;
    public string m_szName = string.Empty;
    public int m_iTypeId;
    public int m_iLevel;
    public int m_iZhanLi;
    public int m_iRank;

    /// <summary>
    /// An id of 0 (nothing left in the packet) ends the list: false is returned.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket)
    {
        m_iDataId = pPacket.ReadInt();
        if (m_iDataId == 0)
        {
            return false;
        }
        m_szName = pPacket.ReadString();
        m_iTypeId = pPacket.ReadShort();
        m_iLevel = pPacket.ReadShort();
        m_iZhanLi = pPacket.ReadInt();
        m_iRank = pPacket.ReadInt();
        return true;
    }
}
