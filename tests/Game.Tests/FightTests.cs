extern alias server;
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// A dungeon stage against the in-process stand-in server: entered through CMapNet, fought by the game's own fight code.
[Collection("engine")]
public class FightTests
{
    [Fact]
    public void StageIsEnteredFoughtClearedAndSweptWithTheClientsStars()
    {
        using (server::GameServer.StandInServer gameServer = StartServer())
        {
            CGameWorld world = EnterStage(gameServer, "fighter");
            IcPlayer main = CGameWorld.MainRole();
            int copper = server::GameServer.RolesPart.BornSave()[0];
            // The world map's look at the guild city is answered on the login connection.
            CGameWorld.GetGuildDataManage().LookXinYangCityInfo();
            Pump(world, () => CGameWorld.GetGuildDataManage().XinYangCityInfo != null);
            // The stage's stamina is taken on entering, and the born servant fights with its class skills.
            Assert.Equal(94, main.GetSaveAttr(1));
            Assert.NotNull(CGameWorld.FightRole().FindSkill(1101));

            // Auto-fight kills both waves; the boss's kill reports the stars the client counted.
            CBaseMap map = CGameWorld.GetMap();
            CGameWorld.FightRole().SetAutoFight(true);
            Pump(world, () => main.GetGuanStar(1011) > 0);
            Assert.False(map.IsHaveMonsterAlive());
            Assert.Equal(map.GetFinishedStarEventNum(), main.GetGuanStar(1011));
            Assert.Equal(copper + 100, main.GetSaveAttr(0));
            // Its exp fills level 1's need (playlevelup.txt): the born servant and the role rise to level 2.
            Assert.Equal(2, CGameWorld.FightRole().GetAttr(22));
            Assert.Equal(2, main.GetAttr(22));
            // The settlement opens with them.
            Pump(world, () => IcCommonUIManager.Instance.CombatSettlementManage != null);

            // Leaving goes back to the city.
            CGameWorld.GetSceneManager().ReturnToCity();
            Pump(world, () => CGameWorld.GetMap().m_iId == 101);

            // A cleared stage is swept for its cost each time, and refused when the stamina does not reach.
            Sweep(world, 2);
            Pump(world, () => main.GetSaveAttr(1) == 82);
            Assert.Equal(copper + 300, main.GetSaveAttr(0));
            Assert.Equal(3, main.GetAttr(22));
            Sweep(world, 14);
            for (int i = 0; i < 20; i++)
            {
                EngineLoop.Frame(0.05f);
                Thread.Sleep(5);
            }
            Assert.Equal(82, main.GetSaveAttr(1));
        }
    }

    [Fact]
    public void ClassSkillDamagesAMonsterThroughTheFightCode()
    {
        using (server::GameServer.StandInServer gameServer = StartServer())
        {
            CGameWorld world = EnterStage(gameServer, "striker");
            IcRole fighter = CGameWorld.FightRole();
            IcRole monster = null;
            Pump(world, () => (monster = CGameWorld.GetRoleManager().GetSceneRole().Find(r => r.GetTypeId() == 2001)) != null);
            CBaseSkill skill = fighter.FindSkill(1101);
            int hp = monster.GetAttr(14);
            // A hit may miss; the first one that lands takes its damage off at the next shown hits.
            while (skill.GetLoseHp() == 0)
            {
                skill.UseSkillTaget(fighter, monster);
            }
            monster.ShowDamage();
            Assert.Equal(Math.Max(0, hp - skill.GetLoseHp()), monster.GetAttr(14));
            // The hit's number floats in the UI root's text layer.
            Assert.Contains(skill.GetLoseHp().ToString(), GameObject.Find("GameWorld/UI Root/UIText").GetComponentInChildren<SZUIGridientLabel>().text);
        }
    }

    [Fact]
    public void FormationServantFightsBesideTheRoleAndRisesWithTheClear()
    {
        using (server::GameServer.StandInServer gameServer = StartServer())
        {
            CGameWorld world = EnterStage(gameServer, "leader", true);
            IcPlayer main = CGameWorld.MainRole();
            IcRole recruit = main.FindServantByTypeId(3001);
            // Made beside the role on its side, it fights the wave on its own.
            Assert.Contains(recruit, main.m_fightServants);
            Pump(world, () => CGameWorld.GetRoleManager().GetSceneRole().Exists(r => r.m_killedBy == recruit));
            CGameWorld.FightRole().SetAutoFight(true);
            Pump(world, () => main.GetGuanStar(1011) > 0);
            // The settlement shows each servant's exp: the clear raises the recruit a level too.
            Assert.Equal(2, recruit.GetAttr(22));
        }
    }

    [Fact]
    public void RoleKilledInStageIsOfferedRevivalAndRevived()
    {
        using (server::GameServer.StandInServer gameServer = StartServer())
        {
            CGameWorld world = EnterStage(gameServer, "fallen");
            IcRole fighter = CGameWorld.FightRole();
            fighter.Dead(true);
            // Its death opens the resurrect panel; going back to the city revives the role there.
            GameObject button = null;
            Pump(world, () => (button = GameObject.Find("GameWorld/UI Root/resurrectpanel/m_backToCityButton")) != null && UIEventListener.Get(button).onClick != null);
            UICamera.Notify(button, "OnClick", null);
            Pump(world, () => CGameWorld.GetMap().m_iId == 101 && fighter.IsAlive());
        }
    }

    static server::GameServer.StandInServer StartServer()
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort());
        gameServer.Start();
        return gameServer;
    }

    // A new role logs in (as the login window does) and enters stage 1011 from the city, with
    // the guardian recruited (born.txt's debris) into its formation when asked.
    static CGameWorld EnterStage(server::GameServer.StandInServer gameServer, string account, bool recruit = false)
    {
        EngineLoop.Reset();
        CGameWorld world = new GameObject("GameWorld").AddComponent<CGameWorld>();
        EngineLoop.Frame(0.05f);
        Assert.True(world.Init());
        CGameWorld.SetGameOnline();
        world.UserName = account;
        world.UserPwd = "PASSWORD";
        world.ServerIp = "127.0.0.1";
        Assert.True(world.ConnectLoginServer("127.0.0.1", gameServer.LoginPort));
        Pump(world, () => world.MapNet.NewPwd != 0);
        CGameWorld.GetGameHandler().CreateRole(account + "1", 0, 0);
        Pump(world, () => CGameWorld.GetMap() != null && CGameWorld.GetMap().m_iId == 101 && CGameWorld.MainRole().GetSaveAttr(1) > 0);
        if (recruit)
        {
            CGameWorld.GetRoleManager().SendAddServant(3001);
            Pump(world, () => CGameWorld.MainRole().FindServantByTypeId(3001) != null);
            CGameWorld.MainRole().AddZhenServant(CGameWorld.MainRole().FindServantByTypeId(3001), -1);
            Pump(world, () => CGameWorld.MainRole().GetZhenServant(1) != null);
        }
        Assert.True(CGameWorld.GetSceneManager().ChangeToMapServer(1011));
        Pump(world, () => CGameWorld.GetMap().m_iId == 1011 && CGameWorld.GetMap().HasMonster());
        return world;
    }

    // IcWorldMap.SendSaoDangDungeon's request.
    static void Sweep(CGameWorld world, int count)
    {
        CG_CmdPacket packet = world.MapNet.BeginWrite();
        packet.WriteShort(1112);
        packet.WriteByte((sbyte)7);
        packet.WriteShort(1011);
        packet.WriteByte((sbyte)count);
        world.MapNet.Send(packet);
    }

    static void Pump(CGameWorld world, Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.ElapsedMilliseconds < 10000, "the fight or the stand-in server did not answer");
            EngineLoop.Frame(0.05f);
            Thread.Sleep(5);
        }
    }
}
