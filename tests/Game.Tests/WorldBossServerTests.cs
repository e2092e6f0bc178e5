extern alias server;
using UnityEngine;
using Xunit;

// The world boss against the stand-in server, fought by the game's own fight code.
[Collection("engine")]
public class WorldBossServerTests
{
    // A login of the role (a new one the first time), taken past level 50 (70 for 503) by the GM's /exp and into a
    // boss's map (501 from level 30, 502 from 51, 503 from 71) by its challenge script (IcLua.ServerRunScript(3, map)),
    // where it sees the boss.
    static void EnterBossMap(server::GameServer.StandInServer gameServer, string name, short map = 501)
    {
        MoveTests.EnterCity(gameServer, name);
        CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, map == 503 ? "/exp 25000" : "/exp 13000");
        MoveTests.Frames(() => CGameWorld.MainRole().GetLevel() > (map == 503 ? 70 : 50));
        CGameWorld.GetGameHandler().ServerRunScript((int)ServerRunScriptType.ERST_Client_ScriptSendCmd, map, 0);
        MoveTests.Frames(() => CGameWorld.GetMap().m_iId == map && CGameWorld.GetRoleManager().GetRole(2000000000 + map) != null);
    }

    // A second role, raw packets through the client's own session and packet classes: a GM account's new role,
    // taken past level 70 by /exp and into the boss's map, where it strikes the boss when told; what it is sent
    // is passed by.
    class Striker
    {
        readonly SocialServerTests.Raw m_login;
        readonly SocialServerTests.Raw m_map;
        readonly short m_bossMap;

        public Striker(server::GameServer.StandInServer gameServer, string name, short map)
        {
            m_bossMap = map;
            int id;
            m_map = SocialServerTests.Raw.Login(done => MoveTests.Frames(done), gameServer.LoginPort, name, name, out m_login, out id);
            // The GM's /exp, then the boss window's challenge.
            m_map.Send((short)NetCmd.MSG_REQ_CHAT, (sbyte)EMChatChannel.C_Channel_System, "/exp 25000", (sbyte)0, string.Empty);
            m_map.Send(CmdDefine.c2r_task, (sbyte)ServerRunScriptType.ERST_Client_ScriptSendCmd, map);
        }

        // The packets that came passed by; then a strike at the boss with the knight's first skill.
        public void Pass(bool strike = false)
        {
            m_map.Process();
            m_map.m_got.Clear();
            if (strike)
            {
                m_map.Send(CmdDefine.c2r_use_skill, (short)1101, (sbyte)1, 2000000000 + m_bossMap);
            }
        }

        // The fight window's quick heal.
        public void Heal()
        {
            m_map.Send((short)G2C_MSG.G2C_MSG_PLAYER_ACTION, (sbyte)E_PLAYER_ACTION.EPA_USE_ITEM);
        }
    }

    [Fact]
    public void WorldBossMapEnteredAndItsKillPaysTheRankedAward()
    {
        using (server::GameServer.StandInServer gameServer = HeroServerTests.Start("Slayer"))
        {
            EnterBossMap(gameServer, "Slayer");
            IcPlayer main = CGameWorld.MainRole();
            int copper = main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);

            // Auto-fight strikes the boss until its 1000 hit points are gone: the only striker
            // ranks first and gets map 501's 500 copper.
            MoveTests.AutoFight();
            // Its bars, the fight window's and its hud's, go down as it is struck.
            UISlider bar = UnityEngine.GameObject.Find("GameWorld/UI Root/fightUI/m_bossSlider").GetComponent<UISlider>();
            UISlider hud = UnityEngine.GameObject.Find("GameWorld/Managers/m_hudRoot/一世魔王/hpBar/HpBar(Clone)").GetComponent<UISlider>();
            MoveTests.Frames(() => bar.sliderValue < 1f && hud.sliderValue < 1f, "the boss's bars stay full");
            MoveTests.Frames(() => CGameWorld.GetItemCollection().GetWorldBossItem().itemCount == 1 || !CGameWorld.FightRole().IsAlive());
            while (CGameWorld.GetItemCollection().GetWorldBossItem().itemCount == 0)
            {
                // The boss's strikes back kill the role at times: revived after the resurrect panel's countdown, it fights on.
                MoveTests.Frames(() => CGameWorld.FightRole().IsAlive());
                MoveTests.AutoFight();
                MoveTests.Frames(() => CGameWorld.GetItemCollection().GetWorldBossItem().itemCount == 1 || !CGameWorld.FightRole().IsAlive());
            }
            WorldBossData award = CGameWorld.GetItemCollection().GetWorldBossItem();
            Assert.Equal(1, award.rank);
            Assert.Equal(10001, award.items[0].itemId);
            Assert.Equal(500, award.items[0].num);
            MoveTests.Frames(() => main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) == copper + 500);
        }
    }

    [Fact]
    public void RoleKilledByTheWorldBossIsRevivedWhereItFellAfterThePanelsCountdown()
    {
        using (server::GameServer.StandInServer gameServer = HeroServerTests.Start("Fallen"))
        {
            EnterBossMap(gameServer, "Fallen");

            // The boss strikes back at its striker for its type's attack (20 to 30) till the role's hit points are
            // gone; the death opens the boss map's resurrect panel, whose buttons of gold and gems do nothing.
            MoveTests.AutoFight();
            IcRole role = CGameWorld.FightRole();
            int hp = role.GetAttr(CRoleDefine.ATTR_HP);
            MoveTests.Frames(() => !role.IsAlive() && GameObject.Find("GameWorld/UI Root/worldBossResurrectPanel") != null);
            MoveTests.Click("worldBossResurrectPanel/m_goldStrButton");
            MoveTests.Click("worldBossResurrectPanel/m_gemStrButton");
            Assert.False(role.IsAlive());
            Assert.Matches("^[1-5]s$", GameObject.Find("GameWorld/UI Root/worldBossResurrectPanel/m_cooldown").GetComponent<UILabel>().text);
            // Its countdown's end (1125) revives the role where it fell, at full hit points, in the boss's map.
            MoveTests.Frames(() => role.IsAlive() && GameObject.Find("GameWorld/UI Root/worldBossResurrectPanel") == null);
            Assert.Equal(hp, role.GetAttr(CRoleDefine.ATTR_HP));
            Assert.Equal(501, CGameWorld.GetMap().m_iId);
        }
    }

    [Fact]
    public void ResurrectPanelInMap521WhoseCityHasNoEventRowClosesAtTheCountdownsEnd()
    {
        using (server::GameServer.StandInServer gameServer = HeroServerTests.Start("Fallen521"))
        {
            // The boss map's death panel, here without a strike (the boss's hit points are the other tests'); map
            // 521's fallen go to city 510, which tuanzhan.txt has no row for: the countdown's end still sends the
            // revival (1125) and closes the panel.
            EnterBossMap(gameServer, "Fallen521");
            CGameWorld.GetMap().m_iId = 521;
            IcCommonUIManager.Instance.ShowResurrePanel();
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/worldBossResurrectPanel") != null);
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/worldBossResurrectPanel") == null, "the panel stays");
        }
    }

    [Fact]
    public void DeadRoleStrikesNothingAndGoneBeforeItsRevivalEntersTheBossMapAgainWholeAndIsStruck()
    {
        using (server::GameServer.StandInServer gameServer = HeroServerTests.Start("Gone"))
        {
            // Map 502's boss, which no other test strikes.
            EnterBossMap(gameServer, "Gone", 502);
            MoveTests.AutoFight();
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/worldBossResurrectPanel") != null);
            // The auto-fight's strikes that the client still sends after the death take nothing from the boss.
            IcRole boss = CGameWorld.GetRoleManager().GetRole(2000000502);
            int bossHp = boss.GetAttr(CRoleDefine.ATTR_HP);
            float start = Time.time;
            MoveTests.Frames(() => Time.time > start + 3f);
            Assert.Equal(bossHp, boss.GetAttr(CRoleDefine.ATTR_HP));

            // Its Player quits before the countdown's revival (the engine's quit closes the connections); at its next login it
            // enters again whole, and the boss strikes it again.
            CGameWorld.GetApp().SendMessage("OnApplicationQuit");
            EnterBossMap(gameServer, "Gone", 502);
            Assert.Equal(bossHp, CGameWorld.GetRoleManager().GetRole(2000000502).GetAttr(CRoleDefine.ATTR_HP));
            MoveTests.AutoFight();
            UISlider hud = GameObject.Find("GameWorld/Managers/m_hudRoot/Gone/hpBar/HpBar(Clone)").GetComponent<UISlider>();
            MoveTests.Frames(() => hud.sliderValue < 1f, "not struck");
            Assert.True(hud.sliderValue > 0.9f, "not whole");
        }
    }

    [Fact]
    public void HeroStruckByTheWorldBossLosesHitPointsOnItsBarAndTheQuickHealGivesThemBack()
    {
        using (server::GameServer.StandInServer gameServer = HeroServerTests.Start("Struck"))
        {
            EnterBossMap(gameServer, "Struck");
            IcPlayer main = CGameWorld.MainRole();

            // The boss's strikes back take the hero's hit points: its snapshot lowers the hud's bar before its death.
            MoveTests.AutoFight();
            UISlider hud = GameObject.Find("GameWorld/Managers/m_hudRoot/Struck/hpBar/HpBar(Clone)").GetComponent<UISlider>();
            MoveTests.Frames(() => hud.sliderValue > 0f && hud.sliderValue < 1f, "the hero's bar stays full");
            MoveTests.Click("fightUI/m_autoFightButton");
            // The quick heal makes up for them on the server too: its snapshot raises the role's hit points.
            int struck = main.GetAttr(CRoleDefine.ATTR_HP);
            MoveTests.Click("fightUI/m_addHpSkill");
            MoveTests.Frames(() => main.GetAttr(CRoleDefine.ATTR_HP) > struck, "the heal is not counted");
        }
    }

    [Fact]
    public void RoleKilledWhileAnotherStrikesTheBossDiesInTimeAndFindsItsFightWindowAfterItsRevival()
    {
        using (server::GameServer.StandInServer gameServer = HeroServerTests.Start("Felled", "Helper"))
        {
            // Map 503's boss, which no other test strikes.
            EnterBossMap(gameServer, "Felled", 503);
            Striker other = new Striker(gameServer, "Helper", 503);
            MoveTests.Frames(() => { other.Pass(); return GameObject.Find("GameWorld/Managers/m_hudRoot/Helper") != null; });

            // Alone, the role fights till the boss's strikes took most of its hit points; then the other strikes as
            // often as it (each 22 frames). The boss strikes no more often than at one striker, so the strike that kills
            // the role shows (its die state hides the fight window) before the resurrect panel's countdown revives it,
            // whose close shows the window again.
            MoveTests.AutoFight();
            IcRole role = CGameWorld.FightRole();
            UISlider hud = GameObject.Find("GameWorld/Managers/m_hudRoot/Felled/hpBar/HpBar(Clone)").GetComponent<UISlider>();
            MoveTests.Frames(() => { other.Pass(); return hud.sliderValue < 0.3f; });
            int frame = 0;
            string panel = "GameWorld/UI Root/worldBossResurrectPanel";
            MoveTests.Frames(() => { other.Pass(++frame % 22 == 0); return GameObject.Find(panel) != null; });
            MoveTests.Frames(() =>
            {
                other.Pass(++frame % 22 == 0);
                Assert.True(GameObject.Find(panel) != null, "the death not shown before the revival");
                return role.IsInState(eAnimatorState.die);
            });
            MoveTests.Frames(() => { other.Pass(++frame % 22 == 0); return role.IsAlive() && GameObject.Find(panel) == null; });
            for (int i = 0; i < 60; i++)
            {
                EngineLoop.Frame(0.05f);
                other.Pass();
            }
            Assert.True(GameObject.Find("GameWorld/UI Root/fightUI/m_autoFightButton") != null, "no fight window after the revival");
        }
    }

    [Fact]
    public void RoleRevivedWhileItsDieStateWaitsForItsClipStaysAliveWithItsFightWindow()
    {
        using (server::GameServer.StandInServer gameServer = HeroServerTests.Start("Waiting"))
        {
            // A death asked while the role's clip lags behind its state (a strike's) waits for the die state; the boss
            // dead before its killing strike showed, that is the client's forced death, at the resurrect panel's
            // countdown, whose revival (eR2C_Relive's ResurrectAll) comes before the clip has caught up.
            EnterBossMap(gameServer, "Waiting");
            MoveTests.AutoFight();
            IcRole role = CGameWorld.FightRole();
            MoveTests.Frames(() => role.TryChangeState(eAnimatorState.die) == 0);
            role.Dead(true);
            CGameWorld.MainRole().ResurrectAll();
            for (int i = 0; i < 40; i++)
            {
                EngineLoop.Frame(0.05f);
            }
            Assert.False(role.IsInState(eAnimatorState.die), "the die state entered after the revival");
            Assert.True(GameObject.Find("GameWorld/UI Root/fightUI/m_autoFightButton") != null, "no fight window after the revival");
        }
    }

    [Fact]
    public void OthersInTheBossMapSeeTheStruckRolesBarGoDownAndItsQuickHealRaiseIt()
    {
        using (server::GameServer.StandInServer gameServer = HeroServerTests.Start("Watcher", "Fighter"))
        {
            EnterBossMap(gameServer, "Watcher");
            Striker fighter = new Striker(gameServer, "Fighter", 501);
            UISlider bar = null;
            MoveTests.Frames(() => { fighter.Pass(); return (bar = GameObject.Find("GameWorld/Managers/m_hudRoot/Fighter/hpBar/HpBar(Clone)")?.GetComponent<UISlider>()) != null; });

            // The other role strikes the boss with its born skill and is struck back: the watcher's snapshot lowers its bar.
            fighter.Pass(true);
            MoveTests.Frames(() => { fighter.Pass(); return bar.sliderValue < 1f; }, "the struck role's bar stays full for the watcher");
            Assert.True(bar.sliderValue > 0.9f, "not the struck role's share of its most hit points");
            // Its quick heal gives them back, seen by the watcher too.
            fighter.Heal();
            MoveTests.Frames(() => { fighter.Pass(); return bar.sliderValue == 1f; }, "the healed role's bar stays down for the watcher");
        }
    }
}
