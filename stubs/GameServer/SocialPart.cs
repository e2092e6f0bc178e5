// Stand-in game server (not the real one): friends, chat, guild, team, ranking and looking at a player, on the login connection.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Role
    {
        public readonly List<Role> m_friends = new List<Role>();
    }

    /// <summary>
    /// The social state of one server: the login connection of each account, the role that each
    /// account plays, and the roles that entered a map, by which requests find a role by name or id.
    /// </summary>
    public class SocialPart
    {
        private const short CmdFriend = 1090;       // IcSocialityData's requests
        private const short CmdFriendRet = 1104;    // net_l2c_friend_command
        private const short CmdChat = CmdDefine.c2r_chat;
        private const short Online = 1;

        private static readonly Dictionary<World, SocialPart> s_parts = new Dictionary<World, SocialPart>();

        private readonly Dictionary<Account, Session> m_logins = new Dictionary<Account, Session>();
        private readonly Dictionary<Account, Role> m_playing = new Dictionary<Account, Role>();
        private readonly List<Role> m_roles = new List<Role>();

        public static void Register(Parts parts)
        {
            SocialPart social = new SocialPart();
            lock (s_parts)
            {
                s_parts[parts.World] = social;
            }
            parts.OnMapLogin(social.MapLogin);
            parts.OnLogin(CmdFriend, social.Friend);
            parts.OnMap(CmdChat, social.Chat);
        }

        /// <summary>
        /// The account's login connection, where the social replies and pushes go.
        /// </summary>
        public static void LoggedIn(World world, Session session)
        {
            lock (world)
            {
                s_parts[world].m_logins[session.m_account] = session;
            }
        }

        private void MapLogin(Session session, Role role)
        {
            m_playing[role.m_owner] = role;
            if (!m_roles.Contains(role))
            {
                m_roles.Add(role);
            }
            // The friend list, ReceFriendData case 2: stamina given and taken today, then the friends.
            CG_CmdPacket p = Parts.NewPacket(CmdFriendRet);
            p.WriteByte((sbyte)2);
            p.WriteByte((sbyte)0);
            p.WriteByte((sbyte)0);
            p.WriteByte((sbyte)role.m_friends.Count);
            foreach (Role friend in role.m_friends)
            {
                WriteFriend(p, friend);
            }
            Push(role, p);
        }

        // 1090: the sub-code, then its fields (IcSocialityData, IcSocialityPanelManage).
        private bool Friend(Session session, CG_CmdPacket packet)
        {
            Role me = Playing(session);
            if (me == null)
            {
                return false;
            }
            sbyte sub = packet.ReadSByte();
            switch (sub)
            {
                case 63:    // search by name: the role found, or an id of 0 and "no such player"
                    {
                        Role found = FindRole(packet.ReadString());
                        CG_CmdPacket p = Parts.NewPacket(CmdFriendRet);
                        p.WriteByte(sub);
                        if (found != null)
                        {
                            WriteFriend(p, found);
                        }
                        else
                        {
                            p.WriteInt(0);
                        }
                        session.Send(p);
                        if (found == null)
                        {
                            session.Send(Sub(13));
                        }
                    }
                    return true;
                case 62:    // recommended: the other roles that are not friends yet, ended by an id of 0
                    {
                        CG_CmdPacket p = Parts.NewPacket(CmdFriendRet);
                        p.WriteByte(sub);
                        int count = 0;
                        foreach (Role role in m_roles)
                        {
                            if (role != me && !me.m_friends.Contains(role) && count++ < 50)
                            {
                                WriteFriend(p, role);
                            }
                        }
                        p.WriteInt(0);
                        session.Send(p);
                    }
                    return true;
                case 5:     // a friend request, by id, or by name after the message
                    {
                        int id = packet.ReadInt();
                        string info = packet.ReadString();
                        Role target = id > 0 ? FindRole(id) : FindRole(packet.ReadString());
                        if (target == null || target == me)
                        {
                            session.Send(Sub(56));
                            return true;
                        }
                        if (me.m_friends.Contains(target))
                        {
                            return true;
                        }
                        // DoMsg(5): the asker's id and name, the message, the time.
                        CG_CmdPacket p = Parts.NewPacket(CmdFriendRet);
                        p.WriteByte(sub);
                        p.WriteInt(me.m_dataId);
                        p.WriteString(me.m_name);
                        p.WriteString(info);
                        p.WriteInt(Now());
                        Push(target, p);
                    }
                    return true;
                case 7:     // the request agreed: both lists change
                case 8:     // refused: the asker is told
                    {
                        Role asker = FindRole(packet.ReadInt());
                        if (asker == null)
                        {
                            session.Send(Sub(56));
                            return true;
                        }
                        if (sub == 8)
                        {
                            CG_CmdPacket refused = Sub(8);
                            refused.WriteString(me.m_name);
                            Push(asker, refused);
                            return true;
                        }
                        if (!me.m_friends.Contains(asker))
                        {
                            me.m_friends.Add(asker);
                            asker.m_friends.Add(me);
                        }
                        CG_CmdPacket p = Sub(7);
                        WriteFriend(p, asker);
                        session.Send(p);
                        p = Sub(7);
                        WriteFriend(p, me);
                        Push(asker, p);
                    }
                    return true;
                case 11:    // deleted on both sides
                    {
                        Role friend = FindRole(packet.ReadInt());
                        if (friend == null || !me.m_friends.Remove(friend))
                        {
                            session.Send(Sub(27));
                            return true;
                        }
                        friend.m_friends.Remove(me);
                        CG_CmdPacket p = Sub(11);
                        p.WriteInt(friend.m_dataId);
                        session.Send(p);
                        p = Sub(11);
                        p.WriteInt(me.m_dataId);
                        Push(friend, p);
                    }
                    return true;
            }
            return false;
        }

        // 999 on the map connection (IcChatUIData): channel, text, the linked items, the whisper's
        // target. Relayed as 999 on the login connection to the roles the channel reaches.
        private bool Chat(Session session, CG_CmdPacket packet)
        {
            Role me = session.m_role;
            sbyte channel = packet.ReadSByte();
            string msg = packet.ReadString();
            sbyte items = packet.ReadSByte();
            for (int i = 0; i < items; i++)
            {
                packet.ReadLong64();
            }
            string target = packet.ReadString();
            List<Role> to = new List<Role>();
            switch ((EMChatChannel)channel)
            {
                case EMChatChannel.C_Channel_World:
                    to.AddRange(m_roles);
                    break;
                case EMChatChannel.C_Channel_Whisper:
                    {
                        Role whispered = FindRole(target);
                        if (whispered == null || !IsOnline(whispered))
                        {
                            CG_CmdPacket none = Sub(13);
                            Push(me, none);
                            return true;
                        }
                        to.Add(me);
                        to.Add(whispered);
                    }
                    break;
                default:
                    return false;
            }
            // SetChatInfo: channel, sender, target, vip level, time, text.
            CG_CmdPacket p = Parts.NewPacket(CmdChat);
            p.WriteByte(channel);
            p.WriteString(me.m_name);
            p.WriteString(target);
            p.WriteByte((sbyte)0);
            p.WriteInt(Now());
            p.WriteString(msg);
            foreach (Role role in to)
            {
                Push(role, p);
            }
            return true;
        }

        // IcFriendData.ReadCmd: id, type, line, level, power, name, guild name, state.
        private void WriteFriend(CG_CmdPacket p, Role role)
        {
            p.WriteInt(role.m_dataId);
            p.WriteShort(role.m_typeId);
            p.WriteByte((sbyte)(IsOnline(role) ? Online : 0));
            p.WriteShort(role.m_level);
            p.WriteInt(0);
            p.WriteString(role.m_name);
            p.WriteString(string.Empty);
            p.WriteShort(0);
        }

        private static CG_CmdPacket Sub(sbyte sub)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdFriendRet);
            p.WriteByte(sub);
            return p;
        }

        private static int Now()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        private Role Playing(Session login)
        {
            Role role;
            return login.m_account != null && m_playing.TryGetValue(login.m_account, out role) ? role : null;
        }

        private Role FindRole(string name)
        {
            return m_roles.Find(r => r.m_name == name);
        }

        private Role FindRole(int dataId)
        {
            return m_roles.Find(r => r.m_dataId == dataId);
        }

        private bool IsOnline(Role role)
        {
            Role playing;
            return m_logins.ContainsKey(role.m_owner) && m_playing.TryGetValue(role.m_owner, out playing) && playing == role;
        }

        /// <summary>
        /// Sends to the role's login connection while it plays the role; a closed one is forgotten.
        /// </summary>
        private void Push(Role role, CG_CmdPacket p)
        {
            Session login;
            if (!IsOnline(role) || !m_logins.TryGetValue(role.m_owner, out login))
            {
                return;
            }
            try
            {
                login.Send(p);
            }
            catch (Exception e) when (e is System.Net.Sockets.SocketException || e is ObjectDisposedException)
            {
                m_logins.Remove(role.m_owner);
            }
        }
    }
}
