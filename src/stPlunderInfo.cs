/// <summary>
/// A player that can be plundered (lue duo), with his place (m_iIndex) in the plunder list.
/// </summary>
public class stPlunderInfo
{
    public int m_iDataId;
    public string m_szName = string.Empty;
    public int m_iTypeId;
    public int m_iLvl;
    public int m_iIndex;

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
        m_iLvl = pPacket.ReadShort();
        m_iIndex = pPacket.ReadSByte();
        return true;
    }

    public static int Compare(stPlunderInfo x, stPlunderInfo y)
    {
        return x.m_iIndex.CompareTo(y.m_iIndex);
    }
}
