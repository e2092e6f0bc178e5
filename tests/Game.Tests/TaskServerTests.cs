extern alias server;
using UnityEngine;
using Xunit;

// The task chain through CMapNet against the stand-in server, and a server message's Lua script.
public class TaskServerTests
{
    [Fact]
    public void TasksAreAcceptedAdvancedByKillsAndHandedInForTheirAward()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            CGameWorld world = NetworkTests.Login(gameServer, "tasker");
            IcTaskManager tasks = CGameWorld.GetTaskManager();
            // The map login's task list: nothing held, the first task of the chain offered.
            NetworkTests.Pump(world, () => tasks.m_pNowDoTask[0] != null && tasks.m_pNowDoTask[0].m_id == 1);
            int gold = CGameWorld.MainRole().GetSaveAttr(0), exp = CGameWorld.MainRole().GetAttr(23);

            // The kill task waits for the first one; the first is accepted and handed in.
            Assert.False(tasks.TryAddTask(2, 4002));
            Accept(world, tasks, 1, 4001);
            Assert.True(tasks.AwardTask(1, 4002));
            NetworkTests.Pump(world, () => tasks.IsTaskHistory(1) && CGameWorld.MainRole().GetSaveAttr(0) == gold + 100);

            // The kill task, advanced by the client's kill reports from dungeon 1011.
            Accept(world, tasks, 2, 4002);
            Assert.False(tasks.CheckFinished(2));
            CGameWorld.GetGameHandler().SendDungeonKillMonsterDirectly(1011, 2001, 0, 0, 0);
            CGameWorld.GetGameHandler().SendDungeonKillMonsterDirectly(1011, 2001, 0, 0, 0);
            NetworkTests.Pump(world, () => tasks.CheckFinished(2));
            Assert.True(tasks.AwardTask(2, 4002));
            NetworkTests.Pump(world, () => tasks.IsTaskHistory(2) && CGameWorld.MainRole().GetSaveAttr(0) == gold + 300);
            Assert.Equal(exp + 150, CGameWorld.MainRole().GetAttr(23));
            Assert.Equal(3, tasks.m_pNowDoTask[0].m_id);
            // The kill task's hand-in earns its title; the achievements count the two tasks.
            NetworkTests.Pump(world, () => CGameWorld.GetChengHaoManage().IsExistChengHao(1));
            Assert.Equal(new[] { 2, 2 }, CGameWorld.GetChengJiuData().GetChengJiuList(emChengJiuPage.MaxChengJiuPage).ConvertAll(a => a.m_iNowNum));
            // The title put in use is worn by the born servant, the city's fight role.
            IcPlayer main = CGameWorld.MainRole();
            CGameWorld.GetChengHaoManage().UseChengHaoToServer(1);
            NetworkTests.Pump(world, () => main.GetServantByDataId(main.m_iBornServantDataId).m_iChengHaoId == 1);

            // The iron ore task takes the three ore that it asks for from the bag.
            int ore = main.GetItemCount(13001);
            Accept(world, tasks, 3, 4002);
            Assert.True(tasks.AwardTask(3, 4001));
            NetworkTests.Pump(world, () => tasks.IsTaskHistory(3) && main.GetItemCount(13001) == ore - 3);
        }
    }

    [Fact]
    public void ServerRunScriptMessageRunsTheTaskStepsLuaScript()
    {
        CGameWorld world = new GameObject("GameWorld").AddComponent<CGameWorld>();
        Assert.True(world.Init());
        // r2c_runscript (1039), ECMD_SCRIPT: task 3's step opens the bag.
        CG_CmdPacket p = new CG_CmdPacket();
        p.BeginWrite();
        p.WriteByte((sbyte)EClientScriptCmd.ECMD_SCRIPT);
        p.WriteShort(3);
        p.WriteShort(0);
        p.BeginRead(p.GetData(), p.GetDataSize());
        CGameWorld.GetGameHandler().ClientRunScript(p);
        Assert.True(CGameWorld.GetUIManager().IsHasWindow("equippanel"));
    }

    [Fact]
    public void GmCommandRunsItsDialogsAndClosesTheLastAfterFiveSeconds()
    {
        EngineLoop.Reset();
        CGameWorld world = new GameObject("GameWorld").AddComponent<CGameWorld>();
        Assert.True(world.Init());
        CGameWorld.GetGameHandler().ParseText("/cmd 1");
        // Each dialog pauses the command 5 s; the one that ends it is then closed.
        float start = Time.time;
        while (Time.time - start < 6f)
        {
            EngineLoop.Frame(0.05f);
        }
        Assert.True(CGameWorld.GetUIManager().IsHasWindow("demopanel"));
        Assert.True(IcCmdParser.instance.running);
        while (Time.time - start < 11f)
        {
            EngineLoop.Frame(0.05f);
        }
        Assert.False(CGameWorld.GetUIManager().IsHasWindow("demopanel"));
        Assert.False(IcCmdParser.instance.running);
    }

    [Fact]
    public void CrystalTaskIsHandedInOnlyWithTheCollectedCrystalForItsAward()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "Crystal"))
        {
            gameServer.Start();
            CGameWorld world = NetworkTests.Login(gameServer, "Crystal");
            IcPlayer main = null;
            NetworkTests.Pump(world, () => (main = CGameWorld.MainRole()) != null && main.GetServantByDataId(main.m_iBornServantDataId) != null);
            CGameWorld.GetGameHandler().SendChat(0, "/exp 13000");
            NetworkTests.Pump(world, () => main.GetLevel() >= 40);
            IcTaskManager tasks = CGameWorld.GetTaskManager();
            // IcCrystalContentionManager.TakeTask's request.
            CG_CmdPacket take = world.MapNet.BeginWrite();
            take.WriteShort(1009);
            take.WriteByte(3);
            take.WriteInt(1);
            take.WriteShort(301);
            world.MapNet.Send(take);
            NetworkTests.Pump(world, () => tasks.IsNowTask(301));
            CGameWorld.GetSceneManager().IntoTuanZhan(103, 0);
            NetworkTests.Pump(world, () => CGameWorld.GetMap().m_iId == 531 && CGameWorld.GetRoleManager().GetRole(1900002029) != null);
            int gold = main.GetSaveAttr(0);
            // No crystal yet: the hand-in is refused (seen once the next request, the bar's 1025
            // sub 13 with 1, has given buff 291).
            Assert.True(tasks.AwardTask(301, 1900002029));
            CG_CmdPacket collect = world.MapNet.BeginWrite();
            collect.WriteShort(1025);
            collect.WriteByte(13);
            collect.WriteByte(1);
            world.MapNet.Send(collect);
            NetworkTests.Pump(world, () => CGameWorld.GetUIDataManager().IsHasCrystalBuffer());
            Assert.True(tasks.IsNowTask(301));
            Assert.Equal(gold, main.GetSaveAttr(0));
            tasks.CloseWait();
            // Handed in: task row 301's 10 gold by the level and the first crystal's rate, the buff gone.
            tasks.AwardTask(301, 1900002029);
            NetworkTests.Pump(world, () => !tasks.IsNowTask(301) && !CGameWorld.GetUIDataManager().IsHasCrystalBuffer());
            NetworkTests.Pump(world, () => main.GetSaveAttr(0) == gold + 10 * main.GetLevel() * 10);
        }
    }

    static void Accept(CGameWorld world, IcTaskManager tasks, int id, int npc)
    {
        // AddTask passes one click a 0.3 s interval.
        System.Threading.Thread.Sleep(300);
        tasks.AddTask(id, npc);
        NetworkTests.Pump(world, () => tasks.IsNowTask(id));
    }
}
