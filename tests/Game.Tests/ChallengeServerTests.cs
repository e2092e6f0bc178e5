extern alias server;
using UnityEngine;
using Xunit;

// The activities' trial reset and sweep, and the plunder, through their windows against the stand-in server.
public class ChallengeServerTests
{
    const string Trial = "activitypanel/m_activityParent/m_shiLianPrefab(Clone)/";

    static string Text(string path)
    {
        GameObject go = GameObject.Find("GameWorld/UI Root/" + path);
        return go == null ? null : go.GetComponent<UILabel>().text;
    }

    static void OpenTrial()
    {
        MoveTests.Click("cityui/m_shrinkMenu/m_buttons/7");
        ViewTests.ClickGates();
        MoveTests.Click("activitypanel/m_fuMoActivitys/1");
        ViewTests.ClickGates();
    }

    [Fact]
    public void TrialResetForGemsThenSweptToTheBestFloorForItsAwards()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "Sweeper");
            IcPlayer main = CGameWorld.MainRole();
            // A floor cleared, back in the city.
            OpenTrial();
            MoveTests.Click(Trial + "m_nextButton");
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 2002 && CGameWorld.GetMap().HasMonster());
            MoveTests.AutoFight();
            MoveTests.Frames(() => main.GetSaveAttr((int)eSaveAttr.eSave_NowTrial_Wave) >= 1001);
            MoveTests.Click("fightUI/m_pauseReturn");
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId != 2002 && CGameWorld.GetMap().IsLoaded());
            int best = main.GetSaveAttr((int)eSaveAttr.eSave_NowTrial_Wave) / 1000;
            // The reset, bought for gem_use.txt's 10 gems (a VIP 0 role's one a day, counted in the day's spending), back to floor 0.
            OpenTrial();
            int gems = main.GetVipMoney();
            MoveTests.Click(Trial + "m_resetButton");
            MoveTests.Click("messagebox/m_okButton");
            MoveTests.Frames(() => main.GetSaveAttr((int)eSaveAttr.eSave_NowTrial_Wave) == best * 1000);
            Assert.Equal(gems - 10, main.GetVipMoney());
            Assert.Equal(10, main.GetPlayerVar(EPlayerVar.EPV_DailyConsume));
            MoveTests.Frames(() => Text(Trial + "m_remainChance") == "可购买次数：[ff0000]0[-]");
            // The sweep climbs back to the best floor, each floor's copper paid and shown.
            ViewTests.ClickGates();
            int copper = main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);
            MoveTests.Click(Trial + "m_fastButton");
            MoveTests.Frames(() => Text(Trial + "m_quickShiLian/m_saoDangParent/m_saoDangItemEnd(Clone)/m_gold") != null);
            Assert.Equal(best * 1001, main.GetSaveAttr((int)eSaveAttr.eSave_NowTrial_Wave));
            Assert.Equal(copper + int.Parse(Text(Trial + "m_quickShiLian/m_saoDangParent/m_saoDangItemEnd(Clone)/m_gold")), main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
            Assert.Equal(best, GameObject.Find("GameWorld/UI Root/" + Trial + "m_quickShiLian/m_saoDangParent").transform.childCount - 1);
        }
    }

    [Fact]
    public void PlunderListsAnotherRoleWhoseFormationIsFoughtAndBeatenForTheCrystalPagesItem()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "Plundered");
            MoveTests.EnterCity(gameServer, "Plunderer");
            IcPlayer main = CGameWorld.MainRole();
            int copper = main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);
            int naili = main.GetSaveAttr((int)ERoleSaveAttr.ERSA_NAI);
            int stamina = main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TILI);
            // The activities' plunder (掠夺), its crystal page (lueduo.txt's 红宝石) and the roles to plunder.
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/7");
            ViewTests.ClickGates();
            MoveTests.Click("activitypanel/m_buJiActivitys/1");
            string plunder = "activitypanel/m_activityParent/m_lueduoPrefab(Clone)/";
            MoveTests.Click(plunder + "m_fuwenObjs/3");
            MoveTests.Click(plunder + "m_crystalInfo/m_qiangDuo");
            string row = plunder + "m_lueDuo/m_selectLueDuo/m_templateLueDuoItem(Clone)/";
            MoveTests.Frames(() => Text(row + "m_lableNameLvl") == "Lv.1  Plundered");
            // Its formation fought in the plunder map (2032) for 2 endurance and no stamina, and beaten: the map's
            // copper and exp and the page's item.
            MoveTests.Click(row + "m_button");
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 2032 && CGameWorld.GetArenaDataManage().m_pTarServant[0] != null);
            Assert.Equal(naili - 2, main.GetSaveAttr((int)ERoleSaveAttr.ERSA_NAI));
            Assert.Equal(stamina, main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TILI));
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/fightSuccessPanel") != null, "not won");
            MoveTests.Frames(() => main.GetBackPack().Count(13101) == 1);
            Assert.Equal(copper + 100, main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
        }
    }

    [Fact]
    public void HeroTrialOpensOnItsWeekdaysAndItsWonStagePaysItsMapsAwardForOneOfTheDaysTries()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            CGameWorld world = MoveTests.EnterCity(gameServer, "Warrior");
            IcPlayer main = CGameWorld.MainRole();
            int copper = main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);
            int stones = main.GetBackPack().Count(13002);
            // The activities' hero trial 铁血沙场 (shilian.txt's kind 0): its day's tries, and its button
            // refused on a Tuesday by the server's time, taken on a Monday.
            System.DateTime monday = System.DateTime.Today.AddDays((8 - (int)System.DateTime.Today.DayOfWeek) % 7).AddHours(12);
            world.serverTime = (int)new System.DateTimeOffset(monday.AddDays(1)).ToUnixTimeSeconds();
            string hero = "activitypanel/m_activityParent/m_tieXuePrefab(Clone)/";
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/7");
            ViewTests.ClickGates();
            MoveTests.Click("activitypanel/m_selButtons/2");
            MoveTests.Click("activitypanel/m_shiLianActivitys/0");
            Assert.Equal("今日剩余次数：5", Text(hero + "m_leftNum"));
            ViewTests.ClickGates();
            MoveTests.Click(hero + "m_chuZhengButton");
            MoveTests.Frames(() => System.Array.Exists(GameObject.Find("GameWorld/UI Root/messagequeue").GetComponentsInChildren<UILabel>(), l => l.text == "每周一、三、五开放"));
            Assert.Null(GameObject.Find("GameWorld/UI Root/" + hero + "m_selectUI"));
            world.serverTime = (int)new System.DateTimeOffset(monday).ToUnixTimeSeconds();
            ViewTests.ClickGates();
            MoveTests.Click(hero + "m_chuZhengButton");
            // The select window's servant, then its map 2301, whose boss's fall ends the stage: the map's 200
            // copper and 50 exp and one of each award item, shown in fightSuccessPanel, for one of the tries.
            MoveTests.Click(hero + "m_selectUI/m_servants/m_tempalteServant(Clone)/m_servants/0");
            MoveTests.Click(hero + "m_selectUI/m_chuZhengButton");
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 2301 && CGameWorld.GetMap().HasMonster());
            MoveTests.AutoFight();
            MoveTests.Frames(() => Text("fightSuccessPanel/m_itemParent/m_itemSlot(Clone)/m_slotNum") == "200", "not won");
            Assert.Equal(copper + 200, main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
            Assert.Equal(stones + 1, main.GetBackPack().Count(13002));
            // Its next button returns to the city's activities, where the trial shows the tries left.
            MoveTests.Click("fightSuccessPanel/m_nextButton");
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 101 && GameObject.Find("GameWorld/UI Root/activitypanel") != null);
            ViewTests.ClickGates();
            MoveTests.Click("activitypanel/m_shiLianActivitys/0");
            MoveTests.Frames(() => Text(hero + "m_leftNum") == "今日剩余次数：4", Text(hero + "m_leftNum"));
        }
    }

    [Fact]
    public void PlunderOpensOnAFragmentPageWithoutTheCrystalsPlunderButtonAndShowsTheMapsEndurance()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "Looter");
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/7");
            ViewTests.ClickGates();
            MoveTests.Click("activitypanel/m_buJiActivitys/1");
            // Page 0's four fragments: no plunder button (it asks for the crystal page's row), and the map line's
            // endurance is the list's 消耗耐力x2.
            string plunder = "activitypanel/m_activityParent/m_lueduoPrefab(Clone)/";
            MoveTests.Frames(() => Text(plunder + "m_mapConsumeTili") == "消耗耐力： 2", Text(plunder + "m_mapConsumeTili"));
            Assert.DoesNotContain(GameObject.Find("GameWorld/UI Root/" + plunder).GetComponentsInChildren<Transform>(), t => t.name == "m_qiangDuo");
            MoveTests.Click(plunder + "m_fuwenObjs/3");
            Assert.NotNull(GameObject.Find("GameWorld/UI Root/" + plunder + "m_crystalInfo/m_qiangDuo"));
        }
    }
}
