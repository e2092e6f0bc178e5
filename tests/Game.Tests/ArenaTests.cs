extern alias server;
using System.Text;
using UnityEngine;
using Xunit;

public class ArenaTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the provider is registered before every test.
    /// Without it, .NET has no GBK encoding for the Chinese names written below.
    /// </summary>
    public ArenaTests()
    {
        // The GBK code page that Unity's runtime gives the game.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    /// <summary>
    /// Writes one fight record in the order ReadAddOnePvpJiLu reads it. Only the win flag, the
    /// change and the name are asserted; the three trailing values are fixed filler.
    /// </summary>
    private static void WriteJiLu(CG_CmdPacket packet, bool win, int change, string name)
    {
        // The flag goes as one byte, 1 or 0, and comes back as m_bWin.
        packet.WriteByte((sbyte)(win ? 1 : 0));
        packet.WriteInt(change);
        packet.WriteString(name);
        packet.WriteShort(1001);
        packet.WriteShort(30);
        packet.WriteInt(5000);
    }

    // A foe's type and its fight data as IcRole.ReadDbFightInfo reads it: the name, the level, four values, a
    // skill and, worn or not, one piece of equipment (CIsEquipmentBox.ReadDBEquipInfo's, as the stand-in's).
    internal static void WriteFoe(CG_CmdPacket packet, short type, string name, bool worn)
    {
        // The type leads, so a reader that does not know the type must still read the whole body
        // that follows.
        packet.WriteShort(type);
        packet.WriteString(name);
        packet.WriteByte((sbyte)50);
        for (int i = 0; i < 4; i++) packet.WriteByte((sbyte)0);
        packet.WriteByte((sbyte)1);
        packet.WriteShort(1101);
        packet.WriteByte((sbyte)1);
        // The count of equipment pieces is written as a short. With 0, nothing else follows for
        // this foe.
        packet.WriteShort((short)(worn ? 1 : 0));
        if (!worn) return;
        packet.WriteInt(1);
        packet.WriteShort(0);
        packet.WriteShort(10001);
        packet.WriteShort(8);
        // The ten ints of the single piece.
        foreach (int value in new[] { 10001, 0, 1, 0, 30, 0, 0, 0, 0, 0 }) packet.WriteInt(value);
        packet.WriteShort(0);
        packet.WriteShort(0);
        packet.WriteShort(0);
        packet.WriteByte((sbyte)0);
    }

    // A foe whose kind the client's tables lack (32000) still has its fight data read past, so the next foe is
    // read whole, in the arena's challenge, in the plunder and in the guild's defence.
    [Fact]
    public void FoeOfAnUnknownKindLeavesTheNextFoeInStep()
    {
        // Disposing the server at the end of the using block stops it before the next test.
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "Reader");
            IcArenaDataManage arena = CGameWorld.GetArenaDataManage();
            CG_CmdPacket packet = new CG_CmdPacket();
            packet.BeginWrite();
            // The result code, then a byte the test only passes along, then the foe count of 2
            // that matches the two WriteFoe calls.
            packet.WriteByte((sbyte)EToClientMsg.Msg_None);
            packet.WriteByte((sbyte)10);
            packet.WriteByte((sbyte)2);
            // This unknown foe carries equipment, so the longest body is the one that must be
            // skipped.
            WriteFoe(packet, 32000, "Lost", true);
            WriteFoe(packet, 3001, "Next", false);
            // This switches the packet from writing to reading from the start of what was written.
            packet.FromWrite2Read();
            Assert.True(arena.ReadFightInfo(packet));
            // The unknown kind leaves slot 0 empty. "Next" landing whole in slot 1 shows that
            // every byte of "Lost" was consumed.
            Assert.Null(arena.m_pTarServant[0]);
            Assert.Equal("Next", arena.m_pTarServant[1].GetName());

            // The same packet is reused for the plunder layout, which has no result code and ends
            // with one trailing byte.
            packet.BeginWrite();
            packet.WriteByte((sbyte)3);
            packet.WriteByte((sbyte)2);
            WriteFoe(packet, 32000, "Lost", true);
            WriteFoe(packet, 3001, "Next", false);
            packet.WriteByte((sbyte)10);
            packet.FromWrite2Read();
            Assert.True(arena.ReadPlunderPlayerInfo(packet));
            Assert.Null(arena.m_pTarServant[0]);
            Assert.Equal("Next", arena.m_pTarServant[1].GetName());

            // The guild's defence foes likewise.
            packet.BeginWrite();
            // The guild layout has a success code and the GuildDefense action type before the
            // count.
            packet.WriteByte((sbyte)EToClientMsg.Msg_Succes);
            packet.WriteByte((sbyte)ActionType.GuildDefense);
            packet.WriteByte((sbyte)2);
            WriteFoe(packet, 32000, "Lost", true);
            WriteFoe(packet, 3001, "Next", false);
            packet.FromWrite2Read();
            IcGuildDataManage guilds = CGameWorld.GetGuildDataManage();
            // The return value is not checked; only the two foe slots are.
            guilds.ReadGuildFight(packet);
            Assert.Null(guilds.m_pTarServant[0]);
            Assert.Equal("Next", guilds.m_pTarServant[1].GetName());
        }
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
        // Each call takes one record off the same packet, so "甲" is read first and "乙" second.
        arena.ReadAddOnePvpJiLu(packet);
        arena.ReadAddOnePvpJiLu(packet);

        Assert.Equal(2, arena.m_pAllJiLu.Count);
        // "乙" came last but sits at index 0, so each new record goes to the front of m_pAllJiLu.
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
        // A nonzero id, so this entry counts as part of the list.
        packet.WriteInt(77);
        packet.WriteString("丙");
        packet.WriteShort(1002);
        packet.WriteShort(12);
        packet.WriteInt(900);
        // The rank is the last field, read here as 4.
        packet.WriteInt(4);
        packet.FromWrite2Read();

        stArenaData first = new stArenaData();
        Assert.True(first.ReadInfo(packet));
        Assert.Equal(4, first.m_iRank);
        // Nothing is left: an id of 0 ends the list.
        Assert.False(new stArenaData().ReadInfo(packet));
    }

    [Fact]
    public void MuchStrongerFoeComesAtTheChallengerAndWins()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "Strong"))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "Strong");
            // Granting 13000 exp through the system channel lifts the level-1 role to 51, which
            // makes it much stronger than a new role.
            CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
            MoveTests.Frames(() => CGameWorld.MainRole().GetLevel() == 51);
            // Its arena window puts it in the arena, first.
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/5");
            // The role has joined the arena only once its rank reads 1.
            MoveTests.Frames(() => CGameWorld.GetArenaDataManage().m_iMyRank == 1);

            // A second role enters. Its list's first entry is the strong role ranked above it.
            MoveTests.EnterCity(gameServer, "Weak");
            IcArenaDataManage arena = CGameWorld.GetArenaDataManage();
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/5");
            MoveTests.Frames(() => arena.m_pLookInfo[0] != null);
            // The first list item's button starts the challenge against that role.
            MoveTests.Click("arenapanel/m_allPlayer/m_templateArenaItem(Clone)#0/m_pButton");
            // The foe leaves the arena's origin (no born point in a blank scene) for the level-1 role and fells it.
            MoveTests.Frames(() => arena.m_pTarServant[0] != null && arena.m_pTarServant[0].GetPosition() != Vector3.zero, "the foe stands still");
            // Its star leaves its attack speed roleinfo's, as the challenger's.
            Assert.Equal(CGameWorld.MainRole().GetAttr(CRoleDefine.ATTR_ATTACK_SPEED), arena.m_pTarServant[0].GetAttr(CRoleDefine.ATTR_ATTACK_SPEED));
            MoveTests.Frames(() => arena.m_pAllJiLu.Count > 0, "no record");
            // The newest record shows a loss for the challenger.
            Assert.False(arena.m_pAllJiLu[0].m_bWin);
        }
    }

    [Fact]
    public void ArenaReopenedAfterAWinShowsTheNewRankAndList()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "Climber"))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "Sitter");
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/5");
            // The first role holds rank 1 before the second one joins.
            MoveTests.Frames(() => CGameWorld.GetArenaDataManage().m_iMyRank == 1);

            // The stronger second beats the first from the list; back in the city, its arena shows it first.
            MoveTests.EnterCity(gameServer, "Climber");
            CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
            MoveTests.Frames(() => CGameWorld.MainRole().GetLevel() == 51);
            IcArenaDataManage arena = CGameWorld.GetArenaDataManage();
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/5");
            // The newcomer starts at rank 2, below the first role.
            MoveTests.Frames(() => arena.m_iMyRank == 2);
            MoveTests.Click("arenapanel/m_allPlayer/m_templateArenaItem(Clone)#0/m_pButton");
            MoveTests.Frames(() => arena.m_pAllJiLu.Count > 0, "no record");
            // The newest record shows the challenger won.
            Assert.True(arena.m_pAllJiLu[0].m_bWin);
            // The wait's 15 s, then the city.
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 101 && CGameWorld.GetMap().IsLoaded() && CGameWorld.FightRole().IsExist());
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/5");
            // The check waits for the rebuilt list, so the rank values read below come from the
            // reopened window.
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/arenapanel/m_allPlayer/m_templateArenaItem(Clone)") != null);
            Assert.Equal(1, arena.m_iMyRank);
            // The beaten role now heads the list at rank 2, and the winner holds rank 1.
            Assert.Equal(2, arena.m_pLookInfo[0].m_iRank);
        }
    }

    [Fact]
    public void ArenaListShowsARivalsPowerAsItsOwnClientCountsIt()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "Rival"))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "Rival");
            CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
            MoveTests.Frames(() => CGameWorld.MainRole().GetLevel() == 51);
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/5");
            MoveTests.Frames(() => CGameWorld.GetArenaDataManage().m_iMyRank == 1);
            // The power is taken from the rival's own client while it is still the main role.
            int power = CGameWorld.MainRole().GetAllZhanLi();

            MoveTests.EnterCity(gameServer, "Seer");
            IcArenaDataManage arena = CGameWorld.GetArenaDataManage();
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/5");
            MoveTests.Frames(() => arena.m_pLookInfo[0] != null);
            Assert.Equal("Rival", arena.m_pLookInfo[0].m_szName);
            // The other client's list shows that same number, not one it recomputes.
            Assert.Equal(power, arena.m_pLookInfo[0].m_iZhanLi);
        }
    }
}
