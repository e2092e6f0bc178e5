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
            NetworkTests.Pump(world, () => main.FindServantByTypeId(3001).GetAttr(42) == 1);
            roles.SendHeroLvlQuality(main.FindServantByTypeId(3001));
            Assert.True(main.SendRemoveZhenServant(1));
            NetworkTests.Pump(world, () => main.GetZhenServant(1) == null);
            Assert.Equal(1, main.FindServantByTypeId(3001).GetAttr(42));

            // Decomposed (IcFenJieUI's request) once out of the formation.
            CG_CmdPacket decompose = world.MapNet.BeginWrite();
            decompose.WriteShort(1013);
            decompose.WriteByte(CmdDefine.SERVANT_DECOMPOSE);
            decompose.WriteByte(1);
            decompose.WriteInt(recruit.m_iDataId);
            world.MapNet.Send(decompose);
            NetworkTests.Pump(world, () => main.FindServantByTypeId(3001) == null);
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
            NetworkTests.Pump(world, () => CGameWorld.MainRole().GetDoEven(9, 7) == 4);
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
    public void SkillLevelUpRefusedBelowTheNextLevelTakesNothing()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            CGameWorld world = Enter(gameServer, "Learner");
            IcPlayer main = CGameWorld.MainRole();
            // Level 1 is below skill 1101's next level: refused, its 100 copper kept for the
            // advance asked after it, which sees the servant again with its skills.
            CG_CmdPacket up = world.MapNet.BeginWrite();
            up.WriteShort((short)EGameMsg.cmd_game);
            up.WriteByte((sbyte)ECmdGame.eUpSkill);
            up.WriteInt(main.m_iBornServantDataId);
            up.WriteShort(1101);
            world.MapNet.Send(up);
            CGameWorld.GetRoleManager().SendHeroLvlQuality(main.GetServantByDataId(main.m_iBornServantDataId));
            NetworkTests.Pump(world, () => main.GetServantByDataId(main.m_iBornServantDataId).GetAttr(42) == 1);
            Assert.Equal(50, main.GetSaveAttr(0));
            Assert.Equal(1, main.GetServantByDataId(main.m_iBornServantDataId).FindSkill(1101).m_iLevel);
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
            Assert.Equal(tower.m_pAwardList[1].m_iItemNum, CGameWorld.MainRole().GetSaveAttr(37));
            tower.OpenArenaTower();
            NetworkTests.Pump(world, () => tower.m_iNowCeng == 49);
        }
    }

    [Fact]
    public void ExpeditionStageGivesItsMonstersAndAWinOpensTheNext()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            CGameWorld world = Enter(gameServer, "Marcher");
            IcPlayer main = CGameWorld.MainRole();
            // Stage 0 (IcActivityYuanZhengLvlDetailUI's request): yuanzheng_award.txt's two
            // monsters in cluster 0, none after; its map from the same row.
            Begin(world, 0);
            NetworkTests.Pump(world, () => main.m_iYuanZhengMoseHp[1] > 0);
            Assert.Equal(0, main.m_iYuanZhengMoseHp[2]);
            Assert.Equal(2201, CGameWorld.GetTrialManager().GetYuanZhengMonsters(0).m_iMapId);

            main.AddYuanZhengHero(main.GetServantByDataId(main.m_iBornServantDataId));
            main.SendYuanZhengEnd(0, true);
            NetworkTests.Pump(world, () => main.m_iYuanZhengMoseHp[0] == 0 && main.GetSaveAttr(24) == 1);
            Begin(world, 1);
            NetworkTests.Pump(world, () => main.m_iYuanZhengMoseHp[2] > 0);
        }
    }

    [Fact]
    public void TrialFloorClearedIsKeptForTheNextEntry()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            CGameWorld world = Enter(gameServer, "Climber2");
            // CBaseMap.ShiLianCorout's report of floor 0 cleared: best and current floor 1, from
            // which the next entry loads its wave (CBaseMap.InitNonsterOnEnterMap).
            CG_CmdPacket cleared = world.MapNet.BeginWrite();
            cleared.WriteShort(977);
            cleared.WriteByte(98);
            cleared.WriteShort(0);
            world.MapNet.Send(cleared);
            NetworkTests.Pump(world, () => CGameWorld.MainRole().GetSaveAttr((int)eSaveAttr.eSave_NowTrial_Wave) == 1001);
        }
    }

    [Fact]
    public void LevelAwardsPrestigeOpensTheRankWhoseSkillTheirExploitRaises()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "Ranker"))
        {
            gameServer.Start();
            CGameWorld world = Enter(gameServer, "Ranker");
            IcPlayer main = CGameWorld.MainRole();
            // Refused at rank 0; level 1's award then gives 100 prestige: rank 1, its skill.
            Send(world, CmdDefine.c2r_chat, (sbyte)ESubChatType.ESCT_UPJUNXIAN, (sbyte)0);
            Send(world, 1009, (sbyte)CMD_EC.CMD_EC_GETLVLAWARD, (short)0);
            NetworkTests.Pump(world, () => main.m_iJunXianId == 1 && main.GetSaveAttr(14) == 100);
            Assert.Equal(1, main.GetJunXianSkillLvl(0));
            // The GM's exp to level 4, whose award gives 100 war exploit; the raise takes it and
            // 50 copper (skill_lvl.txt's 2101 at level 1).
            Send(world, CmdDefine.c2r_chat, (sbyte)EMChatChannel.C_Channel_System, "/exp 100");
            NetworkTests.Pump(world, () => main.GetLevel() >= 4);
            Send(world, 1009, (sbyte)CMD_EC.CMD_EC_GETLVLAWARD, (short)1);
            NetworkTests.Pump(world, () => main.GetSaveAttr(23) == 100);
            int gold = main.GetSaveAttr(0);
            Send(world, CmdDefine.c2r_chat, (sbyte)ESubChatType.ESCT_UPJUNXIAN, (sbyte)0);
            NetworkTests.Pump(world, () => main.GetJunXianSkillLvl(0) == 2);
            Assert.Equal(0, main.GetSaveAttr(23));
            Assert.Equal(gold - 50, main.GetSaveAttr(0));
        }
    }

    [Fact]
    public void CourageStageEnteredFromItsLevelWonDealsItsCardsAndIsRestarted()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "Sailor"))
        {
            gameServer.Start();
            CGameWorld world = Enter(gameServer, "Sailor");
            IcPlayer main = CGameWorld.MainRole();
            // Stage 1 (courage_sea.txt, map 2050) needs level 30: refused at 1, so the boss's
            // kill counts for nothing.
            Send(world, 1112, 2, (short)2050);
            Send(world, 1112, 1, (short)2050, (sbyte)3, (short)2002, (short)0, (short)0);
            Send(world, CmdDefine.c2r_chat, (sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
            NetworkTests.Pump(world, () => main.GetLevel() >= 30);
            Assert.Equal(0, main.GetSaveAttr(36));
            // Entered, the kill with its stars wins: the stage moves on, its 10 courage coin paid
            // and the map's four cards dealt.
            Send(world, 1112, 2, (short)2050);
            Send(world, 1112, 1, (short)2050, (sbyte)3, (short)2002, (short)0, (short)0);
            NetworkTests.Pump(world, () => main.GetSaveAttr(36) == 1001 && main.IsInitCourageSeaOk());
            Assert.Equal(10, main.GetSaveAttr(37));
            Assert.Equal(13001, main.m_pCourageCard[0].m_iItemId);
            Assert.Equal(13101, main.m_pCourageCard[3].m_iItemId);
            // The free restart: back to stage 1, the furthest kept.
            Send(world, 977, 113, (sbyte)0);
            NetworkTests.Pump(world, () => main.GetSaveAttr(36) == 1000);
            Assert.True(main.IsSaveState(ESaveAttrStateType.ESaveAttrState_CourageSea));
        }
    }

    static void Send(CGameWorld world, short cmd, sbyte sub, params object[] fields)
    {
        CG_CmdPacket p = world.MapNet.BeginWrite();
        p.WriteShort(cmd);
        p.WriteByte(sub);
        foreach (object field in fields)
        {
            if (field is short) p.WriteShort((short)field);
            else if (field is sbyte) p.WriteByte((sbyte)field);
            else p.WriteString((string)field);
        }
        world.MapNet.Send(p);
    }

    static void Begin(CGameWorld world, sbyte stage)
    {
        CG_CmdPacket begin = world.MapNet.BeginWrite();
        begin.WriteShort(977);
        begin.WriteByte(103);
        begin.WriteByte(stage);
        world.MapNet.Send(begin);
    }
}
