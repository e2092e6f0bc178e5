extern alias server;
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The 秘境 of land 2 (mijing.txt's row) from the world map's land window, answered by the stand-in server.
[Collection("engine")]
public class MiJingTests
{
    const string Land = "GameWorld/UI Root/worldmapui/m_worldLandUI/";

    [Fact]
    public void MiJingOpensOnTheLandsStarsAndItsFightIsWonForItsAward()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "seeker");
            IcPlayer main = CGameWorld.MainRole();
            // Land 1's last stage opens land 2, whose five stages and five hard ones hold 30 stars.
            ClearStage(0, false, 0, 1011);
            ClearStage(0, false, 1, 1021);
            for (int i = 0; i < 5; i++) ClearStage(1, false, i, 2111 + i * 10);
            // Its copper box taken (10 stars) shows the 秘境's button, which asks 30 (CMapDefine): 15 are refused.
            OpenLand(1, false);
            MoveTests.Click("worldmapui/m_worldLandUI/m_tongBox");
            MoveTests.Click("worldmapui/m_worldLandUI/m_treasureAwardUI/m_getButton");
            MoveTests.Frames(() => IcWorldMap.instance.IsGetChapterBox(2, 0));
            OpenLand(1, false);
            MoveTests.Click("worldmapui/m_worldLandUI/m_miJing/0");
            MoveTests.Frames(() => Shown(Language.Get("EToClientMsg_55")));
            Assert.Null(GameObject.Find(Land + "m_miJingUI"));
            for (int i = 0; i < 5; i++) ClearStage(1, true, i, 2112 + i * 10);

            // 30 stars: the panel shows the row's fights; its start takes 2 stamina for the first fight's map.
            OpenLand(1, false);
            MoveTests.Click("worldmapui/m_worldLandUI/m_miJing/0");
            Assert.Equal("秘境巡逻", GameObject.Find(Land + "m_miJingUI/m_fightNames/0").GetComponent<UILabel>().text);
            int stamina = main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TILI);
            int copper = main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);
            MoveTests.Click("worldmapui/m_worldLandUI/m_miJingUI/m_startButton");
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 2901 && CGameWorld.GetMap().HasMonster(), "no 秘境 fight");
            Assert.Equal(stamina - 2, main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TILI));
            // Its win is kept (fight 0 done) and paid: the map's copper and exp, the row's two items.
            CGameWorld.FightRole().SetAutoFight(true);
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/fightSuccessPanel") != null && main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) == copper + 150);
            Assert.True(main.FindMiJing(1).IsCheckEven(1));
            Assert.Equal(new[] { 1, 2, 13001, 13002 }, CGameWorld.GetArenaDataManage().m_pMiJingAward.Select(a => a.m_iItemId));
            // Again: back to the land's panel, the fight marked done, the next start the second fight's map.
            MoveTests.Click("fightSuccessPanel/m_nextButton");
            MoveTests.Frames(() => GameObject.Find(Land + "m_miJingUI/m_fightDone/0") != null, "no panel again");
            MoveTests.Click("worldmapui/m_worldLandUI/m_miJingUI/m_startButton");
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 2902 && CGameWorld.GetMap().HasMonster(), "no second fight");
        }
    }

    // The world map's land N (0: the first), from the city or the open world map; its hard stages by the hard button.
    static void OpenLand(int land, bool hard)
    {
        MoveTests.Frames(() => IcWorldMap.instance.map != null && IcWorldMap.instance.map.IsLoaded() && CGameWorld.GetMap().m_iId == 101);
        if (IcCommonUIManager.Instance.WorldMapUIManage == null) GameObject.Find("GameWorld/UI Root/cityui").SendMessage("ShowTempMapSelection");
        GameObject lands = null;
        MoveTests.Frames(() => IcCommonUIManager.Instance.WorldMapUIManage != null && (lands = GameObject.Find("GameWorld/WorldMap/landsRoot")) != null && lands.transform.childCount > land);
        lands.transform.GetChild(land).gameObject.SendMessage("OnTap");
        MoveTests.Frames(() => GameObject.Find(Land + "m_levels/0") != null);
        if (hard) MoveTests.Click("worldmapui/m_worldLandUI/m_allButtons/1");
    }

    // The land's stage at the slot, entered by the stage window's fight button and cleared by auto-fight; the
    // settlement's card returns to the city.
    static void ClearStage(int land, bool hard, int slot, int mapId)
    {
        OpenLand(land, hard);
        MoveTests.Click("worldmapui/m_worldLandUI/m_levels/" + slot);
        MoveTests.Click("worldmapui/m_mapInfoUI/m_fightButton");
        MoveTests.Frames(() => CGameWorld.GetMap().m_iId == mapId && CGameWorld.GetMap().HasMonster(), "no monsters in " + mapId);
        CGameWorld.FightRole().SetAutoFight(true);
        MoveTests.Frames(() => CGameWorld.MainRole().GetGuanStar((short)mapId) > 0);
        Assert.Equal(3, CGameWorld.MainRole().GetGuanStar((short)mapId));
        GameObject card = null;
        MoveTests.Frames(() => (card = GameObject.Find("GameWorld/UI Root/combatsettlement/m_cardObjs/0")) != null && card.GetComponent<IcCombatSettlementCardUI>().m_bCanClick);
        ViewTests.ClickGates();
        MoveTests.Click("combatsettlement/m_cardObjs/0");
        MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 101 && CGameWorld.GetMap().IsLoaded());
    }

    static bool Shown(string text)
    {
        GameObject queue = GameObject.Find("GameWorld/UI Root/messagequeue");
        return queue != null && Array.Exists(queue.GetComponentsInChildren<UILabel>(), l => l.text == text);
    }
}
