// Stand-in game server (not the real one): the roles' own state beyond the login: save values, money, position, seeing each other.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
    public partial class Role
    {
        // ESaveAttrType.ESaveType_Max, eVarPlayer.eVP_MaxLen and EPlayerTime.EPlayerTime_Max: the
        // counts that IcPlayer reads in one message.
        public const int SaveCount = 48;
        public const int VarCount = 48;
        public const int DownTimeCount = 8;

        public int m_exp;
        /// <summary>
        /// Gems, the money that IcPlayer keeps as its VIP money.
        /// </summary>
        public int m_gems = RolesPart.BornInt("gems");
        public sbyte m_vipLevel;
        /// <summary>
        /// The save values by their ESaveAttrType index: copper 0, stamina 1, honour 15, endurance
        /// 17, war exploit 23, and the daily counters (8, 9, 35, one digit each).
        /// </summary>
        public int[] m_save = RolesPart.BornSave();
        public int[] m_vars = new int[VarCount];
        public int[] m_downTimes = new int[DownTimeCount];
        /// <summary>
        /// The day that the daily counters were last given, and when the role was made.
        /// </summary>
        public DateTime m_day = DateTime.Today;
        public int m_bornTime = RolesPart.Now();
        /// <summary>
        /// When the fight's quick heal may be used again.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public int m_hpSkillEnd;
    }

    public static class RolesPart
    {
        private const short CmdAttr = CmdDefine.r2c_update_attr;
        private const short CmdEven = CmdDefine.r2c_even;
        private const short CmdVip = CmdDefine.r2c_vip;
        private const short CmdBeginSee = CmdDefine.r2c_begin_see;
        private const short CmdEndSee = CmdDefine.r2c_end_see;
        // EEquipPart.EEQUIPPART_COUNT (eEquipType.Total): the looks that IcRole.ReadShow reads.
        private const int ShowParts = 7;
        // IcRole.SendServerMoveTo: the move request, x and z in server units.
        private const short CmdMove = (short)CS_Command.CMD_CS_VISIT;
        // The 7-day activity runs for the first 7 days of the role.
        private const int SevenDays = 7 * 24 * 3600;
        // IcFightSkillHp.ResetAddHpTime: the quick heal's cool-down.
        private const int HpSkillSeconds = 30;

        private static Dictionary<int, short[]> s_bornPoints;

        public static void Register(Parts parts)
        {
            parts.OnMapLogin(SendState);
            parts.OnMap(CmdMove, (session, packet) => Move(parts.World, session, packet));
            parts.OnMap((short)G2C_MSG.G2C_MSG_PLAYER_ACTION, UseHpSkill);
        }

        public static int Now()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public static int SevenDayEnd(Role role)
        {
            return role.m_bornTime + SevenDays;
        }

        public static int BornInt(string key)
        {
            List<string[]> values = Born.Values(key);
            return values.Count > 0 ? int.Parse(values[0][0]) : 0;
        }

        // born.txt's "save INDEX VALUE" and "day INDEX VALUE" (the daily counters) lines.
        public static int[] BornSave()
        {
            int[] save = new int[Role.SaveCount];
            foreach (string key in new string[] { "save", "day" })
            {
                foreach (string[] line in Born.Values(key))
                {
                    save[int.Parse(line[0])] = int.Parse(line[1]);
                }
            }
            return save;
        }

        /// <summary>
        /// The born point of the map in server units (half a world unit), from the client's
        /// mapPoint table: the point with id 0, bornpoint0.
        /// </summary>
        public static short[] BornPoint(short mapId)
        {
            if (s_bornPoints == null)
            {
                Dictionary<int, short[]> points = new Dictionary<int, short[]>();
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "mapPoint.txt"))))
                {
                    foreach (JsonElement entry in doc.RootElement.GetProperty("vector").EnumerateArray())
                    {
                        foreach (JsonProperty map in entry.GetProperty("point").EnumerateObject())
                        {
                            foreach (JsonElement point in map.Value.EnumerateArray())
                            {
                                if (point.GetProperty("pointId").GetInt32() == 0)
                                {
                                    JsonElement v = point.GetProperty("pointV3");
                                    points[int.Parse(map.Name)] = new short[] { (short)(v.GetProperty("x").GetDouble() * 2), (short)(v.GetProperty("z").GetDouble() * 2) };
                                }
                            }
                        }
                    }
                }
                s_bornPoints = points;
            }
            short[] found;
            return s_bornPoints.TryGetValue(mapId, out found) ? found : new short[2];
        }

        // The role's state, each through the client's own handler: the save values, the level's
        // attributes, the player variables, the timers and the gems.
        private static void SendState(Session session, Role role)
        {
            if (role.m_day != DateTime.Today)
            {
                foreach (string[] line in Born.Values("day"))
                {
                    role.m_save[int.Parse(line[0])] = int.Parse(line[1]);
                }
                role.m_day = DateTime.Today;
            }

            SendSave(session, role);
            SendLevel(session, role);

            // net_r2c_even, eR2C_SAVE_VALUE: the player variables.
            CG_CmdPacket p = Parts.NewPacket(CmdEven);
            p.WriteByte((sbyte)eStaticR2CEven.eR2C_SAVE_VALUE);
            foreach (int value in role.m_vars)
            {
                p.WriteInt(value);
            }
            session.Send(p);

            // eR2C_UPDATE_DOWNTIME_VALUE with index -1: every timer.
            p = Parts.NewPacket(CmdEven);
            p.WriteByte((sbyte)eStaticR2CEven.eR2C_UPDATE_DOWNTIME_VALUE);
            p.WriteByte((sbyte)-1);
            foreach (int value in role.m_downTimes)
            {
                p.WriteInt(value);
            }
            session.Send(p);

            // net_r2c_vip, eR2C_UD_VipMoney: the gems, and the first-charge state.
            p = Parts.NewPacket(CmdVip);
            p.WriteByte((sbyte)eStaticR2CVip.eR2C_UD_VipMoney);
            p.WriteInt(role.m_gems);
            p.WriteInt(0);
            session.Send(p);
        }

        // net_r2c_update_attr, eS2CSA_UpdateExAttr: the save values.
        public static void SendSave(Session session, Role role)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdAttr);
            p.WriteByte((sbyte)eStaticR2CSnapShotType.eS2CSA_UpdateExAttr);
            foreach (int value in role.m_save)
            {
                p.WriteInt(value);
            }
            session.Send(p);
        }

        /// <summary>
        /// eS2CSA_UpdarteLevel: hit points, level, exp, phyle (a player's) and title.
        /// </summary>
        public static void SendLevel(Session session, Role role)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdAttr);
            p.WriteByte((sbyte)eStaticR2CSnapShotType.eS2CSA_UpdarteLevel);
            p.WriteInt(role.Hp());
            p.WriteShort(role.m_level);
            p.WriteInt(role.m_exp);
            p.WriteByte((sbyte)1);
            p.WriteShort(0);
            session.Send(p);
        }

        /// <summary>
        /// The role enters its map: it and the roles online there see each other.
        /// </summary>
        public static void Enter(World world, Session session)
        {
            session.m_role.m_awayMap = 0;
            See(world, session);
            world.m_online.Add(session);
        }

        /// <summary>
        /// The role and the others online in its map see each other: at the map login, back from a
        /// fight and in the crystal's map.
        /// </summary>
        public static void See(World world, Session session)
        {
            foreach (Session other in world.m_online)
            {
                if (other != session && OneMap(other.m_role, session.m_role))
                {
                    other.Send(BeginSee(session.m_role));
                    session.Send(BeginSee(other.m_role));
                }
            }
        }

        /// <summary>
        /// The connection ended: the others in the map see the role go (RecvEndSee, 1: a role).
        /// </summary>
        public static void Leave(World world, Session session)
        {
           
            if (!world.m_online.Remove(session))
            {
                return;
            }
            foreach (Session other in world.m_online)
            {
                if (other.m_role.m_mapId == session.m_role.m_mapId)
                {
                    other.Send(EndSee(session.m_role));
                }
            }
        }

        /// <summary>
        /// The role leaves its city for a stage, the expedition's, a boss's or the crystal's map: the others who see it there see it go, as at its
        /// connection's end, so that its return is a new sighting.
        /// </summary>
        public static void LeaveCity(World world, Session session)
        {
            foreach (Session other in world.m_online)
            {
                if (other != session && OneMap(other.m_role, session.m_role))
                {
                    other.Send(EndSee(session.m_role));
                }
            }
        }

        // RecvEndSee, 1: a role.
        private static CG_CmdPacket EndSee(Role role)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdEndSee);
            p.WriteByte((sbyte)1);
            p.WriteInt(role.m_dataId);
            return p;
        }

        // RecvBeginSee, 1: a role, its type, CBaseCreature.ReadSeeInfo (where it stands, phyle,
        // most hit points, no optional fields, states or buffs), then IcRole.ReadPlayerSeeInfo:
        // its metier (the type's index from 1: warrior 1, archer 2, mage 3), sex, name, no
        // equipment shown, and the top mask (ETopMask): its guild and the title it wears.
        internal static CG_CmdPacket BeginSee(Role role)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdBeginSee);
            p.WriteByte((sbyte)1);
            p.WriteInt(role.m_dataId);
            p.WriteShort(role.m_typeId);
            p.WriteShort(role.m_x);
            p.WriteShort(role.m_z);
            p.WriteByte((sbyte)1);
            p.WriteInt(role.Hp());
            p.WriteByte((sbyte)0);
            p.WriteInt(0);
            p.WriteByte((sbyte)0);
            p.WriteByte((sbyte)0);
            p.WriteByte((sbyte)1);
            p.WriteInt(role.m_dataId);
            p.WriteShort((short)(role.m_typeId - Role.PlayerTypeBase + 1));
            p.WriteByte((sbyte)0);
            p.WriteString(role.m_name);
            for (int i = 0; i < ShowParts; i++)
            {
                p.WriteShort(0);
                p.WriteByte((sbyte)0);
            }
            p.WriteByte((sbyte)((role.m_guild != null ? ETopMask.GUILD : 0) | (role.m_title != 0 ? ETopMask.CHENGHAO : 0)));
            if (role.m_guild != null)
            {
                p.WriteInt(role.m_guild.m_id);
                p.WriteString(role.m_guild.m_name);
            }
            if (role.m_title != 0)
            {
                p.WriteShort(role.m_title);
                // Its quality, which the reader only skips.
                p.WriteByte((sbyte)0);
            }
            return p;
        }

        // Whether the two roles are in one map, where they see each other and each other's moves:
        // the city, the same boss (a team's own) or the crystal's map; a role in a stage is alone.
        internal static bool OneMap(Role a, Role b)
        {
            return a.m_mapId == b.m_mapId && a.m_boss == b.m_boss && a.m_awayMap == b.m_awayMap && a.m_awayMap >= 0;
        }

        // The role goes where it asked; the others in its map see the move.
        private static bool Move(World world, Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            short x = packet.ReadShort();
            short z = packet.ReadShort();
            short fromX = role.m_x;
            short fromZ = role.m_z;
            role.m_x = x;
            role.m_z = z;
            foreach (Session other in world.m_online)
            {
                if (other != session && OneMap(other.m_role, role))
                {
                    // net_r2c_snapshot: the viewer's own role, then the mover (IcRole.ReadSnapShot:
                    // hit points, no optional fields, where it stands and where it goes).
                    CG_CmdPacket p = MapService.Snapshot(other.m_role, 1);
                    p.WriteInt(role.m_dataId);
                    p.WriteInt(role.Hp());
                    p.WriteByte((sbyte)0);
                    p.WriteShort(fromX);
                    p.WriteShort(fromZ);
                    p.WriteShort(x);
                    p.WriteShort(z);
                    other.Send(p);
                }
            }
            return true;
        }

        // G2C_MSG_PLAYER_ACTION EPA_USE_ITEM, the fight's quick heal (IcFightSkillHp): once in its
        // 30 s while the role lives: its own servant's max hit points x IcFightSkillHp.GetSkillHpRate's share
        // for the VIP level. Answered on r2c_lifeskill eTGSC_HEROTEACH_TIME with the hit points,
        // which make up for the world boss's strikes in its map (its snapshot to all in the map shows the new ones).
        private static bool UseHpSkill(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != (sbyte)E_PLAYER_ACTION.EPA_USE_ITEM)
            {
                return false;
            }
            Role role = session.m_role;
            if (Now() < role.m_hpSkillEnd || role.m_dead)
            {
                return true;
            }
            role.m_hpSkillEnd = Now() + HpSkillSeconds;
            int rate = role.m_vipLevel >= 10 ? 30 : role.m_vipLevel >= 5 ? 20 : 15;
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_lifeskill);
            p.WriteByte((sbyte)eStaticR2CLifeSkill.eTGSC_HEROTEACH_TIME);
            int heal = SocialPart.LookAttrs(role)[0] * rate / 100;
            p.WriteInt(heal);
            session.Send(p);
            if (role.m_hpLost > 0 && role.m_boss != null && role.m_struckBy == role.m_boss)
            {
                role.m_hpLost = Math.Max(0, role.m_hpLost - heal);
                WorldBoss.InMap(role.m_boss).ForEach(s => s.Send(WorldBoss.BossSnapshot(s.m_role, role.m_boss, role)));
            }
            return true;
        }
    }
}
