extern alias server;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// CGameWorld is one per process (CGameWorld.GetApp): tests that make one must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: ViewTests.OpenClickGates]

public class NetworkTests
{
    public NetworkTests()
    {
        // The GBK code page that Unity's runtime gives the game.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    [Fact]
    public void CommandPacketCarriesAGbkStringThroughTheNetFrame()
    {
        CG_CmdPacket cmd = new CG_CmdPacket();
        cmd.BeginWrite();
        cmd.WriteShort(1100);
        cmd.WriteString("勇者abc");
        cmd.WriteRawString("user");
        cmd.WriteInt(-7);
        // On the wire the string is GBK, its length counting the terminator.
        Assert.Equal(Encoding.GetEncoding(936).GetByteCount("勇者abc") + 1, BitConverter.ToInt16(cmd.GetData(), 2));

        CG_NetPacket sent = new CG_NetPacket();
        sent.AddCmdPacket(cmd);
        CG_NetPacket received = new CG_NetPacket();
        Assert.Equal(0, received.BeginRead(sent.GetBuffer(), 0, sent.GetTotalSize() - 1));
        Assert.Equal(sent.GetTotalSize(), received.BeginRead(sent.GetBuffer(), 0, sent.GetTotalSize()));

        CG_CmdPacket read = new CG_CmdPacket();
        received.AttachCmdPacket(read);
        Assert.Equal(1100, read.ReadShort());
        Assert.Equal("勇者abc", read.ReadString());
        Assert.Equal("user", read.ReadRawString());
        Assert.Equal(-7, read.ReadInt());
    }

    [Fact]
    public void LoginThroughCLoginNetEndsWithTheRoleListAndTheRoleInItsMap()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(FreePort(), FreePort(), FreePort()))
        {
            gameServer.Start();
            CGameWorld world = new GameObject("GameWorld").AddComponent<CGameWorld>();
            world.UserName = "tester";
            world.UserPwd = "PASSWORD";
            world.ServerIp = "127.0.0.1";
            Assert.True(world.ConnectLoginServer("127.0.0.1", gameServer.LoginPort));

            // A new account: the login answer carries an empty role list.
            List<IcLoginRoleInfo> roles = new List<IcLoginRoleInfo>();
            Pump(world, () => world.MapNet.NewPwd != 0);
            Assert.False(CGameWorld.GetGameHandler().GetLoginRoleInfo(roles));
            Assert.Equal(EGameStatusType.EGameStatusCreateRole, world.NextGameStatus);

            CGameWorld.GetGameHandler().CreateRole("Hero01", 0, 0);
            Pump(world, () => CGameWorld.GetGameHandler().GetLoginRoleInfo(roles));
            Assert.Equal("Hero01", roles[0].m_strName);

            // The created role is selected: the login server hands the client to the map server.
            Pump(world, () => CGameWorld.MainRole().m_iDataId == roles[0].m_iDataId);
            Assert.Equal("Hero01", CGameWorld.MainRole().GetName());
            Assert.Equal(101, CGameWorld.MainRole().m_iMapId);
            Assert.NotEqual(0, CGameWorld.MainRole().m_iBornServantDataId);
        }
    }

    internal static void Pump(CGameWorld world, Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.ElapsedMilliseconds < 5000, "no answer from the stand-in server");
            world.LoginNet.Process();
            world.MapNet.Process();
            Thread.Sleep(5);
        }
    }

    // A new account's login through CLoginNet, the tables loaded, and its role's creation sent.
    internal static CGameWorld Login(server::GameServer.StandInServer gameServer, string name)
    {
        CGameWorld world = Connect(gameServer, name);
        CGameWorld.GetGameHandler().CreateRole(name, 0, 0);
        return world;
    }

    // An account's login through CLoginNet, the tables loaded, up to its role list.
    internal static CGameWorld Connect(server::GameServer.StandInServer gameServer, string name)
    {
        CGameWorld world = new GameObject("GameWorld").AddComponent<CGameWorld>();
        Assert.True(world.Init());
        world.UserName = name;
        world.UserPwd = "PASSWORD";
        world.ServerIp = "127.0.0.1";
        Assert.True(world.ConnectLoginServer("127.0.0.1", gameServer.LoginPort));
        Pump(world, () => world.MapNet.NewPwd != 0);
        return world;
    }

    // A free port below 32768: the hand-over sends the map port as a short. None is given twice,
    // as a closed HTTP listener may still hold its port.
    static readonly HashSet<int> s_givenPorts = new HashSet<int>();

    internal static int FreePort()
    {
        while (true)
        {
            int tried = System.Random.Shared.Next(20000, 32768);
            if (!s_givenPorts.Add(tried))
            {
                continue;
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, tried);
            try
            {
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                return port;
            }
            catch (SocketException)
            {
            }
        }
    }
}
