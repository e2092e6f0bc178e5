extern alias server;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ServerStateTests
{
    [Fact]
    public void MapLoginOfAGmAccountsNewRoleGivesTheClientItsBornStaminaMoneyAndPlace()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "state"))
        {
            gameServer.Start();
            CGameWorld world = NetworkTests.Connect(gameServer, "state");
            // An account named on the server's command line logs in with GM power.
            Assert.Equal(1, world.GMPower);
            CGameWorld.GetGameHandler().CreateRole("State01", 0, 0);
            List<IcLoginRoleInfo> roles = new List<IcLoginRoleInfo>();
            NetworkTests.Pump(world, () => CGameWorld.GetGameHandler().GetLoginRoleInfo(roles));

            // born.txt's stamina, copper, gems and daily counters, and the map's born point, read
            // through the map login.
            int[] born = server::GameServer.RolesPart.BornSave();
            short[] point = server::GameServer.RolesPart.BornPoint(101);
            IcPlayer role = null;
            NetworkTests.Pump(world, () => (role = CGameWorld.MainRole()).GetVipMoney() != 0 && role.m_serverPositionX != 0);
            Assert.Equal(point[1], role.m_serverPositionZ);
            Assert.NotEqual(0, born[(int)ESaveAttrType.ESaveType_TongBan] * born[ERoleAttr.ERA_TILI]);
            Assert.Equal(born[ERoleAttr.ERA_TILI], role.GetSaveAttr(ERoleAttr.ERA_TILI));
            Assert.Equal(born[(int)ESaveAttrType.ESaveType_TongBan], role.GetSaveAttr((int)ESaveAttrType.ESaveType_TongBan));
            Assert.Equal(server::GameServer.RolesPart.BornInt("gems"), role.GetVipMoney());
            Assert.Equal(born[9] / 1000000 % 10, role.GetDoEven(9, 6));
        }
    }

    [Fact]
    public void TheNextServerOnTheSaveFileListsTheRoleAndLogsItInWithItsBuy()
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(path, NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            NetworkTests.Pump(NetworkTests.Login(gameServer, "keeper"), () => CGameWorld.MainRole().GetVipMoney() == 100);
            Assert.True(CGameWorld.GetItemManager().GetVipShopItem(1).SendBuyVipShopItem(1));
            NetworkTests.Pump(CGameWorld.GetApp(), () => CGameWorld.MainRole().GetVipMoney() == 90);
        }
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(path, NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            CGameWorld world = NetworkTests.Connect(gameServer, "keeper");
            List<IcLoginRoleInfo> roles = new List<IcLoginRoleInfo>();
            Assert.True(CGameWorld.GetGameHandler().GetLoginRoleInfo(roles));
            Assert.Equal("keeper", roles[0].m_strName);
            Assert.True(CGameWorld.GetGameHandler().SelectRole(0));
            CIsContainer bag = null;
            NetworkTests.Pump(world, () => CGameWorld.MainRole().GetVipMoney() == 90 && (bag = CGameWorld.MainRole().GetBackPack()) != null && bag.Count(12001) == 4);
        }
        File.Delete(path);
    }
}
