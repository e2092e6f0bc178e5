// Stand-in game server (not the real one): the servants, the formation, the arena, the tower and the other fights between players.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Serialization;

namespace GameServer
{
    /// <summary>
    /// One servant of a role: its id (object and data id alike), type, level, quality and star.
    /// </summary>
    public class Servant
    {
        public int m_id;
        public short m_type;
        public short m_level = 1;
        public short m_quality;
        public short m_star;
        /// <summary>
        /// The skills raised above level 1, by skill id.
        /// </summary>
        public Dictionary<short, int> m_skillLevels = new Dictionary<short, int>();
        /// <summary>
        /// The favour level and its exp towards the next.
        /// </summary>
        public short m_favor;
        public int m_favorExp;
        /// <summary>
        /// The zhuhun level and the failures since the last level.
        /// </summary>
        public short m_zhuhun;
        public sbyte m_zhuhunFail;
        /// <summary>
        /// The helper slot (将) the servant stands in, -1 for none.
        /// </summary>
        public sbyte m_help = -1;
    }

    public partial class Role
    {
        /// <summary>
        /// The recruited servants (the born servant is written by MapService).
        /// </summary>
        public List<Servant> m_servants = new List<Servant>();
        /// <summary>
        /// The servant debris by item id (the recruit cost), from born.txt's "debris" lines.
        /// </summary>
        public Dictionary<short, short> m_debris;
        /// <summary>
        /// The formation: the servant id in each slot, 0 for empty; null until first used, then
        /// the born servant stands in slot 0.
        /// </summary>
        public int[] m_zhen;
        /// <summary>
        /// The born servant's quality and star (MapService writes the rest of it).
        /// </summary>
        public Servant m_born;
        /// <summary>
        /// The arena: the opponent asked for last (the fight's other side), and the records,
        /// newest first.
        /// </summary>
        [JsonIgnore]
        public Role m_arenaFoe;
        public List<ArenaRecord> m_arenaRecords = new List<ArenaRecord>();
        /// <summary>
        /// The tower: the floor the role stands on, counted from the top (1) as CStairsCen counts
        /// it, below the tower first; and the day it was last started.
        /// </summary>
        public int m_towerFloor = HeroesPart.TowerFloors + 1;
        public DateTime m_towerDay;
        /// <summary>
        /// The day the arena's rank award was last taken.
        /// </summary>
        public DateTime m_arenaAwardDay;
    }

    public partial class Role
    {
        /// <summary>
        /// The courage sea: the four cards dealt at the stage last won (item ids, null: none) and
        /// how many of them were taken.
        /// </summary>
        [JsonIgnore]
        public short[] m_courageCards;
        [JsonIgnore]
        public int m_courageTaken;
    }

    /// <summary>
    /// One arena fight as stJiLuData reads it: won, the rank's change, the other side, when.
    /// </summary>
    public class ArenaRecord
    {
        public bool m_win;
        public int m_change;
        public string m_name;
        public short m_type;
        public short m_level;
        public int m_time;
        /// <summary>
        /// The login connection that was sent this record alone: its client holds it already.
        /// </summary>
        [JsonIgnore]
        public Session m_sentTo;
    }

    public static class HeroesPart
    {
        // ESaveAttrType: the copper (gold) that advancing takes and awards give.
        private const int SaveGold = 0;
        // ESaveAttrType 2: the skill points; IcHeroSkillUi's level cap.
        private const int SaveSkillPoints = 2;
        // CRoleDefine.SAVE_ATTR_RONGYU: the honour that the arena's rank award gives.
        private const int SaveHonour = 15;
        // IcCourageSeaPanel: 977 sub 113 restarts the courage sea. CRoleDefine's save values: the
        // stages (furthest x 1000 + now), the role's states (ESaveAttrState_CourageSea: the free
        // restart used) and the day's use counts (a digit each, EUseNumType.RestartCourage 0).
        private const sbyte SubCourageRestart = 113;
        private const int SaveCourageSea = 36;
        private const int SaveRoleState = 21;
        private const int CourageRestarted = 1 << 18;
        private const int SaveUseCount = 39;
        // 1112 (FightsPart): sub 2 enters a map, sub 0 takes a settlement's card
        // (IcPlayer.SendGetCourageCard); CRoleDefine.SAVE_ATTR_COURAGE_MONEY; EAwardType's money,
        // courage coin, exp and gems.
        private const sbyte SubCourageEnter = 2;
        private const sbyte SubCourageCard = 0;
        private const int SaveCourageMoney = 37;
        private const string AwardMoney = "1";
        private const string AwardCourage = "16";
        private const string AwardExp = "2";
        private const string AwardGem = "4";
        // IcJunXianPanel: CMD_C_CHAT ESCT_UPJUNXIAN raises a rank skill. CRoleDefine's save
        // values: the rank skills' levels (two digits a skill, from 0), the prestige that gives
        // the rank (junxian.txt) and the war exploit they take; the skill_lvl.txt columns of the
        // exploit, the rank and the copper (EJunXianSkillInfo).
        private const int SaveJunXianSkills = 13;
        private const int SavePrestige = 14;
        private const int SaveWarExploit = 23;
        private const int JunXianExploit = 3 + 23;
        private const int JunXianRank = 3 + 24;
        private const int JunXianMoney = 3 + 27;
        private const int MaxJunXian = 16;
        private const int MaxSkillLevel = 85;
        // skill_lvl.txt's copper a servant's skill level takes (SATTR_NEED_MONEY, IcSkillButton's EProp).
        private const int SkillMoney = 3 + 27;
        private const short CmdArena = CmdDefine.c2r_challenge;     // 1113 on the login connection (ENetCmd.NETCMD_TODB)
        private const short CmdLoginEven = CmdDefine.l2c_even;      // 2004
        private const short CmdTower = (short)EClientMapCmd.EMC_ArenaTower;  // 1120, answered on 977
        private const short CmdNew2Even = CmdDefine.l2c_new_2_even;
        // IcArenaTower: the floors, the servants a side brings, the guards shown.
        internal const int TowerFloors = 50;
        private const int TowerSlots = 10;
        private const int TowerShown = 3;
        private const int SaveNaiLi = 17;
        private const int TowerNaiLi = 2;   // IcArenaTower.NEED_NAILI_BY_CHALLENGE_ARENA_TOWER
        // IcChallengeDataMange: 1113 on the map connection, answered on r2c_challenge; each side
        // picks CHAPTER_TEAM_NUM servants in turn, within the pick time.
        private const short CmdChallenge = (short)c2r_challenge.CMD_MM_CHALLENGE;
        private const int ChallengeSlots = (int)CHAPTER.CHAPTER_TEAM_NUM;
        private const int PickSeconds = 30;
        // IcPlayer.GetChallengeNum: the challenges left today, digit 8 of the daily counters (save 8).
        private const int SaveDaily = 8;
        private const int ChallengeDigit = 100000000;
        // CBaseMap.ShiLianCorout, IcActivityYuanZhengLvlDetailUI and IcPlayer.SendYuanZhengEnd
        // (EMiJingCmd_YuanZheng): a trial floor cleared, an expedition stage asked for and ended.
        private const sbyte SubTrialFloor = 98;
        // CRoleDefine.SAVE_ATTR_LOU_INFO: the trial's best floor x 1000 + the floor it stands on.
        private const int SaveTrial = 10;
        private const sbyte SubExpedition = 103;
        private const sbyte SubExpeditionEnd = (sbyte)EMiJingCmd.EMiJingCmd_YuanZheng;
        // ESaveAttrType.ESaveType_YuanZheng: the stage the role may challenge (the stages passed).
        private const int SaveExpedition = 24;
        // IcSceneManager.SendChangeToClientMap: 1112 sub 14, a map the client fights alone.
        private const sbyte SubClientMap = 14;
        // IcPlayer.m_iYuanZhengMoseHp: the hit points of four monsters in each of four clusters.
        private const int ExpeditionMonsters = 16;
        // IcArenaItem.ClickTiaoZhan: the arena's tries left today, digit 7 of the daily counters (save 9).
        private const int SaveArenaDaily = 9;
        private const int ArenaDigit = 10000000;
        // IcArenaPanelManager.SendBuyPvpDownTime: the gems that end the tries' timer.
        private const int PvpTimeGems = 10;
        // EIsType.EIS_FAVOR: a favour item of is_potion.txt, its value (column 8) the favour exp;
        // IcHeroFriendlyUi's top favour level.
        private const string FavorItem = "79";
        private const int MaxFavor = 90;
        // CRoleDefine.ATTR_FAVOR_LVL, then ATTR_FAVOR_EXP.
        private const int AttrFavor = 44;
        // IcZhuHunDisplay: 977 sub 96 infuses; IcHeroZhuHunUi: ten failures make the next sure.
        private const sbyte SubZhuHun = 96;
        private const int ZhuHunSure = 10;
        // IcArenaDataManage: the opponents shown, the records kept.
        private const int ArenaShown = 4;
        private const int ArenaRecords = 10;
        // ReadFightInfo: 10 is the two sides' powers left as they are.
        private const sbyte PowerEven = 10;
        private const short CmdPet = CmdDefine.c2r_pet_command;      // 1013
        private const short CmdPetRet = CmdDefine.r2c_pet_command;   // 1006
        // CRoleManager.SendAddServant: 1013 sub 32, the servant's type; SendHeroLvlQuality: sub 36,
        // the servant's id.
        private const sbyte SubRecruit = 32;
        private const sbyte SubAdvance = 36;
        private const sbyte SubStar = 41;
        // IcRoleInfo.g_needStarNum: the debris of a star more, by the star now.
        private static readonly short[] StarNeeds = { 20, 60, 180, 360 };
        // CRoleDefine.MAX_ZHEN_SERVANT.
        private const int ZhenSlots = 3;
        // IcRoleInfo.g_zhaoStarNum[1]: the debris a servant needs, all of start star 1 (roleinfo.txt).
        internal const short RecruitDebris = 30;
        // EItemContainer.EIC_DEBRIS.
        private const sbyte ContainerDebris = 7;
        // zhaomu.txt: servant type and its debris item id.
        internal static readonly Dictionary<short, short> s_debrisOf = new Dictionary<short, short>
        {
            { 3001, 15001 }, { 3002, 15002 }, { 3003, 15003 }, { 1211, 15004 }, { 1212, 15005 }, { 1213, 15006 },
        };
        internal static int s_lastServantId = 1000000;

        /// <summary>
        /// One server's arena: the ranking, in the order the roles entered it (their first map
        /// login), rank 1 first; each account's role in the game, for its login connection.
        /// </summary>
        private class ArenaState
        {
            public List<Role> m_arena;
            public readonly Dictionary<Account, Role> m_playing = new Dictionary<Account, Role>();
            public readonly Dictionary<Account, Session> m_logins = new Dictionary<Account, Session>();
            public readonly Dictionary<Role, Session> m_maps = new Dictionary<Role, Session>();
            /// <summary>
            /// The challenge: the role waiting for an opponent, each role's match and the
            /// challengers' wins.
            /// </summary>
            public Role m_waiting;
            public readonly Dictionary<Role, ChallengeMatch> m_matches = new Dictionary<Role, ChallengeMatch>();
            public Dictionary<int, int> m_challengeWins;
            public List<Session> m_online;
            // The roles back from an arena fight, whose list the return to the city renews.
            public readonly HashSet<Role> m_back = new HashSet<Role>();
        }

        /// <summary>
        /// One challenge between two roles: the picks of each (servant ids by slot), whose turn
        /// it is and which slot, each side's fights won and the fights decided.
        /// </summary>
        private class ChallengeMatch
        {
            public Role[] m_roles = new Role[2];
            public int[][] m_picks = { new int[ChallengeSlots], new int[ChallengeSlots] };
            public int m_turn;
            public int m_slot;
            public int[] m_won = new int[2];
            public int m_decided;
        }

        public static void Register(Parts parts)
        {
            parts.OnMap(CmdPet, Recruit);
            parts.OnMap(CmdPet, Formation);
            parts.OnMap(CmdPet, Advance);
            parts.OnMap(CmdPet, StarUp);
            parts.OnMap(CmdPet, (session, packet) => packet.ReadSByte() == CmdDefine.SERVANT_DECOMPOSE && Decompose(session, packet));
            parts.OnMap((short)NetCmdPackage.C2G_MERCE_OPERATE,
                (session, packet) => packet.ReadSByte() == (sbyte)EC2G_MERCE_OPERATE.Mer_Decompose && Decompose(session, packet));
            parts.OnMapLogin(SendServants);
            ArenaState arena = new ArenaState { m_arena = parts.World.m_arena, m_challengeWins = parts.World.m_challengeWins, m_online = parts.World.m_online };
            parts.OnMapLogin((session, role) => EnterArena(arena, session, role));
            parts.OnMap(CmdChallenge, (session, packet) => Challenge(arena, session, packet));
            parts.OnLogin(CmdArena, (session, packet) => Arena(arena, session, packet));
            parts.OnLogin(CmdTower, (session, packet) => Tower(arena, session, packet));
            parts.OnMap(CmdTower, (session, packet) => TowerFightEnd(arena, session, packet));
            parts.OnMap(CmdDefine.c2r_new_2_even, Trial);
            parts.OnMap(CmdDefine.c2r_new_2_even, CourageRestart);
            parts.OnMap(CmdDefine.c2r_dungeon, Courage);
            parts.OnMap(CmdDefine.c2r_dungeon, (session, packet) => OpenClientMap(parts.World, session, packet));
            parts.OnMap((short)EGameMsg.cmd_game, SkillUp);
            parts.OnMap(CmdDefine.c2r_chat, JunXianSkillUp);
            parts.OnMapLogin(SendJunXian);
            parts.OnMap((short)ECLICmdType.ECMDT_C2G_ATTRCTRL, (session, packet) => packet.ReadSByte() == (sbyte)ECLIAttrCmd.EACMT_SKILLLVUP && UpSkill(session, packet));
            parts.OnMap((short)ENetCmd.NETCMD_PLAYER_EX, BuyPvp);
            parts.OnMap((short)NetCmdPackage.C2G_UPFAVOURITE, Favour);
            parts.OnMap(CmdDefine.c2r_dungeon, (session, packet) => ArenaBack(arena, session, packet));
            parts.OnMap(CmdDefine.c2r_new_2_even, ZhuHun);
            parts.OnMap(CmdPet, HelpServant);
        }

        public static int[] Zhen(Role role)
        {
            if (role.m_zhen == null)
            {
                role.m_zhen = new int[ZhenSlots];
                role.m_zhen[0] = role.m_bornServantId;
            }
            return role.m_zhen;
        }

        /// <summary>
        /// The formation slot of the servant, -1 when it stands in none.
        /// </summary>
        public static sbyte ZhenSlot(Role role, int servantId)
        {
            return (sbyte)Array.IndexOf(Zhen(role), servantId);
        }

        public static Servant BornServant(Role role)
        {
            if (role.m_born == null)
            {
                role.m_born = new Servant { m_id = role.m_bornServantId, m_type = role.m_typeId, m_star = 1 };
            }
            return role.m_born;
        }

        public static Servant FindServant(Role role, int id)
        {
            return id == role.m_bornServantId ? BornServant(role) : role.m_servants.Find(s => s.m_id == id);
        }

        internal static Dictionary<short, short> Debris(Role role)
        {
            if (role.m_debris == null)
            {
                role.m_debris = new Dictionary<short, short>();
                foreach (string[] v in Born.Values("debris"))
                {
                    role.m_debris[short.Parse(v[0])] = short.Parse(v[1]);
                }
            }
            return role.m_debris;
        }

        // The servants and the debris, as IcFightManager.RecvBeginSee and CDebrisManage read them.
        private static void SendServants(Session session, Role role)
        {
            foreach (Servant servant in role.m_servants)
            {
                session.Send(ServantPacket(role, servant));
            }
            // Begin-see type 18: the helpers' bonuses to the formation's servants, which the login's
            // servants leave out (IcPlayer.SetZhenServant's reconnect), added once.
            CG_CmdPacket helpers = Parts.NewPacket(CmdDefine.r2c_begin_see);
            helpers.WriteByte((sbyte)18);
            session.Send(helpers);
            Dictionary<short, short> debris = Debris(role);
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_update_item);
            p.WriteByte(ContainerDebris);
            p.WriteShort((short)debris.Count);
            foreach (KeyValuePair<short, short> d in debris)
            {
                p.WriteShort(d.Key);
                p.WriteShort(d.Value);
            }
            session.Send(p);
        }

        // Begin-see type 2, the servant: as MapService.WriteBornServant writes the born servant.
        internal static CG_CmdPacket ServantPacket(Role role, Servant servant)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_begin_see);
            p.WriteByte((sbyte)2);
            p.WriteInt(servant.m_id);
            p.WriteShort(servant.m_type);
            p.WriteInt(servant.m_id);
            WriteServantInfo(p, role, servant);
            return p;
        }

        // CBaseCreature.ReadServantAddInfo.
        public static void WriteServantInfo(CG_CmdPacket p, Role role, Servant servant)
        {
            bool born = servant == role.m_born;
            string[] info = Parts.Table("roleinfo").Find(r => r.Length > 1 && r[1] == servant.m_type.ToString());
            p.WriteString(born ? role.m_name : info != null ? info[0] : string.Empty);
            p.WriteInt(born ? role.m_exp : FightsPart.Exp(role, servant.m_id));
            p.WriteShort(born ? role.m_level : servant.m_level);
            p.WriteByte((sbyte)1);          // phyle: the role's side (IcRoleInfo: 1, monsters 3)
            p.WriteShort(servant.m_quality);
            p.WriteShort(servant.m_star);
            p.WriteShort(servant.m_favor);
            p.WriteInt(servant.m_favorExp);
            p.WriteShort(servant.m_zhuhun);
            p.WriteByte(ZhenSlot(role, servant.m_id));
            p.WriteByte(servant.m_help);
            p.WriteInt(0);                  // day state
            p.WriteByte((sbyte)100);        // expedition hp percentage
            p.WriteByte(servant.m_zhuhunFail);
            List<short> skills = Skills(role, servant);
            p.WriteByte((sbyte)skills.Count);
            foreach (short skill in skills)
            {
                p.WriteShort(skill);
                p.WriteByte((sbyte)SkillLevel(servant, skill));
            }
            for (int i = 0; i < 9; i++)
            {
                p.WriteInt(0);              // no equipment
            }
            for (int i = 0; i < 9 * 4; i++)
            {
                p.WriteShort(0);            // gem slot unopened
                p.WriteByte((sbyte)0);
            }
        }

        // The born servant's skills (born.txt), or its kind's (roleinfo.txt's ordinary, active
        // and passive columns).
        private static List<short> Skills(Role role, Servant servant)
        {
            if (servant == role.m_born)
            {
                return FightsPart.BornSkills(role.m_typeId);
            }
            return TypeSkills(servant.m_type);
        }

        // A servant type's skills: roleinfo.txt's columns 38-46, 0 none.
        private static List<short> TypeSkills(short type)
        {
            string[] info = Parts.Table("roleinfo").Find(r => r.Length > 46 && r[1] == type.ToString());
            List<short> skills = new List<short>();
            for (int i = 38; info != null && i <= 46; i++)
            {
                if (info[i] != "0")
                {
                    skills.Add(short.Parse(info[i]));
                }
            }
            return skills;
        }

        public static int SkillLevel(Servant servant, short skill)
        {
            int level;
            return servant.m_skillLevels.TryGetValue(skill, out level) ? level : 1;
        }

        // cmd_game eUpSkill (IcHeroSkillUi.LearnSkill): the servant's skill a level up, refused
        // by the panel's rules: a skill it has, below 85, the servant's level at least the next
        // level, level x (level + 1) x the skill's money (skill_lvl.txt) in copper and
        // 1 + level / 10 skill points (save value 2). Answered on eD2C_DestroyMap_User_Ret with
        // the servant's id, the skill and its new level. The attribute panel's skill button
        // (IcSkillButton) asks the same on ECMDT_C2G_ATTRCTRL EACMT_SKILLLVUP.
        private static bool SkillUp(Session session, CG_CmdPacket packet)
        {
            return packet.ReadSByte() == (sbyte)ECmdGame.eUpSkill && UpSkill(session, packet);
        }

        private static bool UpSkill(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            Servant servant = FindServant(role, packet.ReadInt());
            short skill = packet.ReadShort();
            CG_CmdPacket p = Parts.NewPacket(CmdPetRet);
            p.WriteByte((sbyte)eStaticR2CInteractiveType.eD2C_DestroyMap_User_Ret);
            string[] row = Parts.Table("skill_lvl").FindLast(r => r[0] == skill.ToString());
            if (servant == null || row == null || !Skills(role, servant).Contains(skill))
            {
                p.WriteByte((sbyte)EToClientMsg.Msg_Err_NoSkill);
                session.Send(p);
                return true;
            }
            int level = SkillLevel(servant, skill);
            int cost = level * (level + 1) * int.Parse(row[SkillMoney]);
            int points = 1 + level / 10;
            EToClientMsg code = EToClientMsg.Msg_OK;
            if (level >= MaxSkillLevel)
            {
                code = EToClientMsg.Msg_Err_MaxLvl;
            }
            else if ((servant == role.m_born ? role.m_level : servant.m_level) < level + 1)
            {
                code = EToClientMsg.Msg_Err_Lvl;
            }
            else if (role.m_save[SaveGold] < cost)
            {
                code = EToClientMsg.Msg_Err_Gold;
            }
            else if (role.m_save[SaveSkillPoints] < points)
            {
                code = EToClientMsg.Msg_Err_SkillPoint;
            }
            p.WriteByte((sbyte)code);
            if (code == EToClientMsg.Msg_OK)
            {
                role.m_save[SaveGold] -= cost;
                role.m_save[SaveSkillPoints] -= points;
                ItemsPart.SendGold(session, role);
                ItemsPart.SendSaveValue(session, SaveSkillPoints, role.m_save[SaveSkillPoints]);
                servant.m_skillLevels[skill] = level + 1;
                p.WriteInt(servant.m_id);
                p.WriteShort(skill);
                p.WriteByte((sbyte)(level + 1));
            }
            session.Send(p);
            return true;
        }

        // The rank skill at the index: the skills of junxian.txt's ranks up to the role's, the
        // highest whose prestige it has (CRoleManager.GetJunXianSkillById, GetNextJunXian); its
        // level is raised by the panel's rules: below 85, the skill's rank + (level + 1) / 4 (at
        // most 16), exploit x (95 + 5 x level) / 100 and copper x level. Answered on r2c_dungeon
        // E_Dungeon_UpgradeJunXianResult with the index. A chat message (the same command and
        // sub-code 0, the world channel) has more after the index.
        private static bool JunXianSkillUp(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != (sbyte)ESubChatType.ESCT_UPJUNXIAN)
            {
                return false;
            }
            sbyte index = packet.ReadSByte();
            if (packet.m_nReadOffset != packet.GetDataSize())
            {
                return false;
            }
            Role role = session.m_role;
            int[] save = role.m_save;
            List<short> skills = new List<short>();
            foreach (string[] rank in Parts.Table("junxian"))
            {
                short skill = short.Parse(rank[3]);
                if (int.Parse(rank[0]) > 0 && save[SavePrestige] >= int.Parse(rank[1]) && skill > 0 && !skills.Contains(skill))
                {
                    skills.Add(skill);
                }
            }
            int rankNow = JunXian(role);
            int digits = (int)Math.Pow(100, Math.Max(0, (int)index));
            int level = save[SaveJunXianSkills] / digits % 100 + 1;
            string[] row = index >= 0 && index < skills.Count ? Parts.Table("skill_lvl").FindLast(r => r[0] == skills[index].ToString()) : null;
            EToClientMsg code = EToClientMsg.Msg_OK;
            if (row == null)
            {
                code = EToClientMsg.Msg_Err_NoSkill;
            }
            else if (level >= MaxSkillLevel)
            {
                code = EToClientMsg.Msg_Err_MaxLvl;
            }
            else if (rankNow < Math.Min(MaxJunXian, int.Parse(row[JunXianRank]) + (level + 1) / 4))
            {
                code = EToClientMsg.Msg_Err_JunXianLvl;
            }
            else if (save[SaveWarExploit] < int.Parse(row[JunXianExploit]) * (95 + 5 * level) / 100)
            {
                code = EToClientMsg.Msg_Err_ZhanXun;
            }
            else if (save[SaveGold] < int.Parse(row[JunXianMoney]) * level)
            {
                code = EToClientMsg.Msg_Err_Gold;
            }
            if (code == EToClientMsg.Msg_OK)
            {
                save[SaveWarExploit] -= int.Parse(row[JunXianExploit]) * (95 + 5 * level) / 100;
                save[SaveGold] -= int.Parse(row[JunXianMoney]) * level;
                save[SaveJunXianSkills] += digits;
                ItemsPart.SendGold(session, role);
                ItemsPart.SendSaveValue(session, SaveWarExploit, save[SaveWarExploit]);
                ItemsPart.SendSaveValue(session, SaveJunXianSkills, save[SaveJunXianSkills]);
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_dungeon);
            p.WriteByte((sbyte)eStaticR2CDungeon.E_Dungeon_UpgradeJunXianResult);
            p.WriteByte((sbyte)code);
            p.WriteByte(index);
            session.Send(p);
            return true;
        }

        // The rank of the role's prestige: the last of junxian.txt's ranks (ids 0 to 16, in order)
        // whose prestige it has.
        private static int JunXian(Role role)
        {
            return Math.Max(0, Parts.Table("junxian").FindLastIndex(r => int.Parse(r[0]) > 0 && role.m_save[SavePrestige] >= int.Parse(r[1])));
        }

        // eR2C_LIGHT_LEVEL: the role's rank (IcJunXianPanel reads the main role's m_iJunXianId), at
        // the map login and when the prestige changes.
        public static void SendJunXian(Session session, Role role)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_even);
            p.WriteByte((sbyte)eStaticR2CEven.eR2C_LIGHT_LEVEL);
            p.WriteInt(role.m_dataId);
            p.WriteByte((sbyte)JunXian(role));
            session.Send(p);
        }

        // 1013 sub 32: the servant is added at its table's start star and its debris taken,
        // eD2C_ZhaoHuan_Ret shows it (IcZhaoHuanPanel); refused when the role has it already or
        // too little debris.
        private static bool Recruit(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != SubRecruit)
            {
                return false;
            }
            Role role = session.m_role;
            short type = packet.ReadShort();
            short item;
            short have = 0;
            CG_CmdPacket p = Parts.NewPacket(CmdPetRet);
            p.WriteByte((sbyte)eStaticR2CInteractiveType.eD2C_ZhaoHuan_Ret);
            if (!s_debrisOf.TryGetValue(type, out item) || Owns(role, type))
            {
                p.WriteByte((sbyte)EToClientMsg.Msg_Fail);
            }
            else if (!Debris(role).TryGetValue(item, out have) || have < RecruitDebris)
            {
                p.WriteByte((sbyte)EToClientMsg.Msg_Err_NoDebris);
            }
            else
            {
                TakeDebris(session, role, item, RecruitDebris);
                p.WriteByte((sbyte)EToClientMsg.Msg_OK);
                p.WriteInt(AddServant(session, role, type).m_id);
            }
            session.Send(p);
            return true;
        }

        // Whether the role has a servant of the type: its born servant (1001-1003) counts as
        // 1211-1213, as the client's IcPlayer.FindServantByTypeId counts it.
        internal static bool Owns(Role role, short type)
        {
            return role.m_typeId + 210 == type || role.m_servants.Exists(s => s.m_type == type);
        }

        // A new servant of the type, at star 1, added to the role and shown to its client.
        internal static Servant AddServant(Session session, Role role, short type)
        {
            Servant servant = new Servant { m_id = ++s_lastServantId, m_type = type, m_star = 1 };
            role.m_servants.Add(servant);
            session.Send(ServantPacket(role, servant));
            return servant;
        }

        // The debris taken, and its new count sent as CDebrisManage.UpdateOneDebris reads it.
        internal static void TakeDebris(Session session, Role role, short item, short count)
        {
            short have = (short)(role.m_debris[item] - count);
            role.m_debris[item] = have;
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_add_item);
            p.WriteByte(ContainerDebris);
            p.WriteShort(item);
            p.WriteShort(have);
            session.Send(p);
        }

        // 1013 sub 41 (CRoleManager.SendHeroLvlStar): a star more for IcRoleInfo.g_needStarNum's
        // debris of the servant's kind, once its quality reaches (star + 1) * 10; answered by
        // eD2C_AddStar_Ret and the servant seen again.
        private static bool StarUp(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != SubStar)
            {
                return false;
            }
            Role role = session.m_role;
            Servant servant = FindServant(role, packet.ReadInt());
            if (servant == null)
            {
                return true;
            }
            short item;
            short have = 0;
            CG_CmdPacket p = Parts.NewPacket(CmdPetRet);
            p.WriteByte((sbyte)eStaticR2CInteractiveType.eD2C_AddStar_Ret);
            if (servant.m_star >= StarNeeds.Length)
            {
                p.WriteByte((sbyte)EToClientMsg.Msg_Err_FullStar);
            }
            else if (servant.m_quality < (servant.m_star + 1) * 10)
            {
                p.WriteByte((sbyte)EToClientMsg.Msg_Err_Quality);
            }
            else if (!s_debrisOf.TryGetValue(servant.m_type, out item) || !Debris(role).TryGetValue(item, out have)
                || have < StarNeeds[servant.m_star])
            {
                p.WriteByte((sbyte)EToClientMsg.Msg_Err_NoDebris);
            }
            else
            {
                TakeDebris(session, role, item, StarNeeds[servant.m_star]);
                servant.m_star++;
                session.Send(ServantPacket(role, servant));
                p.WriteByte((sbyte)EToClientMsg.Msg_OK);
                p.WriteInt(servant.m_id);
            }
            session.Send(p);
            return true;
        }

        // 1013 sub 39 (IcFenJieUI) and 1122 sub 0 (IcHeroInfoUi): the servants named, each
        // recruited and out of the formation, are taken from the role for roleDecompose.txt's
        // money of their star; eD2C_RemoveServant_Ret for each, then eD2C_FenJie_Ret.
        private static bool Decompose(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            int count = packet.ReadSByte();
            List<string[]> rows = Parts.Table("roleDecompose");
            for (int i = 0; i < count; i++)
            {
                int id = packet.ReadInt();
                Servant servant = role.m_servants.Find(s => s.m_id == id);
                CG_CmdPacket removed = Parts.NewPacket(CmdPetRet);
                removed.WriteByte((sbyte)eStaticR2CInteractiveType.eD2C_RemoveServant_Ret);
                if (servant == null || ZhenSlot(role, id) >= 0)
                {
                    removed.WriteByte((sbyte)EToClientMsg.Msg_Fail);
                }
                else
                {
                    role.m_servants.Remove(servant);
                    Debris(role);
                    role.m_save[SaveGold] += int.Parse(rows[Math.Min(servant.m_star, rows.Count - 1)][1]);
                    ItemsPart.SendGold(session, role);
                    removed.WriteByte((sbyte)EToClientMsg.Msg_OK);
                    removed.WriteInt(id);
                }
                session.Send(removed);
            }
            CG_CmdPacket p = Parts.NewPacket(CmdPetRet);
            p.WriteByte((sbyte)eStaticR2CInteractiveType.eD2C_FenJie_Ret);
            p.WriteByte((sbyte)EToClientMsg.Msg_OK);
            session.Send(p);
            return true;
        }

        // 1013 sub 36: the servant's quality goes up one for rolequality.txt's money of its
        // quality and its material, refused with Msg_Err_Gold or Msg_Err_Item without them. eD2C_Jinjie_Ret
        // carries the result, the id, the new quality and the skill opened (IcAttributeJinjieUI.JinJieReturn);
        // the servant is seen again with it.
        private static bool Advance(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != SubAdvance)
            {
                return false;
            }
            Role role = session.m_role;
            Servant servant = FindServant(role, packet.ReadInt());
            if (servant == null)
            {
                return true;
            }
            Debris(role);
            List<string[]> rows = Parts.Table("rolequality");
            string[] row = servant.m_quality + 1 < rows.Count ? rows[servant.m_quality] : null;
            int cost = row != null ? int.Parse(row[6]) : int.MaxValue;
            // The row's first material (item, count), the one IcAttributeJinjieUI asks for.
            Item mat = row == null || row[2] == "0" ? null : ItemsPart.Bag(role).Find(i => i.m_typeId == int.Parse(row[2]) && i.m_count >= int.Parse(row[3]));
            CG_CmdPacket p = Parts.NewPacket(CmdPetRet);
            p.WriteByte((sbyte)eStaticR2CInteractiveType.eD2C_Jinjie_Ret);
            if (role.m_save[SaveGold] < cost || (row != null && row[2] != "0" && mat == null))
            {
                p.WriteByte((sbyte)(role.m_save[SaveGold] < cost ? EToClientMsg.Msg_Err_Gold : EToClientMsg.Msg_Err_Item));
                session.Send(p);
                return true;
            }
            role.m_save[SaveGold] -= cost;
            if (mat != null && (mat.m_count -= short.Parse(row[3])) < 1)
            {
                role.m_bag.Remove(mat);
            }
            ItemsPart.SendBag(session, role);
            ItemsPart.SendGold(session, role);
            servant.m_quality++;
            p.WriteByte((sbyte)EToClientMsg.Msg_OK);
            p.WriteInt(servant.m_id);
            p.WriteByte((sbyte)servant.m_quality);
            p.WriteShort(0); // no skill opens with a quality step (IcAttributeJinjieUI reads one)
            session.Send(p);
            session.Send(ServantPacket(role, servant));
            return true;
        }

        // 1013 EPlayerCmd_ZhenServant (servant id, slot or -1 for the first free one) answered by
        // eD2C_SetFight_Ret; EPlayerCmd_NoZhenServant (slot) by eD2C_CancelFight_Ret.
        private static bool Formation(Session session, CG_CmdPacket packet)
        {
            sbyte sub = packet.ReadSByte();
            Role role = session.m_role;
            int[] zhen = Zhen(role);
            CG_CmdPacket p = Parts.NewPacket(CmdPetRet);
            if (sub == (sbyte)EPlayerCmd.EPlayerCmd_ZhenServant)
            {
                int id = packet.ReadInt();
                int slot = packet.ReadSByte();
                if (slot < 0)
                {
                    slot = Array.IndexOf(zhen, 0);
                }
                if (slot < 0 || slot >= ZhenSlots || zhen[slot] != 0 || Array.IndexOf(zhen, id) >= 0
                    || (id != role.m_bornServantId && !role.m_servants.Exists(s => s.m_id == id)))
                {
                    return true;
                }
                zhen[slot] = id;
                FindServant(role, id).m_help = -1;
                p.WriteByte((sbyte)eStaticR2CInteractiveType.eD2C_SetFight_Ret);
                p.WriteInt(id);
                p.WriteByte((sbyte)slot);
            }
            else if (sub == (sbyte)EPlayerCmd.EPlayerCmd_NoZhenServant)
            {
                int slot = packet.ReadSByte();
                p.WriteByte((sbyte)eStaticR2CInteractiveType.eD2C_CancelFight_Ret);
                if (slot < 0 || slot >= ZhenSlots || zhen[slot] == 0)
                {
                    p.WriteByte((sbyte)EToClientMsg.Msg_Fail);
                }
                else
                {
                    zhen[slot] = 0;
                    p.WriteByte((sbyte)EToClientMsg.Msg_OK);
                    p.WriteByte((sbyte)slot);
                }
            }
            else
            {
                return false;
            }
            session.Send(p);
            return true;
        }
    
        private static void EnterArena(ArenaState arena, Session session, Role role)
        {
            arena.m_maps[role] = session;
            arena.m_playing[role.m_owner] = role;
            List<Role> ranking = arena.m_arena;
            if (!ranking.Contains(role))
            {
                ranking.Add(role);
            }
        }

        private static int Rank(List<Role> ranking, Role role)
        {
            return ranking.IndexOf(role) + 1;
        }

        /// <summary>
        /// The fight power: the formation servants' ServantPower (IcPlayer.GetAllZhanLi).
        /// </summary>
        public static int Power(Role role)
        {
            int power = 0;
            foreach (int id in Zhen(role))
            {
                Servant servant = id == 0 ? null : FindServant(role, id);
                if (servant != null)
                {
                    power += ServantPower(role, servant);
                }
            }
            return power;
        }

        // CBaseCreature.GetZhanLi as the client counts it (zhanli.txt's weights all 1): a tenth of each
        // positive attribute, the count ones (g_iCountAttrIndex, with 14 the full HP and 21 as 20),
        // roleinfo's copied columns (IcRoleInfo's load) and the servant's own fields.
        private static readonly int[] InfoColumns = { 21, 22, 23, 24, 26, 27, 28, 29, 30, 31, 32, 35 };

        public static int ServantPower(Role role, Servant servant)
        {
            bool born = servant == BornServant(role);
            int[] counted = SocialPart.ServantAttrs(role, servant);
            string[] info = SocialPart.RoleInfo(role, servant);
            List<int> attrs = new List<int>(counted);
            attrs.Add(counted[0]);
            attrs.Add(counted[1]);
            foreach (int column in InfoColumns)
            {
                attrs.Add(int.Parse(info[column]) * (column == 21 ? 2 : 1));
            }
            attrs.AddRange(new int[] { born ? role.m_level : servant.m_level, born ? role.m_exp : FightsPart.Exp(role, servant.m_id),
                1, int.Parse(info[7]), servant.m_quality, servant.m_star, servant.m_favor, servant.m_favorExp, servant.m_zhuhun });
            int power = 0;
            attrs.ForEach(a => power += a > 0 ? a / 10 : 0);
            return power;
        }

        // 1113 on the login connection, ETodbSubCmd: 0 the opponents, 1 an opponent's fight data,
        // 2 the fight's end, 4 the rank award, 5 the records; answered on l2c_even.
        private static bool Arena(ArenaState arena, Session session, CG_CmdPacket packet)
        {
            Role role;
            if (session.m_account == null || !arena.m_playing.TryGetValue(session.m_account, out role))
            {
                return false;
            }
            List<Role> ranking = arena.m_arena;
            arena.m_logins[session.m_account] = session;
            sbyte sub = packet.ReadSByte();
            if (sub == (sbyte)ETodbSubCmd.TODBSUBCMD_ARENA_PVP_PLAYER)
            {
                session.Send(ArenaList(ranking, role));
            }
            else if (sub == (sbyte)ETodbSubCmd.TODBSUBCMD_ARENA_PVP_PLAYER_INFO)
            {
                int foeId = packet.ReadInt();
                int rank = packet.ReadInt();
                Role foe = ranking.Find(r => r.m_dataId == foeId);
                CG_CmdPacket p;
                if (foe == null || foe == role || Rank(ranking, foe) != rank)
                {
                    // The rank moved since the list was sent: the client asks for it again.
                    p = Parts.NewPacket(CmdLoginEven);
                    p.WriteByte((sbyte)eStaticL2CTeam.eR2C_PvpBreakIn_ErrorRet);
                    p.WriteByte((sbyte)EToClientMsg.Msg_Err_PvpRankChange);
                    session.Send(p);
                    return true;
                }
                role.m_arenaFoe = foe;
                // The fight takes one of the day's tries, while one is left.
                if (role.m_save[SaveArenaDaily] / ArenaDigit % 10 > 0)
                {
                    role.m_save[SaveArenaDaily] -= ArenaDigit;
                    ItemsPart.SendSaveValue(arena.m_maps[role], SaveArenaDaily, role.m_save[SaveArenaDaily]);
                    if (role.m_save[SaveArenaDaily] / ArenaDigit % 10 == 0)
                    {
                        SendPvpTime(arena.m_maps[role], role, (int)new DateTimeOffset(DateTime.Today.AddDays(1)).ToUnixTimeSeconds());
                    }
                }
                session.Send(FightInfo(foe));
            }
            else if (sub == (sbyte)ETodbSubCmd.TODBSUBCMD_ARENA_EXIT_FIGHT)
            {
                int foeId = packet.ReadInt();
                packet.ReadInt();
                bool win = packet.ReadSByte() != 0;
                Role foe = role.m_arenaFoe;
                if (foe == null || foe.m_dataId != foeId)
                {
                    return true;
                }
                role.m_arenaFoe = null;
                // A win over a better ranked role takes its place; the loser goes to the winner's.
                int mine = ranking.IndexOf(role);
                int theirs = ranking.IndexOf(foe);
                int change = 0;
                if (win && theirs < mine)
                {
                    ranking[mine] = foe;
                    ranking[theirs] = role;
                    change = mine - theirs;
                    // The role that lost its place is told (eR2C_PvpBreakIn_Ret): its rank now and
                    // the winner.
                    Session foeLogin;
                    if (arena.m_logins.TryGetValue(foe.m_owner, out foeLogin))
                    {
                        CG_CmdPacket told = Parts.NewPacket(CmdLoginEven);
                        told.WriteByte((sbyte)eStaticL2CTeam.eR2C_PvpBreakIn_Ret);
                        told.WriteInt(mine + 1);
                        told.WriteString(role.m_name);
                        told.WriteInt(role.m_dataId);
                        foeLogin.Send(told);
                    }
                }
                // The record alone: the client's wait (IcArenaDataManage.SendResetPvpRank) then ends
                // in its return to the city, which renews the arena's list (ArenaBack).
                ArenaRecord sent = AddRecord(role, foe, win, change);
                sent.m_sentTo = session;
                session.Send(RecordPacket(eStaticL2CTeam.eR2C_PvpChengDan_Info_Ret, sent));
                arena.m_back.Add(role);
                AddRecord(foe, role, !win, -change);
            }
            else if (sub == (sbyte)ETodbSubCmd.TODBSUBCMD_ARENA_PVP_GET_AWARD)
            {
                // Once a day, pvp_award.txt's row of the role's rank now: gems, copper, honour and
                // items, pushed on the map connection (no reply of its own).
                int rank = Rank(ranking, role);
                string[] row = Parts.Table("pvp_award").Find(r => int.Parse(r[0]) <= rank && int.Parse(r[1]) >= rank);
                Session map;
                if (row == null || role.m_arenaAwardDay == DateTime.Today || !arena.m_maps.TryGetValue(role, out map))
                {
                    return true;
                }
                role.m_arenaAwardDay = DateTime.Today;
                role.m_gems += int.Parse(row[2]);
                role.m_save[SaveGold] += int.Parse(row[3]);
                role.m_save[SaveHonour] += int.Parse(row[4]);
                for (int i = 5; i + 1 < row.Length; i += 2)
                {
                    if (int.Parse(row[i]) > 0 && int.Parse(row[i + 1]) > 0)
                    {
                        ItemsPart.Add(role, short.Parse(row[i]), int.Parse(row[i + 1]));
                    }
                }
                ItemsPart.SendGem(map, role);
                ItemsPart.SendGold(map, role);
                ItemsPart.SendSaveValue(map, SaveHonour, role.m_save[SaveHonour]);
                ItemsPart.SendBag(map, role);
            }
            else if (sub == (sbyte)ETodbSubCmd.TODBSUBCMD_ARENA_ALL_JILU)
            {
                CG_CmdPacket p = RecordPacket(eStaticL2CTeam.eR2C_All_PvpChengDan_Info_Ret, null);
                // The client adds this list to the records it was sent alone (ReadAllPvpJiLu).
                List<ArenaRecord> records = role.m_arenaRecords.FindAll(r => r.m_sentTo != session);
                p.WriteByte((sbyte)records.Count);
                foreach (ArenaRecord record in records)
                {
                    WriteRecord(p, record);
                }
                session.Send(p);
            }
            else
            {
                return false;
            }
            return true;
        }

        // eR2C_QUERY_PLAYER_INFO_RET: the role's rank, then the nearest ranks above it (below it
        // when too few), each as stArenaData reads it, a 0 id ending a short list.
        private static CG_CmdPacket ArenaList(List<Role> ranking, Role role)
        {
            int mine = ranking.IndexOf(role);
            List<Role> shown = new List<Role>();
            for (int i = mine - 1; i >= 0 && shown.Count < ArenaShown; i--)
            {
                shown.Insert(0, ranking[i]);
            }
            for (int i = mine + 1; i < ranking.Count && shown.Count < ArenaShown; i++)
            {
                shown.Add(ranking[i]);
            }
            CG_CmdPacket p = Parts.NewPacket(CmdLoginEven);
            p.WriteByte((sbyte)eStaticL2CTeam.eR2C_QUERY_PLAYER_INFO_RET);
            p.WriteInt(mine + 1);
            foreach (Role other in shown)
            {
                p.WriteInt(other.m_dataId);
                p.WriteString(other.m_name);
                p.WriteShort(other.m_typeId);
                p.WriteShort(other.m_level);
                p.WriteInt(Power(other));
                p.WriteInt(Rank(ranking, other));
            }
            if (shown.Count < ArenaShown)
            {
                p.WriteInt(0);
            }
            return p;
        }

        // eL2C_Check_Jifen_Ret: Msg_None (the data follows), the powers even, then the
        // opponent's formation slots, each a servant type (0 empty) and IcRole.ReadDbFightInfo's
        // name, level, four more values, skills and equipment.
        internal static CG_CmdPacket FightInfo(Role foe)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdLoginEven);
            p.WriteByte((sbyte)eStaticL2CTeam.eL2C_Check_Jifen_Ret);
            p.WriteByte((sbyte)EToClientMsg.Msg_None);
            p.WriteByte(PowerEven);
            int[] zhen = Zhen(foe);
            p.WriteByte((sbyte)zhen.Length);
            foreach (int id in zhen)
            {
                Servant servant = id == 0 ? null : FindServant(foe, id);
                if (servant == null)
                {
                    p.WriteShort(0);
                    continue;
                }
                WriteFightServant(p, foe, servant);
            }
            return p;
        }

        private static ArenaRecord AddRecord(Role role, Role other, bool win, int change)
        {
            ArenaRecord record = new ArenaRecord
            {
                m_win = win, m_change = change, m_name = other.m_name, m_type = other.m_typeId,
                m_level = other.m_level, m_time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            };
            role.m_arenaRecords.Insert(0, record);
            if (role.m_arenaRecords.Count > ArenaRecords)
            {
                role.m_arenaRecords.RemoveAt(ArenaRecords);
            }
            return record;
        }

        private static CG_CmdPacket RecordPacket(eStaticL2CTeam sub, ArenaRecord record)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdLoginEven);
            p.WriteByte((sbyte)sub);
            if (record != null)
            {
                WriteRecord(p, record);
            }
            return p;
        }

        private static void WriteRecord(CG_CmdPacket p, ArenaRecord record)
        {
            p.WriteByte((sbyte)(record.m_win ? 1 : 0));
            p.WriteInt(record.m_change);
            p.WriteString(record.m_name);
            p.WriteShort(record.m_type);
            p.WriteShort(record.m_level);
            p.WriteInt(record.m_time);
        }
    
        // The guard of a tower floor: the servant kinds in turn, of level 50 on the lowest floor,
        // one more a floor up, within CRoleDefine.MAX_ROLE_LEVEL (90).
        private static short TowerGuard(int floor)
        {
            return (short)(3001 + (floor - 1) % 3);
        }

        private static void WriteTowerGuard(CG_CmdPacket p, int floor)
        {
            p.WriteShort(TowerGuard(floor));
            p.WriteString(string.Format("Guard {0}", floor));
            p.WriteByte((sbyte)Math.Min(90, 2 * TowerFloors - floor));
            for (int i = 0; i < 4; i++)
            {
                p.WriteByte((sbyte)0);      // a guard's quality, star, favour and zhuhun: none
            }
            List<short> skills = TypeSkills(TowerGuard(floor));
            p.WriteByte((sbyte)skills.Count);
            foreach (short skill in skills)
            {
                p.WriteShort(skill);
                p.WriteByte((sbyte)1);
            }
            p.WriteShort(0);                // equipment
        }

        // 1120 on the login connection, EArenaTower: 0 the tower's state, 1 the day's start with
        // the chosen servants, 2 a floor's challenge; answered on l2c_new_2_even.
        private static bool Tower(ArenaState arena, Session session, CG_CmdPacket packet)
        {
            Role role;
            if (session.m_account == null || !arena.m_playing.TryGetValue(session.m_account, out role))
            {
                return false;
            }
            arena.m_logins[session.m_account] = session;
            sbyte sub = packet.ReadSByte();
            CG_CmdPacket p = Parts.NewPacket(CmdNew2Even);
            if (sub == (sbyte)EArenaTower.ECS_ArenaTower_Open)
            {
                // OpenArenaTowerRet: 0 asks for the day's start first; else the floor (the client
                // challenges the one above it) and the guards of the floors above.
                bool started = role.m_towerDay == DateTime.Today;
                p.WriteByte((sbyte)eStaticL2CNew2Even.eR2C_PassTower_Base_Info);
                p.WriteByte((sbyte)(started ? 1 : 0));
                p.WriteByte((sbyte)role.m_towerFloor);
                if (started)
                {
                    int count = Math.Min(TowerShown, role.m_towerFloor - 1);
                    p.WriteByte((sbyte)count);
                    for (int i = 0; i < count; i++)
                    {
                        WriteTowerGuard(p, role.m_towerFloor - 1 - i);
                    }
                }
            }
            else if (sub == (sbyte)EArenaTower.ECS_ArenaTower_ZhuShou)
            {
                role.m_towerDay = DateTime.Today;
                p.WriteByte((sbyte)eStaticL2CNew2Even.eR2C_PassTower_Support_Ret);
                p.WriteByte((sbyte)role.m_towerFloor);
            }
            else if (sub == (sbyte)EArenaTower.ECS_ArenaTower_Challenge)
            {
                // ChallengeArenaTowerRet: the floor above the role's only, its guard in the first
                // slot; it takes the challenge's endurance.
                int floor = packet.ReadSByte();
                p.WriteByte((sbyte)eStaticL2CNew2Even.eR2C_PassTower_BoShi_Ret);
                if (floor != role.m_towerFloor - 1 || role.m_towerDay != DateTime.Today || floor < 1 || role.m_save[SaveNaiLi] < TowerNaiLi)
                {
                    p.WriteByte((sbyte)EToClientMsg.Msg_Fail);
                    session.Send(p);
                    return true;
                }
                role.m_save[SaveNaiLi] -= TowerNaiLi;
                ItemsPart.SendSaveValue(arena.m_maps[role], SaveNaiLi, role.m_save[SaveNaiLi]);
                p.WriteByte((sbyte)EToClientMsg.Msg_Succes);
                p.WriteByte((sbyte)floor);
                WriteTowerGuard(p, floor);
                for (int i = 1; i < TowerSlots; i++)
                {
                    p.WriteShort(0);
                }
            }
            else
            {
                return false;
            }
            session.Send(p);
            return true;
        }

        // 1120 sub 3 on the map connection, the client's result of its floor's fight: a win
        // climbs a floor; the outcome goes on the login connection (eR2C_PassTower_Action_Result),
        // a win's award from pvpTowerAward.txt on the map's (eR2C_NOTICE_TOWER_TILE).
        private static bool TowerFightEnd(ArenaState arena, Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != (sbyte)EArenaTower.ECS_ArenaTower_FightWin)
            {
                return false;
            }
            Role role = session.m_role;
            bool win = packet.ReadSByte() != 0;
            int floor = packet.ReadSByte();
            Session login;
            if (floor != role.m_towerFloor - 1 || !arena.m_logins.TryGetValue(role.m_owner, out login))
            {
                return true;
            }
            if (win)
            {
                CG_CmdPacket award = Parts.NewPacket(CmdDefine.r2c_new_2_even);
                award.WriteByte((sbyte)eStaticR2CNew2Even.eR2C_NOTICE_TOWER_TILE);
                string[] row = Parts.Table("pvpTowerAward").Find(r => int.Parse(r[0]) <= floor && int.Parse(r[1]) >= floor);
                award.WriteByte((sbyte)(row == null ? 0 : 1));
                if (row != null)
                {
                    role.m_save[SaveGold] += int.Parse(row[2]);
                    ItemsPart.SendGold(session, role);
                    role.m_save[SaveCourageMoney] += int.Parse(row[3]);
                    ItemsPart.SendSaveValue(session, SaveCourageMoney, role.m_save[SaveCourageMoney]);
                    award.WriteInt(int.Parse(row[2]));
                    award.WriteInt(int.Parse(row[3]));
                    for (int i = 0; i < 4; i++)
                    {
                        short item = short.Parse(row[4 + i * 2]);
                        award.WriteShort(item);
                        if (item > 0)
                        {
                            award.WriteInt(int.Parse(row[5 + i * 2]));
                        }
                    }
                }
                session.Send(award);
                role.m_towerFloor = floor;
            }
            CG_CmdPacket p = Parts.NewPacket(CmdNew2Even);
            p.WriteByte((sbyte)eStaticL2CNew2Even.eR2C_PassTower_Action_Result);
            p.WriteByte((sbyte)(win ? 1 : 0));
            p.WriteByte((sbyte)role.m_towerFloor);
            login.Send(p);
            return true;
        }
    
        // 977 sub 113 (bought): the courage sea back to its first stage, the furthest kept. The
        // first restart is free; then each takes gem_use.txt's gems of the day's count, within
        // vippower.txt's restarts of the role's VIP level. Answered by eR2C_ENTER_DEEP_SEA_RET.
        private static bool CourageRestart(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != SubCourageRestart)
            {
                return false;
            }
            Role role = session.m_role;
            int[] save = role.m_save;
            bool free = (save[SaveRoleState] & CourageRestarted) == 0;
            int used = save[SaveUseCount] % 10;
            string[] vip = Parts.Table("vippower").Find(r => r[0] == role.m_vipLevel.ToString());
            int cost = free ? 0 : int.Parse(Parts.Table("gem_use")[0][2 + Math.Min(used, 9)]);
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_new_2_even);
            p.WriteByte((sbyte)eStaticR2CNew2Even.eR2C_ENTER_DEEP_SEA_RET);
            EToClientMsg code = EToClientMsg.Msg_OK;
            if (save[SaveCourageSea] % 1000 < 1)
            {
                code = EToClientMsg.Msg_Err_NeverRestart;
            }
            else if (!free && (vip == null || used >= int.Parse(vip[vip.Length - 4])))
            {
                code = EToClientMsg.Msg_Err_DayNoNum;
            }
            else if (role.m_gems < cost)
            {
                code = EToClientMsg.Msg_Err_Gem;
            }
            p.WriteByte((sbyte)code);
            if (code == EToClientMsg.Msg_OK)
            {
                if (free)
                {
                    save[SaveRoleState] |= CourageRestarted;
                    ItemsPart.SendSaveValue(session, SaveRoleState, save[SaveRoleState]);
                }
                else
                {
                    role.m_gems -= cost;
                    save[SaveUseCount]++;
                    ItemsPart.SendGem(session, role);
                    ItemsPart.SendSaveValue(session, SaveUseCount, save[SaveUseCount]);
                }
                save[SaveCourageSea] -= save[SaveCourageSea] % 1000;
                ItemsPart.SendSaveValue(session, SaveCourageSea, save[SaveCourageSea]);
            }
            session.Send(p);
            return true;
        }

        // The courage sea on 1112 (IcCourageSelectUI.SendBeginFight, the kill reports, the
        // settlement's cards). courage_sea.txt: id, level, map, place, four award type and value
        // pairs, four monsters. Only the next stage's map is entered, from its level; entry and
        // fight are then a dungeon's (FightsPart, which those requests are left to). The win moves
        // the stage on (save 36), pays the stage's awards and deals the map's four cards
        // (E_Dungeon_GetCourageCard), which the settlement takes one after another.
        private static bool Courage(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            sbyte code = packet.ReadSByte();
            if (code == SubCourageCard && role.m_courageCards != null && packet.m_nReadOffset < packet.m_nLen)
            {
                int index = packet.ReadSByte();
                CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_dungeon);
                p.WriteByte((sbyte)eStaticR2CDungeon.E_Dungeon_GetCourageCardRet);
                if (index != role.m_courageTaken)
                {
                    p.WriteByte((sbyte)EToClientMsg.Msg_Fail);
                    session.Send(p);
                    return true;
                }
                short item = role.m_courageCards[index];
                ItemsPart.Add(role, item, 1);
                ItemsPart.SendBag(session, role);
                p.WriteByte((sbyte)EToClientMsg.eCC_ErrorNone);
                p.WriteByte((sbyte)++role.m_courageTaken);
                p.WriteShort(item);
                p.WriteShort((short)1);
                if (role.m_courageTaken == role.m_courageCards.Length)
                {
                    role.m_courageCards = null;
                }
                session.Send(p);
                return true;
            }
            List<string[]> stages = Parts.Table("courage_sea");
            string[] stage = stages.Find(r => int.Parse(r[0]) == role.m_save[SaveCourageSea] % 1000 + 1);
            if (code == SubCourageEnter)
            {
                string map = packet.ReadShort().ToString();
                if (!stages.Exists(r => r[2] == map) || (stage != null && stage[2] == map && role.m_level >= int.Parse(stage[1])))
                {
                    return false;
                }
                CG_CmdPacket fail = Parts.NewPacket(CmdDefine.r2c_dungeon);
                fail.WriteByte((sbyte)eStaticR2CDungeon.E_Dungeon_EnterFail);
                fail.WriteByte((sbyte)(stage == null ? EToClientMsg.Msg_Fail : EToClientMsg.Msg_Err_Lvl));
                session.Send(fail);
                return true;
            }
            if (code != (sbyte)C2SFightOrder.C2S_DUNGEON_CLEAR_MONSTER || packet.m_nReadOffset >= packet.m_nLen)
            {
                return false;
            }
            short fought = packet.ReadShort();
            if (packet.ReadSByte() < 1 || fought != role.m_fightMap || stage == null || stage[2] != fought.ToString())
            {
                return false;
            }
            int now = role.m_save[SaveCourageSea] % 1000 + 1;
            role.m_save[SaveCourageSea] = Math.Max(role.m_save[SaveCourageSea] / 1000, now) * 1000 + now;
            ItemsPart.SendSaveValue(session, SaveCourageSea, role.m_save[SaveCourageSea]);
            for (int i = 4; i < 12; i += 2)
            {
                int save = stage[i] == AwardMoney ? SaveGold : stage[i] == AwardCourage ? SaveCourageMoney : -1;
                if (save >= 0)
                {
                    role.m_save[save] += int.Parse(stage[i + 1]);
                    ItemsPart.SendSaveValue(session, save, role.m_save[save]);
                }
            }
            // The map's four cards (mapList.txt's 27th to 30th columns), one of each.
            string row = Array.Find(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "mapList.txt")), l => l.StartsWith(stage[2] + "\t"));
            role.m_courageCards = Array.ConvertAll(row.Split('\t')[26..30], short.Parse);
            role.m_courageTaken = 0;
            CG_CmdPacket cards = Parts.NewPacket(CmdDefine.r2c_dungeon);
            cards.WriteByte((sbyte)eStaticR2CDungeon.E_Dungeon_GetCourageCard);
            cards.WriteShort(fought);
            cards.WriteByte((sbyte)role.m_courageCards.Length);
            foreach (short card in role.m_courageCards)
            {
                cards.WriteShort(card);
                cards.WriteShort((short)1);
            }
            session.Send(cards);
            // FightsPart counts the kill and clears the stage.
            return false;
        }

        // 977 on the map connection: sub 98, the trial floor the client cleared (counted from 0),
        // answered with eR2C_GetNewTempleAward and the floor the next wave follows; sub 103, an
        // expedition stage, answered with eR2C_SyncColorFightAttr: the servants' hit points,
        // no helper, and the stage's monsters' (yuanzheng_award.txt, roleinfo.txt); sub 0, the
        // stage's end, eR2C_Update_Color_Hp with 1 for a win, then the stage's award.
        private static bool Trial(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            sbyte sub = packet.ReadSByte();
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_new_2_even);
            if (sub == SubTrialFloor)
            {
                int floor = packet.ReadShort() + 1;
                p.WriteByte((sbyte)eStaticR2CNew2Even.eR2C_GetNewTempleAward);
                // Only the next floor, and none past trial.txt's last.
                if (floor != role.m_save[SaveTrial] % 1000 + 1 || floor > Parts.Table("trial").Count)
                {
                    p.WriteByte((sbyte)EToClientMsg.Msg_Fail);
                }
                else
                {
                    role.m_save[SaveTrial] = Math.Max(role.m_save[SaveTrial] / 1000, floor) * 1000 + floor;
                    ItemsPart.SendSaveValue(session, SaveTrial, role.m_save[SaveTrial]);
                    p.WriteByte((sbyte)0);
                    p.WriteShort((short)floor);
                }
            }
            else if (sub == SubExpedition)
            {
                int stage = packet.ReadSByte();
                string[] row = Parts.Table("yuanzheng_award").Find(r => int.Parse(r[0]) == stage);
                p.WriteByte((sbyte)eStaticR2CNew2Even.eR2C_SyncColorFightAttr);
                if (row == null || stage != role.m_save[SaveExpedition])
                {
                    p.WriteByte((sbyte)EToClientMsg.Msg_Fail);
                    session.Send(p);
                    return true;
                }
                p.WriteByte((sbyte)0);
                List<int> ids = role.m_servants.ConvertAll(s => s.m_id);
                ids.Insert(0, role.m_bornServantId);
                foreach (int id in ids)
                {
                    p.WriteInt(id);
                    p.WriteByte((sbyte)100);
                }
                p.WriteInt(0);
                p.WriteInt(0);              // no helper
                WriteExpeditionMonsters(p, row);
            }
            else if (sub == SubExpeditionEnd)
            {
                int stage = packet.ReadSByte();
                bool win = packet.ReadSByte() != 0;
                p.WriteByte((sbyte)eStaticR2CNew2Even.eR2C_Update_Color_Hp);
                if (stage != role.m_save[SaveExpedition])
                {
                    p.WriteByte((sbyte)EToClientMsg.Msg_Fail);
                    session.Send(p);
                    return true;
                }
                p.WriteByte((sbyte)0);
                p.WriteByte((sbyte)(win ? 1 : 0));
                if (win)
                {
                    ItemsPart.SendSaveValue(session, SaveExpedition, ++role.m_save[SaveExpedition]);
                    for (int i = 0; i < ExpeditionMonsters; i++)
                    {
                        p.WriteInt(0);
                    }
                    session.Send(p);
                    ExpeditionAward(session, role, stage);
                    return true;
                }
            }
            else
            {
                return false;
            }
            session.Send(p);
            return true;
        }

        // A won expedition stage pays its yuanzheng_award.txt row (the count, then EAwardType and
        // value pairs: money, exp, gems) and shows it: eR2C_ColorFightAdventureInfo, the pairs as
        // ReadYuanZhengAwardData reads them.
        private static void ExpeditionAward(Session session, Role role, int stage)
        {
            string[] row = Parts.Table("yuanzheng_award").Find(r => int.Parse(r[0]) == stage);
            int count = int.Parse(row[2]);
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_new_2_even);
            p.WriteByte((sbyte)eStaticR2CNew2Even.eR2C_ColorFightAdventureInfo);
            p.WriteByte((sbyte)0);
            p.WriteByte((sbyte)count);
            for (int i = 0; i < count; i++)
            {
                string type = row[3 + 2 * i];
                int value = int.Parse(row[4 + 2 * i]);
                if (type == AwardExp)
                {
                    FightsPart.AddExp(session, role, value);
                }
                else if (type == AwardGem)
                {
                    role.m_gems += value;
                }
                else if (type == AwardMoney)
                {
                    role.m_save[SaveGold] += value;
                }
                p.WriteShort(short.Parse(type));
                p.WriteShort((short)value);
            }
            RolesPart.SendSave(session, role);
            ItemsPart.SendGem(session, role);
            session.Send(p);
        }

        // The hit points of the stage's wave (after 5 award pairs and the map): cluster i's
        // monsters from slot 4 * i, each its roleinfo.txt hit points.
        private static void WriteExpeditionMonsters(CG_CmdPacket p, string[] row)
        {
            int[] hp = new int[ExpeditionMonsters];
            int at = 14;
            int clusters = int.Parse(row[at++]);
            for (int i = 0; i < clusters; i++)
            {
                at += 3;
                int kinds = int.Parse(row[at++]);
                int slot = 4 * i;
                for (int j = 0; j < kinds; j++)
                {
                    string type = row[at++];
                    int count = int.Parse(row[at++]);
                    string[] info = Parts.Table("roleinfo").Find(r => r.Length > 12 && r[1] == type);
                    for (int k = 0; k < count && slot < 4 * (i + 1); k++)
                    {
                        hp[slot++] = info == null ? 1 : int.Parse(info[12]);
                    }
                }
            }
            foreach (int value in hp)
            {
                p.WriteInt(value);
            }
        }

        // 1112 sub 14: the map the client fights alone (an expedition's) is opened,
        // E_Dungeon_Client_Open_Map with no fight data; the role is alone there, as in a stage,
        // until its leave (1112 sub 4).
        private static bool OpenClientMap(World world, Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != SubClientMap)
            {
                return false;
            }
            short map = packet.ReadShort();
            RolesPart.LeaveCity(world, session);
            session.m_role.m_awayMap = -1;
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_dungeon);
            p.WriteByte((sbyte)eStaticR2CDungeon.E_Dungeon_Client_Open_Map);
            p.WriteShort(map);
            p.WriteByte((sbyte)0);
            session.Send(p);
            return true;
        }
    
        private static CG_CmdPacket ChallengePacket(c2r_challenge sub)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_challenge);
            p.WriteByte((sbyte)sub);
            return p;
        }

        private static void SendBoth(ArenaState arena, ChallengeMatch match, CG_CmdPacket p)
        {
            foreach (Role role in match.m_roles)
            {
                Session session;
                if (arena.m_maps.TryGetValue(role, out session))
                {
                    session.Send(p);
                }
            }
        }

        // The challenge: joining waits for a second role, then both get the match
        // (challenge_join_ok); each picks its servants in turn (challenge_select_role, shown to
        // both by challenge_select_end), then the fights begin; each fight's result, the client's
        // own (the first side's to report it), is answered with the next fight, the last with the
        // wins, the time and the rank.
        private static bool Challenge(ArenaState arena, Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            sbyte sub = packet.ReadSByte();
            ChallengeMatch match;
            arena.m_matches.TryGetValue(role, out match);
            if (sub == (sbyte)c2r_challenge.challenge_join)
            {
                // A join starts anew: the role's earlier match is over, and a role that went
                // offline waits no more.
                if (match != null)
                {
                    foreach (Role player in match.m_roles)
                    {
                        arena.m_matches.Remove(player);
                    }
                }
                Session waiting;
                if (arena.m_waiting != null && !(arena.m_maps.TryGetValue(arena.m_waiting, out waiting) && arena.m_online.Contains(waiting)))
                {
                    arena.m_waiting = null;
                }
                CG_CmdPacket p = ChallengePacket(c2r_challenge.challenge_join_ok);
                if (role.m_save[SaveDaily] / ChallengeDigit % 10 < 1)
                {
                    p.WriteByte((sbyte)EToClientMsg.Msg_Err_DayNoNum);
                    session.Send(p);
                    return true;
                }
                p.WriteByte((sbyte)EToClientMsg.Msg_Succes);
                if (arena.m_waiting == null || arena.m_waiting == role)
                {
                    arena.m_waiting = role;
                    p.WriteByte((sbyte)0);
                    session.Send(p);
                    return true;
                }
                match = new ChallengeMatch();
                match.m_roles[0] = arena.m_waiting;
                match.m_roles[1] = role;
                arena.m_waiting = null;
                // Each side's match takes one of its challenges of the day.
                foreach (Role player in match.m_roles)
                {
                    arena.m_matches[player] = match;
                    player.m_save[SaveDaily] -= ChallengeDigit;
                    ItemsPart.SendSaveValue(arena.m_maps[player], SaveDaily, player.m_save[SaveDaily]);
                }
                p.WriteByte((sbyte)1);
                p.WriteByte((sbyte)match.m_turn);
                p.WriteInt(Now() + PickSeconds);
                foreach (Role player in match.m_roles)
                {
                    p.WriteInt(player.m_dataId);
                    p.WriteString(player.m_name);
                    p.WriteShort(player.m_typeId);
                    p.WriteByte((sbyte)player.m_level);
                    p.WriteInt(Power(player));
                }
                SendBoth(arena, match, p);
            }
            else if (sub == (sbyte)c2r_challenge.challenge_exit)
            {
                if (arena.m_waiting == role)
                {
                    arena.m_waiting = null;
                }
                CG_CmdPacket p = ChallengePacket(c2r_challenge.challenge_other_exit);
                p.WriteByte((sbyte)EToClientMsg.Msg_Succes);
                if (match != null)
                {
                    SendBoth(arena, match, p);
                    foreach (Role player in match.m_roles)
                    {
                        arena.m_matches.Remove(player);
                    }
                }
                else
                {
                    session.Send(p);
                }
            }
            else if (sub == (sbyte)c2r_challenge.challenge_select_role)
            {
                int id = packet.ReadInt();
                int slot = packet.ReadSByte();
                int side = match == null ? -1 : Array.IndexOf(match.m_roles, role);
                Servant servant = FindServant(role, id);
                CG_CmdPacket p = ChallengePacket(c2r_challenge.challenge_select_end);
                if (side < 0 || side != match.m_turn || slot != match.m_slot || servant == null
                    || Array.IndexOf(match.m_picks[side], id) >= 0)
                {
                    p.WriteByte((sbyte)EToClientMsg.Msg_Fail);
                    session.Send(p);
                    return true;
                }
                match.m_picks[side][slot] = id;
                // The sides pick one each per slot, the first side first.
                match.m_turn = 1 - side;
                if (side == 1)
                {
                    match.m_slot++;
                }
                p.WriteByte((sbyte)EToClientMsg.Msg_Succes);
                p.WriteByte((sbyte)side);
                p.WriteByte((sbyte)slot);
                p.WriteInt(ServantPower(role, servant));
                p.WriteShort(servant.m_type);
                p.WriteInt(servant.m_id);
                WriteServantInfo(p, role, servant);
                p.WriteByte((sbyte)match.m_turn);
                p.WriteByte((sbyte)match.m_slot);
                p.WriteInt(Now() + PickSeconds);
                SendBoth(arena, match, p);
                if (match.m_slot == ChallengeSlots)
                {
                    SendBoth(arena, match, ChallengePacket(c2r_challenge.challenge_fight_begin));
                }
            }
            else if (sub == (sbyte)c2r_challenge.challenge_fight_end)
            {
                int fight = packet.ReadSByte();
                bool win = packet.ReadSByte() != 0;
                int side = match == null ? -1 : Array.IndexOf(match.m_roles, role);
                if (side < 0 || match.m_slot != ChallengeSlots || fight < 0 || fight >= ChallengeSlots)
                {
                    return true;
                }
                // The first side's result of a fight decides it for both: its winner's alone.
                if ((match.m_decided & 1 << fight) == 0)
                {
                    match.m_decided |= 1 << fight;
                    match.m_won[win ? side : 1 - side] |= 1 << fight;
                }
                CG_CmdPacket p = ChallengePacket(c2r_challenge.challenge_fight_end);
                p.WriteByte((sbyte)(fight + 1));
                if (fight + 1 == ChallengeSlots)
                {
                    int wins;
                    arena.m_challengeWins.TryGetValue(role.m_dataId, out wins);
                    for (int i = 0; i < ChallengeSlots; i++)
                    {
                        wins += (match.m_won[side] >> i) & 1;
                    }
                    arena.m_challengeWins[role.m_dataId] = wins;
                    int rank = 1;
                    foreach (int other in arena.m_challengeWins.Values)
                    {
                        rank += other > wins ? 1 : 0;
                    }
                    p.WriteInt(match.m_won[side]);
                    p.WriteInt(Now());
                    p.WriteInt(rank);
                    arena.m_matches.Remove(role);
                }
                session.Send(p);
            }
            else
            {
                return false;
            }
            return true;
        }

        private static int Now()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// A servant's type and IcRole.ReadDbFightInfo's name, level, four more values, skills and
        /// equipment (an arena foe's slot, a guild mercenary).
        /// </summary>
        public static void WriteFightServant(CG_CmdPacket p, Role owner, Servant servant)
        {
            bool born = servant.m_id == owner.m_bornServantId;
            string[] info = Parts.Table("roleinfo").Find(r => r.Length > 1 && r[1] == servant.m_type.ToString());
            p.WriteShort(servant.m_type);
            p.WriteString(born ? owner.m_name : info != null ? info[0] : string.Empty);
            p.WriteByte((sbyte)(born ? owner.m_level : servant.m_level));
            // As WriteServantInfo: the quality, the star, the favour level and the zhuhun's.
            p.WriteByte((sbyte)servant.m_quality);
            p.WriteByte((sbyte)servant.m_star);
            p.WriteByte((sbyte)servant.m_favor);
            p.WriteByte((sbyte)servant.m_zhuhun);
            List<short> skills = Skills(owner, servant);
            p.WriteByte((sbyte)skills.Count);
            foreach (short skill in skills)
            {
                p.WriteShort(skill);
                p.WriteByte((sbyte)SkillLevel(servant, skill));
            }
            // Only the born servant wears equipment.
            if (born)
            {
                ItemsPart.WriteDbEquip(p, owner);
            }
            else
            {
                p.WriteShort(0);
            }
        }

        // 1023 PlayerExCmd_ADD_PVP_TIME, the arena panel's 10-gem prompt while the day's tries are
        // used up (EPlayerTime_Pvp, set at the last try to the next day's refresh): the gems
        // taken, the timer ended and a try more. Answered with the timer and the tries, then
        // E_Dungeon_Update_Arena; too few gems with E_Dungeon_EnterFail.
        private static bool BuyPvp(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != (sbyte)EPlayerExCmd.PlayerExCmd_ADD_PVP_TIME)
            {
                return false;
            }
            Role role = session.m_role;
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_dungeon);
            if (role.m_gems < PvpTimeGems)
            {
                p.WriteByte((sbyte)eStaticR2CDungeon.E_Dungeon_EnterFail);
                p.WriteByte((sbyte)EToClientMsg.Msg_Err_Gem);
                session.Send(p);
                return true;
            }
            ItemsPart.Consume(session, role, PvpTimeGems);
            ItemsPart.SendGem(session, role);
            SendPvpTime(session, role, 0);
            if (role.m_save[SaveArenaDaily] / ArenaDigit % 10 < 9)
            {
                role.m_save[SaveArenaDaily] += ArenaDigit;
                ItemsPart.SendSaveValue(session, SaveArenaDaily, role.m_save[SaveArenaDaily]);
            }
            p.WriteByte((sbyte)eStaticR2CDungeon.E_Dungeon_Update_Arena);
            session.Send(p);
            return true;
        }

        // eR2C_UPDATE_DOWNTIME_VALUE: the arena tries' timer, when it ends.
        private static void SendPvpTime(Session session, Role role, int end)
        {
            role.m_downTimes[(int)EPlayerTime.EPlayerTime_Pvp] = end;
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_even);
            p.WriteByte((sbyte)eStaticR2CEven.eR2C_UPDATE_DOWNTIME_VALUE);
            p.WriteByte((sbyte)EPlayerTime.EPlayerTime_Pvp);
            p.WriteInt(end);
            session.Send(p);
        }

        // 1123 E_ReqpUpFavourite (IcHeroFriendlyUi.AddFavor): the servant and the favour item the
        // cultivation panel's slot holds. The item is used up for its favour exp; each full need
        // of playlevelup.txt's favour column (the level's row) is a favour level, up to the
        // servant's level and 90, which refuse it. The new level and exp as the servant's
        // attributes, then eR2C_Favor_Ret: the code and, on success, the exp given.
        private static bool Favour(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != (sbyte)EC2G_UpFavourite.E_ReqpUpFavourite)
            {
                return false;
            }
            Role role = session.m_role;
            Servant servant = FindServant(role, packet.ReadInt());
            int itemId = packet.ReadInt();
            Item item = ItemsPart.Bag(role).Find(i => i.m_id == itemId);
            string[] row = item == null ? null : Parts.Table("is_potion").Find(r => r[0] == item.m_typeId.ToString() && r[4] == FavorItem);
            int level = servant == null ? 0 : servant == role.m_born ? role.m_level : servant.m_level;
            EToClientMsg code = servant == null || row == null ? EToClientMsg.Msg_Err_Item
                : servant.m_favor >= MaxFavor ? EToClientMsg.Msg_Err_MaxLvl
                : servant.m_favor >= level ? EToClientMsg.Msg_Err_Lvl : EToClientMsg.Msg_OK;
            CG_CmdPacket p = Parts.NewPacket(CmdNew2Even);
            p.WriteByte((sbyte)eStaticR2CNew2Even.eR2C_Favor_Ret);
            p.WriteByte((sbyte)code);
            if (code == EToClientMsg.Msg_OK)
            {
                if (--item.m_count < 1)
                {
                    role.m_bag.Remove(item);
                }
                ItemsPart.SendBag(session, role);
                int exp = int.Parse(row[8]);
                List<string[]> needs = Parts.Table("playlevelup");
                servant.m_favorExp += exp;
                while (servant.m_favor < Math.Min(level, MaxFavor) && servant.m_favorExp >= int.Parse(needs[servant.m_favor][2]))
                {
                    servant.m_favorExp -= int.Parse(needs[servant.m_favor][2]);
                    servant.m_favor++;
                }
                SendServantAttr(session, servant, AttrFavor, servant.m_favor);
                SendServantAttr(session, servant, AttrFavor + 1, servant.m_favorExp);
                p.WriteInt(exp);
            }
            session.Send(p);
            return true;
        }

        // eS2CSA_UPDATE_PET_ATTR: the servant, the attribute and its value.
        private static void SendServantAttr(Session session, Servant servant, int attr, int value)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_update_attr);
            p.WriteByte((sbyte)eStaticR2CSnapShotType.eS2CSA_UPDATE_PET_ATTR);
            p.WriteInt(servant.m_id);
            p.WriteByte((sbyte)attr);
            p.WriteInt(value);
            session.Send(p);
        }

        // 1112 from an arena fight's map (ChangeToMapServer back to the city, 4): the arena's list
        // and rank now (eR2C_QUERY_PLAYER_INFO_RET, which the panel shows till renewed); the
        // fights part takes the role back.
        private static bool ArenaBack(ArenaState arena, Session session, CG_CmdPacket packet)
        {
            Session login;
            if (packet.ReadSByte() == 4 && arena.m_back.Remove(session.m_role) && arena.m_logins.TryGetValue(session.m_role.m_owner, out login))
            {
                login.Send(ArenaList(arena.m_arena, session.m_role));
            }
            return false;
        }

        // 977 sub 96 (IcZhuHunDisplay.OnClickActivate): the servant's zhuhun a level up for
        // zhuhun_up.txt's debris of its kind (zhaomu.txt's; the born servant 1001-1003 shares
        // 1211-1213's) and copper, both of the display's level, the zhuhun + 1 (0 past the table, as
        // IcAffectManger's getters give), refused by the display's rules: too few debris or copper, a
        // zhuhun as high as the servant's level (or 90). Taken, it succeeds at the zhuhun's row's
        // rate (the panel's shown one), or surely after ten failures. Answered by
        // eR2C_Machinate_Machinate_Ret: the code, the servant, its zhuhun level, whether it rose and
        // the failures.
        private static bool ZhuHun(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != SubZhuHun)
            {
                return false;
            }
            Role role = session.m_role;
            Servant servant = FindServant(role, packet.ReadInt());
            short item = 0;
            short have = 0;
            short type = servant == null ? (short)0 : servant.m_type >= 1001 && servant.m_type <= 1003 ? (short)(servant.m_type + 210) : servant.m_type;
            List<string[]> rows = Parts.Table("zhuhun_up");
            string[] row = servant == null || servant.m_zhuhun >= rows.Count ? null : rows[servant.m_zhuhun];
            string[] need = row == null || servant.m_zhuhun + 1 >= rows.Count ? new[] { "", "0", "0" } : rows[servant.m_zhuhun + 1];
            EToClientMsg code = EToClientMsg.Msg_OK;
            if (servant == null)
            {
                code = EToClientMsg.Msg_Fail;
            }
            else if (row == null)
            {
                code = EToClientMsg.Msg_Err_MaxLvl;
            }
            else if (!s_debrisOf.TryGetValue(type, out item) || !Debris(role).TryGetValue(item, out have) || have < short.Parse(need[1]))
            {
                code = EToClientMsg.Msg_Err_NoDebris;
            }
            else if (role.m_save[SaveGold] < int.Parse(need[2]))
            {
                code = EToClientMsg.Msg_Err_Gold;
            }
            else if (servant.m_zhuhun >= (servant == role.m_born ? role.m_level : servant.m_level))
            {
                code = EToClientMsg.Msg_Err_MaxLvl;
            }
            CG_CmdPacket p = Parts.NewPacket(CmdNew2Even);
            p.WriteByte((sbyte)eStaticR2CNew2Even.eR2C_Machinate_Machinate_Ret);
            p.WriteByte((sbyte)code);
            if (code == EToClientMsg.Msg_OK)
            {
                TakeDebris(session, role, item, short.Parse(need[1]));
                role.m_save[SaveGold] -= int.Parse(need[2]);
                ItemsPart.SendGold(session, role);
                bool up = servant.m_zhuhunFail >= ZhuHunSure || Random.Shared.Next(100) < int.Parse(row[3]);
                servant.m_zhuhun += (short)(up ? 1 : 0);
                servant.m_zhuhunFail = up ? (sbyte)0 : (sbyte)(servant.m_zhuhunFail + 1);
                p.WriteInt(servant.m_id);
                p.WriteByte((sbyte)servant.m_zhuhun);
                p.WriteByte((sbyte)(up ? 1 : 0));
                p.WriteByte(servant.m_zhuhunFail);
            }
            session.Send(p);
            return true;
        }

        // 1013 EPlayerCmd_GiveServantJiang (servant id, helper slot) answered by
        // eD2C_GiveServantJiang_Ret (the servant, the slot), the one that stood there freed; a
        // servant unknown or in the formation, or a slot out of range, is refused unanswered.
        // EPlayerCmd_ChangeServantJiang (slot) takes the slot's helper back:
        // eD2C_GetServantJiang_Ret (the slot).
        private static bool HelpServant(Session session, CG_CmdPacket packet)
        {
            sbyte sub = packet.ReadSByte();
            Role role = session.m_role;
            CG_CmdPacket p = Parts.NewPacket(CmdPetRet);
            if (sub == (sbyte)EPlayerCmd.EPlayerCmd_GiveServantJiang)
            {
                int id = packet.ReadInt();
                sbyte slot = packet.ReadSByte();
                Servant servant = FindServant(role, id);
                if (slot < 0 || slot >= ZhenSlots || servant == null || ZhenSlot(role, id) >= 0)
                {
                    return true;
                }
                role.m_servants.ForEach(s => s.m_help = s.m_help == slot ? (sbyte)-1 : s.m_help);
                servant.m_help = slot;
                p.WriteByte((sbyte)eStaticR2CInteractiveType.eD2C_GiveServantJiang_Ret);
                p.WriteInt(id);
                p.WriteByte(slot);
            }
            else if (sub == (sbyte)EPlayerCmd.EPlayerCmd_ChangeServantJiang)
            {
                sbyte slot = packet.ReadSByte();
                Servant servant = role.m_servants.Find(s => s.m_help == slot);
                if (slot < 0 || servant == null)
                {
                    return true;
                }
                servant.m_help = -1;
                p.WriteByte((sbyte)eStaticR2CInteractiveType.eD2C_GetServantJiang_Ret);
                p.WriteByte(slot);
            }
            else
            {
                return false;
            }
            session.Send(p);
            return true;
        }
    }
}
