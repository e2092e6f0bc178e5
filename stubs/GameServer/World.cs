// Stand-in game server (not the real one): what all connections share, the accounts and the roles online.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GameServer
{
    /// <summary>
    /// The accounts and the map sessions of the roles online. The parts' handlers run under this
    /// object's lock. All but what lives while a client is online is kept in a save file, as a
    /// game server keeps it in its database.
    /// </summary>
    public class World
    {
        // Public fields, references between roles, accounts and guilds kept as references.
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true, ReferenceHandler = ReferenceHandler.Preserve, MaxDepth = 4096
        };

        public Accounts m_accounts = new Accounts();
        [JsonIgnore]
        public readonly List<Session> m_online = new List<Session>();
        /// <summary>
        /// The accounts that log in with GM power, named on the server's command line.
        /// </summary>
        [JsonIgnore]
        public readonly HashSet<string> m_gmAccounts = new HashSet<string>();
        /// <summary>
        /// The arena's ranking and the challengers' wins by data id (HeroesPart); the roles that
        /// entered a map and the guilds (SocialPart).
        /// </summary>
        public List<Role> m_arena = new List<Role>();
        public Dictionary<int, int> m_challengeWins = new Dictionary<int, int>();
        public List<Role> m_entered = new List<Role>();
        public List<Guild> m_guilds = new List<Guild>();

        /// <summary>
        /// HeroesPart's last servant id, which new servants count on from.
        /// </summary>
        public int LastServantId
        {
            get { return HeroesPart.s_lastServantId; }
            set { HeroesPart.s_lastServantId = System.Math.Max(HeroesPart.s_lastServantId, value); }
        }

        /// <summary>
        /// The world saved in the file, or a new one when there is none.
        /// </summary>
        public static World Load(string path)
        {
            return path != null && File.Exists(path) ? JsonSerializer.Deserialize<World>(File.ReadAllText(path), Options) : new World();
        }

        /// <summary>
        /// Writes the world to the file, through a new file that then takes its place.
        /// </summary>
        public void Save(string path)
        {
            lock (this)
            {
                lock (m_accounts.m_lock)
                {
                    File.WriteAllText(path + ".new", JsonSerializer.Serialize(this, Options));
                }
                File.Move(path + ".new", path, true);
            }
        }
    }
}
