// Stand-in game server (not the real one): dungeons: entering, fighting, the end, sweeping, revival.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Serialization;

namespace GameServer
{
    public partial class Role
    {
        /// <summary>
        /// The best stars of each cleared stage by map id, and how often it was won.
        /// </summary>
        public Dictionary<short, sbyte> m_stars = new Dictionary<short, sbyte>();
        public Dictionary<short, sbyte> m_wins = new Dictionary<short, sbyte>();
        /// <summary>
        /// The dungeon the role fights in (0: none) and the monsters it killed there.
        /// </summary>
        [JsonIgnore]
        public short m_fightMap;
        [JsonIgnore]
        public int m_kills;
        /// <summary>
        /// The map away from its city, not a boss's, that the role is in from its entry to its
        /// return: the crystal's, where the roles in it see each other, or -1 in a stage or the
        /// expedition's, alone (0: none).
        /// </summary>
        [JsonIgnore]
        public short m_awayMap;
        /// <summary>
        /// The stage just won whose settlement card is still to be drawn (0: none).
        /// </summary>
        [JsonIgnore]
        public short m_cardMap;
        /// <summary>
        /// The exp toward the next level of each recruited servant by id (the born servant's is
        /// m_exp).
        /// </summary>
        public Dictionary<int, int> m_servantExp = new Dictionary<int, int>();
    }

    public partial class Role
    {
        /// <summary>
        /// The world boss map the role is in (0: none), and where it stood in its city before a boss's or the crystal's map (m_cityPlace; the crystal's sets only that).
        /// </summary>
        [JsonIgnore]
        public short m_bossMap;
        [JsonIgnore]
        public short[] m_cityPlace;
        /// <summary>
        /// The boss that the role fights there: the world boss of the map, or its team's own.
        /// </summary>
        [JsonIgnore]
        public WorldBoss.Boss m_boss;
    }

    public static class FightsPart
    {
        private const short CmdDungeon = CmdDefine.c2r_dungeon;     // 1112, answered on r2c_dungeon (1115)
        private const short CmdReplyDungeon = CmdDefine.r2c_dungeon;
        private const short CmdScene = CmdDefine.r2c_change_scene;  // 1038
        private const short CmdRelive = CmdDefine.c2r_relive;       // 1019, answered on r2c_relive (1028)
        private const short CmdReplyRelive = CmdDefine.r2c_relive;
        private const short CmdLevelUp = CmdDefine.r2c_level_up;   // 1019 to the client
        private const short CmdAttr = CmdDefine.r2c_update_attr;
        private const short CmdNew2Even = CmdDefine.l2c_new_2_even;
        // IcSceneManager.ChangeToMapServer and SendDungeonLeave, IcWorldMap.SendSaoDangDungeon.
        private const sbyte Enter = 2;
        private const sbyte Card = 0;    // CMD_STAGE_OP.CMD_STAGE_GET, the settlement's card
        private const sbyte Leave = 4;
        private const sbyte Sweep = 7;
        private const sbyte ChapterBox = 8;
        private const int SaveChapterBox = 18;
        private const sbyte TeamMap = 3;
        // IcTeamMapUI's team fights left today: save value 9, digit 6.
        private const int SaveDaily = 9;
        private const int TeamDigit = 1000000;
        private const sbyte TeamCard = 0;   // CMD_TEAM_OP.CMD_TEAM_OP_DRAW_CARD, on c2r_run_script
        private const int MaxStars = 3;
        // ESaveAttrType: copper and stamina (stPtyBaseInfo.RA_Tili).
        private const int SaveCopper = 0;
        private const int SaveStamina = 1;
        // IcSceneManager.ReadFightBaseInfo reads three servant slots, each its data id (0: none)
        // and then its six attribute pairs.
        private const int FightSlots = 3;
        // CBaseCreature.LevelUp stops at level 90.
        private const int MaxLevel = 90;
        // A 秘境's five fights (stMiJingData.iFightId) and the stamina that its look takes
        // (IcPlayer.SendLookMijing).
        private const int MiJingFights = 5;
        private const int MiJingStamina = 2;

        /// <summary>
        /// A stage of the client's map table (mapList.txt): its type, stamina cost and award.
        /// </summary>
        internal class Stage
        {
            public int m_type;
            public int m_cost;
            public int m_exp;
            public int m_money;
            // The settlement's four cards (IcMapSetting.m_awardItemId, the 27th to 30th columns).
            public short[] m_cards;
        }

        private static Dictionary<short, Stage> s_stages;
        private static List<string[]> s_levels;

        public static void Register(Parts parts)
        {
            parts.OnMap(CmdDungeon, (session, packet) => OnDungeon(parts.World, session, packet));
            parts.OnMap(CmdRelive, OnRelive);
            parts.OnMap(CmdDefine.c2r_run_script, OnTeamCard);
            parts.OnMap(CmdDefine.c2r_chat, (session, packet) => OnGmCommand(parts.World, session, packet));
            parts.OnLogin((short)ClientMsgType.Cmd_GuildFight, OnCityInfo);
            parts.OnMapLogin(SendState);
            WorldBoss.Register(parts);
            parts.OnMap(CmdDungeon, OnChapterBox);
            parts.OnMap(CmdDungeon, OnTeamMap);
            parts.OnMap(CmdNew2Even, OnMiJing);
            parts.OnMapLogin(SendMiJing);
        }

        /// <summary>
        /// E_GotoWildMap: the role goes to the map at (x, z).
        /// </summary>
        public static void GotoMap(Session session, short mapId, short x, short z)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdScene);
            p.WriteByte((sbyte)eStaticR2CChangeScene.E_GotoWildMap);
            p.WriteShort(mapId);
            p.WriteShort(x);
            p.WriteShort(z);
            session.Send(p);
        }

        /// <summary>
        /// born.txt's "skills TYPE ID ..." line: the skills a born servant of the type knows.
        /// </summary>
        public static List<short> BornSkills(short typeId)
        {
            List<short> skills = new List<short>();
            foreach (string[] line in Born.Values("skills"))
            {
                if (short.Parse(line[0]) == typeId)
                {
                    for (int i = 1; i < line.Length; i++)
                    {
                        skills.Add(short.Parse(line[i]));
                    }
                }
            }
            return skills;
        }

        public static int Exp(Role role, int servantId)
        {
            int exp;
            role.m_servantExp.TryGetValue(servantId, out exp);
            return exp;
        }

        // The client's own map table as IcSceneManager.InitMapList reads it: id, name, type, ...,
        // exhaustion (the 11th column), ..., award exp and money (the 14th and 15th).
        internal static Stage FindStage(short mapId, eMapType type = eMapType.eMapType_dungeon)
        {
            if (s_stages == null)
            {
                Dictionary<short, Stage> stages = new Dictionary<short, Stage>();
                string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "mapList.txt"));
                for (int i = 1; i < lines.Length; i++)
                {
                    string[] f = lines[i].Split('\t');
                    if (f.Length > 15)
                    {
                        stages[short.Parse(f[0])] = new Stage { m_type = int.Parse(f[2]), m_cost = int.Parse(f[10]), m_exp = int.Parse(f[13]), m_money = int.Parse(f[14]), m_cards = Array.ConvertAll(f[26..30], short.Parse) };
                    }
                }
                s_stages = stages;
            }
            Stage stage;
            s_stages.TryGetValue(mapId, out stage);
            return stage != null && stage.m_type == (int)type ? stage : null;
        }

        private static bool OnDungeon(World world, Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            sbyte code = packet.ReadSByte();
            if (code == (sbyte)C2SFightOrder.C2S_DUNGEON_CLEAR_MONSTER && packet.m_nReadOffset < packet.m_nLen)
            {
                // IcGameHandler.SendDungeonKillMonsterDirectly: map, stars, monster type, place.
                short mapId = packet.ReadShort();
                sbyte stars = packet.ReadSByte();
                if (mapId == role.m_fightMap)
                {
                    role.m_kills++;
                    // The last monster's report carries the stars of the client's star events.
                    if (stars > 0)
                    {
                        Clear(session, role, Math.Min(stars, (sbyte)MaxStars));
                    }
                }
                return true;
            }
            if (code == Enter)
            {
                short mapId = packet.ReadShort();
                Stage stage = FindStage(mapId);
                // The plunder map's cost is its fight's endurance, taken at the fight's request (ChallengesPart).
                int cost = stage == null || mapId == ChallengesPart.PlunderMap ? 0 : stage.m_cost;
                if (stage == null || role.m_save[SaveStamina] < cost)
                {
                    CG_CmdPacket fail = Parts.NewPacket(CmdReplyDungeon);
                    fail.WriteByte((sbyte)eStaticR2CDungeon.E_Dungeon_EnterFail);
                    fail.WriteByte((sbyte)(stage == null ? EToClientMsg.Msg_Fail : EToClientMsg.Msg_Err_TiLi));
                    session.Send(fail);
                    return true;
                }
                role.m_save[SaveStamina] -= cost;
                RolesPart.LeaveCity(world, session);
                role.m_fightMap = mapId;
                role.m_awayMap = -1;
                role.m_kills = 0;
                RolesPart.SendSave(session, role);
                // E_Dungeon_Enter: the map, then the fight base info of the servant slots; none
                // carries values of its own, so the fighters keep those of the client's tables.
                CG_CmdPacket p = Parts.NewPacket(CmdReplyDungeon);
                p.WriteByte((sbyte)eStaticR2CDungeon.E_Dungeon_Enter);
                p.WriteShort(mapId);
                for (int i = 0; i < FightSlots; i++)
                {
                    p.WriteInt(0);
                }
                session.Send(p);
                return true;
            }
            if (code == Leave)
            {
                role.m_fightMap = 0;
                role.m_awayMap = 0;
                WorldBoss.Leave(role);
                // Back to the role's city at its place, where it and the roles there see each other.
                GotoMap(session, role.m_mapId, role.m_x, role.m_z);
                RolesPart.See(world, session);
                return true;
            }
            if (code == Card)
            {
                OnCard(session, role);
                return true;
            }
            if (code == Sweep)
            {
                OnSweep(session, role, packet.ReadShort(), packet.ReadSByte());
                return true;
            }
            return false;
        }

        // The stage is won: its stars kept (the best), its win counted, its award given, then
        // E_Dungeon_Close with the stars, which opens the client's settlement.
        private static void Clear(Session session, Role role, sbyte stars)
        {
            short mapId = role.m_fightMap;
            Stage stage = FindStage(mapId);
            sbyte best;
            role.m_stars.TryGetValue(mapId, out best);
            role.m_stars[mapId] = Math.Max(best, stars);
            sbyte wins;
            role.m_wins.TryGetValue(mapId, out wins);
            role.m_wins[mapId] = ++wins;
            role.m_save[SaveCopper] += stage.m_money;
            AddExp(session, role, stage.m_exp);
            role.m_fightMap = 0;
            role.m_cardMap = mapId;

            // eS2CSA_RE_BIRTH_STAR: one stage's stars and wins.
            CG_CmdPacket p = Parts.NewPacket(CmdAttr);
            p.WriteByte((sbyte)eStaticR2CSnapShotType.eS2CSA_RE_BIRTH_STAR);
            p.WriteShort(mapId);
            p.WriteByte(role.m_stars[mapId]);
            p.WriteByte(wins);
            session.Send(p);
            RolesPart.SendSave(session, role);

            p = Parts.NewPacket(CmdReplyDungeon);
            p.WriteByte((sbyte)eStaticR2CDungeon.E_Dungeon_Close);
            p.WriteShort(mapId);
            p.WriteByte(stars);
            session.Send(p);
        }

        // The settlement's card (IcCombatSettlementUI.RecvDungeonCard): once a won stage, one of
        // its four awards drawn at random into the bag; E_Dungeon_UpdateCard tells which and all
        // four, or a failure, which sends the client back to the city.
        private static void OnCard(Session session, Role role)
        {
            Stage stage = role.m_cardMap == 0 ? null : FindStage(role.m_cardMap) ?? FindStage(role.m_cardMap, eMapType.eMapType_dungeon_team);
            CG_CmdPacket p = Parts.NewPacket(CmdReplyDungeon);
            p.WriteByte((sbyte)eStaticR2CDungeon.E_Dungeon_UpdateCard);
            if (stage == null)
            {
                p.WriteByte((sbyte)EToClientMsg.Msg_Fail);
                session.Send(p);
                return;
            }
            int drawn = new Random().Next(stage.m_cards.Length);
            ItemsPart.Add(role, stage.m_cards[drawn], 1);
            p.WriteByte((sbyte)EToClientMsg.eCC_ErrorNone);
            p.WriteShort(role.m_cardMap);
            p.WriteByte((sbyte)drawn);
            foreach (short card in stage.m_cards)
            {
                p.WriteShort(card);
                p.WriteShort((short)1);
            }
            role.m_cardMap = 0;
            ItemsPart.SendBag(session, role);
            session.Send(p);
        }

        // IcCombatSettlementCardUI.SendGetTeamCardAward: a won team map's settlement card.
        private static bool OnTeamCard(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != TeamCard)
            {
                return false;
            }
            OnCard(session, session.m_role);
            return true;
        }

        // A won stage (one star at least) fought again at once: its cost in stamina and its
        // award for each time, refused when the stamina does not reach all of them.
        private static void OnSweep(Session session, Role role, short mapId, sbyte count)
        {
            Stage stage = FindStage(mapId);
            sbyte stars;
            EToClientMsg result = EToClientMsg.Msg_Succeed;
            if (stage == null || count < 1 || !role.m_stars.TryGetValue(mapId, out stars) || stars < 1)
            {
                result = EToClientMsg.Msg_Err_MapStar;
            }
            else if (role.m_save[SaveStamina] < stage.m_cost * count)
            {
                result = EToClientMsg.Msg_Err_TiLi;
            }
            CG_CmdPacket p = Parts.NewPacket(CmdReplyDungeon);
            p.WriteByte((sbyte)eStaticR2CDungeon.E_Dungeon_Update_WorldMap);
            p.WriteByte((sbyte)result);
            if (result != EToClientMsg.Msg_Succeed)
            {
                session.Send(p);
                return;
            }
            role.m_save[SaveStamina] -= stage.m_cost * count;
            AddExp(session, role, stage.m_exp * count);
            // IcMapSaoDangJieSuanUI.SetSaoDangInfo: each sweep's exp, money and items (none).
            p.WriteByte(count);
            for (int i = 0; i < count; i++)
            {
                role.m_save[SaveCopper] += stage.m_money;
                p.WriteInt(stage.m_exp);
                p.WriteInt(stage.m_money);
                p.WriteByte((sbyte)0);
            }
            RolesPart.SendSave(session, role);
            session.Send(p);
        }

        // Each servant of the formation gains the exp (the settlement shows each one's), and
        // rises a level for each need of the client's playlevelup.txt that it fills: told on
        // net_r2c_level_up (the levels gained, which CBaseCreature.LevelUp adds and then sets the
        // exp to 0), then eS2CSA_PetExp with the exp left; the role's own level follows its born
        // servant's on eS2CSA_UpdarteLevel.
        public static void AddExp(Session session, Role role, int exp)
        {
            if (s_levels == null)
            {
                s_levels = Parts.Table("playlevelup");
            }
            foreach (int id in HeroesPart.Zhen(role))
            {
                Servant servant = role.m_servants.Find(s => s.m_id == id);
                if (servant == null && id != role.m_bornServantId)
                {
                    continue;
                }
                int level = servant == null ? role.m_level : servant.m_level;
                int have = (servant == null ? role.m_exp : Exp(role, id)) + exp;
                int gained = 0;
                while (level + gained < MaxLevel && have >= int.Parse(s_levels[level + gained - 1][1]))
                {
                    have -= int.Parse(s_levels[level + gained - 1][1]);
                    gained++;
                }
                if (gained > 0)
                {
                    CG_CmdPacket up = Parts.NewPacket(CmdLevelUp);
                    up.WriteInt(id);
                    up.WriteByte((sbyte)gained);
                    session.Send(up);
                }
                CG_CmdPacket p = Parts.NewPacket(CmdAttr);
                p.WriteByte((sbyte)eStaticR2CSnapShotType.eS2CSA_PetExp);
                p.WriteInt(id);
                p.WriteInt(have);
                p.WriteInt(exp);
                session.Send(p);
                if (servant != null)
                {
                    servant.m_level += (short)gained;
                    role.m_servantExp[id] = have;
                    continue;
                }
                role.m_level += (short)gained;
                role.m_exp = have;
                RolesPart.SendLevel(session, role);
            }
        }

        // The slash text that the client leaves to the server goes out on the system channel
        // (IcGameHandler.SendChat). From a GM account, "/exp N" gives the formation N exp, as a
        // fight's award does.
        private static bool OnGmCommand(World world, Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != (sbyte)EMChatChannel.C_Channel_System || !world.m_gmAccounts.Contains(session.m_role.m_owner.m_name))
            {
                return false;
            }
            string[] words = packet.ReadString().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int exp;
            if (words.Length < 2 || words[0] != "/exp" || !int.TryParse(words[1], out exp) || exp <= 0)
            {
                return false;
            }
            AddExp(session, session.m_role, exp);
            return true;
        }

        // IcServant.OnResurrect: flag 1 revives the role where it fell (RecvRelive 1), 0 in the
        // city (RecvRelive 2).
        private static bool OnRelive(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            sbyte flag = packet.ReadSByte();
            CG_CmdPacket p = Parts.NewPacket(CmdReplyRelive);
            p.WriteByte((sbyte)(flag == 1 ? 1 : 2));
            p.WriteInt(role.m_dataId);
            if (flag == 1)
            {
                p.WriteInt(role.m_mapId);
                p.WriteShort(role.m_x);
                p.WriteShort(role.m_z);
            }
            session.Send(p);
            return true;
        }

        // The world map asks who holds the guild city (IcGuildDataManage.LookXinYangCityInfo):
        // no guild holds or attacks it.
        private static bool OnCityInfo(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != (sbyte)ClientGuildFightCmdType.GuildFightCmdType_ShowMain)
            {
                return false;
            }
            // stGuildXinYangCityInfo.ReadInfo.
            CG_CmdPacket p = Parts.NewPacket(CmdNew2Even);
            p.WriteByte((sbyte)eStaticL2CNew2Even.eL2C_ALL_GUILD_DUOCHENG_INFO);
            for (int side = 0; side < 2; side++)
            {
                p.WriteInt(0);
                p.WriteString(string.Empty);
            }
            p.WriteInt(0);
            p.WriteInt(0);
            for (int side = 0; side < 2; side++)
            {
                p.WriteByte((sbyte)0);
                p.WriteInt(0);
                p.WriteByte((sbyte)0);
            }
            p.WriteByte((sbyte)0);
            session.Send(p);
            return true;
        }

        // At the map login: every stage's stars.
        private static void SendState(Session session, Role role)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdAttr);
            p.WriteByte((sbyte)eStaticR2CSnapShotType.eS2CSA_UPDATE_STAR_NUM);
            p.WriteShort((short)role.m_stars.Count);
            foreach (KeyValuePair<short, sbyte> stars in role.m_stars)
            {
                p.WriteShort(stars.Key);
                p.WriteByte(stars.Value);
                p.WriteByte(role.m_wins[stars.Key]);
            }
            session.Send(p);
        }

        // IcWorldMap.SendGetChapterAward, 1112 sub 8: a land's star box (1 to 3) taken once the
        // land's stages (levelTrace.txt) hold the box's stars, a third of their most each; its
        // chapter_award.txt row pays copper, gems and items, and its bit of save value 18 on
        // (IsGetChapterBox) marks it. E_Dungeon_Update_CopyMap tells the result.
        private static bool OnChapterBox(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != ChapterBox)
            {
                return false;
            }
            Role role = session.m_role;
            short chapter = packet.ReadShort();
            sbyte index = packet.ReadSByte();
            string[] land = Parts.Table("levelTrace").Find(r => r[1] == chapter.ToString());
            string[] award = Parts.Table("chapter_award").Find(r => r[0] == chapter.ToString());
            int save = SaveChapterBox + (chapter - 1) / 10;
            int bit = 1 << ((chapter - 1) % 10 * 3 + index);
            EToClientMsg result = EToClientMsg.Msg_OK;
            if (land == null || award == null || chapter < 1 || index < 1 || index > 3)
            {
                result = EToClientMsg.Msg_Fail;
            }
            else if ((role.m_save[save] & bit) != 0)
            {
                result = EToClientMsg.Msg_Err_Already;
            }
            else if (LandStars(role, chapter.ToString()) < int.Parse(land[4]) * index)
            {
                result = EToClientMsg.Msg_Err_ChapterStar;
            }
            if (result == EToClientMsg.Msg_OK)
            {
                int first = 1 + (index - 1) * 10;
                role.m_save[save] |= bit;
                role.m_save[SaveCopper] += int.Parse(award[first]);
                role.m_gems += int.Parse(award[first + 1]);
                for (int i = first + 2; i < first + 10; i += 2)
                {
                    ItemsPart.Add(role, short.Parse(award[i]), int.Parse(award[i + 1]));
                }
                ItemsPart.SendBag(session, role);
                ItemsPart.SendGem(session, role);
                RolesPart.SendSave(session, role);
            }
            CG_CmdPacket p = Parts.NewPacket(CmdReplyDungeon);
            p.WriteByte((sbyte)eStaticR2CDungeon.E_Dungeon_Update_CopyMap);
            p.WriteByte((sbyte)result);
            session.Send(p);
            return true;
        }

        // IcSceneManager.ChangeToMapServer to a team map (the client's /into 3001), 1112 sub 3: the
        // map, then the place. The role goes alone into it, to a boss of its own as a team of one,
        // for one of the day's team fights (save value 9, digit 6), refused without one left.
        private static bool OnTeamMap(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != TeamMap)
            {
                return false;
            }
            Role role = session.m_role;
            short mapId = packet.ReadShort();
            EToClientMsg result = FindStage(mapId, eMapType.eMapType_dungeon_team) == null ? EToClientMsg.Msg_Fail
                : role.m_save[SaveDaily] / TeamDigit % 10 < 1 ? EToClientMsg.Msg_Err_DayNoNum : EToClientMsg.Msg_OK;
            if (result != EToClientMsg.Msg_OK)
            {
                CG_CmdPacket fail = Parts.NewPacket(CmdReplyDungeon);
                fail.WriteByte((sbyte)eStaticR2CDungeon.E_Dungeon_EnterFail);
                fail.WriteByte((sbyte)result);
                session.Send(fail);
                return true;
            }
            role.m_save[SaveDaily] -= TeamDigit;
            RolesPart.SendSave(session, role);
            WorldBoss.TeamFight(new List<Session> { session }, mapId);
            return true;
        }

        // IcPlayer.SendLookMijing and SendFightWinMijing, 977 sub 106 (CSL_2E_EVEN_MIJING), then
        // the look (MIJING_LOOK) or the fight's win (MIJING_FIGHT_WIN) and the mijing.txt row:
        // answered on eR2C_MiJing_Ret. The look, for 2 stamina once the land's stages hold the
        // row's stars, gives the next fight not won (its index among the row's five); the win
        // marks it (bit i the i-th), pays the fight map's copper and exp (mapList.txt's) and the
        // row's two awards, told as ReadMiJingAward reads them.
        private static bool OnMiJing(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != CmdDefine.CSL_2E_EVEN_MIJING)
            {
                return false;
            }
            Role role = session.m_role;
            sbyte sub = packet.ReadSByte();
            if (sub != CmdDefine.MIJING_LOOK && sub != CmdDefine.MIJING_FIGHT_WIN)
            {
                return false;
            }
            short id = packet.ReadShort();
            string[] row = Parts.Table("mijing").Find(r => r[0] == id.ToString());
            short state;
            role.m_miJing.TryGetValue(id, out state);
            sbyte fight = 0;
            while (fight < MiJingFights && (state & (1 << fight)) != 0)
            {
                fight++;
            }
            EToClientMsg result = EToClientMsg.Msg_OK;
            if (row == null || (sub == CmdDefine.MIJING_FIGHT_WIN && id != role.m_miJingNow))
            {
                result = EToClientMsg.Msg_Fail;
            }
            else if (sub == CmdDefine.MIJING_LOOK && LandStars(role, row[2]) < int.Parse(row[3]))
            {
                result = EToClientMsg.Msg_Err_ChapterStar;
            }
            else if (sub == CmdDefine.MIJING_LOOK && fight >= MiJingFights)
            {
                result = EToClientMsg.Msg_Err_Mijng_All_End;
            }
            else if (sub == CmdDefine.MIJING_LOOK && role.m_save[SaveStamina] < MiJingStamina)
            {
                result = EToClientMsg.Msg_Err_TiLi;
            }
            CG_CmdPacket p = Parts.NewPacket(CmdNew2Even);
            p.WriteByte((sbyte)eStaticR2CNew2Even.eR2C_MiJing_Ret);
            p.WriteByte(sub);
            p.WriteByte((sbyte)result);
            if (result != EToClientMsg.Msg_OK)
            {
                session.Send(p);
                return true;
            }
            if (sub == CmdDefine.MIJING_LOOK)
            {
                role.m_save[SaveStamina] -= MiJingStamina;
                role.m_miJingNow = id;
                role.m_miJingFight = fight;
                RolesPart.SendSave(session, role);
                p.WriteByte(fight);
                session.Send(p);
                return true;
            }
            short bit = (short)(1 << role.m_miJingFight);
            role.m_miJing[id] = (short)(state | bit);
            role.m_miJingNow = 0;
            p.WriteShort(id);
            p.WriteShort(bit);
            session.Send(p);

            Stage stage = FindStage(short.Parse(row[5 + role.m_miJingFight * 2]));
            role.m_save[SaveCopper] += stage.m_money;
            AddExp(session, role, stage.m_exp);
            CG_CmdPacket award = Parts.NewPacket(CmdNew2Even);
            award.WriteByte((sbyte)eStaticR2CNew2Even.eR2C_MiJing_Ret);
            award.WriteByte(CmdDefine.MIJING_FIGHT_AWARD);
            award.WriteShort(id);
            award.WriteByte((sbyte)0);
            award.WriteInt(stage.m_money);
            award.WriteInt(stage.m_exp);
            award.WriteByte((sbyte)2);
            for (int i = 14; i < 18; i += 2)
            {
                ItemsPart.Add(role, short.Parse(row[i]), int.Parse(row[i + 1]));
                award.WriteShort(short.Parse(row[i]));
                award.WriteShort(short.Parse(row[i + 1]));
            }
            award.WriteByte((sbyte)0);
            ItemsPart.SendBag(session, role);
            RolesPart.SendSave(session, role);
            session.Send(award);
            return true;
        }

        // The stars that the role holds on the stages of a land (levelTrace.txt's row).
        private static int LandStars(Role role, string landId)
        {
            string[] land = Parts.Table("levelTrace").Find(r => r[1] == landId);
            int stars = 0;
            for (int i = 0; land != null && i < int.Parse(land[4]); i++)
            {
                sbyte got;
                role.m_stars.TryGetValue(short.Parse(land[5 + i]), out got);
                stars += got;
            }
            return stars;
        }

        // At the map login: the fights won of each 秘境 (eR2C_SyncMiJingInfo, IcPlayer.ReadUpdateMijng).
        private static void SendMiJing(Session session, Role role)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdNew2Even);
            p.WriteByte((sbyte)eStaticR2CNew2Even.eR2C_SyncMiJingInfo);
            p.WriteShort((short)role.m_miJing.Count);
            foreach (KeyValuePair<short, short> miJing in role.m_miJing)
            {
                p.WriteShort(miJing.Key);
                p.WriteShort(miJing.Value);
            }
            session.Send(p);
        }
    }

    /// <summary>
    /// The world boss (the client's tuanzhan.txt row 101): its three maps, mapList.txt's rows of
    /// the city type and the world boss sub-type, each with one boss of the map's recomFight type
    /// that every role in the map strikes. The damage is ranked; the boss's death pays each one
    /// who struck it the map's award money.
    /// </summary>
    public static class WorldBoss
    {
        private const int TuanZhanId = 101;     // ETuanZhanId.ETZ_WorldBoss
        private const sbyte IntoTuanZhan = 80;  // IcSceneManager.IntoTuanZhan, 1112 sub 80
        private const sbyte LeaveCity = 1;      // ChangeToMapServer out of a city-type map
        private const short CmdUseSkill = CmdDefine.c2r_use_skill;     // 1004, answered on 1043
        private const short CmdReplySkill = CmdDefine.r2c_use_skill;
        private const short CmdInfo = CmdDefine.r2c_info;
        private const short CmdBeginSee = CmdDefine.r2c_begin_see;
        private const int BossIdBase = 2000000000;  // the boss's object id: this and its map
        private const short KillScript = 501;       // otherdata/lua/client/501: the award window
        private const short Copper = 10001;         // ItemCollection.IsWorldBossItem: 金币
        private const int Camp = 3;                 // a monster's side (IcRoleInfo, attribute 24)
        private const int RankShown = 5;
        private const short BossStep = 8;           // the boss stands this east of the born point
        private const int SaveCopper = 0;           // ESaveAttrType: copper
        private const short CmdRevive = 1125;       // EMessage.EM_C_RESUFFEREDIE, the resurrect panel's countdown

        public class Boss
        {
            public short m_map;
            public int m_type;
            public int m_intoLvl;
            public int m_exp;
            public int m_money;
            // A team's boss: the members that went in (0: the world boss).
            public int m_team;
            // The map's born point.
            public short m_x;
            public short m_z;
            public int m_maxHp;
            public int m_hp;
            // Each role's damage in the order they first struck.
            public Dictionary<Role, int> m_damage = new Dictionary<Role, int>();
        }

        private static Dictionary<short, Boss> s_bosses;
        private static string[] s_tuanZhan;
        private static List<string[]> s_roles;
        private static List<string[]> s_skills;
        private static World s_world;

        public static void Register(Parts parts)
        {
            s_world = parts.World;
            parts.OnMap(CmdDefine.c2r_task, OnScript);
            parts.OnMap(CmdDefine.c2r_dungeon, OnDungeon);
            parts.OnMap(CmdUseSkill, OnSkill);
            parts.OnMap(CmdRevive, OnRevive);
        }

        private static string[] Row(List<string[]> table, int id)
        {
            return table.Find(r => int.Parse(r[1]) == id);
        }

        // tuanzhan.txt: id, name, pk, most roles, begin and end (hhmm), two birth points, then
        // three maps each with its lowest and highest level. mapList.txt: intoLvl (the 9th
        // column), recomFight, ..., award money (the 15th), ..., the born point (the 20th and 21st).
        private static void Load()
        {
            if (s_bosses == null)
            {
                s_roles = Parts.Table("roleinfo");
                s_skills = Parts.Table("skill");
                s_tuanZhan = Parts.Table("tuanzhan").Find(r => int.Parse(r[0]) == TuanZhanId);
                s_bosses = new Dictionary<short, Boss>();
                string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "mapList.txt"));
                for (int i = 0; s_tuanZhan != null && i < 3; i++)
                {
                    Boss boss = NewBoss(lines, s_tuanZhan[10 + 3 * i]);
                    s_bosses[boss.m_map] = boss;
                }
            }
        }

        private static Boss NewBoss(string[] lines, string mapId)
        {
            string[] f = Array.Find(lines, l => l.StartsWith(mapId + "\t")).Split('\t');
            Boss boss = new Boss { m_map = short.Parse(f[0]), m_intoLvl = int.Parse(f[8]), m_type = int.Parse(f[9]), m_exp = int.Parse(f[13]), m_money = int.Parse(f[14]) };
            boss.m_x = short.Parse(f[19]);
            boss.m_z = short.Parse(f[20]);
            boss.m_maxHp = int.Parse(Row(s_roles, boss.m_type)[12]);
            return boss;
        }

        /// <summary>
        /// A team's start: its members go together into the map of its boss (its row of
        /// mapList.txt, the boss of its type, as a world boss map's), a boss of their own.
        /// </summary>
        public static void TeamFight(List<Session> members, short mapId)
        {
            Load();
            Boss boss = NewBoss(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "mapList.txt")), mapId.ToString());
            boss.m_hp = boss.m_maxHp;
            boss.m_team = members.Count;
            members.ForEach(s => Place(s, boss));
        }

        /// <summary>
        /// The role leaves its boss map: back where it stood in its city.
        /// </summary>
        public static void Leave(Role role)
        {
            if (role == null || role.m_bossMap == 0)
            {
                return;
            }
            role.m_bossMap = 0;
            role.m_boss = null;
            role.m_x = role.m_cityPlace[0];
            role.m_z = role.m_cityPlace[1];
        }

        private static Boss Find(short mapId)
        {
            Load();
            Boss found;
            s_bosses.TryGetValue(mapId, out found);
            return found;
        }

        // A world boss window's challenge (otherdata/lua/ui/worldboss/boss0N): Lua's
        // ServerRunScript, ERST_Client_ScriptSendCmd with the boss's map.
        private static bool OnScript(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != (sbyte)ServerRunScriptType.ERST_Client_ScriptSendCmd)
            {
                return false;
            }
            Boss boss = Find(packet.ReadShort());
            if (boss == null)
            {
                return false;
            }
            Enter(session, boss);
            return true;
        }

        // 1112 sub 80: the map of the role's level band; sub 1 from a boss map: back to the city.
        private static bool OnDungeon(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            sbyte code = packet.ReadSByte();
            if (code == IntoTuanZhan)
            {
                if (packet.ReadShort() != TuanZhanId)
                {
                    return false;
                }
                Load();
                for (int i = 0; s_tuanZhan != null && i < 3; i++)
                {
                    if (role.m_level >= int.Parse(s_tuanZhan[11 + 3 * i]) && role.m_level <= int.Parse(s_tuanZhan[12 + 3 * i]))
                    {
                        Enter(session, Find(short.Parse(s_tuanZhan[10 + 3 * i])));
                        return true;
                    }
                }
                Refuse(session, EToClientMsg.Msg_Err_Lvl);
                return true;
            }
            if (code != LeaveCity || role.m_bossMap == 0)
            {
                return false;
            }
            Leave(role);
            FightsPart.GotoMap(session, role.m_mapId, role.m_x, role.m_z);
            RolesPart.See(s_world, session);
            return true;
        }

        private static void Refuse(Session session, EToClientMsg msg)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_dungeon);
            p.WriteByte((sbyte)eStaticR2CDungeon.E_Dungeon_EnterFail);
            p.WriteByte((sbyte)msg);
            session.Send(p);
        }

        // Within the row's hours and from the map's level: the role goes to the map's born point
        // and sees the boss (a new one when the last has died), its hit points and the ranking.
        private static void Enter(Session session, Boss boss)
        {
            Role role = session.m_role;
            DateTime now = DateTime.Now;
            int hhmm = now.Hour * 100 + now.Minute;
            if (hhmm < int.Parse(s_tuanZhan[4]) || hhmm > int.Parse(s_tuanZhan[5]))
            {
                Refuse(session, EToClientMsg.Msg_Fail);
                return;
            }
            if (role.m_level < boss.m_intoLvl)
            {
                Refuse(session, EToClientMsg.Msg_Err_Lvl);
                return;
            }
            if (boss.m_hp <= 0)
            {
                boss.m_hp = boss.m_maxHp;
                boss.m_damage.Clear();
            }
            Place(session, boss);
        }

        // The role goes to the map's born point, whole and alive (what a boss's strikes took stays
        // behind: it comes from its city, where the client revives it), sees the boss and the
        // others who fight it there, and they see it.
        private static void Place(Session session, Boss boss)
        {
            Role role = session.m_role;
            if (role.m_bossMap == 0)
            {
                role.m_cityPlace = new short[] { role.m_x, role.m_z };
                RolesPart.LeaveCity(s_world, session);
            }
            role.m_bossMap = boss.m_map;
            role.m_boss = boss;
            role.m_struckBy = null;
            role.m_dead = false;
            role.m_x = boss.m_x;
            role.m_z = boss.m_z;
            FightsPart.GotoMap(session, boss.m_map, boss.m_x, boss.m_z);

            // RecvBeginSee 1: the boss, its type, CBaseCreature.ReadSeeInfo (where it stands, its
            // side, most hit points, no optional fields, ReadBossSeeInfo's none, no states or
            // buffs), no player's part; then the snapshot of its hit points now.
            CG_CmdPacket p = Parts.NewPacket(CmdBeginSee);
            p.WriteByte((sbyte)1);
            p.WriteInt(BossIdBase + boss.m_map);
            p.WriteShort((short)boss.m_type);
            p.WriteShort((short)(boss.m_x + BossStep));
            p.WriteShort(boss.m_z);
            p.WriteByte((sbyte)Camp);
            p.WriteInt(boss.m_maxHp);
            p.WriteByte((sbyte)0);
            p.WriteByte((sbyte)0);
            p.WriteByte((sbyte)0);
            p.WriteInt(0);
            p.WriteByte((sbyte)0);
            p.WriteByte((sbyte)0);
            p.WriteByte((sbyte)0);
            session.Send(p);
            session.Send(BossSnapshot(role, boss));
            foreach (Session other in InMap(boss))
            {
                if (other != session)
                {
                    other.Send(RolesPart.BeginSee(role));
                    session.Send(RolesPart.BeginSee(other.m_role));
                }
            }
            SendRank(boss);
        }

        // The viewer's snapshot with its hit points now (its most less what this boss's strikes
        // took), then the boss's hit points now (the hud's bar and the fight window's read them),
        // where it stands and goes; for another viewer, then those of the role struck or healed,
        // with (ReadSnapShot's bit 1) how far its most exceeds the client's count for a role that
        // it sees (IcRole.ReadPlayerSeeInfo's CountAttr: the type's at level 1 and star 1).
        internal static CG_CmdPacket BossSnapshot(Role viewer, Boss boss, Role struck = null)
        {
            bool other = struck != null && struck != viewer;
            CG_CmdPacket p = MapService.Snapshot(viewer, (short)(other ? 2 : 1), viewer.m_struckBy == boss ? viewer.m_hpLost : 0);
            p.WriteInt(BossIdBase + boss.m_map);
            p.WriteInt(boss.m_hp);
            p.WriteByte((sbyte)0);
            for (int i = 0; i < 2; i++)
            {
                p.WriteShort((short)(boss.m_x + BossStep));
                p.WriteShort(boss.m_z);
            }
            if (other)
            {
                p.WriteInt(struck.m_dataId);
                p.WriteInt(struck.Hp() - struck.m_hpLost);
                p.WriteByte((sbyte)1);
                p.WriteInt(struck.Hp() - SocialPart.ServantAttrs(struck, new Servant { m_type = struck.m_typeId, m_star = 1 })[0]);
                p.WriteShort(struck.m_x);
                p.WriteShort(struck.m_z);
                p.WriteShort(struck.m_x);
                p.WriteShort(struck.m_z);
            }
            return p;
        }

        internal static List<Session> InMap(Boss boss)
        {
            return s_world.m_online.FindAll(s => s.m_role.m_boss == boss);
        }

        // The ranking (eS2C_RetBossDpsRankListUpdate: the boss's type, the first five names and
        // damages) to all in the map; to each its own share of the boss's hit points in hundredths
        // of a percent (eS2C_RetBossDpsMyDpsValue).
        private static void SendRank(Boss boss)
        {
            List<KeyValuePair<Role, int>> rank = Ranked(boss);
            CG_CmdPacket p = Parts.NewPacket(CmdInfo);
            p.WriteByte((sbyte)eStaticR2CInfo.eS2C_RetBossDpsRankListUpdate);
            p.WriteInt(boss.m_type);
            p.WriteByte((sbyte)Math.Min(rank.Count, RankShown));
            for (int i = 0; i < rank.Count && i < RankShown; i++)
            {
                p.WriteString(rank[i].Key.m_name);
                p.WriteInt(rank[i].Value);
            }
            foreach (Session session in InMap(boss))
            {
                session.Send(p);
                int mine;
                boss.m_damage.TryGetValue(session.m_role, out mine);
                CG_CmdPacket my = Parts.NewPacket(CmdInfo);
                my.WriteByte((sbyte)eStaticR2CInfo.eS2C_RetBossDpsMyDpsValue);
                my.WriteShort((short)((long)mine * 10000 / boss.m_maxHp));
                session.Send(my);
            }
        }

        private static List<KeyValuePair<Role, int>> Ranked(Boss boss)
        {
            // A stable sort: of equal damage, the first to strike ranks first.
            return boss.m_damage.OrderByDescending(r => r.Value).ToList();
        }

        // IcFightManager.SendUseSkill in a boss map: the skill, then for a skill at enemies the
        // targets. A hit on the boss takes a roll between the striker's type's least and most
        // attack (roleinfo.txt's 15th and 16th columns) from its hit points; all in the map see
        // it (RecvUseSkill: the striker, the skill and level, the boss's loss and hit state, no
        // end place), then the ranking. A dead role's strikes (its auto-fight sends some till the
        // death's hit shows) take nothing. The last hit kills it (HIT_DEAD): each who struck it gets
        // its rank and the map's money (eS2C_RefreshBossValue) and the award window's script.
        private static bool OnSkill(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            Boss boss = role.m_boss;
            if (boss == null)
            {
                return false;
            }
            short skillId = packet.ReadShort();
            string[] skill = Row(s_skills, skillId);
            eEffectObject target = skill == null ? eEffectObject.EFFECT_SELF : (eEffectObject)int.Parse(skill[3]);
            if (target != eEffectObject.EFFECT_ENEMY && target != eEffectObject.EFFECT_CENTER && target != eEffectObject.EFFECT_SINGLE_FRIEND)
            {
                return true;
            }
            bool hit = false;
            for (int i = packet.ReadByte(); i > 0; i--)
            {
                hit |= packet.ReadInt() == BossIdBase + boss.m_map;
            }
            if (!hit || boss.m_hp <= 0 || role.m_dead)
            {
                return true;
            }
            string[] striker = Row(s_roles, role.m_typeId);
            int damage = Math.Min(boss.m_hp, new Random().Next(int.Parse(striker[14]), int.Parse(striker[15]) + 1));
            boss.m_hp -= damage;
            int had;
            boss.m_damage.TryGetValue(role, out had);
            boss.m_damage[role] = had + damage;

            CG_CmdPacket p = Parts.NewPacket(CmdReplySkill);
            p.WriteInt(role.m_dataId);
            p.WriteShort(skillId);
            p.WriteByte((sbyte)HeroesPart.SkillLevel(HeroesPart.BornServant(role), skillId));
            p.WriteByte((sbyte)1);
            p.WriteInt(BossIdBase + boss.m_map);
            p.WriteInt(damage);
            p.WriteByte((sbyte)(boss.m_hp > 0 ? CmdDefine.HIT_DAMAGE : CmdDefine.HIT_DEAD));
            p.WriteByte((sbyte)0);
            List<Session> inMap = InMap(boss);
            inMap.ForEach(s => { s.Send(BossSnapshot(s.m_role, boss)); s.Send(p); });
            SendRank(boss);
            if (boss.m_hp > 0)
            {
                StrikeBack(session, boss, inMap);
                return true;
            }
            if (boss.m_team > 0)
            {
                TeamWin(boss, inMap);
                return true;
            }
            List<KeyValuePair<Role, int>> rank = Ranked(boss);
            foreach (Session s in inMap)
            {
                int place = rank.FindIndex(r => r.Key == s.m_role);
                if (place < 0)
                {
                    continue;
                }
                s.m_role.m_save[SaveCopper] += boss.m_money;
                RolesPart.SendSave(s, s.m_role);
                CG_CmdPacket award = Parts.NewPacket(CmdInfo);
                award.WriteByte((sbyte)eStaticR2CInfo.eS2C_RefreshBossValue);
                award.WriteShort(boss.m_map);
                award.WriteShort((short)(place + 1));
                award.WriteByte((sbyte)1);
                award.WriteShort(Copper);
                award.WriteInt(boss.m_money);
                s.Send(award);
                CG_CmdPacket script = Parts.NewPacket(CmdDefine.r2c_runscript);
                script.WriteByte((sbyte)EClientScriptCmd.ECMD_SCRIPT);
                script.WriteShort(KillScript);
                script.WriteShort(0);
                s.Send(script);
            }
            return true;
        }

        // A team's boss killed: each member there gets the map's money and exp and a settlement
        // card to draw (as a won stage's), and eR2C_TEAMFIGHTEND with how many of the team left.
        private static void TeamWin(Boss boss, List<Session> inMap)
        {
            foreach (Session s in inMap)
            {
                s.m_role.m_save[SaveCopper] += boss.m_money;
                FightsPart.AddExp(s, s.m_role, boss.m_exp);
                RolesPart.SendSave(s, s.m_role);
                s.m_role.m_cardMap = boss.m_map;
                CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_even);
                p.WriteByte((sbyte)eStaticR2CEven.eR2C_TEAMFIGHTEND);
                p.WriteShort(boss.m_map);
                p.WriteByte((sbyte)(boss.m_team - inMap.Count));
                s.Send(p);
            }
        }

        // The world boss strikes back at the role that struck it, with its own skill (roleinfo's
        // first, column 39) for a roll of its type's attack, seen by all in the map: at each of the
        // role's strikes while it is the only striker alive there, at every n-th with n of them, so
        // that the boss strikes no more often than at one (a client shows the boss's strikes one at
        // a time, a second each, the others queued: the strike that kills a role would wait behind
        // those at the others, its death showing only at its revival). The role's hit
        // points (its own servant's most, as the client counts them) gone, the strike is its death
        // (HIT_DEAD) and eR2C_Relive 0 opens its resurrect panel (worldBossResurrectPanel). The
        // snapshots then set its hit points left, in its own client and in those of the others in
        // the map, as the boss's are set.
        private static void StrikeBack(Session session, Boss boss, List<Session> inMap)
        {
            Role role = session.m_role;
            int strikers = inMap.Count(s => !s.m_role.m_dead && boss.m_damage.ContainsKey(s.m_role));
            if (boss.m_team > 0 || role.m_dead || ++role.m_strikes % strikers != 0)
            {
                return;
            }
            if (role.m_struckBy != boss)
            {
                role.m_struckBy = boss;
                role.m_hpLost = 0;
            }
            string[] info = Row(s_roles, boss.m_type);
            int hp = SocialPart.LookAttrs(role)[0];
            int damage = Math.Min(hp - role.m_hpLost, new Random().Next(int.Parse(info[14]), int.Parse(info[15]) + 1));
            role.m_hpLost += damage;
            role.m_dead = role.m_hpLost >= hp;
            CG_CmdPacket p = Parts.NewPacket(CmdReplySkill);
            p.WriteInt(BossIdBase + boss.m_map);
            p.WriteShort(short.Parse(info[38]));
            p.WriteByte((sbyte)1);
            p.WriteByte((sbyte)1);
            p.WriteInt(role.m_dataId);
            p.WriteInt(damage);
            p.WriteByte((sbyte)(role.m_dead ? CmdDefine.HIT_DEAD : CmdDefine.HIT_DAMAGE));
            p.WriteByte((sbyte)0);
            inMap.ForEach(s => { s.Send(p); s.Send(BossSnapshot(s.m_role, boss, role)); });
            if (role.m_dead)
            {
                CG_CmdPacket relive = Parts.NewPacket(CmdDefine.r2c_even);
                relive.WriteByte((sbyte)eStaticR2CEven.eR2C_Relive);
                relive.WriteShort(0);
                session.Send(relive);
            }
        }

        // 1125 sub 0, the resurrect panel's countdown: the dead role in a boss map rises where it
        // fell at full hit points (RecvRelive 1), seen by all in the map.
        private static bool OnRevive(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (packet.ReadSByte() != 0 || role.m_boss == null || !role.m_dead)
            {
                return false;
            }
            role.m_dead = false;
            role.m_hpLost = 0;
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_relive);
            p.WriteByte((sbyte)1);
            p.WriteInt(role.m_dataId);
            p.WriteInt(role.m_bossMap);
            p.WriteShort(role.m_x);
            p.WriteShort(role.m_z);
            InMap(role.m_boss).ForEach(s => s.Send(p));
            return true;
        }
    }

    public partial class Role
    {
        /// <summary>
        /// The boss that struck the role last, the hit points that its strikes took, and whether
        /// they killed it (till its revival or its next entry into a boss's map); its strikes at
        /// world bosses, of which every n-th is struck back.
        /// </summary>
        [JsonIgnore]
        public WorldBoss.Boss m_struckBy;
        [JsonIgnore]
        public int m_hpLost;
        [JsonIgnore]
        public bool m_dead;
        [JsonIgnore]
        public int m_strikes;
    }

    public partial class Role
    {
        /// <summary>
        /// The fights won of each 秘境 by its mijing.txt id, bit i the i-th; the one looked at, to
        /// be won, and its fight (0: none).
        /// </summary>
        public Dictionary<short, short> m_miJing = new Dictionary<short, short>();
        [JsonIgnore]
        public short m_miJingNow;
        [JsonIgnore]
        public sbyte m_miJingFight;
    }
}
