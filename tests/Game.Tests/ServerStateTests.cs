extern alias server;
using System.Collections.Generic;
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
            CGameWorld world = new GameObject("GameWorld").AddComponent<CGameWorld>();
            world.UserName = "state";
            world.UserPwd = "PASSWORD";
            world.ServerIp = "127.0.0.1";
            Assert.True(world.ConnectLoginServer("127.0.0.1", gameServer.LoginPort));
            NetworkTests.Pump(world, () => world.MapNet.NewPwd != 0);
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
}
