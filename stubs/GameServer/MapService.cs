// Stand-in game server (not the real one): the map server's commands.
namespace GameServer
{
    /// <summary>
    /// The map server: the login that the login server handed over (1001), answered with the
    /// main role's data and the snapshot that places it in its map.
    /// </summary>
    public class MapService
    {
        private const short CmdLogin = CmdDefine.c2r_login;         // 1001, answered on r2c_login_ret (1001)
        private const short CmdSnapshot = CmdDefine.r2c_snapshot;

        private readonly Accounts m_accounts;
        private readonly CG_CmdPacket m_reply = new CG_CmdPacket();

        public MapService(Accounts accounts)
        {
            m_accounts = accounts;
            m_reply.SetSize(CG_CmdPacket.MAX_CMD_PACKET_SIZE);
        }

        public void OnCommand(Session session, short cmd, CG_CmdPacket packet)
        {
            if (cmd != CmdLogin)
            {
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
                m_reply.WriteByte((sbyte)0);    // vip level
                m_reply.WriteInt(0);            // born servant
                m_reply.WriteByte((sbyte)0);    // weapon
                m_reply.WriteShort(role.m_mapId);
                m_reply.WriteInt(0);            // online gift time
                m_reply.WriteByte((sbyte)0);    // online gift index
                m_reply.WriteString(string.Empty);  // promotion id
                m_reply.WriteByte((sbyte)0);    // invited
                m_reply.WriteInt(0);            // activity award time
                m_reply.WriteInt(0);            // 7-day activity end
                session.Send(m_reply);

                // net_r2c_snapshot: the main role's hit points, money and position, no others.
                m_reply.BeginWrite();
                m_reply.WriteShort(CmdSnapshot);
                m_reply.WriteInt(role.m_dataId);
                m_reply.WriteInt(role.m_hp);
                m_reply.WriteInt(0);
                m_reply.WriteShort(role.m_x);
                m_reply.WriteShort(role.m_z);
                m_reply.WriteShort(0);
                session.Send(m_reply);
            }
        }
    }
}
