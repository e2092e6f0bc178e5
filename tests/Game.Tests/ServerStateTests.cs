/*
 * Starts a server on a temporary save file, logs in and buys one VIP shop item, which drops VIP
 * money from 100 to 90. A second server is then started on the same file, and the test checks that
 * the role list, the VIP money and the bag contents all come back.
 */
extern alias server;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class ServerStateTests
{
    [Fact]
    public void TheNextServerOnTheSaveFileListsTheRoleAndLogsItInWithItsBuy()
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(path, NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            // Pumps until the starting VIP money of 100 is seen, so the buy is sent only after the
            // role data has arrived.
            NetworkTests.Pump(NetworkTests.Login(gameServer, "keeper"), () => CGameWorld.MainRole().GetVipMoney() == 100);
            Assert.True(CGameWorld.GetItemManager().GetVipShopItem(1).SendBuyVipShopItem(1));
            NetworkTests.Pump(CGameWorld.GetApp(), () => CGameWorld.MainRole().GetVipMoney() == 90);
        }
        // The same file with new ports: whatever this server knows about keeper came from the
        // file.
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(path, NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            CGameWorld world = NetworkTests.Connect(gameServer, "keeper");
            List<IcLoginRoleInfo> roles = new List<IcLoginRoleInfo>();
            Assert.True(CGameWorld.GetGameHandler().GetLoginRoleInfo(roles));
            Assert.Equal("keeper", roles[0].m_strName);
            Assert.True(CGameWorld.GetGameHandler().SelectRole(0));
            CIsContainer bag = null;
            // The buy counts as restored at 90 VIP money and four of item 12001; bag is read
            // inside the condition because the backpack can be null until the role data arrives.
            NetworkTests.Pump(world, () => CGameWorld.MainRole().GetVipMoney() == 90 && (bag = CGameWorld.MainRole().GetBackPack()) != null && bag.Count(12001) == 4);
        }
        // The file is removed only after both servers are disposed.
        File.Delete(path);
    }
}
