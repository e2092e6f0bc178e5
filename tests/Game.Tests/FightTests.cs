extern alias server;
using System;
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
            MoveTests.Frames(() => CGameWorld.GetGuildDataManage().XinYangCityInfo != null);
            // The stage's stamina is taken on entering, and the born servant fights with its class skills.
            Assert.Equal(95, main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TILI));
            Assert.NotNull(CGameWorld.FightRole().FindSkill(1101));

            // Auto-fight kills both waves; the boss's kill reports the stars the client counted, the third
            // (no hero dead) among them, then the save values with the stage's copper.
            CBaseMap map = CGameWorld.GetMap();
            CGameWorld.FightRole().SetAutoFight(true);
            MoveTests.Frames(() => main.GetGuanStar(1011) > 0 && main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) != copper);
            Assert.False(map.IsHaveMonsterAlive());
            Assert.Equal(map.GetFinishedStarEventNum(), main.GetGuanStar(1011));
            Assert.Equal(3, main.GetGuanStar(1011));
            Assert.Equal(copper + 100, main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
            // Its exp fills level 1's need (playlevelup.txt): the born servant and the role rise to level 2.
            Assert.Equal(2, CGameWorld.FightRole().GetAttr(CRoleDefine.ATTR_LEVEL_BASE));
            Assert.Equal(2, main.GetAttr(CRoleDefine.ATTR_LEVEL_BASE));
            // The settlement opens with them; its card returns to the city.
            TakeCard();

            // A cleared stage is swept for its cost each time, the sweep window's 消耗体力 (the world map's stage),
            // and refused when the stamina does not reach.
            SweepFirst(false, 5);
            MoveTests.Frames(() => main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TILI) == 90);
            Sweep(world, 2);
            MoveTests.Frames(() => main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TILI) == 80);
            Assert.Equal(copper + 400, main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
            Assert.Equal(3, main.GetAttr(CRoleDefine.ATTR_LEVEL_BASE));
            Sweep(world, 17);
            string refused = Language.GetToClientMsg(EToClientMsg.Msg_Err_TiLi);
            MoveTests.Frames(() => Array.Exists(GameObject.Find("GameWorld/UI Root/messagequeue").GetComponentsInChildren<UILabel>(), l => l.text == refused));
            Assert.Equal(80, main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TILI));

            // The land's last normal stage (1021) cleared, the world map's hard button opens 1012 (10 stamina),
            // whose monsters come, and which is cleared and swept for 10.
            MoveTests.Click("worldmapui/m_worldLandUI/m_levels/1");
            MoveTests.Click("worldmapui/m_mapInfoUI/m_fightButton");
            ClearStage(1021);
            OpenLand(true);
            MoveTests.Click("worldmapui/m_worldLandUI/m_levels/0");
            MoveTests.Click("worldmapui/m_mapInfoUI/m_fightButton");
            ClearStage(1012);
            Assert.Equal(65, main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TILI));
            SweepFirst(true, 10);
            MoveTests.Frames(() => main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TILI) == 55);
        }
    }

    // The world map's first land, from the city, once the city has loaded the world map and its window has started;
    // its hard stages by the hard button.
    static void OpenLand(bool hard = false)
    {
        MoveTests.Frames(() => IcWorldMap.instance.map != null && IcWorldMap.instance.map.IsLoaded());
        GameObject.Find("GameWorld/UI Root/cityui").SendMessage("ShowTempMapSelection");
        MoveTests.Frames(() => IcCommonUIManager.Instance.WorldMapUIManage != null && GameObject.Find("GameWorld/WorldMap/landsRoot/landPrefab(Clone)") != null);
        GameObject.Find("GameWorld/WorldMap/landsRoot/landPrefab(Clone)").SendMessage("OnTap");
        MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/worldmapui/m_worldLandUI/m_levels/0") != null);
        if (hard) MoveTests.Click("worldmapui/m_worldLandUI/m_allButtons/1");
    }

    // The land's first (hard) stage swept once by the sweep window's button, which shows its cost.
    static void SweepFirst(bool hard, int cost)
    {
        OpenLand(hard);
        MoveTests.Click("worldmapui/m_worldLandUI/m_levels/0");
        MoveTests.Click("worldmapui/m_mapInfoUI/m_saoDangButton");
        Assert.Equal(string.Format(Language.Get("Map_XiaoHao_TiLi"), cost), GameObject.Find("GameWorld/UI Root/worldmapui/m_mapInfoUI/m_saoDangUI/m_xiaoHaoLabs/0").GetComponent<UILabel>().text);
        ViewTests.ClickGates();
        MoveTests.Click("worldmapui/m_mapInfoUI/m_saoDangUI/m_saoDangOneButton");
    }

    // The stage entered, its monsters come and auto-fight clears it.
    static void ClearStage(int mapId)
    {
        MoveTests.Frames(() => CGameWorld.GetMap().m_iId == mapId && CGameWorld.GetMap().HasMonster(), "no monsters in " + mapId);
        CGameWorld.FightRole().SetAutoFight(true);
        MoveTests.Frames(() => CGameWorld.MainRole().GetGuanStar((short)mapId) > 0);
        TakeCard();
    }

    // The settlement's card, once it can be clicked, returns to the city; the settlement shows the win's icon.
    static void TakeCard()
    {
        GameObject card = null;
        MoveTests.Frames(() => (card = GameObject.Find("GameWorld/UI Root/combatsettlement/m_cardObjs/0")) != null && card.GetComponent<IcCombatSettlementCardUI>().m_bCanClick);
        Assert.Equal("combat_icon_win", GameObject.Find("GameWorld/UI Root/combatsettlement/m_result").GetComponent<UISprite>().spriteName);
        ViewTests.ClickGates();
        MoveTests.Click("combatsettlement/m_cardObjs/0");
        MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 101);
    }

    [Fact]
    public void StageClearedAfterOneDeathKeepsTheHeroDeathStar()
    {
        using (server::GameServer.StandInServer gameServer = StartServer())
        {
            EnterStage(gameServer, "survivor");
            IcPlayer main = CGameWorld.MainRole();
            // One death (英雄死亡不超过1个), revived in place at full health, then the clear: all three stars,
            // that goal's kept.
            CGameWorld.FightRole().Dead(true);
            GameObject local = null;
            MoveTests.Frames(() => (local = GameObject.Find("GameWorld/UI Root/resurrectpanel/m_bakcToLocalButton")) != null && UIEventListener.Get(local).onClick != null);
            UICamera.Notify(local, "OnClick", null);
            MoveTests.Frames(() => CGameWorld.FightRole().IsAlive());
            CGameWorld.FightRole().SetAutoFight(true);
            MoveTests.Frames(() => main.GetGuanStar(1011) > 0);
            Assert.Equal(3, main.GetGuanStar(1011));
        }
    }

    [Fact]
    public void AutoFightClearsTheStageAfterTheSecondRevivalInPlace()
    {
        using (server::GameServer.StandInServer gameServer = StartServer())
        {
            // An idle role (auto-fight, kept across stages, off) is struck by the goblins after each revival
            // in place; each death leaves its fight AI idle, and each revival starts it again.
            IcSystemConfig.autoFight = false;
            EnterStage(gameServer, "twice");
            IcRole fighter = CGameWorld.FightRole();
            for (int i = 0; i < 2; i++)
            {
                fighter.Dead(true);
                GameObject local = null;
                MoveTests.Frames(() => (local = GameObject.Find("GameWorld/UI Root/resurrectpanel/m_bakcToLocalButton")) != null && UIEventListener.Get(local).onClick != null);
                UICamera.Notify(local, "OnClick", null);
                MoveTests.Frames(() => fighter.IsAlive() && fighter.GetAttr(CRoleDefine.ATTR_HP) < fighter.GetValidAttr(CRoleDefine.ATTR_MAX_HP));
            }
            fighter.SetAutoFight(true);
            MoveTests.Frames(() => CGameWorld.MainRole().GetGuanStar(1011) > 0);
        }
    }

    [Fact]
    public void ClassSkillDamagesAMonsterThroughTheFightCode()
    {
        using (server::GameServer.StandInServer gameServer = StartServer())
        {
            EnterStage(gameServer, "striker");
            IcRole fighter = CGameWorld.FightRole();
            IcRole monster = null;
            MoveTests.Frames(() => (monster = CGameWorld.GetRoleManager().GetSceneRole().Find(r => r.GetTypeId() == 2001)) != null);
            CBaseSkill skill = fighter.FindSkill(1101);
            int hp = monster.GetAttr(CRoleDefine.ATTR_HP);
            // A hit may miss; the first one that lands takes its damage off at the next shown hits.
            for (int i = 0; i < 100 && skill.GetLoseHp() == 0; i++)
            {
                skill.UseSkillTaget(fighter, monster);
            }
            Assert.NotEqual(0, skill.GetLoseHp());
            monster.ShowDamage();
            Assert.Equal(Math.Max(0, hp - skill.GetLoseHp()), monster.GetAttr(CRoleDefine.ATTR_HP));
            // The hit's number floats in the UI root's text layer.
            Assert.Contains(skill.GetLoseHp().ToString(), GameObject.Find("GameWorld/UI Root/UIText").GetComponentInChildren<SZUIGridientLabel>().text);
            // Hits of one frame that only together take the other goblin's HP kill it (each judged with those not yet shown).
            IcRole other = null;
            MoveTests.Frames(() => (other = CGameWorld.GetRoleManager().GetSceneRole().Find(r => r.GetTypeId() == 2001 && r.IsAlive())) != null);
            other.SetAttr(CRoleDefine.ATTR_HP, 3 * skill.GetLoseHp());
            for (int i = 0; i < 1000 && other.TryShowDamage() > 0; i++)
            {
                skill.UseSkillTaget(fighter, other);
            }
            other.ShowDamage();
            MoveTests.Frames(() => other.IsInState(eAnimatorState.die), "no death at 0 HP");
            // The servant's hit is counted on the main role: the hit count shows in the screen texts.
            Assert.NotNull(GameObject.Find("GameWorld/UI Root/elements/screenTextPrefab(Clone)"));
            // Back in the city, whose scene has no screen texts, the count's reset time passes with nothing thrown.
            System.IO.TextWriter stdout = Console.Out;
            System.IO.StringWriter log = new System.IO.StringWriter();
            Console.SetOut(log);
            try
            {
                CGameWorld.GetSceneManager().ReturnToCity();
                MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 101);
                for (int i = 0; i < 80; i++) EngineLoop.Frame(0.05f);
            }
            finally { Console.SetOut(stdout); }
            Assert.DoesNotContain("Exception", log.ToString());
        }
    }

    [Fact]
    public void ThrowWithNoFlightTimeLandsAtOnce()
    {
        using (server::GameServer.StandInServer gameServer = StartServer())
        {
            MoveTests.EnterCity(gameServer, "thrower");
            IcRole fighter = CGameWorld.FightRole();
            // A throw skill's flight time is its speed / 1000: at 0 the thrown object lands (and goes) at once, both
            // thrown straight (no height) and in an arc.
            Vector3 target = fighter.GetPosition() + fighter.GetForward() * 3f;
            IcMotion straight = fighter.ThrowAt(eActorNode.blood, target, 0, 0f, 0f, 0f, 0);
            IcMotion arc = fighter.ThrowAt(eActorNode.blood, target, 0, 2f, 0f, 0f, 0);
            MoveTests.Frames(() => straight == null && arc == null, "the throw never lands");
        }
    }

    [Fact]
    public void HealthBarsOverTheRolesFollowTheirHitPoints()
    {
        using (server::GameServer.StandInServer gameServer = StartServer())
        {
            // The goblins' blows take the bar over the idle servant below full; auto-fight's kill empties a goblin's.
            IcSystemConfig.autoFight = false;
            EnterStage(gameServer, "barred");
            MoveTests.Frames(() => CGameWorld.FightRole().m_hud?.hud?.hpValue < 1f, "the struck servant's bar stays full");
            IcRole goblin = CGameWorld.GetRoleManager().GetSceneRole().Find(r => r.GetTypeId() == 2001);
            MoveTests.Click("fightUI/m_autoFightButton");
            MoveTests.Frames(() => !goblin.IsAlive() && goblin.m_hud?.hud?.hpValue == 0f, "the dead goblin's bar is not empty");
        }
    }

    [Fact]
    public void BlowThatMissesTheRoleShowsTheParryText()
    {
        using (server::GameServer.StandInServer gameServer = StartServer())
        {
            EnterStage(gameServer, "parrier");
            IcRole fighter = CGameWorld.FightRole();
            IcRole monster = null;
            MoveTests.Frames(() => (monster = CGameWorld.GetRoleManager().GetSceneRole().Find(r => r.GetTypeId() == 2001)) != null);
            // A goblin's blows, each shown and healed, until one takes nothing: on the fight servant that miss is a parry
            // (a monster's is a miss).
            CBaseSkill skill = fighter.FindSkill(1101);
            for (int i = 0; i < 100 && (i == 0 || skill.GetLoseHp() != 0); i++)
            {
                fighter.SetAttr(CRoleDefine.ATTR_HP, fighter.GetAttr(CRoleDefine.ATTR_MAX_HP));
                skill.UseSkillTaget(monster, fighter);
                fighter.ShowDamage();
            }
            Assert.Equal(0, skill.GetLoseHp());
            Assert.Contains(GameObject.Find("GameWorld/UI Root/UIText").GetComponentsInChildren<SZUIGridientLabel>(), l => l.text == Language.Get("FormatDmgParry"));
        }
    }

    [Fact]
    public void RoleKilledInStageIsOfferedRevivalAndRevived()
    {
        using (server::GameServer.StandInServer gameServer = StartServer())
        {
            EnterStage(gameServer, "fallen");
            IcRole fighter = CGameWorld.FightRole();
            fighter.Dead(true);
            // Its death opens the resurrect panel; revival in place keeps it in the stage, alive.
            GameObject local = null;
            MoveTests.Frames(() => (local = GameObject.Find("GameWorld/UI Root/resurrectpanel/m_bakcToLocalButton")) != null && UIEventListener.Get(local).onClick != null);
            UICamera.Notify(local, "OnClick", null);
            MoveTests.Frames(() => fighter.IsAlive());
            Assert.Equal(1011, CGameWorld.GetMap().m_iId);
            fighter.Dead(true);
            // Going back to the city revives the role there.
            GameObject button = null;
            MoveTests.Frames(() => (button = GameObject.Find("GameWorld/UI Root/resurrectpanel/m_backToCityButton")) != null && UIEventListener.Get(button).onClick != null);
            UICamera.Notify(button, "OnClick", null);
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 101 && fighter.IsAlive());
        }
    }

    [Fact]
    public void RoleMovesByTheJoystickAfterTheSettlementsCardReturnsToTheCity()
    {
        using (server::GameServer.StandInServer gameServer = StartServer())
        {
            EnterStage(gameServer, "carder");
            MoveTests.AutoFight();
            GameObject card = null;
            MoveTests.Frames(() => (card = GameObject.Find("GameWorld/UI Root/combatsettlement/m_cardObjs/0")) != null && card.GetComponent<IcCombatSettlementCardUI>().m_bCanClick);
            MoveTests.Click("combatsettlement/m_cardObjs/0");
            // The settlement hid the joystick; the city's load shows it again (CBaseMap.LoadResourceOk).
            GameObject joystick = null;
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 101 && (joystick = GameObject.Find("GameWorld/UI Root/joystick")) != null);
            Vector3 from = CGameWorld.FightRole().GetPosition();
            UICamera.Notify(joystick, "OnPress", true);
            UICamera.Notify(joystick, "OnDrag", new Vector2(100f, 0f));
            MoveTests.Frames(() => (CGameWorld.FightRole().GetPosition() - from).magnitude > 0.5f);
        }
    }

    [Fact]
    public void LandsStarBoxIsTakenOnceForItsStars()
    {
        using (server::GameServer.StandInServer gameServer = StartServer())
        {
            EnterStage(gameServer, "boxer");
            IcPlayer main = CGameWorld.MainRole();
            ClearStage(1011);
            // Stage 1011's three stars, short of the copper box's four (a third of land 1's twelve): refused.
            CGameWorld.GetGameHandler().ParseText("/getmapbox 1 0");
            MoveTests.Frames(() => Shown(Language.GetToClientMsg(EToClientMsg.Msg_Err_ChapterStar)));
            OpenLand();
            MoveTests.Click("worldmapui/m_worldLandUI/m_levels/1");
            MoveTests.Click("worldmapui/m_mapInfoUI/m_fightButton");
            ClearStage(1021);
            // The land's copper box, then its get button: chapter_award.txt's 100 copper, once.
            int copper = main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);
            OpenLand();
            MoveTests.Click("worldmapui/m_worldLandUI/m_tongBox");
            MoveTests.Click("worldmapui/m_worldLandUI/m_treasureAwardUI/m_getButton");
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/worldmapui/m_worldLandUI/m_treasureAwardUI/m_hasGot") != null);
            Assert.Equal(copper + 100, main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
            Assert.True(IcWorldMap.instance.IsGetChapterBox(1, 0));
            CGameWorld.GetGameHandler().ParseText("/getmapbox 1 0");
            MoveTests.Frames(() => Shown(Language.GetToClientMsg(EToClientMsg.Msg_Err_Already)));
            Assert.Equal(copper + 100, main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
        }
    }

    [Fact]
    public void TeamMapEnteredAloneTakesOneOfTheDaysTeamFights()
    {
        using (server::GameServer.StandInServer gameServer = StartServer())
        {
            MoveTests.EnterCity(gameServer, "loner");
            IcPlayer main = CGameWorld.MainRole();
            // The client's /into 3001 (1112 sub 3): the role alone in the team map, before its own boss, for one of
            // the day's five team fights; back in the city from the fight window's return. None left: refused.
            for (int left = 4; left >= 0; left--)
            {
                CGameWorld.GetGameHandler().ParseText("/into 3001");
                MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 3001 && CGameWorld.GetRoleManager().GetRole(2000003001) != null);
                Assert.Equal(left, main.GetDoEven(CRoleDefine.SAVE_ATTR_ONEDAY_HUODONG, CRoleDefine.HUODONG_TEAM_MAP));
                MoveTests.AutoFight();
                // The boss bar names it alone: its table row has no top info.
                MoveTests.Frames(() => !string.IsNullOrEmpty(GameObject.Find("GameWorld/UI Root/fightUI/m_bossName").GetComponent<UILabel>().text));
                Assert.Equal("哥布林王", GameObject.Find("GameWorld/UI Root/fightUI/m_bossName").GetComponent<UILabel>().text);
                MoveTests.Click("fightUI/m_pauseReturn");
                MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 101 && CGameWorld.GetMap().IsLoaded());
            }
            CGameWorld.GetGameHandler().ParseText("/into 3001");
            MoveTests.Frames(() => Shown(Language.GetToClientMsg(EToClientMsg.Msg_Err_DayNoNum)));
            Assert.Equal(101, CGameWorld.GetMap().m_iId);
        }
    }

    static bool Shown(string text)
    {
        GameObject queue = GameObject.Find("GameWorld/UI Root/messagequeue");
        return queue != null && Array.Exists(queue.GetComponentsInChildren<UILabel>(), l => l.text == text);
    }

    static server::GameServer.StandInServer StartServer()
    {
        server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort());
        gameServer.Start();
        return gameServer;
    }

    // A new role in the city (as the login window makes it) enters stage 1011.
    static CGameWorld EnterStage(server::GameServer.StandInServer gameServer, string account)
    {
        CGameWorld world = MoveTests.EnterCity(gameServer, account);
        Assert.True(CGameWorld.GetSceneManager().ChangeToMapServer(1011));
        MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 1011 && CGameWorld.GetMap().HasMonster());
        return world;
    }

    // IcWorldMap.SendSaoDangDungeon's request.
    static void Sweep(CGameWorld world, int count)
    {
        CG_CmdPacket packet = world.MapNet.BeginWrite();
        packet.WriteShort(CmdDefine.c2r_dungeon);
        packet.WriteByte((sbyte)7);
        packet.WriteShort(1011);
        packet.WriteByte((sbyte)count);
        world.MapNet.Send(packet);
    }
}
