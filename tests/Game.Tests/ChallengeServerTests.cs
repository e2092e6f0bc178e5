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
            // The reset, bought for gem_use.txt's 10 gems (a VIP 0 role's one a day), back to floor 0.
            OpenTrial();
            int gems = main.GetVipMoney();
            MoveTests.Click(Trial + "m_resetButton");
            MoveTests.Click("messagebox/m_okButton");
            MoveTests.Frames(() => main.GetSaveAttr((int)eSaveAttr.eSave_NowTrial_Wave) == best * 1000);
            Assert.Equal(gems - 10, main.GetVipMoney());
            MoveTests.Frames(() => Text(Trial + "m_remainChance") == "可购买次数：[ff0000]0[-]");
            // The sweep climbs back to the best floor, each floor's copper paid and shown.
            ViewTests.ClickGates();
            int copper = main.GetSaveAttr(0);
            MoveTests.Click(Trial + "m_fastButton");
            MoveTests.Frames(() => Text(Trial + "m_quickShiLian/m_saoDangParent/m_saoDangItemEnd(Clone)/m_gold") != null);
            Assert.Equal(best * 1001, main.GetSaveAttr((int)eSaveAttr.eSave_NowTrial_Wave));
            Assert.Equal(copper + int.Parse(Text(Trial + "m_quickShiLian/m_saoDangParent/m_saoDangItemEnd(Clone)/m_gold")), main.GetSaveAttr(0));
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
            int copper = main.GetSaveAttr(0);
            int naili = main.GetSaveAttr((int)ERoleSaveAttr.ERSA_NAI);
            // The activities' plunder (掠夺), its crystal page (lueduo.txt's 红宝石) and the roles to plunder.
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/7");
            ViewTests.ClickGates();
            MoveTests.Click("activitypanel/m_buJiActivitys/1");
            string plunder = "activitypanel/m_activityParent/m_lueduoPrefab(Clone)/";
            MoveTests.Click(plunder + "m_fuwenObjs/3");
            MoveTests.Click(plunder + "m_qiangDuo");
            string row = plunder + "m_lueDuo/m_selectLueDuo/m_templateLueDuoItem(Clone)/";
            MoveTests.Frames(() => Text(row + "m_lableNameLvl") == "Lv.1  Plundered");
            // Its formation fought in the plunder map (2032) for 2 endurance, and beaten: the map's copper and
            // exp and the page's item.
            MoveTests.Click(row + "m_button");
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 2032 && CGameWorld.GetArenaDataManage().m_pTarServant[0] != null);
            Assert.Equal(naili - 2, main.GetSaveAttr((int)ERoleSaveAttr.ERSA_NAI));
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/fightSuccessPanel") != null, "not won");
            MoveTests.Frames(() => main.GetBackPack().Count(13101) == 1);
            Assert.Equal(copper + 100, main.GetSaveAttr(0));
        }
    }
}
