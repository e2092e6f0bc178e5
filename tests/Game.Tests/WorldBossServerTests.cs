extern alias server;
using UnityEngine;
using Xunit;

// The world boss against the stand-in server, fought by the game's own fight code.
[Collection("engine")]
public class WorldBossServerTests
{
    [Fact]
    public void WorldBossMapEnteredAndItsKillPaysTheRankedAward()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "Slayer"))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "Slayer");
            IcPlayer main = CGameWorld.MainRole();
            CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
            MoveTests.Frames(() => main.GetLevel() >= 30);
            // Boss 1's challenge script (IcLua.ServerRunScript(3, 501)) takes the role into map 501.
            CGameWorld.GetGameHandler().ServerRunScript(3, 501, 0);
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 501 && CGameWorld.GetRoleManager().GetRole(2000000501) != null);
            int copper = main.GetSaveAttr(0);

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
            MoveTests.Frames(() => main.GetSaveAttr(0) == copper + 500);
        }
    }

    [Fact]
    public void RoleKilledByTheWorldBossIsRevivedWhereItFellAfterThePanelsCountdown()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "Fallen"))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "Fallen");
            CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
            MoveTests.Frames(() => CGameWorld.MainRole().GetLevel() >= 30);
            CGameWorld.GetGameHandler().ServerRunScript(3, 501, 0);
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 501 && CGameWorld.GetRoleManager().GetRole(2000000501) != null);

            // The boss strikes back at its striker for its type's attack (20 to 30) till the role's hit points are
            // gone; the death opens the boss map's resurrect panel, whose buttons of gold and gems do nothing.
            MoveTests.AutoFight();
            IcRole role = CGameWorld.FightRole();
            int hp = role.GetAttr(14);
            MoveTests.Frames(() => !role.IsAlive() && GameObject.Find("GameWorld/UI Root/worldBossResurrectPanel") != null);
            MoveTests.Click("worldBossResurrectPanel/m_goldStrButton");
            MoveTests.Click("worldBossResurrectPanel/m_gemStrButton");
            Assert.False(role.IsAlive());
            Assert.Matches("^[1-5]s$", GameObject.Find("GameWorld/UI Root/worldBossResurrectPanel/m_cooldown").GetComponent<UILabel>().text);
            // Its countdown's end (1125) revives the role where it fell, at full hit points, in the boss's map.
            MoveTests.Frames(() => role.IsAlive() && GameObject.Find("GameWorld/UI Root/worldBossResurrectPanel") == null);
            Assert.Equal(hp, role.GetAttr(14));
            Assert.Equal(501, CGameWorld.GetMap().m_iId);
        }
    }

    [Fact]
    public void HeroStruckByTheWorldBossLosesHitPointsOnItsBarAndTheQuickHealGivesThemBack()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "Struck"))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "Struck");
            IcPlayer main = CGameWorld.MainRole();
            CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
            MoveTests.Frames(() => main.GetLevel() >= 30);
            CGameWorld.GetGameHandler().ServerRunScript(3, 501, 0);
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 501 && CGameWorld.GetRoleManager().GetRole(2000000501) != null);

            // The boss's strikes back take the hero's hit points: its snapshot lowers the hud's bar before its death.
            MoveTests.AutoFight();
            UISlider hud = GameObject.Find("GameWorld/Managers/m_hudRoot/Struck/hpBar/HpBar(Clone)").GetComponent<UISlider>();
            MoveTests.Frames(() => hud.sliderValue > 0f && hud.sliderValue < 1f, "the hero's bar stays full");
            MoveTests.Click("fightUI/m_autoFightButton");
            // The quick heal makes up for them on the server too: its snapshot raises the role's hit points.
            int struck = main.GetAttr(14);
            MoveTests.Click("fightUI/m_addHpSkill");
            MoveTests.Frames(() => main.GetAttr(14) > struck, "the heal is not counted");
        }
    }
}
