/// <summary>
/// One record (ji lu) of the arena fights: the opponent, whether the player won, how far the rank
/// moved and when (server time, in seconds).
/// </summary>
public class stJiLuData
{
    public bool m_bWin;
    public int m_iChangeNum;
    public string m_szName = string.Empty;
    public int m_iTarTypeId;
    public int m_iTarLevel;
    public int m_iTime;

    public void ReadInfo(CG_CmdPacket pPacket)
    {
        m_bWin = pPacket.ReadSByte() != 0;
        m_iChangeNum = pPacket.ReadInt();
        m_szName = pPacket.ReadString();
        m_iTarTypeId = pPacket.ReadShort();
        m_iTarLevel = pPacket.ReadShort();
        m_iTime = pPacket.ReadInt();
    }
}
