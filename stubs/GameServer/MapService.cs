// Stand-in game server (not the real one): the map server's commands.
using System;
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// The map server: the login that the login server handed over (1001), answered with the
    /// main role's data, the server time, the role's born servant and the snapshot that places
    /// it in its map.
    /// </summary>
    public class MapService
    {
        private const short CmdLogin = CmdDefine.c2r_login;         // 1001, answered on r2c_login_ret (1001)
        private const short CmdSnapshot = CmdDefine.r2c_snapshot;
        private const short CmdBeginSee = CmdDefine.r2c_begin_see;
        private const short CmdEven = CmdDefine.r2c_even;
        // IcFightManager.RecvBeginSee: 2 is one of the main role's servants.
        private const sbyte SeeServant = 2;

        private readonly Accounts m_accounts;
        private readonly Parts m_parts;
        private readonly CG_CmdPacket m_reply = new CG_CmdPacket();

        public MapService(Parts parts)
        {
            m_parts = parts;
            m_accounts = parts.World.m_accounts;
            m_reply.SetSize(CG_CmdPacket.MAX_CMD_PACKET_SIZE);
        }

        public void OnCommand(Session session, short cmd, CG_CmdPacket packet)
        {
            if (cmd != CmdLogin)
            {
                if (session.m_role != null)
                {
                    m_parts.Dispatch(false, session, cmd, packet);
                }
                return;
            }
            lock (m_reply)
            {
                // CMapNet.Login: data id, account name, the login's token, 0, role name.
                int dataId = packet.ReadInt();
                string accountName = packet.ReadString();
                int token = packet.ReadInt();
                Role role = m_accounts.FindRole(dataId, accountName, token);

                m_reply.BeginWrite();
                m_reply.WriteShort(CmdLogin);
                if (role == null)
                {
                    m_reply.WriteByte((sbyte)eStaticR2CLogin.eError_Login_Pwd);
                    session.Send(m_reply);
                    session.Close();
                    return;
                }
                // IcPlayer.ReadMainRoleInitInfo, after the mark short (0: the role's own map).
                m_reply.WriteByte((sbyte)eStaticR2CLogin.eLOGIN_OK);
                m_reply.WriteShort(0);
                m_reply.WriteInt(role.m_dataId);
                m_reply.WriteShort(role.m_typeId);
                m_reply.WriteInt(role.m_dataId);
                m_reply.WriteShort(role.m_x);
                m_reply.WriteShort(role.m_z);
                m_reply.WriteShort(role.m_level);
                m_reply.WriteString(role.m_name);
                m_reply.WriteByte(role.m_vipLevel);
                m_reply.WriteInt(role.m_bornServantId);
                m_reply.WriteByte((sbyte)0);    // weapon
                m_reply.WriteShort(role.m_mapId);
                ItemsPart.WriteOnlineGift(m_reply, role);
                m_reply.WriteString(string.Empty);  // promotion id
                m_reply.WriteByte((sbyte)0);    // invited
                m_reply.WriteInt(0);            // activity award time
                m_reply.WriteInt(RolesPart.SevenDayEnd(role));
                session.Send(m_reply);

                // eLogin_ReplaceServant: the role's map, no dungeon to leave. A later map login of the client's
                // session (a reconnection) keeps the map it holds and the servants that come next.
                m_reply.BeginWrite();
                m_reply.WriteShort(CmdLogin);
                m_reply.WriteByte((sbyte)eStaticR2CLogin.eLogin_ReplaceServant);
                m_reply.WriteShort(role.m_mapId);
                m_reply.WriteShort(0);
                session.Send(m_reply);

                // net_r2c_even, eR2C_ServerTime: seconds since 1970 (UTC).
                m_reply.BeginWrite();
                m_reply.WriteShort(CmdEven);
                m_reply.WriteByte((sbyte)eStaticR2CEven.eR2C_ServerTime);
                m_reply.WriteInt((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
                session.Send(m_reply);

                WriteBornServant(role);
                session.Send(m_reply);
                session.m_role = role;
                lock (m_parts.World)
                {
                    m_parts.MapLogin(session, role);
                }

                session.Send(Snapshot(role, 0));

                // net_r2c_even, eR2C_LOGIN_INIT: the login is complete.
                m_reply.BeginWrite();
                m_reply.WriteShort(CmdEven);
                m_reply.WriteByte((sbyte)eStaticR2CEven.eR2C_LOGIN_INIT);
                session.Send(m_reply);
                lock (m_parts.World)
                {
                    RolesPart.Enter(m_parts.World, session);
                }
            }
        }

        /// <summary>
        /// net_r2c_snapshot: the viewer's own role (hit points, less what it lost to a boss, money and position), then the
        /// count of the other roles that the caller writes after it.
        /// </summary>
        public static CG_CmdPacket Snapshot(Role viewer, short others, int hpLost = 0)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdSnapshot);
            p.WriteInt(viewer.m_dataId);
            p.WriteInt(viewer.Hp() - hpLost);
            p.WriteInt(viewer.m_gems);
            p.WriteShort(viewer.m_x);
            p.WriteShort(viewer.m_z);
            p.WriteShort(others);
            return p;
        }

        /// <summary>
        /// The map connection ended: the role leaves its map, its boss fight or the crystal's map,
        /// and its team, and is no longer online.
        /// </summary>
        public void OnClose(Session session)
        {
            lock (m_parts.World)
            {
                RolesPart.Leave(m_parts.World, session);
                WorldBoss.Leave(session.m_role);
                TasksPart.LeaveCrystal(session.m_role);
                SocialPart.MapClosed(m_parts.World, session);
            }
        }

        // RecvBeginSee's servant: object id, type, data id (the login's born servant, so the
        // client makes it the born servant), then CBaseCreature.ReadServantAddInfo. It has the
        // role's own type and level, stands in formation slot 0 and knows its type's born
        // skills; its equipment and gems are the items part's.
        private void WriteBornServant(Role role)
        {
            m_reply.BeginWrite();
            m_reply.WriteShort(CmdBeginSee);
            m_reply.WriteByte(SeeServant);
            m_reply.WriteInt(role.m_bornServantId);
            m_reply.WriteShort(role.m_typeId);
            m_reply.WriteInt(role.m_bornServantId);
            m_reply.WriteString(role.m_name);
            m_reply.WriteInt(role.m_exp);
            m_reply.WriteShort(role.m_level);
            m_reply.WriteByte((sbyte)1);    // phyle: a player's
            m_reply.WriteShort(HeroesPart.BornServant(role).m_quality);
            m_reply.WriteShort(HeroesPart.BornServant(role).m_star);
            m_reply.WriteShort(0);          // favour level
            m_reply.WriteInt(0);            // favour exp
            m_reply.WriteShort(HeroesPart.BornServant(role).m_zhuhun);
            m_reply.WriteByte(HeroesPart.ZhenSlot(role, role.m_bornServantId));    // formation slot
            m_reply.WriteByte((sbyte)-1);   // helper slot: none
            m_reply.WriteInt(0);            // day state
            m_reply.WriteByte((sbyte)100);  // expedition hp percentage
            m_reply.WriteByte(HeroesPart.BornServant(role).m_zhuhunFail);
            List<short> skills = FightsPart.BornSkills(role.m_typeId);
            m_reply.WriteByte((sbyte)skills.Count);     // skills: id, level
            foreach (short skill in skills)
            {
                m_reply.WriteShort(skill);
                m_reply.WriteByte((sbyte)HeroesPart.SkillLevel(HeroesPart.BornServant(role), skill));
            }
            ItemsPart.WriteEquip(m_reply, role);
            ItemsPart.WriteGemSlots(m_reply, role);
        }
    }
}
