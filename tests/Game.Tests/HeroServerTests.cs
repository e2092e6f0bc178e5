extern alias server;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Recruiting, the formation and the arena through CMapNet and CLoginNet against the stand-in server.
public class HeroServerTests
{
    static CGameWorld Enter(server::GameServer.StandInServer gameServer, string name)
    {
        CGameWorld world = NetworkTests.Login(gameServer, name);
        NetworkTests.Pump(world, () => CGameWorld.MainRole().GetServantByDataId(CGameWorld.MainRole().m_iBornServantDataId) != null);
        return world;
    }

    [Fact]
    public void ServantRecruitedAdvancedPutIntoTheFormationTakenOutAndDecomposed()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            CGameWorld world = Enter(gameServer, "Recruiter");
            IcPlayer main = CGameWorld.MainRole();
            CRoleManager roles = CGameWorld.GetRoleManager();
            IcRoleInfo guardian = roles.FindCreatureTP(3001);
            NetworkTests.Pump(world, () => CGameWorld.GetDebrisManage().GetDebrisCount(15001) == 30);
            Assert.Equal(3, roles.GetAllServantTP().Count);
            // 20 of the archer's 30 debris: it cannot be recruited.
            Assert.True(roles.IsCanRecruit(guardian));
            Assert.False(roles.IsCanRecruit(roles.FindCreatureTP(3002)));

            roles.SendAddServant(3001);
            NetworkTests.Pump(world, () => main.FindServantByTypeId(3001) != null);
            Assert.Equal(0, CGameWorld.GetDebrisManage().GetDebrisCount(15001));
            Assert.False(roles.IsCanRecruit(guardian));

            // The born servant stands in slot 0; the recruit goes to the first free slot, out again.
            IcRole recruit = main.FindServantByTypeId(3001);
            Assert.Same(main.GetServantByDataId(main.m_iBornServantDataId), main.GetZhenServant(0));
            Assert.True(main.AddZhenServant(recruit, -1));
            NetworkTests.Pump(world, () => main.GetZhenServant(1) == recruit);

            // Advanced for 100 of born.txt's 150 gold (rolequality.txt); the next, for 200, is
            // refused, so the recruit's removal comes back with the quality unchanged. The servant
            // is seen again with its new quality, a new object in its slot.
            roles.SendHeroLvlQuality(recruit);
            NetworkTests.Pump(world, () => main.FindServantByTypeId(3001).GetAttr(CRoleDefine.ATTR_QUALITY_LVL) == 1);
            roles.SendHeroLvlQuality(main.FindServantByTypeId(3001));
            Assert.True(main.SendRemoveZhenServant(1));
            NetworkTests.Pump(world, () => main.GetZhenServant(1) == null);
            Assert.Equal(1, main.FindServantByTypeId(3001).GetAttr(CRoleDefine.ATTR_QUALITY_LVL));

            // Decomposed (IcFenJieUI's request) once out of the formation.
            CG_CmdPacket decompose = world.MapNet.BeginWrite();
            decompose.WriteShort(CmdDefine.c2r_pet_command);
            decompose.WriteByte(CmdDefine.SERVANT_DECOMPOSE);
            decompose.WriteByte(1);
            decompose.WriteInt(recruit.m_iDataId);
            world.MapNet.Send(decompose);
            NetworkTests.Pump(world, () => main.FindServantByTypeId(3001) == null);
        }
    }

    [Fact]
    public void FormationsEmptySecondSlotButtonPutsTheServantInThatSlot()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "Placer");
            IcPlayer main = CGameWorld.MainRole();
            MoveTests.Frames(() => CGameWorld.GetDebrisManage().GetDebrisCount(15001) == 30);
            CGameWorld.GetRoleManager().SendAddServant(3001);
            MoveTests.Frames(() => main.FindServantByTypeId(3001) != null);
            // Slot 1 empty, the button of slot 2 (m_buttons/1) opens its list, whose row goes into slot 2.
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/3");
            MoveTests.Click("zhenpanel/m_buttons/1");
            ViewTests.ClickGates();
            MoveTests.Click("zhenpanel/m_selectServant/m_list/m_templateList(Clone)/m_button");
            MoveTests.Frames(() => main.GetZhenServant(1) != null || main.GetZhenServant(2) != null);
            Assert.Null(main.GetZhenServant(1));
            Assert.Equal(3001, main.GetZhenServant(2).GetTypeId());
        }
    }

    [Fact]
    public void ArenaListsTheOtherAccountsRoleAndAWinTakesItsRankWithARecord()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            Enter(gameServer, "Rival");
            CGameWorld world = Enter(gameServer, "Challenger");
            IcArenaDataManage arena = CGameWorld.GetArenaDataManage();
            Assert.True(arena.SendUpdateCanPvpPlayer());
            NetworkTests.Pump(world, () => arena.m_iMyRank == 2);
            stArenaData rival = arena.m_pLookInfo[0];
            Assert.Equal("Rival", rival.m_szName);
            Assert.Equal(1, rival.m_iRank);
            Assert.Null(arena.m_pLookInfo[1]);

            // The rival's formation comes as the fight's other side; the client's win takes rank 1.
            arena.SendFightPlayerByRank(rival);
            NetworkTests.Pump(world, () => arena.m_pTarServant[0] != null);
            Assert.Equal("Rival", arena.m_pTarServant[0].GetName());
            // The fight takes one of the day's five tries.
            NetworkTests.Pump(world, () => CGameWorld.MainRole().GetDoEven(CRoleDefine.SAVE_ATTR_ONEDAY_HUODONG, CRoleDefine.HUODONG_PVP) == 4);
            // The record comes alone (the wait then runs out to the city); the list and all the
            // records are asked again, which hold the fight once.
            arena.SendResetPvpRank(true);
            NetworkTests.Pump(world, () => arena.m_pAllJiLu.Count > 0);
            arena.ShowAllPvpJiLu();
            arena.SendUpdateCanPvpPlayer();
            NetworkTests.Pump(world, () => arena.m_iMyRank == 1);
            Assert.Single(arena.m_pAllJiLu);
            Assert.True(arena.m_pAllJiLu[0].m_bWin);
            Assert.Equal("Rival", arena.m_pAllJiLu[0].m_szName);
            Assert.Equal(1, arena.m_pAllJiLu[0].m_iChangeNum);
            Assert.Equal(2, arena.m_pLookInfo[0].m_iRank);
        }
    }

    [Fact]
    public void TowerStartedForTheDayThenAFloorWonClimbsWithItsAward()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            CGameWorld world = Enter(gameServer, "Climber");
            IcArenaTower tower = IcArenaTower.Instance;
            List<int> team = new List<int> { CGameWorld.MainRole().m_iBornServantDataId };
            // Not started today: the floor below the tower (floors count down to 1, the top) is
            // given with no guards, until the day's start; then the floor above is challenged.
            tower.OpenArenaTower();
            NetworkTests.Pump(world, () => tower.m_iNowCeng == 51);
            tower.SendZhuShouArenaTower(team);
            tower.OpenArenaTower();
            NetworkTests.Pump(world, () => tower.GetNowChallengeRole() != null);
            Assert.Equal(50, tower.m_iNowCeng);
            IcRole guard = tower.GetNowChallengeRole();
            Assert.Equal(3002, guard.GetTypeId());
            // The fight's copy of a guard is on the other side (the side CanAttackBy compares).
            guard.SetAttr((int)EPA.EPA_ARENA_ROLE_ROLE_TYPE, (int)EArenaRoleTypeFlag.EART_Copy);
            int side = (int)eRoleBaseAttr.RELATION_CAMP;
            Assert.NotEqual(CGameWorld.MainRole().GetServantByDataId(team[0]).GetAttr(side), guard.GetAttr(side));

            tower.SendArenaTowerFightEnd(true);
            NetworkTests.Pump(world, () => tower.m_pAwardList.Count == 2);
            Assert.Equal(100, tower.m_pAwardList[0].m_iItemNum);
            // The courage coins shown are paid too (save value 37).
            Assert.Equal(tower.m_pAwardList[1].m_iItemNum, CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_COURAGE_MONEY));
            tower.OpenArenaTower();
            NetworkTests.Pump(world, () => tower.m_iNowCeng == 49);
        }
    }

    [Fact]
    public void ExpeditionStageGivesItsMonstersAndAWinOpensTheNext()
    {
        using (server::GameServer.StandInServer gameServer = Start("Marcher"))
        {
            CGameWorld world = MoveTests.EnterCity(gameServer, "Marcher");
            IcPlayer main = CGameWorld.MainRole();
            // The list's level (20).
            CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
            MoveTests.Frames(() => main.GetLevel() >= 20);
            // Stage 0 (IcActivityYuanZhengLvlDetailUI's request): yuanzheng_award.txt's two
            // monsters in cluster 0, none after; its map from the same row.
            Begin(world, 0);
            NetworkTests.Pump(world, () => main.m_iYuanZhengMoseHp[1] > 0);
            Assert.Equal(0, main.m_iYuanZhengMoseHp[2]);
            Assert.Equal(2201, CGameWorld.GetTrialManager().GetYuanZhengMonsters(0).m_iMapId);

            main.AddYuanZhengHero(main.GetServantByDataId(main.m_iBornServantDataId));
            int gold = main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);
            main.SendYuanZhengEnd(0, true);
            // The win pays the row's award (1/100: copper, 2/50: exp) and shows it in the award popup.
            NetworkTests.Pump(world, () => CGameWorld.GetArenaDataManage().GetYuanZhengAwardData() != null);
            Assert.Equal(2, CGameWorld.GetArenaDataManage().GetYuanZhengAwardData().m_iItems.Count);
            Assert.Equal("[BF4CFF]经验[-]\\nx 50", IcGetAward.current.transform.Find("m_names/1").GetComponent<UILabel>().text);
            Assert.Equal(gold + 100, main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
            Assert.True(main.m_iYuanZhengMoseHp[0] == 0 && main.GetSaveAttr(CRoleDefine.SAVE_ATTR_YUANZHENG) == 1);
            // Stages 1 and 2 won, stage 3 is asked from the list that the win's panel returns to (the
            // update list's state that EnterCity skips): its row's level, its three monsters.
            for (int stage = 1; stage < 3; stage++)
            {
                main.SendYuanZhengEnd(stage, true);
                MoveTests.Frames(() => main.GetSaveAttr(CRoleDefine.SAVE_ATTR_YUANZHENG) == stage + 1);
            }
            IcOpActivityManager.ClearActivityUIState();
            IcOpActivityManager.AddActivityUIState(EActivityUIType.EYongChuangLianYu, 1);
            // The activity panel opens the expedition at its start through the click gate (OnObjDelegate).
            ViewTests.ClickGates();
            MoveTests.Click("fightSuccessPanel/m_nextButton");
            string prefab = "activitypanel/m_activityParent/m_yuanZhengPrefab(Clone)/";
            MoveTests.Click(prefab + "m_lvls/3");
            MoveTests.Click(prefab + "m_lvlDetail/m_chuZhengButton");
            MoveTests.Frames(() => main.m_iYuanZhengMoseHp[2] > 0);
        }
    }

    [Fact]
    public void TrialFloorClearedByTheFightIsKeptForTheNextEntry()
    {
        using (server::GameServer.StandInServer gameServer = Start())
        {
            MoveTests.EnterCity(gameServer, "Climber2");
            IcPlayer main = CGameWorld.MainRole();
            // The activities' trial shows its five floors, and its next floor's button enters map 2002; the
            // floor's wave cleared, CBaseMap reports it, and the next entry starts from the floor above (save
            // value 10 with the best floor).
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/7");
            ViewTests.ClickGates();
            MoveTests.Click("activitypanel/m_fuMoActivitys/1");
            string trial = "GameWorld/UI Root/activitypanel/m_activityParent/m_shiLianPrefab(Clone)/";
            MoveTests.Frames(() => GameObject.Find(trial + "m_trialDescs/4/m_level")?.GetComponent<UILabel>().text == "5层");
            UICamera.Notify(GameObject.Find(trial + "m_nextButton"), "OnClick", null);
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 2002 && CGameWorld.GetMap().HasMonster());
            CGameWorld.FightRole().SetAutoFight(true);
            MoveTests.Frames(() => main.GetSaveAttr((int)eSaveAttr.eSave_NowTrial_Wave) == 1001);
        }
    }

    [Fact]
    public void LevelAwardsPrestigeOpensTheRankWhoseSkillTheirExploitRaises()
    {
        using (server::GameServer.StandInServer gameServer = Start("Ranker"))
        {
            MoveTests.EnterCity(gameServer, "Ranker");
            IcPlayer main = CGameWorld.MainRole();
            // The level awards' window: level 1's award gives 100 prestige, rank 1 and its skill.
            IcCommonUIManager.Instance.ShowWindow("libaopanel", EWindowOpenType.EWT_None);
            IcLibaoPanelManager awards = null;
            MoveTests.Frames(() => (awards = Object.FindObjectOfType<IcLibaoPanelManager>()) != null);
            awards.SendGetLvlAward(0);
            MoveTests.Frames(() => main.m_iJunXianId == 1 && main.GetSaveAttr(CRoleDefine.SAVE_ATTR_SHENGWANG) == 100);
            Assert.Equal(1, main.GetJunXianSkillLvl(0));
            // The GM's exp to level 4, whose award gives 100 war exploit; the rank window's raise
            // takes it and 50 copper (skill_lvl.txt's 2101 at level 1).
            CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 100");
            MoveTests.Frames(() => main.GetLevel() >= 4);
            awards.SendGetLvlAward(1);
            MoveTests.Frames(() => main.GetSaveAttr(CRoleDefine.SAVE_ATTR_ZHAN_XUN) == 100);
            int gold = main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);
            IcCommonUIManager.Instance.ShowWindow("junxianPanel", EWindowOpenType.EWT_None, false);
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/junxianPanel/m_upButton") != null);
            MoveTests.Click("junxianPanel/m_upButton");
            MoveTests.Frames(() => main.GetJunXianSkillLvl(0) == 2);
            Assert.Equal(0, main.GetSaveAttr(CRoleDefine.SAVE_ATTR_ZHAN_XUN));
            Assert.Equal(gold - 50, main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
        }
    }

    [Fact]
    public void LevelAwardFromFortyPaysFromItsRowInTheWindow()
    {
        using (server::GameServer.StandInServer gameServer = Start("Veteran"))
        {
            MoveTests.EnterCity(gameServer, "Veteran");
            IcPlayer main = CGameWorld.MainRole();
            CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
            MoveTests.Frames(() => main.GetLevel() >= 50);
            int gold = main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);
            // The city's award button, the level tab and the 40级 row (lvlaward.txt's 11th: 1100 copper).
            MoveTests.Click("cityui/m_shrinkMenu/m_upButtons/7");
            MoveTests.Click("libaopanel/m_classifyButtons/2");
            ViewTests.ClickGates();
            MoveTests.Click("libaopanel/m_lvlItems/m_lvlTemplate(Clone)#10/m_button");
            MoveTests.Frames(() => main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) == gold + 1100);
            Assert.True(main.IsLevelAward(10));
        }
    }

    [Fact]
    public void LevelAwardRowWithAnEmptyFirstRewardShowsItsOtherTwo()
    {
        using (server::GameServer.StandInServer gameServer = Start())
        {
            MoveTests.EnterCity(gameServer, "Newcomer");
            // lvlaward.txt's 1级 row with its first reward left empty: the other two still get their slots.
            CGameWorld.GetItemManager().m_pLvlAwardList[0].m_iAwardType[0] = 0;
            MoveTests.Click("cityui/m_shrinkMenu/m_upButtons/7");
            MoveTests.Click("libaopanel/m_classifyButtons/2");
            int shown = 0;
            foreach (Transform slot in GameObject.Find("GameWorld/UI Root/libaopanel/m_lvlItems/m_lvlTemplate(Clone)/m_items").transform)
            {
                shown += slot.gameObject.activeSelf ? 1 : 0;
            }
            Assert.Equal(2, shown);
        }
    }

    [Fact]
    public void CourageStageWonByTheFightDealsItsCards()
    {
        using (server::GameServer.StandInServer gameServer = Start("Sailor"))
        {
            MoveTests.EnterCity(gameServer, "Sailor");
            IcPlayer main = CGameWorld.MainRole();
            CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
            MoveTests.Frames(() => main.GetLevel() >= 30);
            // Stage 1 (courage_sea.txt, map 2050): its boss killed, the stage moves on, its 10
            // courage coin paid and the map's four cards dealt. The hero goes as
            // IcCourageSelectUI.SendBeginFight sends it.
            main.ClearFightServant();
            main.AddServantToFightList(main.GetServantByDataId(main.m_iBornServantDataId));
            Assert.True(CGameWorld.GetSceneManager().ChangeToMapServer(2050));
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 2050 && CGameWorld.GetMap().HasMonster());
            MoveTests.AutoFight();
            MoveTests.Frames(() => main.GetSaveAttr(CRoleDefine.SAVE_ATTR_COURAGE_SEA) == 1001 && main.IsInitCourageSeaOk());
            Assert.Equal(10, main.GetSaveAttr(CRoleDefine.SAVE_ATTR_COURAGE_MONEY));
            Assert.Equal(13001, main.m_pCourageCard[0].m_iItemId);
        }
    }

    [Fact]
    public void RankingsPowerTabListsTheRolesByTheirPower()
    {
        using (server::GameServer.StandInServer gameServer = Start("Strong"))
        {
            MoveTests.EnterCity(gameServer, "Weak");
            MoveTests.EnterCity(gameServer, "Strong");
            CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
            MoveTests.Frames(() => CGameWorld.MainRole().GetLevel() >= 50);
            // The city's ranking button, then the window's power tab: the later but stronger role comes first.
            MoveTests.Click("cityui/m_shrinkMenu/m_upButtons/3");
            MoveTests.Click("rankingpanel/m_allButtons/1");
            Assert.Equal(new[] { "Strong", "Weak" }, PkRows("m_txt_zhanli"));
            int[] power = System.Array.ConvertAll(GameObject.Find("GameWorld/UI Root/rankingpanel/m_allRanks").GetComponentsInChildren<IcRankItem>(), r => int.Parse(r.transform.Find("m_txt_zhanli").GetComponent<UILabel>().text));
            Assert.True(power[0] > power[1]);
        }
    }

    [Fact]
    public void RankingsNationalTabAndFamousListShowTheRolesByPowerWithTheirServants()
    {
        using (server::GameServer.StandInServer gameServer = Start("Famous"))
        {
            MoveTests.EnterCity(gameServer, "Plain");
            MoveTests.EnterCity(gameServer, "Famous");
            CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
            MoveTests.Frames(() => CGameWorld.MainRole().GetLevel() >= 50);
            // The national tab (国战, 968 sub -74): the stronger role first, with its born servant's level and its
            // power; my place 1. The famous list (名人榜, -73) shows the power in the power tab's label.
            MoveTests.Click("cityui/m_shrinkMenu/m_upButtons/3");
            MoveTests.Click("rankingpanel/m_allButtons/6");
            string[] names = PkRows("m_txt_zhanli_Guo");
            Assert.Equal(new[] { "Famous", "Plain" }, names);
            IcRankItem first = GameObject.Find("GameWorld/UI Root/rankingpanel/m_allRanks").GetComponentsInChildren<IcRankItem>()[0];
            Assert.Equal(CGameWorld.MainRole().GetLevel().ToString(), first.transform.Find("m_txt_lvl").GetComponent<UILabel>().text);
            Assert.Equal(string.Format(Language.Get("FormatMyRank"), 1), GameObject.Find("GameWorld/UI Root/rankingpanel/m_myRankGuoJia").GetComponent<UILabel>().text);
            MoveTests.Click("rankingpanel/m_mingren");
            Assert.Equal(names, PkRows("m_txt_zhanli"));
            // The level tab then shows my place in its own label again.
            MoveTests.Click("rankingpanel/m_allButtons/0");
            UILabel myRank = GameObject.Find("GameWorld/UI Root/rankingpanel/m_myRank").GetComponent<UILabel>();
            MoveTests.Frames(() => myRank.text != string.Empty);
            Assert.True(myRank.enabled);
        }
    }

    // The ranking's rows once each shows its power in the label.
    static string[] PkRows(string power)
    {
        IcRankItem[] rows = null;
        MoveTests.Frames(() => (rows = GameObject.Find("GameWorld/UI Root/rankingpanel/m_allRanks").GetComponentsInChildren<IcRankItem>()).Length == 2
            && System.Array.TrueForAll(rows, r => r.transform.Find(power).GetComponent<UILabel>().text != string.Empty));
        return System.Array.ConvertAll(rows, r => r.transform.Find("m_txt_name").GetComponent<UILabel>().text);
    }

    internal static server::GameServer.StandInServer Start(params string[] gm)
    {
        server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), gm);
        gameServer.Start();
        return gameServer;
    }

    static void Begin(CGameWorld world, sbyte stage)
    {
        CG_CmdPacket begin = world.MapNet.BeginWrite();
        begin.WriteShort(CmdDefine.c2r_new_2_even);
        begin.WriteByte(103);
        begin.WriteByte(stage);
        world.MapNet.Send(begin);
    }

    [Fact]
    public void CourageShopRowOpensItsBuyWindowAndIsBoughtWithTheCoins()
    {
        using (server::GameServer.StandInServer gameServer = Start("Trader"))
        {
            MoveTests.EnterCity(gameServer, "Trader");
            IcPlayer main = CGameWorld.MainRole();
            CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
            MoveTests.Frames(() => main.GetLevel() >= 30);
            // update.txt's switch, which the player's start fetches.
            IcOpActivityManager.AddActivityUIState(EActivityUIType.EYongQiZhiHai, 1);
            // The courage sea's shop (blackshop.txt's rows); its first row, 铁矿石 X2 for 10 courage
            // coins once a day, refused on the client with none.
            string sea = "activitypanel/m_activityParent/m_couragePrefab(Clone)/";
            string shop = sea + "m_pShopUI/";
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/7");
            MoveTests.Click("activitypanel/m_selButtons/4");
            MoveTests.Click("activitypanel/m_courageReadActivitys/0");
            MoveTests.Click(sea + "m_buttons/1");
            MoveTests.Click(shop + "m_itemParent/m_itemPrefab(Clone)#0");
            MoveTests.Click(shop + "m_propChild(Clone)/m_buyButton");
            MoveTests.Click("messagebox/m_okButton");
            MoveTests.Frames(() => Labels("messagequeue").Contains("勇气币不足"));
            // Stage 1 from the courage sea's map, with the born hero; its win pays 10 courage coins
            // and its return opens the courage sea again.
            MoveTests.Click(sea + "m_allItems/m_templateItem(Clone)");
            MoveTests.Click(sea + "m_pGuanUI/m_chuZhengButton");
            MoveTests.Click(sea + "m_pSelectUI/m_allServants/m_templateServant(Clone)");
            MoveTests.Click(sea + "m_pSelectUI/m_buttons/2");
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 2050 && CGameWorld.GetMap().HasMonster());
            MoveTests.AutoFight();
            MoveTests.Frames(() => main.GetSaveAttr(CRoleDefine.SAVE_ATTR_COURAGE_MONEY) == 10);
            MoveTests.Click("combatsettlement/m_cardObjs/0");
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/combatsettlement/m_goBack") != null);
            MoveTests.Click("combatsettlement/m_goBack");
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/activitypanel") != null);
            ViewTests.ClickGates();
            MoveTests.Click("activitypanel/m_courageReadActivitys/0");
            MoveTests.Click(sea + "m_buttons/1");
            int ore = main.GetBackPack().Count(13001);
            MoveTests.Click(shop + "m_itemParent/m_itemPrefab(Clone)#0");
            MoveTests.Click(shop + "m_propChild(Clone)/m_buyButton");
            MoveTests.Click("messagebox/m_okButton");
            MoveTests.Frames(() => Labels(shop + "m_itemParent").Contains("无") && main.GetBackPack().Count(13001) == ore + 2);
            Assert.Equal(0, main.GetSaveAttr(CRoleDefine.SAVE_ATTR_COURAGE_MONEY));
        }
    }

    // The texts of the labels under the object at the path under UI Root.
    static List<string> Labels(string path)
    {
        return new List<string>(System.Array.ConvertAll(GameObject.Find("GameWorld/UI Root/" + path).GetComponentsInChildren<UILabel>(), l => l.text));
    }

    [Fact]
    public void HelperHeroPlacedWithItsShareTakenBackAndKeptWithTheShareOnceForTheNextLogin()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "Helper"))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "Helper");
            IcPlayer main = CGameWorld.MainRole();
            int attack = main.GetZhenServant(0).GetValidAttr((int)AttributeID.ATTR_ATTACK);
            // The heroes' window recruits the guardian for born.txt's debris.
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/0");
            MoveTests.Click("zhaohuanpanel/m_servantParent/守卫");
            MoveTests.Frames(() => main.FindServantByTypeId(3001) != null);
            IcRole guard = main.FindServantByTypeId(3001);
            GameObject.Find("GameWorld/UI Root/zhaohuanpanel").SendMessage("TriggerCloseButton", null);
            MoveTests.Click("cityui/m_shrinkMenu/m_anchorBottomLeft/m_chatButton");
            Say("/addhelp 3001 0");
            MoveTests.Frames(() => main.m_pHelpServant[0] == guard, "no helper placed");
            Assert.Same(main.GetZhenServant(0), guard.m_pHoster);
            // roleinfo.txt's guard gives 10% of its attack to slot 0's servant.
            int share = guard.GetValidAttr((int)AttributeID.ATTR_ATTACK) / 10;
            MoveTests.Frames(() => main.GetZhenServant(0).GetValidAttr((int)AttributeID.ATTR_ATTACK) == attack + share && share > 0, "no share");
            Say("/deletehelp 0");
            MoveTests.Frames(() => main.m_pHelpServant[0] == null && guard.m_pHoster == null);
            Say("/addhelp 3001 0");
            MoveTests.Frames(() => main.m_pHelpServant[0] == guard);
            // The next login's servants, then begin-see 18: the share once.
            MoveTests.EnterCity(gameServer, "Helper");
            IcPlayer again = CGameWorld.MainRole();
            MoveTests.Frames(() => again.m_pHelpServant[0] != null && again.m_pHelpServant[0].m_pHoster != null, "no share after the login");
            Assert.Equal(3001, again.m_pHelpServant[0].GetTypeId());
            Assert.Equal(attack + share, again.GetZhenServant(0).GetValidAttr((int)AttributeID.ATTR_ATTACK));
        }
    }

    // The city chat's line: a slash command the client runs (IcGameHandler.ExecClientCommand), then sent on,
    // the world channel's 5 s apart.
    static void Say(string text)
    {
        MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/citychat/m_input") != null);
        GameObject.Find("GameWorld/UI Root/citychat/m_input").GetComponent<UIInput>().text = text;
        float start = Time.time;
        MoveTests.Frames(() => Time.time > start + 5.1f);
        MoveTests.Click("citychat/m_sendButton");
    }
}
