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
            int gold = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);

            // The kill task waits for the first one; the first is accepted and handed in.
            Assert.False(tasks.TryAddTask(2, 4002));
            Accept(world, tasks, 1, 4001);
            Assert.True(tasks.AwardTask(1, 4002));
            NetworkTests.Pump(world, () => tasks.IsTaskHistory(1) && CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) == gold + 100);

            // The kill task, advanced by the client's kill reports from dungeon 1011.
            Accept(world, tasks, 2, 4002);
            Assert.False(tasks.CheckFinished(2));
            CGameWorld.GetGameHandler().SendDungeonKillMonsterDirectly(1011, 2001, 0, 0, 0);
            CGameWorld.GetGameHandler().SendDungeonKillMonsterDirectly(1011, 2001, 0, 0, 0);
            NetworkTests.Pump(world, () => tasks.CheckFinished(2));
            Assert.True(tasks.AwardTask(2, 4002));
            // Their 150 exp raise the level 1 role through playlevelup's needs (10 to 50) to level 6.
            NetworkTests.Pump(world, () => tasks.IsTaskHistory(2) && CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) == gold + 300 && CGameWorld.MainRole().GetAttr(CRoleDefine.ATTR_LEVEL_BASE) == 6);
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
    public void CrystalTaskIsHandedInWithTheCollectedCrystalForItsAward()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "Crystal"))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "Crystal");
            IcPlayer main = CGameWorld.MainRole();
            CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
            MoveTests.Frames(() => main.GetLevel() >= 40);
            IcTaskManager tasks = CGameWorld.GetTaskManager();
            // The crystal window's first button takes task 301; its map is entered as its fourth does.
            IcCommonUIManager.Instance.ShowWindow("crystalContention", EWindowOpenType.EWT_None, false);
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/crystalContention/m_allButtons/0") != null);
            MoveTests.Click("crystalContention/m_allButtons/0");
            MoveTests.Frames(() => tasks.IsNowTask(301));
            CGameWorld.GetSceneManager().IntoTuanZhan(103, 0);
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 531 && CGameWorld.GetRoleManager().GetRole(1900002029) != null && IcCommonUIManager.Instance.CrystalFightUI != null);
            int gold = main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI), level = main.GetLevel();
            // A tap on the crystal, once the role is out of its entering state, fills the collect bar, whose
            // end gives buff 291; the envoy takes it for task row 301's 10 gold by the level and the first
            // crystal's rate.
            IcRole crystal = CGameWorld.GetRoleManager().GetRole(1900002030);
            for (int i = 0; i < 40; i++) EngineLoop.Frame(0.05f);
            Vector3 screen = CGameWorld.GetCameraManager().mainCamera.WorldToScreenPoint(crystal.GetPosition());
            FingerGestures.Touch(0, new Vector2(screen.x, screen.y));
            MoveTests.Frames(() => CGameWorld.GetUIDataManager().IsHasCrystalBuffer());
            tasks.AwardTask(301, 1900002029);
            MoveTests.Frames(() => !tasks.IsNowTask(301) && !CGameWorld.GetUIDataManager().IsHasCrystalBuffer());
            MoveTests.Frames(() => main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) == gold + 10 * level * 10);
            // The task label and the collect tip hide with their objects: the panel shows no text.
            MoveTests.Frames(() => System.Array.TrueForAll(IcCommonUIManager.Instance.CrystalFightUI.GetComponentsInChildren<UILabel>(), l => l.text.Length == 0));
        }
    }

    [Fact]
    public void NewGuidesTipGoesAtTheMinesEntry()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "guided");
            // A new role's guide from its first step, as the login window's login and the map's login init start it.
            IcNewGuideManagerUI.Instance.IsInNewGuild = true;
            IcNewGuideManagerUI.Instance.SetGuildId();
            GameObject tip = GameObject.Find("GameWorld/UI Root/newguide/m_dialog");
            // Task 1: the task button's walk to the elder, his dialog, the accept; the game walks on to the miner,
            // whose dialog hands it in and goes on with task 2, whose accept walks to the mine gate.
            GameObject.Find("GameWorld/UI Root/cityui").SendMessage("TriggerNormalTask");
            TalkTo(0, 2);
            TalkTo(1, 1);
            TalkTo(2, 1);
            // The tip goes at the mine's entry, the last step of new_guide.txt, and the server keeps guide 3, the end.
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 1011 && !tip.activeSelf && GameObject.Find("GameWorld/UI Root/newguide/m_skipButton") == null && CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_YIN_DAO) == 3);
        }
    }

    [Fact]
    public void MinersMarkerShowsTheNextTaskWhenTheHandInsReplyIsReadBeforeTheNextFrame()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            CGameWorld world = MoveTests.EnterCity(gameServer, "marked");
            IcNewGuideManagerUI.Instance.IsInNewGuild = true;
            IcNewGuideManagerUI.Instance.SetGuildId();
            // Task 1 accepted at the elder, handed in at the miner: the click clears his marker, whose object goes at
            // the next frame's end; the reply, read before that frame, offers task 2 at the miner in that frame.
            GameObject.Find("GameWorld/UI Root/cityui").SendMessage("TriggerNormalTask");
            TalkTo(0, 2);
            TalkTo(1, 1);
            NetworkTests.Pump(world, () => CGameWorld.GetTaskManager().IsTaskHistory(1));
            IcHud hud = CGameWorld.GetRoleManager().GetTypeRole(4002).m_hud.hud;
            MoveTests.Frames(() => hud.indictor != null && hud.indictor.type == eIndictor.Exclamation, "no marker over the miner");
        }
    }

    [Fact]
    public void NewGuideSkippedStaysEndedAtTheNextLogin()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "skipper");
            IcNewGuideManagerUI.Instance.IsInNewGuild = true;
            IcNewGuideManagerUI.Instance.SetGuildId();
            // The skip tells the server the guide's end, guide 3, as the guide's last step does.
            MoveTests.Click("newguide/m_skipButton");
            MoveTests.Frames(() => CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_YIN_DAO) == 3);

            // The next login's guide (the login window's login starts it) ends at the map's login init: no tip.
            EngineLoop.Reset();
            CGameWorld world = NetworkTests.Connect(gameServer, "skipper");
            IcNewGuideManagerUI.Instance.IsInNewGuild = true;
            Assert.True(CGameWorld.GetGameHandler().SelectRole(0));
            MoveTests.Frames(() => world.LoginAllOk);
            Assert.False(IcNewGuideManagerUI.Instance.IsInNewGuild);
            Assert.Null(GameObject.Find("GameWorld/UI Root/newguide/m_dialog"));
        }
    }

    // The NPC's dialog, once started, paged up to its task, where the guide shows its row (id, key); then the task's button.
    static void TalkTo(int id, int key)
    {
        MoveTests.Frames(() =>
        {
            if (IcCommonUIManager.Instance.TaskDialogUIManage != null)
            {
                GameObject.Find("GameWorld/UI Root/taskdialogpanel").SendMessage("TriggerNextSentence");
            }
            stGuide guide = CGameWorld.GetGuideManager().StGuide;
            return guide.m_iId == id && guide.m_iKeyFrame == key;
        });
        ViewTests.ClickGates();
        MoveTests.Click("taskdialogpanel/m_taskButton");
    }

    [Fact]
    public void CrystalsMapLeftByALostConnectionComesBackToTheCityPlaceAtTheNextLogin()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "Crystal2"))
        {
            gameServer.Start();
            CGameWorld world = MoveTests.EnterCity(gameServer, "Crystal2");
            CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
            MoveTests.Frames(() => CGameWorld.MainRole().GetLevel() >= 40);
            Vector3 place = CGameWorld.FightRole().GetPosition();
            // The crystal window's side button enters map 531; there both connections close.
            IcCommonUIManager.Instance.ShowWindow("crystalContention", EWindowOpenType.EWT_None, false);
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/crystalContention/m_allButtons/3") != null);
            MoveTests.Click("crystalContention/m_allButtons/3");
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 531 && CGameWorld.GetMap().IsLoaded());
            world.LoginNet.OnClose(false);
            world.MapNet.OnClose(false);

            // The next start's login puts the role in the city where it stood.
            EngineLoop.Reset();
            NetworkTests.Connect(gameServer, "Crystal2");
            Assert.True(CGameWorld.GetGameHandler().SelectRole(0));
            MoveTests.Frames(() => CGameWorld.GetMap() != null && CGameWorld.GetMap().IsLoaded() && CGameWorld.FightRole().IsExist());
            Assert.InRange((CGameWorld.FightRole().GetPosition() - place).magnitude, 0f, 0.5f);
        }
    }

    [Fact]
    public void DailyTaskIsTakenFromTheActivityPanelsListAndHandedInThereForItsActivityPoints()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            EngineLoop.Reset();
            CGameWorld world = NetworkTests.Login(gameServer, "daily");
            IcTaskManager tasks = CGameWorld.GetTaskManager();
            NetworkTests.Pump(world, () => { EngineLoop.Frame(0.05f); return CGameWorld.GetMap() != null && tasks.m_oNowDailyTask[0] == 601; });
            // The activity panel's daily entry opens the day's list; its row takes task 601.
            OpenDailyEntry(world);
            UICamera.Notify(GameObject.Find("GameWorld/UI Root/activitypanel/m_activityParent/m_fumoPrefab(Clone)/m_taskGrid/m_taskTemplate(Clone)"), "OnClick", null);
            NetworkTests.Pump(world, () => tasks.IsNowTask(601));
            // Taken, not done: the list names it without 已完成; done, the list reads 已完成.
            OpenDailyEntry(world);
            Assert.Equal("每日猎杀哥布林", DailyList().Trim());
            CGameWorld.GetGameHandler().SendDungeonKillMonsterDirectly(1011, 2001, 0, 0, 0);
            CGameWorld.GetGameHandler().SendDungeonKillMonsterDirectly(1011, 2001, 0, 0, 0);
            NetworkTests.Pump(world, () => tasks.CheckFinished(601));
            // Done, the same entry hands it in: the day's activity points reach the first chest.
            OpenDailyEntry(world);
            Assert.Equal("每日猎杀哥布林 已完成", DailyList().Trim());
            NetworkTests.Pump(world, () => !tasks.IsNowTask(601) && CGameWorld.GetHuoYueData().GetHuoYueFen() == 20);
        }
    }

    static void OpenDailyEntry(CGameWorld world)
    {
        IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
        NetworkTests.Pump(world, () => { EngineLoop.Frame(0.05f); return IcCommonUIManager.Instance.ActivityManage != null; });
        // The entry passes one click a 0.3 s interval (CGameWorld.CanClick).
        ViewTests.ClickGates();
        UICamera.Notify(GameObject.Find("GameWorld/UI Root/activitypanel/m_fuMoActivitys/0"), "OnClick", null);
        EngineLoop.Frame(0.05f);
    }

    // The label of the list that the entry's last click opened (each click adds one).
    static string DailyList()
    {
        Transform lists = GameObject.Find("GameWorld/UI Root/activitypanel/m_activityParent").transform;
        return lists.GetChild(lists.childCount - 1).Find("m_fuMoTasks").GetComponent<UILabel>().text;
    }

    static void Accept(CGameWorld world, IcTaskManager tasks, int id, int npc)
    {
        // AddTask passes one click a 0.3 s interval.
        NetworkTests.Pump(world, ViewTests.ClickGatesOpen);
        tasks.AddTask(id, npc);
        NetworkTests.Pump(world, () => tasks.IsNowTask(id));
    }
}
