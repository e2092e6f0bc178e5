// Stand-in game server (not the real one): friends, chat, guild, team, ranking and looking at a player, on the login connection.
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace GameServer
{
    public partial class Role
    {
        public List<Role> m_friends = new List<Role>();
        /// <summary>
        /// Friend notices (ReceFriendData's DoMsg) kept while the role is away, each a packet's
        /// type and fields.
        /// </summary>
        public List<byte[]> m_friendMsgs = new List<byte[]>();
        /// <summary>
        /// The blacklist (a friend on it stays a friend till it leaves it); the friends given stamina
        /// and the gifts claimed on the day counted, and the friends whose gifts wait to be claimed.
        /// </summary>
        public List<Role> m_blacklist = new List<Role>();
        public List<Role> m_tiLiGiven = new List<Role>();
        public int m_tiLiTaken;
        public DateTime m_tiLiDay;
        public List<Role> m_tiLiGifts = new List<Role>();
        public Guild m_guild;
        public sbyte m_guildRank;
        /// <summary>
        /// The role's contribution to its guild.
        /// </summary>
        public int m_guildContribution;
        [JsonIgnore]
        public Team m_team;
        /// <summary>
        /// The guild that invited the role (LookYaoQingAddGuild) and who, till it joins one.
        /// </summary>
        [JsonIgnore]
        public Guild m_invitedTo;
        [JsonIgnore]
        public Role m_inviter;
    }

    /// <summary>
    /// A friend team for a boss (IcTeamManager's CBigBossFriend): three slots, the maker in the first.
    /// </summary>
    public class Team
    {
        public int m_id;
        public short m_bossId;
        public readonly Role[] m_slots = new Role[3];
        /// <summary>
        /// Locked by its maker's start (nobody joins or leaves): the seconds left before the fight.
        /// </summary>
        public int m_countdown = -1;
        /// <summary>
        /// Made by a quick match (SendAddBigBoss), which others' quick matches for its boss join.
        /// </summary>
        public bool m_quick;

        public IEnumerable<Role> Members
        {
            get { return Array.FindAll(m_slots, r => r != null); }
        }
    }

    /// <summary>
    /// A guild: its name, motto, notice (its post), flag, level and experience, members and the
    /// roles that asked to join.
    /// </summary>
    public class Guild
    {
        /// <summary>
        /// The ranks of power.txt's rows: outside a guild 0, a member 1, the leader 3.
        /// </summary>
        public const sbyte None = 0;
        public const sbyte Member = 1;
        public const sbyte Leader = 3;

        public int m_id;
        public string m_name;
        public string m_motto;
        public string m_notice = string.Empty;
        public sbyte m_flag;
        public int m_level = 1;
        public int m_exp;
        public Role m_leader;
        public List<Role> m_members = new List<Role>();
        public List<Role> m_applicants = new List<Role>();
        /// <summary>
        /// The guild's log (LookGuildRiZhi): each entry's time and text, the last ones kept.
        /// </summary>
        public List<int> m_logTimes = new List<int>();
        public List<string> m_log = new List<string>();

        // IcGuildDataManage.GetMAXMemberCount: 21 at level 1, one more a level up to 20, two after.
        public int MaxMembers
        {
            get { return m_level <= 20 ? 20 + m_level : 40 + (m_level - 21) * 2; }
        }

        /// <summary>
        /// The servants that the members lent to the guild (佣兵), in the order lent.
        /// </summary>
        public List<Mercenary> m_mercenaries = new List<Mercenary>();
    }

    /// <summary>
    /// A servant lent to its owner's guild: when it was lent and the hire fees it earned its owner.
    /// </summary>
    public class Mercenary
    {
        public Role m_owner;
        public int m_servant;
        public int m_time;
        public int m_fees;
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
        private const int LockSeconds = 3;          // the countdown that a team's start shows
        private const short CmdGuild = (short)ClientMsgType.Cmd_Guild;          // 1091, answered on 1103
        private const short CmdGuildCreate = (short)ClientMsgType.Cmd_GuildCreate;
        private const short CmdEven = 2004;         // net_l2c_even
        private const short CmdLook = 1030;         // IcSocialityPanelManage.ClickInfoLook, sub 90
        private const sbyte LookSub = 90;
        private const sbyte LookPlayerSub = 0;      // 1102's EConfigCmd_LookPlayer
        private const int EquipParts = 9;           // EEquipPart.EEP_Max
        // IcRankingPanelManage's kinds.
        private const int RankLevel = 0;
        private const int RankPower = 1;
        private const int RankPvp = 2;
        private const int RankTrial = 3;
        private const int SaveTrial = 10;           // CRoleDefine.SAVE_ATTR_LOU_INFO: the trial's best floor x 1000 + now
        private const int RankShown = 10;
        private const sbyte PkFamous = -73;         // IcRankingPanelManage's 名人榜; -74 its 国战 and 跨服 tabs
        private const sbyte PkCross = -74;
        private const short CmdGuildRet = 1103;     // net_l2c_guild_command, and net_r2c_guild_command on the map connection
        // Donations (IcGuildDataManage.AddGuildRes): the kind's cost as IsJuanXianMoneyEnough checks
        // it (copper, gems, gems), the contribution that it gives (one a gem, one a thousand copper),
        // the role's contribution (save value 26) and its daily donations (save value 9, digit 4).
        private static readonly int[] DonateCost = { 100000, 30, 300 };
        private const int SaveCopper = 0;
        private const int SaveContribution = 26;
        private const int SaveDaily = 9;
        private const int DonateDigit = 10000;
        // IcTeamMapUI's team fights left today: save value 9, digit 6.
        private const int TeamDigit = 1000000;
        // IcSocialityData's stamina a gift (5), the day's gifts (10) and claims (3); the state bits
        // of IcFriendData: blacklisted, given stamina today (ETMS_HaveBourn).
        private const int TiLiGift = 5;
        private const int TiLiGives = 10;
        private const int TiLiClaims = 3;
        private const int SaveTiLi = 1;
        private const short StateBlack = 2;
        private const short StateGiven = 8;

        private static readonly Dictionary<World, SocialPart> s_parts = new Dictionary<World, SocialPart>();

        private readonly Dictionary<Account, Session> m_logins = new Dictionary<Account, Session>();
        private readonly Dictionary<Account, Role> m_playing = new Dictionary<Account, Role>();
        private List<Role> m_roles;
        private readonly Dictionary<Role, Session> m_maps = new Dictionary<Role, Session>();
        private List<Guild> m_guilds;
        private int m_lastTeamId;
        private World m_world;

        public static void Register(Parts parts)
        {
            SocialPart social = new SocialPart { m_roles = parts.World.m_entered, m_guilds = parts.World.m_guilds, m_world = parts.World };
            lock (s_parts)
            {
                s_parts[parts.World] = social;
            }
            parts.OnMapLogin(social.MapLogin);
            parts.OnLogin(CmdFriend, social.Friend);
            parts.OnLogin(CmdFriend, social.TeamRequest);
            parts.OnMap(CmdFriend, social.TeamInvite);
            parts.OnLogin(CmdDefine.c2l_rank, social.Rank);
            parts.OnMap(CmdLook, social.Look);
            parts.OnLogin(CmdDefine.c2l_even, (session, packet) => social.LookPlayer(parts.World, session, packet));
            parts.OnMap(CmdChat, social.Chat);
            parts.OnLogin(CmdGuild, social.GuildRequest);
            parts.OnMap(CmdGuildCreate, social.GuildCreate);
            parts.OnMap(CmdDefine.c2r_guild_command, social.Donate);
            parts.OnMap(CmdGuildCreate, social.MercenaryRequest);
            parts.OnLogin((short)ClientMsgType.Cmd_GuildFight, social.CityInvite);
            parts.OnLogin(CmdDefine.c2l_pk_check_even, social.PkRank);
            parts.OnMap((short)E2SCommand.CMD_Find, (session, packet) => packet.ReadSByte() == (sbyte)EFindMsgType.EFD_CheakEquip && social.ShowLook(session, packet));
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

        /// <summary>
        /// The role's map connection ended: the player quit, so the role is no longer played
        /// (IsOnline), its friends see it go offline, and it leaves its team.
        /// </summary>
        public static void MapClosed(World world, Session session)
        {
            SocialPart social = s_parts[world];
            Role role = session.m_role;
            Session map;
            if (role == null || !social.m_maps.TryGetValue(role, out map) || map != session)
            {
                return;
            }
            social.m_maps.Remove(role);
            social.m_playing.Remove(role.m_owner);
            CG_CmdPacket line = Sub(1);
            line.WriteInt(role.m_dataId);
            line.WriteByte((sbyte)0);
            foreach (Role friend in role.m_friends)
            {
                social.Push(friend, line);
            }
            social.LeaveTeam(role);
        }

        private void MapLogin(Session session, Role role)
        {
            m_playing[role.m_owner] = role;
            m_maps[role] = session;
            if (!m_roles.Contains(role))
            {
                m_roles.Add(role);
            }
            // The friend list, ReceFriendData case 2: stamina given and taken today, then the friends
            // and the blacklisted others.
            TiLiDay(role);
            List<Role> listed = new List<Role>(role.m_friends);
            listed.AddRange(role.m_blacklist.FindAll(r => !role.m_friends.Contains(r)));
            CG_CmdPacket p = Parts.NewPacket(CmdFriendRet);
            p.WriteByte((sbyte)2);
            p.WriteByte((sbyte)role.m_tiLiGiven.Count);
            p.WriteByte((sbyte)role.m_tiLiTaken);
            p.WriteByte((sbyte)listed.Count);
            foreach (Role friend in listed)
            {
                WriteFriend(p, friend, State(role, friend));
            }
            Push(role, p);
            // ReceFriendData case 6: the notices kept while away, each after its type, and the gifts
            // waiting (43).
            if (role.m_friendMsgs.Count + role.m_tiLiGifts.Count > 0)
            {
                CG_CmdPacket kept = Sub(6);
                kept.WriteShort((short)(role.m_friendMsgs.Count + role.m_tiLiGifts.Count));
                foreach (byte[] msg in role.m_friendMsgs)
                {
                    kept.WriteByte((sbyte)msg[2]);
                    for (int i = 3; i < msg.Length; i++)
                    {
                        kept.WriteByte(msg[i]);
                    }
                }
                foreach (Role giver in role.m_tiLiGifts)
                {
                    kept.WriteByte((sbyte)43);
                    WriteGift(kept, giver);
                }
                role.m_friendMsgs.Clear();
                Push(role, kept);
            }
            // FriendUpLine (case 1): the friends online see the role come online.
            CG_CmdPacket line = Sub(1);
            line.WriteInt(role.m_dataId);
            line.WriteByte((sbyte)Online);
            foreach (Role friend in role.m_friends)
            {
                Push(friend, line);
            }
            if (role.m_guild != null)
            {
                SendGuildId(role);
            }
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
                        CG_CmdPacket p = Sub(sub);
                        p.WriteInt(me.m_dataId);
                        p.WriteString(me.m_name);
                        p.WriteString(info);
                        p.WriteInt(Now());
                        Notice(target, p);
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
                case 4:     // a message to a friend, DoMsg(4): the sender (named by the friend list), the text, the time
                    {
                        Role friend = FindRole(packet.ReadInt());
                        string text = packet.ReadString();
                        if (friend == null || !me.m_friends.Contains(friend))
                        {
                            session.Send(Sub(27));
                            return true;
                        }
                        CG_CmdPacket p = Sub(sub);
                        p.WriteInt(me.m_dataId);
                        p.WriteString(text);
                        p.WriteInt(Now());
                        Notice(friend, p);
                    }
                    return true;
                case 11:    // deleted on both sides; one no friend (as one just off the blacklist, 10) only leaves the list
                    {
                        Role friend = FindRole(packet.ReadInt());
                        if (friend == null)
                        {
                            session.Send(Sub(27));
                            return true;
                        }
                        DropGifts(me, friend);
                        CG_CmdPacket p = Sub(11);
                        p.WriteInt(friend.m_dataId);
                        session.Send(p);
                        if (me.m_friends.Remove(friend))
                        {
                            friend.m_friends.Remove(me);
                            p = Sub(11);
                            p.WriteInt(me.m_dataId);
                            Push(friend, p);
                        }
                    }
                    return true;
                case 31:    // blacklisted by name: the role with its state (a friend stays one till it leaves the list)
                    {
                        packet.ReadInt();
                        packet.ReadString();
                        Role black = FindRole(packet.ReadString());
                        if (black == null || black == me)
                        {
                            session.Send(Sub(56));
                            return true;
                        }
                        if (!me.m_blacklist.Contains(black))
                        {
                            me.m_blacklist.Add(black);
                        }
                        DropGifts(me, black);
                        CG_CmdPacket p = Sub(sub);
                        WriteFriend(p, black, State(me, black));
                        session.Send(p);
                    }
                    return true;
                case 10:    // out of the blacklist: the id and the state bits taken off
                    {
                        Role black = FindRole(packet.ReadInt());
                        short bits = packet.ReadShort();
                        if (black == null || !me.m_blacklist.Remove(black))
                        {
                            session.Send(Sub(27));
                            return true;
                        }
                        CG_CmdPacket p = Sub(sub);
                        p.WriteInt(black.m_dataId);
                        p.WriteShort(bits);
                        session.Send(p);
                    }
                    return true;
                case 42:    // stamina given to a friend, once a day each and ten a day; the friend told (43)
                    {
                        Role friend = FindRole(packet.ReadInt());
                        TiLiDay(me);
                        CG_CmdPacket p = Sub(sub);
                        if (friend == null || !me.m_friends.Contains(friend))
                        {
                            p.WriteByte((sbyte)EToClientMsg.Msg_Err_NoFriend);
                        }
                        else if (me.m_tiLiGiven.Contains(friend))
                        {
                            p.WriteByte((sbyte)EToClientMsg.Msg_Err_IsGiveTiLi);
                        }
                        else if (me.m_tiLiGiven.Count >= TiLiGives)
                        {
                            p.WriteByte((sbyte)EToClientMsg.Msg_Err_IsMaxGiveTili);
                        }
                        else
                        {
                            me.m_tiLiGiven.Add(friend);
                            p.WriteByte((sbyte)EToClientMsg.Msg_Succes);
                            p.WriteInt(friend.m_dataId);
                            p.WriteByte((sbyte)me.m_tiLiGiven.Count);
                            if (!friend.m_tiLiGifts.Contains(me))
                            {
                                friend.m_tiLiGifts.Add(me);
                                CG_CmdPacket gift = Sub(43);
                                WriteGift(gift, me);
                                Push(friend, gift);
                            }
                        }
                        session.Send(p);
                    }
                    return true;
                case 44:    // the gift of one friend claimed (its id), or all (0), three a day: the stamina added
                    {
                        int id = packet.ReadInt();
                        TiLiDay(me);
                        List<Role> claimed = me.m_tiLiGifts.FindAll(r => id <= 0 || r.m_dataId == id);
                        CG_CmdPacket p = Sub(sub);
                        if (me.m_tiLiTaken >= TiLiClaims)
                        {
                            p.WriteByte((sbyte)EToClientMsg.Msg_Err_IsMaxGetTili);
                        }
                        else if (claimed.Count == 0)
                        {
                            p.WriteByte((sbyte)EToClientMsg.Msg_Err_NoGiveTiLi);
                        }
                        else
                        {
                            foreach (Role giver in claimed.GetRange(0, Math.Min(claimed.Count, TiLiClaims - me.m_tiLiTaken)))
                            {
                                me.m_tiLiGifts.Remove(giver);
                                me.m_tiLiTaken++;
                                me.m_save[SaveTiLi] += TiLiGift;
                            }
                            ItemsPart.SendSaveValue(m_maps[me], SaveTiLi, me.m_save[SaveTiLi]);
                            p.WriteByte((sbyte)EToClientMsg.Msg_Succes);
                            p.WriteInt(id);
                            p.WriteByte((sbyte)me.m_tiLiTaken);
                        }
                        session.Send(p);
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
            Role whispered = null;
            switch ((EMChatChannel)channel)
            {
                case EMChatChannel.C_Channel_World:
                    to.AddRange(m_roles);
                    break;
                case EMChatChannel.C_Channel_Team:
                    if (me.m_team == null)
                    {
                        return true;
                    }
                    to.AddRange(me.m_team.Members);
                    break;
                case EMChatChannel.C_Channel_Guild:
                    if (me.m_guild == null)
                    {
                        return true;
                    }
                    to.AddRange(me.m_guild.m_members);
                    break;
                case EMChatChannel.C_Channel_Whisper:
                    {
                        whispered = FindRole(target);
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
            // SetChatInfo: channel, sender, the role id of the line's linked name (IcChatlog: the
            // sender's, on the sender's own whisper the target's), target, vip level, time, text.
            foreach (Role role in to)
            {
                CG_CmdPacket p = Parts.NewPacket(CmdChat);
                p.WriteByte(channel);
                p.WriteString(me.m_name);
                p.WriteInt(role == me && whispered != null ? whispered.m_dataId : me.m_dataId);
                p.WriteString(target);
                p.WriteByte((sbyte)0);
                p.WriteInt(Now());
                p.WriteString(msg);
                Push(role, p);
            }
            return true;
        }

        // 1090 on the login connection, IcTeamManager's friend team: made for a boss, an invite
        // agreed or refused, left.
        private bool TeamRequest(Session session, CG_CmdPacket packet)
        {
            Role me = Playing(session);
            if (me == null)
            {
                return false;
            }
            switch ((EToServerMsg)packet.ReadSByte())
            {
                case EToServerMsg.EToServerMsg_CreateFriendBigBoss:
                    {
                        short bossId = packet.ReadShort();
                        // CreateBigBossFriend: the result, the boss, the team, its maker.
                        CG_CmdPacket p = EvenPacket(eStaticL2CTeam.eL2C_CREATE_BIGBOSS_FRIEND);
                        if (me.m_team != null || BelowBoss(me, bossId))
                        {
                            p.WriteByte((sbyte)(me.m_team != null ? EToClientMsg.Msg_Err_IsBaoMing : EToClientMsg.Msg_Err_Lvl));
                            session.Send(p);
                            return true;
                        }
                        Team team = new Team { m_id = ++m_lastTeamId, m_bossId = bossId };
                        team.m_slots[0] = me;
                        me.m_team = team;
                        p.WriteByte((sbyte)EToClientMsg.Msg_Succes);
                        p.WriteShort(bossId);
                        p.WriteInt(team.m_id);
                        WriteTeamPlayer(p, me);
                        session.Send(p);
                    }
                    return true;
                case EToServerMsg.EToServerMsg_AgreeAddFriendToBigBoss:
                    {
                        Role friend = FindRole(packet.ReadInt());
                        int teamId = packet.ReadInt();
                        Team team = friend != null ? friend.m_team : null;
                        int slot = team != null && team.m_id == teamId && team.m_countdown < 0 ? Array.IndexOf(team.m_slots, null) : -1;
                        // ReadAllFriendBigBoss: the result, the boss, the joiner, the maker, the three slots.
                        // Refused, as the client's own joins (SendAddBigBoss), below the boss's level or without a team fight left today.
                        CG_CmdPacket p = Sub(59);
                        if (me.m_team != null || slot < 0 || BelowBoss(me, team.m_bossId) || me.m_save[SaveDaily] / TeamDigit % 10 < 1)
                        {
                            p.WriteByte((sbyte)(me.m_team != null ? EToClientMsg.Msg_Err_IsBaoMing : slot < 0 ? EToClientMsg.Msg_Err_NoObject
                                : BelowBoss(me, team.m_bossId) ? EToClientMsg.Msg_Err_Lvl : EToClientMsg.Msg_Err_DayNoNum));
                            session.Send(p);
                            return true;
                        }
                        Seat(team, slot, me);
                        p.WriteByte((sbyte)EToClientMsg.Msg_Succes);
                        p.WriteShort(team.m_bossId);
                        p.WriteInt(me.m_dataId);
                        p.WriteInt(team.m_slots[0].m_dataId);
                        WriteTeamSlots(p, team);
                        session.Send(p);
                    }
                    return true;
                case EToServerMsg.EToServerMsg_RefuseAddFriendToBigBoss:
                    {
                        int teamId = packet.ReadInt();
                        Role maker = m_roles.Find(r => r.m_team != null && r.m_team.m_id == teamId && r.m_team.m_slots[0] == r);
                        if (maker != null)
                        {
                            CG_CmdPacket p = Sub(60);
                            p.WriteInt(me.m_dataId);
                            Push(maker, p);
                        }
                    }
                    return true;
                case EToServerMsg.EToServerMsg_RemoveBigBoss:
                    LeaveTeam(me);
                    return true;
                case EToServerMsg.EToServerMsg_LockBigBossFighting:
                    {
                        // SendBeginLockBigBossFighting from the team's maker: the quick flag (a
                        // friend team has no one to match), then the lock and its countdown.
                        packet.ReadSByte();
                        Team team = me.m_team;
                        if (team == null || team.m_slots[0] != me || team.m_countdown >= 0)
                        {
                            return true;
                        }
                        team.m_countdown = LockSeconds;
                        System.Threading.Timer timer = null;
                        timer = new System.Threading.Timer(state =>
                        {
                            lock (m_world)
                            {
                                if (CountDown(team))
                                {
                                    timer.Dispose();
                                }
                            }
                        }, null, 0, 1000);
                    }
                    return true;
                case EToServerMsg.EToServerMsg_AddBigBoss:
                    {
                        // SendAddBigBoss, the quick match (the team panel's, the goddess's, a chat log's boss
                        // link): the boss (negative from a link), the linked team. The role joins that team,
                        // else an open quick team for the boss, else makes one; refused in a team, below the
                        // boss's level (bigboss.txt's) or without the boss's team fight left today.
                        short bossId = Math.Abs(packet.ReadShort());
                        int teamId = packet.ReadInt();
                        Role holder = m_roles.Find(r => r.m_team != null && r.m_team.m_bossId == bossId && r.m_team.m_countdown < 0
                            && (teamId != 0 ? r.m_team.m_id == teamId : r.m_team.m_quick) && Array.IndexOf(r.m_team.m_slots, null) >= 0);
                        // ReadAllBaoMingBigBoss: the result, the boss, the joiner, the three slots.
                        CG_CmdPacket p = EvenPacket(eStaticL2CTeam.eL2C_BIGBOSS_BAOMING_RET);
                        if (me.m_team != null || BelowBoss(me, bossId) || me.m_save[SaveDaily] / TeamDigits(bossId) % 10 < 1)
                        {
                            p.WriteByte((sbyte)(me.m_team != null ? EToClientMsg.Msg_Err_IsBaoMing
                                : BelowBoss(me, bossId) ? EToClientMsg.Msg_Err_Lvl : EToClientMsg.Msg_Err_DayNoNum));
                            session.Send(p);
                            return true;
                        }
                        Team team = holder != null ? holder.m_team : new Team { m_id = ++m_lastTeamId, m_bossId = bossId, m_quick = true };
                        int slot = Array.IndexOf(team.m_slots, null);
                        Seat(team, slot, me);
                        p.WriteByte((sbyte)EToClientMsg.Msg_Succes);
                        p.WriteShort(bossId);
                        p.WriteInt(me.m_dataId);
                        WriteTeamSlots(p, team);
                        session.Send(p);
                    }
                    return true;
            }
            return false;
        }

        // ReadPlayerRemoveForBigBoss: 0, the one who left, to all in the team. The maker's leave
        // ends the team: the others get an error instead, which drops their team, and leave its
        // slots, so that its countdown takes nobody in.
        private void LeaveTeam(Role me)
        {
            Team team = me.m_team;
            if (team == null)
            {
                return;
            }
            CG_CmdPacket p = EvenPacket(eStaticL2CTeam.eL2C_P_BIGBOSS_REMOVE_RET);
            p.WriteByte((sbyte)0);
            p.WriteInt(me.m_dataId);
            CG_CmdPacket ended = EvenPacket(eStaticL2CTeam.eL2C_P_BIGBOSS_REMOVE_RET);
            ended.WriteByte((sbyte)EToClientMsg.Msg_Err_NoObject);
            bool maker = team.m_slots[0] == me;
            foreach (Role member in team.Members)
            {
                Push(member, maker && member != me ? ended : p);
                if (maker)
                {
                    member.m_team = null;
                }
            }
            Array.Clear(team.m_slots, maker ? 0 : Array.IndexOf(team.m_slots, me), maker ? team.m_slots.Length : 1);
            me.m_team = null;
        }

        // Each second of a locked team: ReadLockBigBoss's seconds left to all in it; at none,
        // ReadStartFightBigBoss's success, the team is done and its members go into the map of
        // its boss (bigboss.txt) to fight it together, each for one of the day's team fights.
        // True when the countdown is over, or the team is empty (its maker left).
        private bool CountDown(Team team)
        {
            List<Role> members = new List<Role>(team.Members);
            if (members.Count == 0)
            {
                return true;
            }
            if (team.m_countdown > 0)
            {
                CG_CmdPacket p = EvenPacket(eStaticL2CTeam.eL2C_BIGBOSS_LOCK_RET);
                p.WriteShort((short)team.m_countdown--);
                members.ForEach(r => Push(r, p));
                return false;
            }
            CG_CmdPacket begin = EvenPacket(eStaticL2CTeam.eL2C_BIGBOSS_BEGIN_RET);
            begin.WriteByte((sbyte)1);
            List<Session> fighters = new List<Session>();
            foreach (Role member in members)
            {
                Session map;
                member.m_team = null;
                if (Push(member, begin) && m_maps.TryGetValue(member, out map))
                {
                    fighters.Add(map);
                    if (member.m_save[SaveDaily] / TeamDigits(team.m_bossId) % 10 > 0)
                    {
                        member.m_save[SaveDaily] -= TeamDigits(team.m_bossId);
                    }
                    RolesPart.SendSave(map, member);
                }
            }
            string[] boss = Parts.Table("bigboss").Find(r => r[0] == team.m_bossId.ToString());
            WorldBoss.TeamFight(fighters, short.Parse(boss[3]));
            return true;
        }

        // 1090 on the map connection, SendInviteFriendAddBigBoss: the friend, the team, the boss.
        // The friend gets ReadInviteMsg (1104 sub 58) when the asker's team is that team.
        private bool TeamInvite(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != (sbyte)EToServerMsg.EToServerMsg_AddFriendToBigBoss)
            {
                return false;
            }
            Role me = session.m_role;
            Role friend = FindRole(packet.ReadInt());
            int teamId = packet.ReadInt();
            short bossId = packet.ReadShort();
            CG_CmdPacket p = Sub(58);
            if (friend == null || !me.m_friends.Contains(friend) || me.m_team == null || me.m_team.m_id != teamId)
            {
                p.WriteByte((sbyte)EToClientMsg.Msg_Err_NoFriend);
                Push(me, p);
                return true;
            }
            if (!IsOnline(friend))
            {
                p.WriteByte((sbyte)EToClientMsg.Msg_Err_FriendOffLine);
                Push(me, p);
                return true;
            }
            p.WriteByte((sbyte)EToClientMsg.Msg_Succes);
            p.WriteInt(me.m_dataId);
            p.WriteInt(teamId);
            p.WriteShort(bossId);
            Push(friend, p);
            return true;
        }

        // CBigBossPlayer.ReadBigBossPlayer: id, type, level, power, name.
        private static void WriteTeamPlayer(CG_CmdPacket p, Role role)
        {
            p.WriteInt(role.m_dataId);
            p.WriteShort(role.m_typeId);
            p.WriteShort(role.m_level);
            p.WriteInt(0);
            p.WriteString(role.m_name);
        }

        // A join: told to the team (eL2C_P_BIGBOSS_ADD_RET: the slot, the joiner), then the joiner seated.
        private void Seat(Team team, int slot, Role me)
        {
            CG_CmdPacket added = EvenPacket(eStaticL2CTeam.eL2C_P_BIGBOSS_ADD_RET);
            added.WriteByte((sbyte)slot);
            WriteTeamPlayer(added, me);
            foreach (Role member in team.Members)
            {
                Push(member, added);
            }
            team.m_slots[slot] = me;
            me.m_team = team;
        }

        // The team's three slots, 0 for an empty one.
        private static void WriteTeamSlots(CG_CmdPacket p, Team team)
        {
            foreach (Role member in team.m_slots)
            {
                if (member == null)
                {
                    p.WriteInt(0);
                    continue;
                }
                WriteTeamPlayer(p, member);
            }
        }

        private static CG_CmdPacket EvenPacket(eStaticL2CTeam sub)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdEven);
            p.WriteByte((sbyte)sub);
            return p;
        }

        // 1104 on the login connection, CGameWorld.LookPaiHang: the kind. eRetPaiHang: the kind, my
        // place, then the roles in the kind's order: level (then exp), power (the looks' power),
        // arena wins since the last loss (the looks' wins) or the trial's best floor; the temple
        // keeps the roles' order.
        private bool Rank(Session session, CG_CmdPacket packet)
        {
            Role me = Playing(session);
            if (me == null)
            {
                return false;
            }
            sbyte kind = packet.ReadSByte();
            Func<Role, int> wins = r => System.Linq.Enumerable.Count(System.Linq.Enumerable.TakeWhile(r.m_arenaRecords, a => a.m_win));
            Func<Role, long> value = kind == RankLevel ? r => ((long)r.m_level << 32) + r.m_exp
                : kind == RankPower ? r => HeroesPart.Power(r)
                : kind == RankPvp ? r => wins(r)
                : kind == RankTrial ? r => r.m_save[SaveTrial] / 1000 : r => 0;
            // A stable sort: of two roles of one value, the earlier keeps its place.
            List<Role> ranked = new List<Role>(System.Linq.Enumerable.OrderByDescending(m_roles, value));
            CG_CmdPacket p = EvenPacket(eStaticL2CTeam.eRetPaiHang);
            p.WriteByte(kind);
            p.WriteInt(ranked.IndexOf(me) + 1);
            int count = Math.Min(ranked.Count, RankShown);
            p.WriteShort((short)count);
            for (int i = 0; i < count; i++)
            {
                Role role = ranked[i];
                string guild = role.m_guild != null ? role.m_guild.m_name : string.Empty;
                if (kind == RankPvp)
                {
                    // CRankData.ReadPvpInfo: type, name, level, power, wins, guild.
                    p.WriteShort(role.m_typeId);
                    p.WriteString(role.m_name);
                    p.WriteShort(role.m_level);
                    p.WriteInt(HeroesPart.Power(role));
                    p.WriteInt(wins(role));
                    p.WriteString(guild);
                    continue;
                }
                // CRankData.ReadInfo: type, level, exp, power, trial, temple, name, guild.
                p.WriteShort(role.m_typeId);
                p.WriteShort(role.m_level);
                p.WriteInt(role.m_exp);
                p.WriteInt(HeroesPart.Power(role));
                p.WriteInt(role.m_save[SaveTrial] / 1000);
                p.WriteInt(0);
                p.WriteString(role.m_name);
                p.WriteString(guild);
            }
            session.Send(p);
            return true;
        }

        // 1030 sub 90 on the map connection: the role looked at. eR2C_LOOK_PlAYER on the map
        // connection (IcLookPlayerData.LoadData): its id, then three bodies, of which a stand-in
        // role has its own (CBaseCreature.ReadLookItem: name, level, attack, defence, max hit
        // points, quality, star, power, and nine empty equipment parts).
        private bool Look(Session session, CG_CmdPacket packet)
        {
            return packet.ReadSByte() == LookSub && ShowLook(session, packet);
        }

        // The tapped role's panel (IcClickRoleSelectionManage.CheckEquip) asks the same on
        // E2SCommand.CMD_Find, sub EFD_CheakEquip: the role's id.
        private bool ShowLook(Session session, CG_CmdPacket packet)
        {
            Role looked = FindRole(packet.ReadInt());
            if (looked == null)
            {
                return true;
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_even);
            p.WriteByte((sbyte)eStaticR2CEven.eR2C_LOOK_PlAYER);
            p.WriteInt(looked.m_dataId);
            p.WriteShort(looked.m_typeId);
            p.WriteString(looked.m_name);
            p.WriteByte((sbyte)looked.m_level);
            int[] attrs = LookAttrs(looked);
            p.WriteInt(attrs[1]);
            p.WriteInt(attrs[2]);
            p.WriteInt(attrs[0]);
            p.WriteByte((sbyte)HeroesPart.BornServant(looked).m_quality);
            p.WriteByte((sbyte)HeroesPart.BornServant(looked).m_star);
            p.WriteInt(HeroesPart.Power(looked));
            for (int i = 0; i < EquipParts; i++)
            {
                p.WriteShort(0);
            }
            p.WriteShort(0);
            p.WriteShort(0);
            session.Send(p);
            return true;
        }

        // CBaseCreature.CountAttr's max hit points, attack and defence (g_iCountAttrIndex 0 to 2)
        // of the role's own servant: RoleUp_{metier}'s row of its level at its star's rate, the
        // quality's share of the table's row 30, then roleinfo's hidden coefficient.
        internal static int[] LookAttrs(Role role)
        {
            return ServantAttrs(role, HeroesPart.BornServant(role));
        }

        // The same for any of the role's servants, all seven of g_iCountAttrIndex.
        internal static int[] ServantAttrs(Role role, Servant servant)
        {
            bool born = servant == HeroesPart.BornServant(role);
            string[] info = RoleInfo(role, servant);
            List<string[]> levels = Parts.Table("RoleUp_" + info[7]);
            string[] row = levels[Math.Min(Math.Max((int)(born ? role.m_level : servant.m_level), 1), levels.Count) - 1];
            int rate = 100 + (servant.m_star + 3) * servant.m_star * 10;
            float quality = servant.m_quality < 0 || servant.m_quality > 50 ? 0 : servant.m_quality / 5f;
            int hidden = int.Parse(info[34]);
            int[] attrs = new int[7];
            for (int i = 0; i < 7; i++)
            {
                attrs[i] = int.Parse(row[1 + i]) * rate / 100 + (int)(int.Parse(levels[29][1 + i]) * quality * (quality * 3 + 10) / 100f);
                attrs[i] += hidden != 100 ? attrs[i] * (hidden - 100) / 100 : 0;
            }
            return attrs;
        }

        internal static string[] RoleInfo(Role role, Servant servant)
        {
            string type = (servant == HeroesPart.BornServant(role) ? role.m_typeId : servant.m_type).ToString();
            return Parts.Table("roleinfo").Find(r => r.Length > 34 && r[1] == type);
        }

        // 1102 sub 0 on the login connection (IcPlayer.SendLookPlayerInfo: a ranking row's or an
        // arena opponent's look), the role by its id, or by its name without one.
        // eR2C_PvpPlayerInfo_Ret (stArenaLookData.ReadInfo): the result, then the role's id, name,
        // type, level, power, arena rank, arena wins since its last loss, guild, and the servants
        // of its formation (a type, 0 for none, then CBaseCreature.ReadServantAddInfo).
        private bool LookPlayer(World world, Session session, CG_CmdPacket packet)
        {
            if (Playing(session) == null || packet.ReadSByte() != LookPlayerSub)
            {
                return false;
            }
            int id = packet.ReadInt();
            Role looked = id > 0 ? FindRole(id) : FindRole(packet.ReadString());
            CG_CmdPacket p = EvenPacket(eStaticL2CTeam.eR2C_PvpPlayerInfo_Ret);
            p.WriteByte((sbyte)(looked == null ? EToClientMsg.Msg_Err_NoObject : EToClientMsg.Msg_OK));
            if (looked != null)
            {
                int wins = 0;
                while (wins < looked.m_arenaRecords.Count && looked.m_arenaRecords[wins].m_win)
                {
                    wins++;
                }
                p.WriteInt(looked.m_dataId);
                p.WriteString(looked.m_name);
                p.WriteShort(looked.m_typeId);
                p.WriteShort(looked.m_level);
                p.WriteInt(HeroesPart.Power(looked));
                p.WriteInt(world.m_arena.IndexOf(looked) + 1);
                p.WriteInt(wins);
                p.WriteString(looked.m_guild != null ? looked.m_guild.m_name : string.Empty);
                foreach (int servantId in HeroesPart.Zhen(looked))
                {
                    Servant servant = servantId == 0 ? null : HeroesPart.FindServant(looked, servantId);
                    p.WriteShort(servant != null ? servant.m_type : (short)0);
                    if (servant != null)
                    {
                        HeroesPart.WriteServantInfo(p, looked, servant);
                    }
                }
            }
            session.Send(p);
            return true;
        }

        // 1091 on the login connection (IcGuildDataManage): the sub-code, then its fields.
        private bool GuildRequest(Session session, CG_CmdPacket packet)
        {
            Role me = Playing(session);
            if (me == null)
            {
                return false;
            }
            Guild guild = me.m_guild;
            ClientGuildCmdType sub = (ClientGuildCmdType)packet.ReadSByte();
            switch (sub)
            {
                case ClientGuildCmdType.GuildCmdType_DetermineNameReq:
                    {
                        packet.ReadInt();
                        string name = packet.ReadString();
                        if (guild != null)
                        {
                            session.Send(GuildPacket(eStaticL2CGuild.eR2C_ALREADY_HAS_GUILD));
                            return true;
                        }
                        // eL2C_CreateGuildRet: 0 when the name is taken.
                        CG_CmdPacket p = GuildPacket(eStaticL2CGuild.eL2C_CreateGuildRet);
                        p.WriteByte((sbyte)(string.IsNullOrEmpty(name) || FindGuild(name) != null ? 0 : 1));
                        session.Send(p);
                    }
                    return true;
                case ClientGuildCmdType.GuildCmdType_SearchGuild:
                    {
                        int begin = packet.ReadShort();
                        int count = packet.ReadSByte();
                        string key = packet.ReadString();
                        List<Guild> found = m_guilds.FindAll(g => string.IsNullOrEmpty(key) || g.m_name.Contains(key));
                        found = found.GetRange(Math.Min(begin, found.Count), Math.Max(0, Math.Min(count, found.Count - begin)));
                        // ReadAllGuildList: the count, then each guild (stGuildData.ReadInfo).
                        CG_CmdPacket p = GuildPacket(eStaticL2CGuild.eL2C_SearchResultRet);
                        p.WriteShort((short)found.Count);
                        foreach (Guild g in found)
                        {
                            p.WriteInt(g.m_id);
                            p.WriteString(g.m_name);
                            p.WriteByte((byte)g.m_level);
                            p.WriteShort((short)g.m_members.Count);
                            p.WriteShort((short)g.MaxMembers);
                            p.WriteString(g.m_leader.m_name);
                            p.WriteString(g.m_motto);
                            p.WriteByte(g.m_flag);
                            p.WriteByte((sbyte)(g.m_applicants.Contains(me) ? 1 : 0));
                        }
                        session.Send(p);
                    }
                    return true;
                case ClientGuildCmdType.GuildCmdType_AddMe_Request:
                    {
                        int id = packet.ReadInt();
                        Guild asked = m_guilds.Find(g => g.m_id == id);
                        if (guild != null)
                        {
                            session.Send(GuildPacket(eStaticL2CGuild.eR2C_ALREADY_HAS_GUILD));
                        }
                        else if (asked == null || asked.m_members.Count >= asked.MaxMembers)
                        {
                            session.Send(GuildPacket(eStaticL2CGuild.eR2C_NOTICE_NEW_REQUIST_FAIL));
                        }
                        else if (asked == me.m_invitedTo)
                        {
                            // The invitation taken: eL2C_ACCEPT_YAOQING to the inviter, the guild and the one who joined.
                            Join(asked, me, Guild.Member);
                            CG_CmdPacket p = GuildPacket(eStaticL2CGuild.eL2C_ACCEPT_YAOQING);
                            p.WriteInt(asked.m_id);
                            p.WriteString(me.m_name);
                            Push(me.m_inviter, p);
                        }
                        else if (!asked.m_applicants.Contains(me))
                        {
                            asked.m_applicants.Add(me);
                            Push(asked.m_leader, GuildPacket(eStaticL2CGuild.eR2C_NOTICE_NEW_REQUIST));
                        }
                    }
                    return true;
            }
            if (guild == null)
            {
                return false;
            }
            switch (sub)
            {
                case ClientGuildCmdType.GuildCmdType_Request_MyGuildInfo:
                    {
                        // stMyGuildData.ReadInfo.
                        CG_CmdPacket p = GuildPacket(eStaticL2CGuild.eL2C_MyGuildRet);
                        p.WriteInt(guild.m_level);
                        p.WriteInt(0);                  // score
                        p.WriteInt(guild.m_exp);
                        p.WriteInt(0);
                        p.WriteShort((short)guild.m_members.Count);
                        p.WriteString(guild.m_motto);
                        p.WriteString(guild.m_notice);
                        p.WriteString(guild.m_leader.m_name);
                        p.WriteShort((short)guild.MaxMembers);
                        p.WriteShort((short)(m_guilds.IndexOf(guild) + 1));
                        int all = 0;
                        guild.m_members.ForEach(r => all += r.m_guildContribution);
                        p.WriteInt(all);
                        p.WriteByte(me.m_guildRank);
                        p.WriteInt(0);                  // worship money
                        session.Send(p);
                    }
                    return true;
                case ClientGuildCmdType.GuildCmdType_Request_MemberList:
                    {
                        sbyte type = packet.ReadSByte();
                        int count = packet.ReadShort();
                        int start = packet.ReadShort();
                        // ReadAllGuildMemberList: type, page, pages, worship money, then each member
                        // (stGuildMemberData.ReadInfo), ended by a type of -1.
                        CG_CmdPacket p = GuildPacket(eStaticL2CGuild.eL2C_RetMemberList);
                        p.WriteByte(type);
                        p.WriteByte((sbyte)0);
                        p.WriteShort(1);
                        p.WriteInt(0);
                        for (int i = start; i < guild.m_members.Count && i < start + count; i++)
                        {
                            Role member = guild.m_members[i];
                            p.WriteShort(0);
                            p.WriteInt(member.m_dataId);
                            p.WriteByte((sbyte)(IsOnline(member) ? Online : 0));
                            p.WriteShort(member.m_level);
                            p.WriteString(member.m_name);
                            p.WriteByte(member.m_guildRank);
                            if (member.m_guildRank > 0)
                            {
                                p.WriteString(guild.m_name);
                                p.WriteInt(guild.m_members.Count);
                            }
                            p.WriteInt(member.m_guildContribution);
                            p.WriteInt(0);
                        }
                        p.WriteShort(-1);
                        session.Send(p);
                    }
                    return true;
                case ClientGuildCmdType.GuildCmdType_ApplyList:
                    {
                        int start = packet.ReadShort();
                        int count = packet.ReadShort();
                        // ReadRequistList: each applicant (stGuildRequestData), ended by an id of 0.
                        CG_CmdPacket p = GuildPacket(eStaticL2CGuild.eL2C_RequestListRet);
                        for (int i = start; i < guild.m_applicants.Count && i < start + count; i++)
                        {
                            Role applicant = guild.m_applicants[i];
                            p.WriteInt(applicant.m_dataId);
                            p.WriteShort(applicant.m_typeId);
                            p.WriteShort(applicant.m_level);
                            p.WriteString(applicant.m_name);
                        }
                        p.WriteInt(0);
                        session.Send(p);
                    }
                    return true;
                case ClientGuildCmdType.GuildCmdType_AddMe_ALLOW:
                case ClientGuildCmdType.GuildCmdType_AddMe_Refuse:
                    {
                        Role applicant = FindRole(packet.ReadInt());
                        if (me.m_guildRank != Guild.Leader || applicant == null || !guild.m_applicants.Remove(applicant))
                        {
                            return true;
                        }
                        bool allow = sub == ClientGuildCmdType.GuildCmdType_AddMe_ALLOW;
                        if (allow && (applicant.m_guild != null || guild.m_members.Count >= guild.MaxMembers))
                        {
                            session.Send(GuildPacket(eStaticL2CGuild.eR2C_NOTICE_NEW_REQUIST_FAIL));
                            return true;
                        }
                        CG_CmdPacket p = GuildPacket(allow ? eStaticL2CGuild.eL2C_AddRet : eStaticL2CGuild.eL2C_JujueRet);
                        p.WriteInt(applicant.m_dataId);
                        session.Send(p);
                        if (allow)
                        {
                            Join(guild, applicant, Guild.Member);
                        }
                    }
                    return true;
                case ClientGuildCmdType.GuildCmdType_Quit_Guild:
                case ClientGuildCmdType.GuildCmdType_Kick:
                    {
                        Role gone = sub == ClientGuildCmdType.GuildCmdType_Kick ? FindRole(packet.ReadInt()) : me;
                        if (gone == null || gone.m_guild != guild || (gone != me && me.m_guildRank != Guild.Leader)
                            || (gone == guild.m_leader && guild.m_members.Count > 1))
                        {
                            return true;
                        }
                        // eL2C_KickBack to the one who left, eL2C_ForceOutRet to all when kicked.
                        CG_CmdPacket p = GuildPacket(gone == me ? eStaticL2CGuild.eL2C_KickBack : eStaticL2CGuild.eL2C_ForceOutRet);
                        p.WriteInt(gone.m_dataId);
                        if (gone != me)
                        {
                            p.WriteString(gone.m_name);
                            guild.m_members.ForEach(r => Push(r, p));
                        }
                        else
                        {
                            session.Send(p);
                        }
                        guild.m_members.Remove(gone);
                        Log(guild, gone.m_name + "离开了公会");
                        gone.m_guild = null;
                        gone.m_guildRank = Guild.None;
                        SendGuildId(gone);
                        if (guild.m_members.Count == 0)
                        {
                            m_guilds.Remove(guild);
                        }
                    }
                    return true;
                case ClientGuildCmdType.GuildCmdType_ChangeGong:
                case ClientGuildCmdType.GuildCmdType_Change_Guild_Xuanyan:
                    {
                        string text = packet.ReadString();
                        bool notice = sub == ClientGuildCmdType.GuildCmdType_ChangeGong;
                        CG_CmdPacket p = GuildPacket(notice ? eStaticL2CGuild.eL2C_UpdateGonggao : eStaticL2CGuild.eL2C_XuanyanRet);
                        if (me.m_guildRank != Guild.Leader)
                        {
                            if (!notice)
                            {
                                p.WriteByte((sbyte)0);
                                session.Send(p);
                            }
                            return true;
                        }
                        if (notice)
                        {
                            guild.m_notice = text;
                            p.WriteInt(me.m_dataId);
                            p.WriteString(text);
                            guild.m_members.ForEach(r => Push(r, p));
                        }
                        else
                        {
                            guild.m_motto = text;
                            p.WriteByte((sbyte)1);
                            session.Send(p);
                        }
                    }
                    return true;
                case ClientGuildCmdType.MecenaryCmdType_GetList:
                    session.Send(MercenaryList(me, guild));
                    return true;
                case ClientGuildCmdType.MecenaryCmdType_UseOther_Req:
                    Hire(session, me, guild, packet.ReadInt(), packet.ReadInt(), packet.ReadSByte());
                    return true;
                case ClientGuildCmdType.GuildCmdType_LookLog:
                    {
                        sbyte kind = packet.ReadSByte();
                        packet.ReadInt();
                        // eL2C_UpdateOpLog: the kind asked, the count, then each entry's time and text.
                        CG_CmdPacket p = GuildPacket(eStaticL2CGuild.eL2C_UpdateOpLog);
                        p.WriteByte(kind);
                        p.WriteByte((sbyte)guild.m_log.Count);
                        for (int i = 0; i < guild.m_log.Count; i++)
                        {
                            p.WriteInt(guild.m_logTimes[i]);
                            p.WriteString(guild.m_log[i]);
                        }
                        session.Send(p);
                    }
                    return true;
                case ClientGuildCmdType.GuildCmdType_LuanZhanRank:
                    {
                        int start = packet.ReadShort();
                        int count = packet.ReadSByte();
                        // eR2C_enemy_guild_ranklist: the count, then each guild (stGuildLuanZhanPaiDangData:
                        // id, name, level, war score, flag), ended by an id of -1. No war is fought here, so
                        // every score is 0 and the guilds stand in the war's order.
                        List<Guild> ranked = WarOrder();
                        CG_CmdPacket p = GuildPacket(eStaticL2CGuild.eR2C_enemy_guild_ranklist);
                        p.WriteShort((short)ranked.Count);
                        for (int i = start; i < ranked.Count && i < start + count; i++)
                        {
                            p.WriteInt(ranked[i].m_id);
                            p.WriteString(ranked[i].m_name);
                            p.WriteByte((sbyte)ranked[i].m_level);
                            p.WriteInt(0);
                            p.WriteByte(ranked[i].m_flag);
                        }
                        p.WriteInt(-1);
                        session.Send(p);
                    }
                    return true;
                case ClientGuildCmdType.GuildCmdType_ArrayTar:
                    {
                        sbyte index = packet.ReadSByte();
                        Guild enemy = Enemy(guild);
                        Role target = enemy != null && index >= 0 && index < enemy.m_members.Count ? enemy.m_members[index] : null;
                        // eR2C_NEW_ENEMY_GUILD: the index, then the enemy's member there (ReadLuanZhanTarInfo:
                        // type, name, power, wins, level), a type of -1 without one.
                        CG_CmdPacket p = GuildPacket(eStaticL2CGuild.eR2C_NEW_ENEMY_GUILD);
                        p.WriteByte(index);
                        p.WriteShort(target != null ? target.m_typeId : (short)-1);
                        p.WriteString(target != null ? target.m_name : string.Empty);
                        p.WriteInt(target != null ? HeroesPart.Power(target) : 0);
                        p.WriteShort(0);
                        p.WriteShort(target != null ? target.m_level : (short)0);
                        session.Send(p);
                    }
                    return true;
                case ClientGuildCmdType.GuildCmdType_GuildFightInfo:
                    {
                        // eR2C_NOTICE_ENEMY_GUIID_INFO (stGuildFightInfo): today's war's end, the next war's
                        // start, now, the last war's place and contribution, the enemy's name ("0": none),
                        // then its flag and each side's power, members, wins and place.
                        Guild enemy = Enemy(guild);
                        DateTime day = DateTime.Today;
                        CG_CmdPacket p = GuildPacket(eStaticL2CGuild.eR2C_NOTICE_ENEMY_GUIID_INFO);
                        p.WriteInt((int)new DateTimeOffset(day.AddHours(20).AddMinutes(58)).ToUnixTimeSeconds());
                        p.WriteInt((int)new DateTimeOffset(day.AddDays(1).AddHours(20)).ToUnixTimeSeconds());
                        p.WriteInt(Now());
                        p.WriteShort(0);
                        p.WriteShort(0);
                        p.WriteString(enemy != null ? enemy.m_name : "0");
                        if (enemy != null)
                        {
                            p.WriteByte(enemy.m_flag);
                            foreach (Guild side in new[] { guild, enemy })
                            {
                                int power = 0;
                                side.m_members.ForEach(r => power += HeroesPart.Power(r));
                                p.WriteInt(power);
                                p.WriteShort((short)side.m_members.Count);
                                p.WriteShort(0);
                                p.WriteInt(WarOrder().IndexOf(side) + 1);
                            }
                        }
                        session.Send(p);
                    }
                    return true;
                case ClientGuildCmdType.GuildCmdType_Yaoqing:
                    {
                        Role invited = FindRole(packet.ReadString());
                        if (invited == null || !IsOnline(invited))
                        {
                            // eR2C_Notice_ErrorRet: the code's text.
                            CG_CmdPacket none = GuildPacket(eStaticL2CGuild.eR2C_Notice_ErrorRet);
                            none.WriteByte((sbyte)EToClientMsg.Msg_Err_NoObject);
                            session.Send(none);
                            return true;
                        }
                        if (invited.m_guild != null)
                        {
                            session.Send(GuildPacket(eStaticL2CGuild.eR2C_ALREADY_HAS_GUILD));
                            return true;
                        }
                        // eL2C_NOTICE_FRIEND_WEIXIN_KOULING to the invited: the guild's id and name, its
                        // leader's id and name. Its join (the guild list's) is taken at once.
                        invited.m_invitedTo = guild;
                        invited.m_inviter = me;
                        CG_CmdPacket p = GuildPacket(eStaticL2CGuild.eL2C_NOTICE_FRIEND_WEIXIN_KOULING);
                        p.WriteInt(guild.m_id);
                        p.WriteString(guild.m_name);
                        p.WriteInt(guild.m_leader.m_dataId);
                        p.WriteString(guild.m_leader.m_name);
                        Push(invited, p);
                    }
                    return true;
            }
            return false;
        }

        // 1127 on the map connection, IcGuildDataManage.CreateGuild: name, motto, flag.
        private bool GuildCreate(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != (sbyte)ClientGuildCreateCmdType.GuildCreateCmdType_Req)
            {
                return false;
            }
            Role me = session.m_role;
            string name = packet.ReadString();
            string motto = packet.ReadString();
            sbyte flag = packet.ReadSByte();
            if (me.m_guild != null)
            {
                Push(me, GuildPacket(eStaticL2CGuild.eR2C_ALREADY_HAS_GUILD));
                return true;
            }
            if (string.IsNullOrEmpty(name) || FindGuild(name) != null)
            {
                CG_CmdPacket refused = GuildPacket(eStaticL2CGuild.eL2C_CreateGuildRet);
                refused.WriteByte((sbyte)0);
                Push(me, refused);
                return true;
            }
            Guild guild = new Guild { m_id = m_guilds.Count == 0 ? 1 : m_guilds[m_guilds.Count - 1].m_id + 1, m_name = name, m_motto = motto, m_flag = flag, m_leader = me };
            m_guilds.Add(guild);
            Join(guild, me, Guild.Leader);
            // eL2C_GuildListRet ends the creation's wait and opens myguildpanel.
            Push(me, GuildPacket(eStaticL2CGuild.eL2C_GuildListRet));
            return true;
        }

        // 1092 on the map connection, AddGuildRes: the kind of donation. The money is taken from the
        // role and its contribution added to the role and the guild; refused without the money or
        // today's donations, the role is sent what it has.
        private bool Donate(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != (sbyte)ClientGuildCmdType.GuildCmdType_JuanXian_Req)
            {
                return false;
            }
            Role me = session.m_role;
            Guild guild = me.m_guild;
            int kind = packet.ReadSByte();
            if (guild == null || kind < 0 || kind >= DonateCost.Length)
            {
                return true;
            }
            if (me.m_save[SaveDaily] / DonateDigit % 10 < 1)
            {
                // eR2C_NOTICE_JUANXIAN_TIME, -2: today's donations are used.
                CG_CmdPacket used = Parts.NewPacket(CmdGuildRet);
                used.WriteByte((sbyte)eStaticR2CGuild.eR2C_NOTICE_JUANXIAN_TIME);
                used.WriteInt(-2);
                session.Send(used);
                return true;
            }
            int cost = DonateCost[kind];
            bool copper = kind == 0;
            if ((copper ? me.m_save[SaveCopper] : me.m_gems) < cost)
            {
                if (copper)
                {
                    ItemsPart.SendGold(session, me);
                }
                else
                {
                    ItemsPart.SendGem(session, me);
                }
                return true;
            }
            int gained = copper ? cost / 1000 : cost;
            if (copper)
            {
                me.m_save[SaveCopper] -= cost;
                ItemsPart.SendGold(session, me);
            }
            else
            {
                me.m_gems -= cost;
                ItemsPart.SendGem(session, me);
            }
            me.m_save[SaveDaily] -= DonateDigit;
            ItemsPart.SendSaveValue(session, SaveDaily, me.m_save[SaveDaily]);
            me.m_save[SaveContribution] += gained;
            ItemsPart.SendSaveValue(session, SaveContribution, me.m_save[SaveContribution]);
            me.m_guildContribution += gained;
            // The guild's experience, a level up each time it reaches guildlevelup's row.
            guild.m_exp += gained;
            List<string[]> levels = Parts.Table("guildlevelup");
            while (guild.m_level < levels.Count && guild.m_exp >= int.Parse(levels[guild.m_level][1]))
            {
                guild.m_exp -= int.Parse(levels[guild.m_level][1]);
                guild.m_level++;
            }
            // eL2C_HistoryRenew to the members: the guild's level and experience, the donation.
            CG_CmdPacket p = GuildPacket(eStaticL2CGuild.eL2C_HistoryRenew);
            p.WriteByte((sbyte)guild.m_level);
            p.WriteInt(guild.m_exp);
            p.WriteShort((short)gained);
            guild.m_members.ForEach(r => Push(r, p));
            Log(guild, string.Format("{0}捐献了{1}贡献", me.m_name, gained));
            return true;
        }

        private void Join(Guild guild, Role role, sbyte rank)
        {
            foreach (Guild other in m_guilds)
            {
                other.m_applicants.Remove(role);
            }
            guild.m_members.Add(role);
            role.m_guild = guild;
            role.m_guildRank = rank;
            role.m_guildContribution = 0;
            SendGuildId(role);
            // eL2C_TeshuTongZhi: the guild, the one who joined.
            CG_CmdPacket p = GuildPacket(eStaticL2CGuild.eL2C_TeshuTongZhi);
            p.WriteString(guild.m_name);
            p.WriteInt(role.m_dataId);
            p.WriteString(role.m_name);
            guild.m_members.ForEach(r => Push(r, p));
            role.m_invitedTo = null;
            Log(guild, role.m_name + (rank == Guild.Leader ? "创建了公会" : "加入了公会"));
        }

        // eR2C_UpdateGuildId on the map connection: the role, its guild and rank, and in a guild
        // (above rank 0) the guild's name and flag.
        private void SendGuildId(Role role)
        {
            Session map;
            if (!m_maps.TryGetValue(role, out map))
            {
                return;
            }
            CG_CmdPacket p = Parts.NewPacket(CmdGuildRet);
            p.WriteByte((sbyte)eStaticR2CGuild.eR2C_UpdateGuildId);
            p.WriteInt(role.m_dataId);
            p.WriteInt(role.m_guild != null ? role.m_guild.m_id : 0);
            p.WriteByte(role.m_guildRank);
            if (role.m_guildRank > 0)
            {
                p.WriteString(role.m_guild.m_name);
                p.WriteByte(role.m_guild.m_flag);
            }
            Send(map, p);
        }

        private static CG_CmdPacket GuildPacket(eStaticL2CGuild sub)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdGuildRet);
            p.WriteByte((sbyte)sub);
            return p;
        }

        private Guild FindGuild(string name)
        {
            return m_guilds.Find(g => g.m_name == name);
        }

        // The day's stamina counts start again on a new day.
        private static void TiLiDay(Role role)
        {
            if (role.m_tiLiDay != DateTime.Today)
            {
                role.m_tiLiDay = DateTime.Today;
                role.m_tiLiGiven.Clear();
                role.m_tiLiTaken = 0;
            }
        }

        // IcFriendData's state of the other as the role sees it.
        private static short State(Role me, Role other)
        {
            return (short)((me.m_blacklist.Contains(other) ? StateBlack : 0) | (me.m_tiLiGiven.Contains(other) ? StateGiven : 0));
        }

        // DoMsg(43): the giver's id and name, no text (the client's own), the time.
        private static void WriteGift(CG_CmdPacket p, Role giver)
        {
            p.WriteInt(giver.m_dataId);
            p.WriteString(giver.m_name);
            p.WriteString(string.Empty);
            p.WriteInt(Now());
        }

        // IcFriendData.ReadCmd: id, type, line, level, power, name, guild name, state.
        private void WriteFriend(CG_CmdPacket p, Role role, short state = 0)
        {
            p.WriteInt(role.m_dataId);
            p.WriteShort(role.m_typeId);
            p.WriteByte((sbyte)(IsOnline(role) ? Online : 0));
            p.WriteShort(role.m_level);
            p.WriteInt(0);
            p.WriteString(role.m_name);
            p.WriteString(role.m_guild != null ? role.m_guild.m_name : string.Empty);
            p.WriteShort(state);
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
        /// False when the role did not get it.
        /// </summary>
        private bool Push(Role role, CG_CmdPacket p)
        {
            Session login;
            if (!IsOnline(role) || !m_logins.TryGetValue(role.m_owner, out login))
            {
                return false;
            }
            if (!Send(login, p))
            {
                m_logins.Remove(role.m_owner);
                return false;
            }
            return true;
        }

        // A friend notice: sent now, or kept until the role comes online.
        private void Notice(Role role, CG_CmdPacket p)
        {
            if (Push(role, p))
            {
                return;
            }
            role.m_friendMsgs.Add(p.GetData()[..p.m_nLen]);
        }

        private static bool Send(Session session, CG_CmdPacket p)
        {
            try
            {
                session.Send(p);
                return true;
            }
            catch (Exception e) when (e is System.Net.Sockets.SocketException || e is ObjectDisposedException)
            {
                return false;
            }
        }

        // The role's save value that holds its hired mercenary for each ESelectMecenaryType (the
        // expedition's as the servant's id x 1000 + its hit points' percent).
        private static readonly int[] SaveHired = { 32, 34, 38 };
        private const int FullHp = 100;
        private const int SaveDayEven = 8;          // the day's lends: digit 0 (IcGuildDataManage.SendAddMyMecenary)

        // ReadAllMecenary: the role's own (a count, then each servant's id and ReadMyInfo's type,
        // level, star, time lent and fees), then the guild's (each owner's id and ReadInfo's
        // servant, type, level, star, quality, power and owner's name), ended by -1.
        private CG_CmdPacket MercenaryList(Role me, Guild guild)
        {
            List<Mercenary> all = guild.m_mercenaries.FindAll(m => m.m_owner.m_guild == guild && HeroesPart.FindServant(m.m_owner, m.m_servant) != null);
            List<Mercenary> mine = all.FindAll(m => m.m_owner == me);
            CG_CmdPacket p = GuildPacket(eStaticL2CGuild.eL2C_RetAllMecenaryList);
            p.WriteByte((sbyte)mine.Count);
            foreach (Mercenary m in mine)
            {
                p.WriteInt(m.m_servant);
                WriteMine(p, m);
            }
            foreach (Mercenary m in all)
            {
                Servant servant = HeroesPart.FindServant(m.m_owner, m.m_servant);
                p.WriteInt(m.m_owner.m_dataId);
                p.WriteInt(servant.m_id);
                p.WriteShort(servant.m_type);
                p.WriteByte((sbyte)servant.m_level);
                p.WriteByte((sbyte)servant.m_star);
                p.WriteByte((sbyte)servant.m_quality);
                p.WriteInt(HeroesPart.ServantPower(m.m_owner, servant));
                p.WriteString(m.m_owner.m_name);
            }
            p.WriteInt(-1);
            return p;
        }

        private static void WriteMine(CG_CmdPacket p, Mercenary m)
        {
            Servant servant = HeroesPart.FindServant(m.m_owner, m.m_servant);
            p.WriteShort(servant.m_type);
            p.WriteByte((sbyte)servant.m_level);
            p.WriteByte((sbyte)servant.m_star);
            p.WriteInt(m.m_time);
            p.WriteInt(m.m_fees);
        }

        // 1127 on the map connection: sub 1 lends a servant to the guild (eL2C_RetBuyMecenaryRet:
        // the result, then the servant as the list's own), sub 3 asks for the hired mercenary of
        // a kind (eR2C_MecenaryPlayerInfo_Ret). Refused with the client's message.
        private bool MercenaryRequest(Session session, CG_CmdPacket packet)
        {
            sbyte sub = packet.ReadSByte();
            Role me = session.m_role;
            Guild guild = me.m_guild;
            if (sub == (sbyte)ClientGuildCreateCmdType.MecenaryCmdType_AddMy)
            {
                int id = packet.ReadInt();
                Servant servant = HeroesPart.FindServant(me, id);
                CG_CmdPacket p = GuildPacket(eStaticL2CGuild.eL2C_RetBuyMecenaryRet);
                if (guild == null || servant == null || id == me.m_bornServantId)
                {
                    p.WriteByte((sbyte)EToClientMsg.Msg_Err_IsNoMecenary);
                }
                else if (guild.m_mercenaries.Exists(m => m.m_owner == me && m.m_servant == id))
                {
                    p.WriteByte((sbyte)EToClientMsg.Msg_Err_IsHaveMecenary);
                }
                else if (guild.m_mercenaries.FindAll(m => m.m_owner == me).Count >= me.m_save[SaveDayEven] % 10)
                {
                    p.WriteByte((sbyte)EToClientMsg.Msg_Err_MecenaryNum);
                }
                else
                {
                    Mercenary lent = new Mercenary { m_owner = me, m_servant = id, m_time = Now() };
                    guild.m_mercenaries.Add(lent);
                    p.WriteByte((sbyte)EToClientMsg.Msg_Succes);
                    p.WriteInt(id);
                    WriteMine(p, lent);
                }
                Push(me, p);
                return true;
            }
            if (sub == (sbyte)ClientGuildCreateCmdType.MecenaryCmdType_GetOtherInfo_Req)
            {
                sbyte type = packet.ReadSByte();
                int hired = type >= 0 && type < SaveHired.Length ? me.m_save[SaveHired[type]] : 0;
                int id = type == 0 ? hired / 1000 : hired;
                Mercenary m = guild == null ? null : guild.m_mercenaries.Find(x => x.m_servant == id);
                Push(me, MercenaryFight(m, type, type == 0 ? hired % 1000 : FullHp));
                return true;
            }
            return false;
        }

        // 1091 sub 23: the hire of another member's mercenary for the expedition, the trial or
        // the courage sea, for its fee (twice its power, GetGuYongMoney) in copper, paid to its
        // owner; refused above the role's level or without the money.
        private void Hire(Session session, Role me, Guild guild, int ownerId, int id, sbyte type)
        {
            Mercenary m = guild.m_mercenaries.Find(x => x.m_owner.m_dataId == ownerId && x.m_servant == id && x.m_owner.m_guild == guild);
            Servant servant = m == null ? null : HeroesPart.FindServant(m.m_owner, id);
            int fee = servant == null ? 0 : HeroesPart.ServantPower(m.m_owner, servant) * 2;
            EToClientMsg refused = servant == null || m.m_owner == me || type < 0 || type >= SaveHired.Length ? EToClientMsg.Msg_Err_IsNoMecenary
                : servant.m_level > me.m_level ? EToClientMsg.Msg_Err_Lvl
                : me.m_save[SaveCopper] < fee ? EToClientMsg.Msg_Err_Gold : EToClientMsg.Msg_Succes;
            if (refused != EToClientMsg.Msg_Succes)
            {
                CG_CmdPacket p = GuildPacket(eStaticL2CGuild.eR2C_MecenaryPlayerInfo_Ret);
                p.WriteByte((sbyte)refused);
                session.Send(p);
                return;
            }
            me.m_save[SaveCopper] -= fee;
            m.m_owner.m_save[SaveCopper] += fee;
            m.m_fees += fee;
            Session map;
            if (m_maps.TryGetValue(me, out map))
            {
                ItemsPart.SendGold(map, me);
            }
            if (m_maps.TryGetValue(m.m_owner, out map))
            {
                ItemsPart.SendGold(map, m.m_owner);
            }
            me.m_save[SaveHired[type]] = type == 0 ? id * 1000 + FullHp : id;
            session.Send(MercenaryFight(m, type, FullHp));
        }

        // eR2C_MecenaryPlayerInfo_Ret (ReadMecenaryFightInfo): the result, the kind, the servant's
        // id and hit points' percent, then its fight data.
        private static CG_CmdPacket MercenaryFight(Mercenary m, sbyte type, int hp)
        {
            Servant servant = m == null ? null : HeroesPart.FindServant(m.m_owner, m.m_servant);
            CG_CmdPacket p = GuildPacket(eStaticL2CGuild.eR2C_MecenaryPlayerInfo_Ret);
            if (servant == null)
            {
                p.WriteByte((sbyte)EToClientMsg.Msg_Err_IsNoMecenary);
                return p;
            }
            p.WriteByte((sbyte)EToClientMsg.Msg_Succes);
            p.WriteByte(type);
            p.WriteInt(servant.m_id);
            p.WriteByte((sbyte)hp);
            HeroesPart.WriteFightServant(p, m.m_owner, servant);
            return p;
        }

        // 1128 sub 3 on the login connection, LookXinYangCityInvite: the city war's invite of a guild member.
        // eL2C_Yaoqing_Back to both, each read by its reader's rank: one of rank 1 (eGuildRank's GUILD_GROUPER)
        // reads the other's id and a group index, another the other's id and name; eL2C_NOTICE_MEMBER_DROP
        // when the invited is not in the inviter's guild.
        private bool CityInvite(Session session, CG_CmdPacket packet)
        {
            Role me = Playing(session);
            if (me == null || packet.ReadSByte() != (sbyte)ClientGuildFightCmdType.GuildFightCmdType_TheirPassPort)
            {
                return false;
            }
            Role invited = FindRole(packet.ReadInt());
            if (me.m_guild == null || invited == null || invited.m_guild != me.m_guild)
            {
                session.Send(GuildPacket(eStaticL2CGuild.eL2C_NOTICE_MEMBER_DROP));
                return true;
            }
            foreach (Role[] pair in new[] { new[] { me, invited }, new[] { invited, me } })
            {
                CG_CmdPacket p = Parts.NewPacket(CmdDefine.l2c_new_2_even);
                p.WriteByte((sbyte)eStaticL2CNew2Even.eL2C_Yaoqing_Back);
                p.WriteInt(pair[1].m_dataId);
                if (pair[0].m_guildRank == 1)
                {
                    p.WriteByte((sbyte)0);
                }
                else
                {
                    p.WriteString(pair[1].m_name);
                }
                Push(pair[0], p);
            }
            return true;
        }

        // The guilds in the war's order: by level, then experience.
        private List<Guild> WarOrder()
        {
            return new List<Guild>(System.Linq.Enumerable.ThenByDescending(System.Linq.Enumerable.OrderByDescending(m_guilds, g => g.m_level), g => g.m_exp));
        }

        // The guild's enemy in the war: the guilds are paired in the war's order (1 and 2, 3 and 4...).
        private Guild Enemy(Guild guild)
        {
            List<Guild> ranked = WarOrder();
            int other = ranked.IndexOf(guild) ^ 1;
            return other < ranked.Count ? ranked[other] : null;
        }

        // A line of the guild's log, the last 20 kept.
        private static void Log(Guild guild, string text)
        {
            guild.m_logTimes.Add(Now());
            guild.m_log.Add(text);
            if (guild.m_log.Count > 20)
            {
                guild.m_logTimes.RemoveAt(0);
                guild.m_log.RemoveAt(0);
            }
        }

        // Below the level of bigboss.txt's row for the boss (SendAddBigBoss's own check, 等级不足).
        private static bool BelowBoss(Role role, short bossId)
        {
            string[] boss = Parts.Table("bigboss").Find(r => r[0] == bossId.ToString());
            return boss != null && role.m_level < int.Parse(boss[4]);
        }

        // The digit of the boss's team fights left today in save value 9 (SendAddBigBoss): 3 for the
        // goddess (boss 5), 6 for the others.
        private static int TeamDigits(short bossId)
        {
            return bossId == 5 ? 1000 : TeamDigit;
        }

        // 968 on the login connection, IcPkDataManage.SendUpdateCanPKPlayer: the list (-73 the
        // famous, -74 the cross tabs), then the side (one server holds both). Its reply on 2004
        // (-73 sub 23, -74 sub 24, RaadPkInfo): the list, my place, then the roles by power, each
        // its name, power, temple (none kept), and its formation's servants' types and levels.
        private bool PkRank(Session session, CG_CmdPacket packet)
        {
            Role me = Playing(session);
            sbyte list = packet.ReadSByte();
            if (me == null || (list != PkFamous && list != PkCross))
            {
                return false;
            }
            List<Role> ranked = new List<Role>(System.Linq.Enumerable.OrderByDescending(m_roles, r => HeroesPart.Power(r)));
            CG_CmdPacket p = EvenPacket(list == PkFamous ? eStaticL2CTeam.eR2C_RedEnvelope_Use_CollectCard : eStaticL2CTeam.eR2C_RedEnvelope_Steal_Card);
            p.WriteByte(list);
            p.WriteInt(ranked.IndexOf(me) + 1);
            int count = Math.Min(ranked.Count, RankShown);
            p.WriteShort((short)count);
            for (int i = 0; i < count; i++)
            {
                Role role = ranked[i];
                p.WriteString(role.m_name);
                p.WriteInt(HeroesPart.Power(role));
                p.WriteInt(0);
                List<Servant> zhen = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(System.Linq.Enumerable.Select(HeroesPart.Zhen(role), id => HeroesPart.FindServant(role, id)), s => s != null));
                p.WriteByte((sbyte)zhen.Count);
                foreach (Servant servant in zhen)
                {
                    // The born servant's level is the role's.
                    p.WriteShort(servant.m_type);
                    p.WriteShort(servant.m_id == role.m_bornServantId ? role.m_level : servant.m_level);
                }
            }
            session.Send(p);
            return true;
        }

        // The stamina gifts waiting between two roles that stop being friends (deleted, blacklisted).
        private static void DropGifts(Role a, Role b)
        {
            a.m_tiLiGifts.Remove(b);
            b.m_tiLiGifts.Remove(a);
        }
    }
}
