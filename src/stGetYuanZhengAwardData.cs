/*
 * Fills m_iItems from a packet: a signed-byte count, then per item a short id and a short number;
 * earlier items are dropped first.
 */
using System.Collections.Generic;

public class stGetYuanZhengAwardData
{
    public List<stItemInfo> m_iItems = new List<stItemInfo>();

    public void ReceInfo(CG_CmdPacket pPacket)
    {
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
