// Stand-in game server (not the real one): one client's connection, in the client's wire format.
using System;
using System.Net;
using System.Net.Sockets;

namespace GameServer
{
    /// <summary>
    /// One client's TCP connection, framed as CG_TCPSession frames it: the seed first, then
    /// CG_NetPacket frames with their sequence numbers both ways. Keep-alives are answered here,
    /// every other command goes to the service that accepted the connection.
    /// </summary>
    public class Session
    {
        private readonly Socket m_socket;
        private readonly CG_NetPacket m_sendNet = new CG_NetPacket();
        private readonly CG_NetPacket m_recvNet = new CG_NetPacket();
        private readonly CG_CmdPacket m_sysCmd = new CG_CmdPacket();
        private ushort m_sendSeq;
        private ushort m_recvSeq;

        /// <summary>
        /// The account logged in on this connection.
        /// </summary>
        public Account m_account;

        /// <summary>
        /// The role logged in on this map connection.
        /// </summary>
        public Role m_role;

        public Session(Socket socket)
        {
            m_socket = socket;
            m_socket.NoDelay = true;
        }

        public string LocalIp
        {
            get { return ((IPEndPoint)m_socket.LocalEndPoint).Address.ToString(); }
        }

        /// <summary>
        /// Serves the connection until either side closes it.
        /// </summary>
        public void Run(Action<Session, short, CG_CmdPacket> onCommand)
        {
            byte[] buf = new byte[CG_NetPacket.MAX_NET_PACKET_SIZE * 2];
            int len = 0;
            CG_CmdPacket cmd = new CG_CmdPacket();
            try
            {
                // Seed 0: the client sends and expects plain packets.
                SendSys(SYS_CMD.SEED, 0, false);
                while (true)
                {
                    int n = m_socket.Receive(buf, len, buf.Length - len, SocketFlags.None);
                    if (n <= 0)
                    {
                        break;
                    }
                    len += n;
                    int pos = 0;
                    int used;
                    while ((used = m_recvNet.BeginRead(buf, pos, len - pos)) > 0)
                    {
                        pos += used;
                        if (m_recvNet.Seq != m_recvSeq)
                        {
                            IcLog.LogError(string.Format("seq {0}, expected {1}: closing", m_recvNet.Seq, m_recvSeq));
                            return;
                        }
                        m_recvSeq = NextSeq(m_recvSeq);
                        m_recvNet.AttachCmdPacket(cmd);
                        short id = cmd.ReadShort();
                        if (m_recvNet.IsSysPacket())
                        {
                            OnSysCommand(id, cmd.ReadInt());
                        }
                        else
                        {
                            onCommand(this, id, cmd);
                        }
                    }
                    if (used < 0)
                    {
                        return;
                    }
                    Buffer.BlockCopy(buf, pos, buf, 0, len - pos);
                    len -= pos;
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                Close();
            }
        }

        public void Send(CG_CmdPacket packet)
        {
            Send(packet, false);
        }

        public void Close()
        {
            m_socket.Close();
        }

        private void Send(CG_CmdPacket packet, bool sys)
        {
            // Another connection's thread may send to this one (relayed chat, roles seen).
            lock (m_sendNet)
            {
                try
                {
                    SendLocked(packet, sys);
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                    // A connection that has just ended: its own thread sees it and ends it.
                }
            }
        }

        private void SendLocked(CG_CmdPacket packet, bool sys)
        {
            m_sendNet.AddCmdPacket(packet);
            m_sendNet.Seq = m_sendSeq;
            if (sys)
            {
                m_sendNet.SetSysPacket();
            }
            m_socket.Send(m_sendNet.GetBuffer(), 0, m_sendNet.GetTotalSize(), SocketFlags.None);
            m_sendSeq = NextSeq(m_sendSeq);
        }

        private void SendSys(SYS_CMD cmd, int value, bool withMark)
        {
            m_sysCmd.BeginWrite();
            m_sysCmd.WriteShort((short)cmd);
            m_sysCmd.WriteInt(value);
            if (withMark)
            {
                m_sysCmd.WriteByte(1);
            }
            Send(m_sysCmd, true);
        }

        private void OnSysCommand(short cmd, int value)
        {
            if (cmd == (short)SYS_CMD.KEEPALIVE)
            {
                SendSys(SYS_CMD.KEEPALIVE_RESPONSE, value, true);
            }
        }

        // Sequence numbers run 0..65000 and then restart at 1, as in CG_TCPSession.
        private static ushort NextSeq(ushort seq)
        {
            seq++;
            return seq > CG_NetPacket.MAX_NET_PACKET_SEQ ? (ushort)1 : seq;
        }
    }
}
