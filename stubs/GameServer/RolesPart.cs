// Stand-in game server (not the real one): the roles' own state beyond the login: save values, money, position, seeing each other.
using System;
using System.Collections.Generic;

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
        public readonly int[] m_save = RolesPart.BornSave();
        public readonly int[] m_vars = new int[VarCount];
        public readonly int[] m_downTimes = new int[DownTimeCount];
        /// <summary>
        /// The day that the daily counters were last given, and when the role was made.
        /// </summary>
        public DateTime m_day = DateTime.Today;
        public readonly int m_bornTime = RolesPart.Now();
        /// <summary>
        /// When the role's online time for the online gift started (its map login), and the
        /// gifts taken.
        /// </summary>
        public int m_onlineSince;
        public sbyte m_onlineGift;
    }

    public static class RolesPart
    {
        private const short CmdAttr = CmdDefine.r2c_update_attr;
        private const short CmdEven = CmdDefine.r2c_even;
        private const short CmdVip = CmdDefine.r2c_vip;
        // The 7-day activity runs for the first 7 days of the role.
        private const int SevenDays = 7 * 24 * 3600;

        public static void Register(Parts parts)
        {
            parts.OnMapLogin(SendState);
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

            // net_r2c_update_attr, eS2CSA_UpdateExAttr: the save values.
            CG_CmdPacket p = Parts.NewPacket(CmdAttr);
            p.WriteByte((sbyte)eStaticR2CSnapShotType.eS2CSA_UpdateExAttr);
            foreach (int value in role.m_save)
            {
                p.WriteInt(value);
            }
            session.Send(p);

            // eS2CSA_UpdarteLevel: hit points, level, exp, phyle (a player's) and title.
            p = Parts.NewPacket(CmdAttr);
            p.WriteByte((sbyte)eStaticR2CSnapShotType.eS2CSA_UpdarteLevel);
            p.WriteInt(role.m_hp);
            p.WriteShort(role.m_level);
            p.WriteInt(role.m_exp);
            p.WriteByte((sbyte)1);
            p.WriteShort(0);
            session.Send(p);

            // net_r2c_even, eR2C_SAVE_VALUE: the player variables.
            p = Parts.NewPacket(CmdEven);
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
    }
}
