// Stand-in game server (not the real one): the accounts and roles it keeps (World saves them).
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace GameServer
{
    public partial class Role
    {
        /// <summary>
        /// Player role types start at 1001 (IcGameHandler.m_showSkillRoleType); the client picks
        /// one by its index 0..9.
        /// </summary>
        public const short PlayerTypeBase = 1001;
        /// <summary>
        /// Map 101, the main city, where a new role starts.
        /// </summary>
        public const short StartMap = 101;

        public int m_dataId;
        public string m_name;
        public short m_typeId;
        public short m_level = 1;
        public short m_mapId = StartMap;
        /// <summary>
        /// Where the role stands, in server units: at first its map's born point, then where it
        /// last went.
        /// </summary>
        public short m_x = RolesPart.BornPoint(StartMap)[0];
        public short m_z = RolesPart.BornPoint(StartMap)[1];
        public Account m_owner;
        /// <summary>
        /// The data id of the role's born servant, its own fighting body of the role's type.
        /// </summary>
        public int m_bornServantId;

        /// <summary>
        /// The role's hit points: full, as the client counts them (its own servant's most).
        /// </summary>
        public int Hp()
        {
            return SocialPart.LookAttrs(this)[0];
        }
    }

    public class Account
    {
        public const int MaxRoles = 3;

        public string m_name;
        public string m_password;
        /// <summary>
        /// Handed out with each login; the map login must bring it back.
        /// </summary>
        [JsonIgnore]
        public int m_token;
        public Role[] m_roles = new Role[MaxRoles];
    }

    /// <summary>
    /// The first login makes the account; a later one must bring the same password.
    /// </summary>
    public class Accounts
    {
        internal readonly object m_lock = new object();
        [JsonInclude]
        private Dictionary<string, Account> m_accounts = new Dictionary<string, Account>();
        [JsonInclude]
        private Dictionary<int, Role> m_roles = new Dictionary<int, Role>();
        [JsonInclude]
        private int m_lastDataId;

        /// <summary>
        /// The account, or null when the password does not match.
        /// </summary>
        public Account Login(string name, string password)
        {
            lock (m_lock)
            {
                Account account;
                if (!m_accounts.TryGetValue(name, out account))
                {
                    account = new Account { m_name = name, m_password = password };
                    m_accounts.Add(name, account);
                }
                else if (account.m_password != password)
                {
                    return null;
                }
                account.m_token = Random.Shared.Next(1, int.MaxValue);
                return account;
            }
        }

        /// <summary>
        /// Puts a new role into the account's first free slot; returns the slot or an error code.
        /// </summary>
        public eStaticL2CLoginserver CreateRole(Account account, string name, sbyte typeIndex, out int slot)
        {
            slot = -1;
            if (string.IsNullOrEmpty(name))
            {
                return eStaticL2CLoginserver.eError_CreateRole_NO_NAME;
            }
            if (typeIndex < 0 || typeIndex > 9)
            {
                return eStaticL2CLoginserver.eError_CreateRole_ProhibitForProfession;
            }
            lock (m_lock)
            {
                foreach (Role role in m_roles.Values)
                {
                    if (role.m_name == name)
                    {
                        return eStaticL2CLoginserver.eError_CreateRole_NAME_REPEAT;
                    }
                }
                slot = Array.IndexOf(account.m_roles, null);
                if (slot < 0)
                {
                    return eStaticL2CLoginserver.eError_PlayerRoleIdError;
                }
                Role created = new Role { m_dataId = ++m_lastDataId, m_name = name, m_owner = account };
                created.m_typeId = (short)(Role.PlayerTypeBase + typeIndex);
                created.m_bornServantId = ++m_lastDataId;
                account.m_roles[slot] = created;
                m_roles.Add(created.m_dataId, created);
                return eStaticL2CLoginserver.eL2C_RetCreateRole;
            }
        }

        /// <summary>
        /// The role that a map login names, if the account and the login's token match.
        /// </summary>
        public Role FindRole(int dataId, string accountName, int token)
        {
            lock (m_lock)
            {
                Role role;
                if (!m_roles.TryGetValue(dataId, out role) || role.m_owner.m_name != accountName || role.m_owner.m_token != token)
                {
                    return null;
                }
                return role;
            }
        }

        /// <summary>
        /// Empties the account's slot; false when it holds no role.
        /// </summary>
        public bool DeleteRole(Account account, int slot)
        {
            lock (m_lock)
            {
                Role role = slot < Account.MaxRoles ? account.m_roles[slot] : null;
                if (role == null)
                {
                    return false;
                }
                account.m_roles[slot] = null;
                m_roles.Remove(role.m_dataId);
                return true;
            }
        }

        /// <summary>
        /// Gives the role the name; false when another role holds it.
        /// </summary>
        public bool Rename(Role renamed, string name)
        {
            lock (m_lock)
            {
                foreach (Role role in m_roles.Values)
                {
                    if (role.m_name == name)
                    {
                        return false;
                    }
                }
                renamed.m_name = name;
                return true;
            }
        }
    }
}
