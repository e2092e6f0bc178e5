using System.Collections.Generic;

/// <summary>
/// The award of an arena fight: money, honour (rong yu), the servants' experience and the items.
/// </summary>
public class stArenaAwardData
{
    public int m_iMoney;
    public int m_iRongYu;
    public int m_iExp;
    public List<stItemInfo> m_iItems = new List<stItemInfo>();

    public void ReadInfo(CG_CmdPacket pPacket)
    {
        m_iMoney = pPacket.ReadInt();
        m_iRongYu = pPacket.ReadInt();
        m_iExp = pPacket.ReadInt();
        m_iItems.Clear();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; i++)
        {
            int iItemId = pPacket.ReadShort();
            int iItemNum = pPacket.ReadShort();
            m_iItems.Add(new stItemInfo(iItemId, iItemNum));
        }
    }
}
