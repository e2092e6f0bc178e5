/*
 * Runs one framed TCP connection from a polling loop: Process, called repeatedly, does keep-alive
 * and timeout checks, flushes queued output, reads input, and dispatches by state. A client goes
 * ZERO, then CONNECTING through Connect, then WAITING_SEED when the asynchronous connect
 * completes, then CONNECTED once the peer's SEED packet arrives. A server-side session is
 * CONNECTED as soon as Attach runs. Outgoing packets are numbered, optionally compressed and
 * encrypted, and queued in a growable ring buffer. Incoming bytes go to a linear read buffer that
 * is compacted before each read. Reset, reached through Close, clears all state and bumps
 * m_connGen so late connect callbacks are ignored.
 */
using UnityEngine;
using System;
using System.Net.Sockets;

public class CG_TCPSession
{
    public const int MAX_BUFFER_SIZE = 16389;
    public const int MAX_NET_SEED_SIZE = 16;
    private const int NET_CONNECT_TIMEOUT = 15000;	//ms
    private const int NET_KEEP_ALIVE_INTERVAL = 5000;	//ms
    private const int NET_TIMEOUT = 15000;	//ms

    /// <summary>
    /// Every packet is written to and read from this socket, which is non-blocking once connected,
    /// so the reads and sends here never wait.
    /// </summary>
    private CG_NetSocket m_socket;

    private CG_CmdPacket m_sendCmdPkt;
    private CG_CmdPacket m_recvCmdPkt;

    private CG_NetPacket m_sendNetPkt;
    private CG_NetPacket m_recvNetPkt;

    private ENetState m_state;
    private DateTime m_startTime;
    private DateTime m_lastRecvTime;
    private DateTime m_lastSendTime;
    private DateTime m_connTime;


    private byte[] m_readBuf;
    private int m_readBufSize;
    /// <summary>
    /// Start of the unread bytes in m_readBuf; ReadData moves them back to 0 before each read.
    /// </summary>
    private int m_readPos;
    /// <summary>
    /// Number of received bytes not yet consumed by RecvPacket.
    /// </summary>
    private int m_readLen;

    private byte[] m_writeBuf;
    private int m_writeBufSize;
    /// <summary>
    /// Bytes queued in the ring buffer and not yet sent.
    /// </summary>
    private int m_writeLen;
    /// <summary>
    /// Ring index of the next byte to send; FlushData advances it.
    /// </summary>
    private int m_writeBeg;
    /// <summary>
    /// Ring index where PushData writes next; equals m_writeBeg only when the ring is empty,
    /// because PushData always keeps one slot free.
    /// </summary>
    private int m_writeEnd;

    private byte[] m_seed;
    private int m_seedLen;

    /// <summary>
    /// Upper limit for ResizeBuf; Reset sets it to 17000 bytes through SetBufSize(17).
    /// </summary>
    private int m_maxBufSize;

    private bool m_bEncrypt;
    private bool m_bCompress;

    /// <summary>
    /// Numbers for outgoing and expected incoming packets; both start at 0 after Reset and jump
    /// from 65000 back to 1, so both sides must apply the same rule.
    /// </summary>
    private ushort m_sendSeq;
    private ushort m_recvSeq;

    private int m_sendBytes;
    private int m_recvBytes;

    private int m_rtt;

    /// <summary>
    /// Bumped on every Reset; Connect's callback compares it with the value it captured, so a
    /// connect that was closed or timed out cannot later change the state.
    /// </summary>
    private volatile int m_connGen;

    public CG_TCPSession()
    {
        m_socket = new CG_NetSocket();
        m_sendCmdPkt = new CG_CmdPacket();
        m_recvCmdPkt = new CG_CmdPacket();
        m_sendNetPkt = new CG_NetPacket();
        m_recvNetPkt = new CG_NetPacket();
        m_seed = new byte[MAX_NET_SEED_SIZE];

        m_sendCmdPkt.SetSize(16384);
        m_recvCmdPkt.SetSize(16384);
        m_bEncrypt = false;
        m_bCompress = false;
        m_readBuf = null;
        m_writeBuf = null;

        Reset();
    }

    /// <summary>
    /// Used for sockets taken from Accept, which are already connected, so no seed wait happens on
    /// this side.
    /// </summary>
    public void Attach(Socket socket)
    {
        m_socket.Attach(socket);
        m_state = ENetState.NET_STATE_CONNECTED;
        m_startTime = System.DateTime.Now;
        m_lastRecvTime = m_startTime;
        m_lastSendTime = m_startTime;
    }

    /// <summary>
    /// Reads packets until one is an application packet; system packets met on the way are handled
    /// and skipped. Returns false when no complete packet is buffered or receiving failed.
    /// </summary>
    public bool GetPacket(CG_CmdPacket packet)
    {
        while (RecvPacket(m_recvNetPkt) == true)
        {
            m_recvNetPkt.AttachCmdPacket(packet);
            if (m_recvNetPkt.IsSysPacket())
            {
                HandleSysPacket(packet);
            }
            else
            {
                return true;
            }

        }
    
        return false;
    }

    public bool IsDead()
    {
        return m_state == ENetState.NET_STATE_DEAD || m_state == ENetState.NET_STATE_ERROR;
    }

    public virtual bool Connect(string strRemote, int port)
    {
        if (m_socket.Initialize(ProtocolType.Tcp) == false)
        {
            return false;
        }

        // Connecting before the connect starts: its callback may set the next state at once.
        ENetState state = m_state;
        m_state = ENetState.NET_STATE_CONNECTING;
        m_connTime = System.DateTime.Now;
        int gen = m_connGen;
        // BeginConnect's callback runs on another thread; the generation check drops it when Reset
        // ran in between.
        if (m_socket.BeginConnect(strRemote, port, ar => { if (gen == m_connGen) ConnectCallback(ar); }))
        {
            return true;
        }

        // BeginConnect failed, so the state taken before the attempt is put back.
        m_state = state;
        return false;
    }

    public bool SendPacket(CG_CmdPacket packet)
    {
        return this.SendPacket(packet, true, false);
    }

    /// <summary>
    /// Fails unless CONNECTED. System packets are never compressed or encrypted; the order is
    /// compress, then encrypt. The sequence number only advances after the bytes are queued, so a
    /// failed push leaves the numbering unchanged.
    /// </summary>
    public bool SendPacket(CG_CmdPacket packet, bool flush, bool sys)
    {
        if (m_state != ENetState.NET_STATE_CONNECTED)
        {
            IcLog.LogError(string.Format("SendPacket:(m_state={0})", m_state));
            return false;
        }

        m_sendNetPkt.AddCmdPacket(packet);
        m_sendNetPkt.Seq = m_sendSeq;

        if (sys)
        {
            m_sendNetPkt.SetSysPacket();
        }
        else
        {
            if (m_bCompress)
            {
                m_sendNetPkt.Compress();
            }

            if (m_bEncrypt)
            {
                m_sendNetPkt.Encrypt(m_seed);
            }
        }

        if (!PushData(m_sendNetPkt.GetBuffer(), 0, m_sendNetPkt.GetTotalSize()))
        {
            return false;
        }

        m_sendSeq++;
        // E.g. after sending 65000 the next number is 65001, which is above the limit, so it
        // becomes 1.
        if (m_sendSeq > 65000)
        {
            m_sendSeq = 1;
        }

        if (flush)
        {
            FlushData();
        }

        return true;
    }

    public ENetState GetState()
    {
        return m_state;
    }

    /// <summary>
    /// Keep-alive goes out when more than 5000 ms passed since m_lastSendTime, which is only
    /// refreshed here and on connect. More than 15000 ms without received bytes marks the session
    /// DEAD. Reading also runs while waiting for the seed.
    /// </summary>
    public void DefProc()
    {
        if (m_state != ENetState.NET_STATE_CONNECTED && m_state != ENetState.NET_STATE_WAITING_SEED)
        {
            return;
        }

        if (m_state == ENetState.NET_STATE_CONNECTED)
        {
            if (CUtil.TimeSpanInMilliseconds(System.DateTime.Now, m_lastSendTime) > NET_KEEP_ALIVE_INTERVAL)
            {
                KeepAlive(CUtil.UnixTime());
                m_lastSendTime = System.DateTime.Now;
            }

            if (CUtil.TimeSpanInMilliseconds(System.DateTime.Now, m_lastRecvTime) > NET_TIMEOUT)
            {
                m_state = ENetState.NET_STATE_DEAD;
                return;
            }

            FlushData();
        }

        ReadData();
    }

    /// <summary>
    /// Buffers are recreated at MAX_BUFFER_SIZE, and the growth limit is then set to 17000 bytes;
    /// ending in ZERO state means the DEAD/ERROR branch of Process runs only once.
    /// </summary>
    public void Reset()
    {
        m_rtt = 0;

        m_readBuf = new byte[MAX_BUFFER_SIZE];
        m_readBufSize = MAX_BUFFER_SIZE;

        m_writeBuf = new byte[MAX_BUFFER_SIZE];
        m_writeBufSize = MAX_BUFFER_SIZE;

        m_maxBufSize = MAX_BUFFER_SIZE;

        m_connGen++;
        m_socket.Close();
        m_seedLen = 0;

        m_sendSeq = 0;
        m_recvSeq = 0;
        m_sendBytes = 0;
        m_recvBytes = 0;
        m_state = ENetState.NET_STATE_ZERO;
        m_writeLen = 0;
        m_writeBeg = 0;
        m_writeEnd = 0;
        m_readLen = 0;
        m_readPos = 0;
        SetBufSize(17);
    }

    public void Close()
    {
        Reset();
    }

    /// <summary>
    /// DEAD and ERROR call OnDisconnect and then Close, which returns to ZERO. WAITING_SEED handles
    /// at most one packet per call. A connect still pending after 15000 ms is closed before
    /// OnConnect(false), so its late callback is dropped.
    /// </summary>
    public void Process()
    {
        DefProc();

        switch (m_state)
        {
            case ENetState.NET_STATE_CONNECTED:
                while (GetPacket(m_recvCmdPkt) == true)
                {
                    OnReceive(m_recvCmdPkt);
                }
                break;
            case ENetState.NET_STATE_DEAD:
            case ENetState.NET_STATE_ERROR:
                OnDisconnect();
                Close();
                break;
            case ENetState.NET_STATE_WAITING_SEED:
                if (RecvPacket(m_recvNetPkt))
                {
                    m_recvNetPkt.AttachCmdPacket(m_recvCmdPkt);
                    if (m_recvNetPkt.IsSysPacket())
                    {
                        HandleSysPacket(m_recvCmdPkt);
                    }
                }
                break;
            case ENetState.NET_STATE_CONNECTING:
                if (CUtil.TimeSpanInMilliseconds(System.DateTime.Now, m_connTime) > NET_CONNECT_TIMEOUT)
                {
                    Close();
                    OnConnect(false);
                }
                break;
        }
    }

    /// <summary>
    /// The limit is kb thousands of bytes, e.g. 17 gives 17000, not 17408.
    /// </summary>
    public void SetBufSize(int kb)
    {
        m_maxBufSize = kb * 1000;
    }

    /// <summary>
    /// The seed goes out as a system packet before this side switches to it, so the SEED packet
    /// itself stays unencrypted.
    /// </summary>
    public void SendSeed(int seed)
    {
        m_sendCmdPkt.BeginWrite();
        m_sendCmdPkt.WriteShort((short)SYS_CMD.SEED);
        m_sendCmdPkt.WriteInt(seed);

        SendPacket(m_sendCmdPkt, true, true);
        SetSeed(seed);
    }

    protected virtual void OnReceive(CG_CmdPacket packet)
    {
    }

    protected virtual void OnDisconnect()
    {
    }

    protected virtual void OnConnect(bool ret)
    {
    }

    /// <summary>
    /// The peer echoes now back in a KEEPALIVE_RESPONSE, from which HandleSysPacket derives m_rtt.
    /// </summary>
    public void KeepAlive(int now)
    {
        m_sendCmdPkt.BeginWrite();
        m_sendCmdPkt.WriteShort((short)SYS_CMD.KEEPALIVE);
        m_sendCmdPkt.WriteInt(now);
        m_sendCmdPkt.WriteByte(1);
        SendPacket(m_sendCmdPkt, true, true);
    }

    public bool GetLocalAddr(ref string strIP, ref int port)
    {
        return m_socket.GetLocalAddr(ref strIP, ref port);
    }

    public bool GetRemoteAddr(ref string strIP, ref int port)
    {
        return m_socket.GetRemoteAddr(ref strIP, ref port);
    }

    /// <summary>
    /// Every system packet starts with a short command and an int value. Returns the command, or 0
    /// when it is unknown, in which case nothing else happens.
    /// </summary>
    private int HandleSysPacket(CG_CmdPacket packet)
    {
        short cmd = packet.ReadShort();
        int val = packet.ReadInt();
        switch (cmd)
        {
            case (short)SYS_CMD.KEEPALIVE:
                m_sendCmdPkt.BeginWrite();
                m_sendCmdPkt.WriteShort((short)SYS_CMD.KEEPALIVE_RESPONSE);
                m_sendCmdPkt.WriteInt(val);
                m_sendCmdPkt.WriteByte(1);
                SendPacket(m_sendCmdPkt, true, true);
                break;
            case (short)SYS_CMD.KEEPALIVE_RESPONSE:
                // Round-trip time in CUtil.UnixTime units: the current time minus the echoed send
                // time.
                m_rtt = CUtil.UnixTime() - val;
                break;
            case (short)SYS_CMD.SEED:
                SetSeed(val);
                m_state = ENetState.NET_STATE_CONNECTED;
                OnConnect(true);
                break;
            default:
                return 0;
        }

        return (int)cmd;
    }

    /// <summary>
    /// A positive BeginRead result is taken as the length of one packet and consumed. 0 means the
    /// packet is not complete yet. A negative result marks the session ERROR. Decryption comes
    /// before the sequence check, and the check comes before decompression.
    /// </summary>
    private bool RecvPacket(CG_NetPacket packet)
    {
        int len = packet.BeginRead(m_readBuf, m_readPos, m_readLen);
        if (len > 0)
        {
            m_readLen -= len;
            m_readPos += len;

            if (packet.IsEncrypt())
            {
                packet.Decrypt(m_seed);
            }

            if (m_recvSeq != packet.Seq)
            {
                IcLog.LogError(string.Format("Error seq = {0},expect = {1},close session", packet.Seq, m_recvSeq));
                m_state = ENetState.NET_STATE_ERROR;
                return false;
            }

            m_recvSeq++;
            if (m_recvSeq > 65000)
            {
                m_recvSeq = 1;
            }

            if (packet.IsCompress())
            {
                if (!packet.Uncompress())
                {
                    return false;
                }
            }

            return true;
        }
        else if (len == 0)
        {
            return false;
        }

        IcLog.LogError(string.Format("RecvPacket packet begin read failed ({0})", len));
        m_state = ENetState.NET_STATE_ERROR;
        return false;
    }

    /// <summary>
    /// Unread bytes are moved to the front so a read can use the rest of the buffer; e.g. with
    /// m_readPos 100 and m_readLen 20, bytes 100-119 move to 0-19 and up to 16369 new bytes are
    /// read at offset 20. A Recv result of -1 marks the session DEAD.
    /// </summary>
    private bool ReadData()
    {
        if (m_readLen == 0)
        {
            m_readPos = 0;
        }
        else if (m_readLen > 0 && m_readPos != 0)
        {
            //move
            Buffer.BlockCopy(m_readBuf, m_readPos, m_readBuf, 0, m_readLen);
            m_readPos = 0;
        }

        int ret = m_socket.Recv(m_readBuf, m_readLen, m_readBufSize - m_readLen);
        if (ret > 0)
        {
            m_readLen += ret;
            m_recvBytes += ret;

            m_lastRecvTime = System.DateTime.Now;
            return true;
        }
        else if (ret == 0)
        {
            return false;
        }

        m_state = ENetState.NET_STATE_DEAD;
        return false;
    }

    /// <summary>
    /// Growth triggers when len fills all remaining space, so one byte always stays free. E.g. with
    /// a 16389-byte buffer, 16000 queued and len 389, ResizeBuf gets a minimum of 16390. Bytes are
    /// then copied one at a time, wrapping m_writeEnd to 0 at the end of the array.
    /// </summary>
    private bool PushData(byte[] buf, int offset, int len)
    {
        //最后一个字节保留
        if (len >= m_writeBufSize - m_writeLen)
        {
            if (ResizeBuf(m_writeLen + len + 1) == false)
            {
                return false;
            }
        }

        m_writeLen += len;
        while (len > 0)
        {
            len--;
            m_writeBuf[m_writeEnd++] = buf[offset++];
            if (m_writeEnd == m_writeBufSize)
            {
                m_writeEnd = 0;
            }
        }

        return true;
    }

    /// <summary>
    /// Asks for twice the minimum, capped at m_maxBufSize, and fails when the minimum reaches the
    /// cap. E.g. min 16390 asks for 32780, capped to 17000. Queued bytes are unwrapped to start at
    /// index 0.
    /// </summary>
    private bool ResizeBuf(int min)
    {
        int size = min * 2;

        if (min >= m_maxBufSize)
        {
            return false;
        }

        if (size > m_maxBufSize)
        {
            size = m_maxBufSize;
        }

        byte[] tmp = new byte[size];
        if (m_writeLen > 0)
        {
            if (m_writeEnd > m_writeBeg)
            {
                Buffer.BlockCopy(m_writeBuf, m_writeBeg, tmp, 0, m_writeLen);
            }
            else
            {
                int len = m_writeBufSize - m_writeBeg;
                Buffer.BlockCopy(m_writeBuf, m_writeBeg, tmp, 0, len);
                Buffer.BlockCopy(m_writeBuf, 0, tmp, len, m_writeLen - len);
            }
        }
        m_writeBuf = tmp;
        m_writeBeg = 0;
        m_writeEnd = m_writeLen;
        m_writeBufSize = size;
        return true;
    }

    /// <summary>
    /// Seed 0 turns encryption off. Any other seed fills all 16 key bytes with seed % 255 + 1 while
    /// dividing by 19. E.g. 1000 gives 236, 53, 3 and then 1 for the remaining bytes.
    /// </summary>
    private void SetSeed(int seed)
    {
        if (seed == 0)
        {
            m_bEncrypt = false;
            return;
        }

        int i = 0;
        for (; i < MAX_NET_SEED_SIZE; i++)
        {
            m_seed[i] = (byte)(seed % 255 + 1);
            seed /= 19;
        }
        m_seedLen = i;
        m_bEncrypt = true;
    }

    /// <summary>
    /// In the contiguous case, one send covers all queued bytes. When the data wraps, the tail up
    /// to the array end is sent first, and the head from 0 is sent only if the tail went out
    /// completely. A send result of 0 changes nothing, and -1 marks the session DEAD.
    /// </summary>
    private void FlushData()
    {
        if (m_writeLen == 0)
        {
            return;
        }

        int ret;


        if (m_writeEnd > m_writeBeg)
        {
            ret = m_socket.Send(m_writeBuf, m_writeBeg, m_writeLen);
            if (ret >= 0)
            {
                m_sendBytes += ret;
                m_writeLen -= ret;
                // E.g. with a 17000-byte buffer, m_writeBeg 16900 and 100 bytes sent, the index
                // wraps to 0.
                m_writeBeg = (m_writeBeg + ret) % m_writeBufSize;
            }
            else if (ret == -1)
            {
                m_state = ENetState.NET_STATE_DEAD;
                return;
            }
        }
        else
        {
            ret = m_socket.Send(m_writeBuf, m_writeBeg, m_writeBufSize - m_writeBeg);
            if (ret >= 0)
            {
                m_sendBytes += ret;
                m_writeLen -= ret;
                m_writeBeg = (m_writeBeg + ret) % m_writeBufSize;
                if (m_writeBeg != 0)
                {
                    return;
                }
            }
            else if (ret == -1)
            {
                m_state = ENetState.NET_STATE_DEAD;
                return;
            }

            ret = m_socket.Send(m_writeBuf, 0, m_writeEnd);
            if (ret >= 0)
            {
                m_sendBytes += ret;
                m_writeLen -= ret;
                m_writeBeg = (m_writeBeg + ret) % m_writeBufSize;
            }
            else if (ret == -1)
            {
                m_state = ENetState.NET_STATE_DEAD;
                return;
            }
        }

    }

    /// <summary>
    /// Runs on the thread of the asynchronous connect. EndConnect throws if the connect failed,
    /// which leads to Close and OnConnect(false). On success the socket goes back to non-blocking
    /// and the timers restart so the keep-alive and timeout checks count from now.
    /// </summary>
    private void ConnectCallback(IAsyncResult ar)
    {
        try
        {
            Socket client = (Socket)ar.AsyncState;
            client.EndConnect(ar);
            m_socket.SetNonBlocking();

            m_state = ENetState.NET_STATE_WAITING_SEED;
            m_startTime = System.DateTime.Now;
            m_lastSendTime = m_startTime;
            m_lastRecvTime = m_startTime;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            Close();
            OnConnect(false);
        }
    }

    public ENetState GetTcpState()
    {
        return this.m_state;
    }

    public int GetTcpRecvDelay()
    {
        // Milliseconds since bytes were last received, the same value DefProc compares with
        // NET_TIMEOUT.
        return CUtil.TimeSpanInMilliseconds(System.DateTime.Now, m_lastRecvTime);
    }
}
