using System.Text;
using Xunit;

public class ArenaTests
{
    public ArenaTests()
    {
        // The GBK code page that Unity's runtime gives the game.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    private static void WriteJiLu(CG_CmdPacket packet, bool win, int change, string name)
    {
        packet.WriteByte((sbyte)(win ? 1 : 0));
        packet.WriteInt(change);
        packet.WriteString(name);
        packet.WriteShort(1001);
        packet.WriteShort(30);
        packet.WriteInt(5000);
    }

    [Fact]
    public void ArenaPutsTheNewestFightRecordFirst()
    {
        CG_CmdPacket packet = new CG_CmdPacket();
        packet.BeginWrite();
        WriteJiLu(packet, true, 3, "甲");
        WriteJiLu(packet, false, 0, "乙");
        packet.FromWrite2Read();

        IcArenaDataManage arena = new IcArenaDataManage();
        arena.ReadAddOnePvpJiLu(packet);
        arena.ReadAddOnePvpJiLu(packet);

        Assert.Equal(2, arena.m_pAllJiLu.Count);
        Assert.Equal("乙", arena.m_pAllJiLu[0].m_szName);
        Assert.False(arena.m_pAllJiLu[0].m_bWin);
        Assert.True(arena.m_pAllJiLu[1].m_bWin);
        Assert.Equal(3, arena.m_pAllJiLu[1].m_iChangeNum);
    }

    [Fact]
    public void OpponentListEndsWhereThePacketEnds()
    {
        CG_CmdPacket packet = new CG_CmdPacket();
        packet.BeginWrite();
        packet.WriteInt(77);
        packet.WriteString("丙");
        packet.WriteShort(1002);
        packet.WriteShort(12);
        packet.WriteInt(900);
        packet.WriteInt(4);
        packet.FromWrite2Read();

        stArenaData first = new stArenaData();
        Assert.True(first.ReadInfo(packet));
        Assert.Equal(4, first.m_iRank);
        // Nothing is left: an id of 0 ends the list.
        Assert.False(new stArenaData().ReadInfo(packet));
    }
}
