// Stand-in game server (not the real one): the servants, the formation, the arena, the tower and the other fights between players.
using System;
using System.Collections.Generic;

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
    }

    public partial class Role
    {
        /// <summary>
        /// The recruited servants (the born servant is written by MapService).
        /// </summary>
        public readonly List<Servant> m_servants = new List<Servant>();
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
        public int m_heroGold;
    }

    public static class HeroesPart
    {
        private const short CmdPet = CmdDefine.c2r_pet_command;      // 1013
        private const short CmdPetRet = CmdDefine.r2c_pet_command;   // 1006
        // CRoleManager.SendAddServant: 1013 sub 32, the servant's type; SendHeroLvlQuality: sub 36,
        // the servant's id.
        private const sbyte SubRecruit = 32;
        private const sbyte SubAdvance = 36;
        // CRoleDefine.MAX_ZHEN_SERVANT.
        private const int ZhenSlots = 3;
        // IcRoleInfo.g_zhaoStarNum[1]: the debris a servant needs, all of start star 1 (roleinfo.txt).
        private const short RecruitDebris = 30;
        // EItemContainer.EIC_DEBRIS.
        private const sbyte ContainerDebris = 7;
        // zhaomu.txt: servant type and its debris item id.
        private static readonly Dictionary<short, short> s_debrisOf = new Dictionary<short, short>
        {
            { 3001, 15001 }, { 3002, 15002 }, { 3003, 15003 },
        };
        private static int s_lastServantId = 1000000;

        public static void Register(Parts parts)
        {
            parts.OnMap(CmdPet, Recruit);
            parts.OnMap(CmdPet, Formation);
            parts.OnMap(CmdPet, Advance);
            parts.OnMapLogin(SendServants);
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

        private static Servant FindServant(Role role, int id)
        {
            return id == role.m_bornServantId ? BornServant(role) : role.m_servants.Find(s => s.m_id == id);
        }

        /// <summary>
        /// The rows of one of the client's tables that the server reads (linked into its folder),
        /// after the count line, split at tabs.
        /// </summary>
        public static List<string[]> Table(string name)
        {
            List<string[]> rows = new List<string[]>();
            string[] lines = System.IO.File.ReadAllLines(System.IO.Path.Combine(AppContext.BaseDirectory, "tables", name));
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length > 0)
                {
                    rows.Add(lines[i].Split('\t'));
                }
            }
            return rows;
        }

        private static Dictionary<short, short> Debris(Role role)
        {
            if (role.m_debris == null)
            {
                role.m_debris = new Dictionary<short, short>();
                foreach (string[] v in Born.Values("debris"))
                {
                    role.m_debris[short.Parse(v[0])] = short.Parse(v[1]);
                }
                foreach (string[] v in Born.Values("herogold"))
                {
                    role.m_heroGold = int.Parse(v[0]);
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
        private static CG_CmdPacket ServantPacket(Role role, Servant servant)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_begin_see);
            p.WriteByte((sbyte)2);
            p.WriteInt(servant.m_id);
            p.WriteShort(servant.m_type);
            p.WriteInt(servant.m_id);
            bool born = servant == role.m_born;
            p.WriteString(born ? role.m_name : string.Empty);
            p.WriteInt(0);                  // exp
            p.WriteShort(born ? role.m_level : servant.m_level);
            p.WriteByte((sbyte)(born ? 1 : 2)); // phyle: a player's or a servant's
            p.WriteShort(servant.m_quality);
            p.WriteShort(servant.m_star);
            p.WriteShort(0);                // favour level
            p.WriteInt(0);                  // favour exp
            p.WriteShort(0);                // zhuhun level
            p.WriteByte(ZhenSlot(role, servant.m_id));
            p.WriteByte((sbyte)-1);         // helper slot: none
            p.WriteInt(0);                  // day state
            p.WriteByte((sbyte)100);        // expedition hp percentage
            p.WriteByte((sbyte)0);          // zhuhun failures
            p.WriteByte((sbyte)0);          // skills
            for (int i = 0; i < 9; i++)
            {
                p.WriteInt(0);              // no equipment
            }
            for (int i = 0; i < 9 * 4; i++)
            {
                p.WriteShort(0);            // gem slot unopened
                p.WriteByte((sbyte)0);
            }
            return p;
        }

        // 1013 sub 32: the servant is added and its debris taken; refused (nothing sent, as the
        // client only asks when IsCanRecruit) when the role has it already or too little debris.
        private static bool Recruit(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != SubRecruit)
            {
                return false;
            }
            Role role = session.m_role;
            short type = packet.ReadShort();
            short item;
            short have;
            if (!s_debrisOf.TryGetValue(type, out item) || role.m_servants.Exists(s => s.m_type == type)
                || !Debris(role).TryGetValue(item, out have) || have < RecruitDebris)
            {
                return true;
            }
            have -= RecruitDebris;
            role.m_debris[item] = have;
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_add_item);
            p.WriteByte(ContainerDebris);
            p.WriteShort(item);
            p.WriteShort(have);
            session.Send(p);

            Servant servant = new Servant { m_id = ++s_lastServantId, m_type = type };
            role.m_servants.Add(servant);
            session.Send(ServantPacket(role, servant));
            return true;
        }

        // 1013 sub 36: the servant's quality goes up one for rolequality.txt's money of its
        // quality, refused with Msg_Err_Gold without it. eD2C_Jinjie_Ret carries the result, the
        // id and the new quality (IcHeroAdvanceUi.AdvanceReturn); the servant is seen again with it.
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
            List<string[]> rows = Table("rolequality.txt");
            int cost = servant.m_quality + 1 < rows.Count ? int.Parse(rows[servant.m_quality][6]) : int.MaxValue;
            CG_CmdPacket p = Parts.NewPacket(CmdPetRet);
            p.WriteByte((sbyte)eStaticR2CInteractiveType.eD2C_Jinjie_Ret);
            if (role.m_heroGold < cost)
            {
                p.WriteByte((sbyte)EToClientMsg.Msg_Err_Gold);
                session.Send(p);
                return true;
            }
            role.m_heroGold -= cost;
            servant.m_quality++;
            p.WriteByte((sbyte)EToClientMsg.Msg_OK);
            p.WriteInt(servant.m_id);
            p.WriteByte((sbyte)servant.m_quality);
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
    }
}
