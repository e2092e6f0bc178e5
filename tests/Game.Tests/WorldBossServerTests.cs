extern alias server;
using Xunit;

// The world boss through CMapNet against the stand-in server.
public class WorldBossServerTests
{
    [Fact]
    public void WorldBossMapEnteredFromItsLevelAndItsKillPaysTheRankedAward()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "Slayer"))
        {
            gameServer.Start();
            CGameWorld world = NetworkTests.Login(gameServer, "Slayer");
            IcPlayer main = null;
            NetworkTests.Pump(world, () => (main = CGameWorld.MainRole()) != null && main.GetServantByDataId(main.m_iBornServantDataId) != null);
            // Boss 1's challenge script (IcLua.ServerRunScript(3, 501)): refused at level 1
            // (map 501 needs 30), so the level comes first, then the role goes into map 501.
            CGameWorld.GetGameHandler().ServerRunScript(3, 501, 0);
            CGameWorld.GetGameHandler().SendChat(0, "/exp 13000");
            NetworkTests.Pump(world, () => main.GetLevel() >= 30);
            Assert.Equal(101, CGameWorld.GetMap().m_iId);
            CGameWorld.GetGameHandler().ServerRunScript(3, 501, 0);
            NetworkTests.Pump(world, () => CGameWorld.GetMap().m_iId == 501 && CGameWorld.GetRoleManager().GetRole(2000000501) != null);
            int copper = main.GetSaveAttr(0);

            // The fight role's strikes (IcFightManager.SendUseSkill) until the boss's 1000 hit
            // points are gone: the only striker ranks first and gets map 501's 500 copper.
            for (int i = 0; i < 60; i++)
            {
                CG_CmdPacket strike = world.MapNet.BeginWrite();
                strike.WriteShort(1004);
                strike.WriteShort(1101);
                strike.WriteByte(1);
                strike.WriteInt(2000000501);
                world.MapNet.Send(strike);
            }
            NetworkTests.Pump(world, () => CGameWorld.GetItemCollection().GetWorldBossItem().itemCount == 1);
            WorldBossData award = CGameWorld.GetItemCollection().GetWorldBossItem();
            Assert.Equal(1, award.rank);
            Assert.Equal(10001, award.items[0].itemId);
            Assert.Equal(500, award.items[0].num);
            NetworkTests.Pump(world, () => main.GetSaveAttr(0) == copper + 500);
        }
    }
}
