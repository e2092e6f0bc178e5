// Stand-in game server (not the real one): the login server's commands.
namespace GameServer
{
    /// <summary>
    /// The login server: account login (1001), then the role list, role creation and the
    /// hand-over to the map server (NetCmd.MSG_ASK_LOGIN).
    /// </summary>
    public class LoginService
    {
        private const short CmdLogin = CmdDefine.c2r_login;             // 1001, answered on 1001
        private const short CmdLoginServer = CmdDefine.l2c_login_server; // 1100

        private readonly Accounts m_accounts;
        private readonly Parts m_parts;
        private readonly System.Func<int> m_mapPort;
        private readonly CG_CmdPacket m_reply = new CG_CmdPacket();

        public LoginService(Parts parts, System.Func<int> mapPort)
        {
            m_parts = parts;
            m_accounts = parts.World.m_accounts;
            m_mapPort = mapPort;
            m_reply.SetSize(CG_CmdPacket.MAX_CMD_PACKET_SIZE);
            parts.OnMap((short)NetCmd.MSG_REQ_CLIENT_ORDER, LeaveMap);
        }

        // IcGameHandler.LoginSelectAgain on the map connection: the role leaves its map, the account stays on the
        // login connection to choose a role again.
        private bool LeaveMap(Session session, CG_CmdPacket packet)
        {
            if ((C2SOrder)packet.ReadSByte() != C2SOrder.CMD_C2S_LOGIN_SELECT)
            {
                return false;
            }
            m_parts.World.m_online.Remove(session);
            session.m_role = null;
            return true;
        }

        public void OnCommand(Session session, short cmd, CG_CmdPacket packet)
        {
            lock (m_reply)
            {
                if (cmd == CmdLogin)
                {
                    AccountLogin(session, packet);
                }
                else if (cmd == (short)NetCmd.MSG_ASK_LOGIN && session.m_account != null)
                {
                    AskLogin(session, packet);
                }
                else if (session.m_account != null)
                {
                    m_parts.Dispatch(true, session, cmd, packet);
                }
            }
        }

        // CLoginNet.Login: raw name, raw password, client type, style, and for an SDK login its token.
        private void AccountLogin(Session session, CG_CmdPacket packet)
        {
            string name = packet.ReadRawString();
            string password = packet.ReadRawString();
            packet.ReadByte();
            sbyte style = packet.ReadSByte();
            if (style == (sbyte)SharedDef.LOGIN_STYLE.FACEBOOK)
            {
                password = packet.ReadString();
            }

            Account account = string.IsNullOrEmpty(name) ? null : m_accounts.Login(name, password);
            m_reply.BeginWrite();
            m_reply.WriteShort(CmdLogin);
            if (account == null)
            {
                m_reply.WriteByte((sbyte)(string.IsNullOrEmpty(name) ? eStaticR2CLogin.eError_Login_Name : eStaticR2CLogin.eError_Login_Pwd));
                session.Send(m_reply);
                return;
            }
            session.m_account = account;
            SocialPart.LoggedIn(m_parts.World, session);
            m_reply.WriteByte((sbyte)eStaticR2CLogin.eLOGIN_OK);
            m_reply.WriteInt(account.m_token);
            m_reply.WriteByte((sbyte)0);    // mark
            m_reply.WriteByte((sbyte)(m_parts.World.m_gmAccounts.Contains(account.m_name) ? 1 : 0));    // GM power
            // The role list, IcGameHandler.ReadAllRoleInfo: each slot's data id, and the role's
            // info where the slot holds one.
            foreach (Role role in account.m_roles)
            {
                m_reply.WriteInt(role != null ? role.m_dataId : 0);
                if (role != null)
                {
                    WriteRoleInfo(m_reply, role);
                }
            }
            session.Send(m_reply);
        }

        private void AskLogin(Session session, CG_CmdPacket packet)
        {
            Account account = session.m_account;
            switch ((C2RLoginAccount)packet.ReadSByte())
            {
                case C2RLoginAccount.REG_USER:
                    {
                        sbyte typeIndex = packet.ReadSByte();
                        string name = packet.ReadString();
                        int slot;
                        eStaticL2CLoginserver ret = m_accounts.CreateRole(account, name, typeIndex, out slot);
                        m_reply.BeginWrite();
                        m_reply.WriteShort(CmdLoginServer);
                        m_reply.WriteByte((sbyte)ret);
                        if (ret == eStaticL2CLoginserver.eL2C_RetCreateRole)
                        {
                            Role role = account.m_roles[slot];
                            m_reply.WriteByte((byte)slot);
                            m_reply.WriteInt(role.m_dataId);
                            WriteRoleInfo(m_reply, role);
                        }
                        session.Send(m_reply);
                    }
                    break;
                case C2RLoginAccount.CHECK_SELECT_USER:
                    {
                        byte slot = packet.ReadByte();
                        Role role = slot < Account.MaxRoles ? account.m_roles[slot] : null;
                        m_reply.BeginWrite();
                        if (role == null)
                        {
                            m_reply.WriteShort(CmdLoginServer);
                            m_reply.WriteByte((sbyte)eStaticL2CLoginserver.eError_PlayerRoleIdError);
                        }
                        else
                        {
                            // The hand-over: the map server's address and the role to log in.
                            m_reply.WriteShort(CmdLogin);
                            m_reply.WriteByte((sbyte)eStaticR2CLogin.eLogin_toSceneSvr);
                            m_reply.WriteString(session.LocalIp);
                            m_reply.WriteShort((short)m_mapPort());
                            m_reply.WriteInt(role.m_dataId);
                        }
                        session.Send(m_reply);
                    }
                    break;
                case C2RLoginAccount.DELETE_USER:
                    {
                        // IcGameHandler.DeletePlayerRole reads the emptied slot.
                        byte slot = packet.ReadByte();
                        m_reply.BeginWrite();
                        m_reply.WriteShort(CmdLoginServer);
                        if (m_accounts.DeleteRole(account, slot))
                        {
                            m_reply.WriteByte((sbyte)eStaticL2CLoginserver.eL2C_RetDeleteRole);
                            m_reply.WriteByte(slot);
                        }
                        else
                        {
                            m_reply.WriteByte((sbyte)eStaticL2CLoginserver.eError_PlayerRoleIdError);
                        }
                        session.Send(m_reply);
                    }
                    break;
                case C2RLoginAccount.QUIT_LOGIN_SERVER:
                    session.Close();
                    break;
            }
        }

        // IcLoginRoleInfo.ReadInfo: type, name, level, then 7 looks (short, effect byte) and 2
        // partners (type short, level byte), which a stand-in role has none of.
        private static void WriteRoleInfo(CG_CmdPacket packet, Role role)
        {
            packet.WriteShort(role.m_typeId);
            packet.WriteString(role.m_name);
            packet.WriteShort(role.m_level);
            for (int i = 0; i < 7 + 2; i++)
            {
                packet.WriteShort(0);
                packet.WriteByte((sbyte)0);
            }
        }
    }
}
