// Stand-in game server (not the real one): what all connections share, the accounts and the roles online.
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// The accounts and the map sessions of the roles online. The parts' handlers run under this
    /// object's lock.
    /// </summary>
    public class World
    {
        public readonly Accounts m_accounts = new Accounts();
        public readonly List<Session> m_online = new List<Session>();
        /// <summary>
        /// The accounts that log in with GM power, named on the server's command line.
        /// </summary>
        public readonly HashSet<string> m_gmAccounts = new HashSet<string>();
    }
}
