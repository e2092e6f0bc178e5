// Stand-in game server (not the real one): the one place that dispatches each part's requests.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    /// <summary>
    /// A part's handler of one command. It reads the packet from the command's first field on and
    /// returns false when the request is not its own (another sub-code), so the next one is tried.
    /// </summary>
    public delegate bool PartHandler(Session session, CG_CmdPacket packet);

    /// <summary>
    /// The handlers of the parts (items, heroes, social, tasks, fights, roles), each registered
    /// from its own file by Register below, for the map connection and for the login connection,
    /// and what each part sends at the map login.
    /// </summary>
    public class Parts
    {
        private readonly Dictionary<short, List<PartHandler>> m_map = new Dictionary<short, List<PartHandler>>();
        private readonly Dictionary<short, List<PartHandler>> m_login = new Dictionary<short, List<PartHandler>>();
        private readonly List<Action<Session, Role>> m_mapLogin = new List<Action<Session, Role>>();

        public Parts(World world)
        {
            World = world;
            // Each part's file adds its handlers and what it sends at the map login.
            RolesPart.Register(this);
            ItemsPart.Register(this);
            HeroesPart.Register(this);
            SocialPart.Register(this);
            TasksPart.Register(this);
            FightsPart.Register(this);
            ActivitiesPart.Register(this);
            ChallengesPart.Register(this);
        }

        public World World { get; private set; }

        /// <summary>
        /// A packet to write a reply of the command into.
        /// </summary>
        public static CG_CmdPacket NewPacket(short cmd)
        {
            CG_CmdPacket packet = new CG_CmdPacket();
            packet.SetSize(CG_CmdPacket.MAX_CMD_PACKET_SIZE);
            packet.BeginWrite();
            packet.WriteShort(cmd);
            return packet;
        }

        /// <summary>
        /// The rows of one of the client's tables copied beside the server (tables/NAME.txt): the
        /// lines after the "yinku COUNT" head, split at tabs.
        /// </summary>
        public static List<string[]> Table(string name)
        {
            List<string[]> rows = new List<string[]>();
            string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "tables", name + ".txt"));
            int count = int.Parse(lines[0].Split('\t')[1]);
            for (int i = 1; i <= count && i < lines.Length; i++)
            {
                rows.Add(lines[i].Split('\t'));
            }
            return rows;
        }

        public void OnMap(short cmd, PartHandler handler)
        {
            Add(m_map, cmd, handler);
        }

        public void OnLogin(short cmd, PartHandler handler)
        {
            Add(m_login, cmd, handler);
        }

        /// <summary>
        /// Runs at the map login, after the main role's data and before the login is complete.
        /// </summary>
        public void OnMapLogin(Action<Session, Role> send)
        {
            m_mapLogin.Add(send);
        }

        public void MapLogin(Session session, Role role)
        {
            foreach (Action<Session, Role> send in m_mapLogin)
            {
                send(session, role);
            }
        }

        public bool Dispatch(bool login, Session session, short cmd, CG_CmdPacket packet)
        {
            List<PartHandler> handlers;
            if (!(login ? m_login : m_map).TryGetValue(cmd, out handlers))
            {
                return false;
            }
            int start = packet.m_nReadOffset;
            foreach (PartHandler handler in handlers)
            {
                packet.m_nReadOffset = start;
                lock (World)
                {
                    if (handler(session, packet))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static void Add(Dictionary<short, List<PartHandler>> table, short cmd, PartHandler handler)
        {
            List<PartHandler> handlers;
            if (!table.TryGetValue(cmd, out handlers))
            {
                handlers = new List<PartHandler>();
                table.Add(cmd, handlers);
            }
            handlers.Add(handler);
        }
    }
}
