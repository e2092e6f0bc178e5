/*
 * Frames command payloads for the network as a five-byte header followed by the payload, all in
 * one fixed buffer. The header holds a flag byte, a two-byte payload size and a two-byte sequence
 * number. Outgoing data goes through AddCmdPacket, then optionally Encrypt, and is sent from
 * GetBuffer up to GetTotalSize. Incoming bytes go through BeginRead, which validates and copies
 * one whole packet, then optionally Decrypt, then AttachCmdPacket so a CG_CmdPacket parses the
 * payload in place. Header fields use BitConverter host byte order.
 */
using System;

// 该类要与服务器的网络传输层保持一致

public class CG_NetPacket
{
    public const int NET_PACKET_HEAD_SIZE = 5; // flag + size + seq
    /// <summary>
    /// Encryption starts at the sequence number, leaving the flag and size readable so a receiver
    /// can frame the packet before decrypting it.
    /// </summary>
    public const int NET_PACKET_ENCRYPT_OFFSET = 3;
    /// <summary>
    /// Largest command payload plus the header, so one whole packet always fits in m_buffer.
    /// </summary>
    public const int MAX_NET_PACKET_SIZE = 1024 * 16 + 5;

    private const int PROTOCAL_FLAG_OFFSET = 5;
    /// <summary>
    /// BeginRead requires the top three bits of the flag byte to equal this value.
    /// </summary>
    private const byte PROTOCOL_FLAG = 2;

    private const byte FLAG_ENCRYPT = 1;
    private const byte FLAG_COMPRESS = 2;
    private const byte FLAG_SYSTEM = 4;
    private const byte FLAG_RELIABLE = 8; // 可靠包
    private const byte FLAG_UDP = 16;

    public const short SYS_PACKET_SET_SEED = 1;
    public const short SYS_PACKET_KEEP_ALIVE = 2;
    public const short SYS_PACKET_ALIVE_ACK = 3; // 服务器端答复心跳包

    public const ushort MAX_NET_PACKET_SEQ = 65000;

    private byte[] m_buffer;

    private int m_totalSize; // m_buffer 的有效数据长度

    private byte[] m_comBuf;
    private const int COMPRESS_BUF_SIZE = CG_NetPacket.MAX_NET_PACKET_SIZE * 3 / 2;



    public CG_NetPacket()
    {
        m_buffer = new byte[MAX_NET_PACKET_SIZE];
        m_totalSize = 0;
        m_comBuf = new byte[COMPRESS_BUF_SIZE];
    }

    /// <summary>
    /// Bits 0 to 4 hold the flags above; bits 5 to 7 hold the protocol value.
    /// </summary>
    public byte Flag
    {
        get { return m_buffer[0]; }
        set { m_buffer[0] = value; }
    }

    public void AddFlag(byte value)
    {
        m_buffer[0] |= value;
    }

    public void RemoveFlag(byte value)
    {
        m_buffer[0] &= (byte)~value;
    }

    public UInt16 DataSize
    {
        get
        {
            UInt16 value = BitConverter.ToUInt16(m_buffer, 1);
            return value;
        }

        set
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Buffer.BlockCopy(bytes, 0, m_buffer, 1, 2);
        }
    }

    public UInt16 Seq
    {
        get
        {
            UInt16 seq = BitConverter.ToUInt16(m_buffer, 3);
            return seq;
        }

        set
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Buffer.BlockCopy(bytes, 0, m_buffer, 3, 2);
        }
    }

    //----------------------------------
    public bool IsSysPacket()
    {
        if ((Flag & FLAG_SYSTEM) != 0)
            return true;
        return false;
    }

    public void SetSysPacket()
    {
        AddFlag(FLAG_SYSTEM);
    }

    //---------------------------------
    public bool IsCompress()
    {
        if ((Flag & FLAG_COMPRESS) != 0)
            return true;
        return false;
    }

    public bool Compress()
    {
        IcLog.LogWarning("lzw unimplement");
        return false;
    }

    public bool Uncompress()
    {
        IcLog.LogWarning("lzw unimplement");
        return false;
    }

    //-------------------------------------
    public bool IsEncrypt()
    {
        if ((Flag & FLAG_ENCRYPT) != 0)
            return true;
        return false;
    }

    /// <summary>
    /// XORs every byte from index 3 up to m_totalSize with the seed repeated cyclically; with a
    /// 4-byte seed, index 7 uses seed[0] again. The seed must be non-empty, because an empty seed
    /// makes seed[0] throw.
    /// </summary>
    public void Encrypt(byte[] seed)
    {
        int seedSize = seed.Length;

        int i = NET_PACKET_ENCRYPT_OFFSET;
        int j = 0;
        while (i < m_totalSize)
        {
            if (j == seedSize)
                j = 0;

            m_buffer[i] = (byte)(m_buffer[i] ^ seed[j]);

            i++;
            j++;
        }

        AddFlag(FLAG_ENCRYPT);
    }

    /// <summary>
    /// Runs the same XOR as Encrypt, so applying it with the same seed restores the original bytes.
    /// </summary>
    public void Decrypt(byte[] seed)
    {
        int seedSize = seed.Length;

        int i = NET_PACKET_ENCRYPT_OFFSET;
        int j = 0;
        while (i < m_totalSize)
        {
            if (j == seedSize)
                j = 0;

            m_buffer[i] = (byte)(m_buffer[i] ^ seed[j]);

            i++;
            j++;
        }

        RemoveFlag(FLAG_ENCRYPT);
    }

    //-----------------------------
    public void AddCmdPacket(CG_CmdPacket packet)
    {
        // The cast is lossless because command packets never exceed 16384 bytes.
        UInt16 size = (UInt16)(packet.GetDataSize());

        // Assigning 64, which is 2 << 5, overwrites the whole flag byte: it puts the protocol
        // value in bits 5 to 7 and clears every flag, including encrypt. Seq is not set here.
        Flag = 64;
        DataSize = size;

        Buffer.BlockCopy(packet.GetData(), 0, m_buffer, NET_PACKET_HEAD_SIZE, size);

        m_totalSize = NET_PACKET_HEAD_SIZE + size;
    }

    public void AttachCmdPacket(CG_CmdPacket packet)
    {
        // Points the command packet at this buffer, from index 5 to 5 + DataSize, without copying,
        // so its contents change when BeginRead loads the next packet.
        packet.BeginRead(m_buffer, (int)this.DataSize, NET_PACKET_HEAD_SIZE);
    }

    //服务器端管理接收的不同NETPACKET，这里管理的BUFFER只有一个包。
    public int BeginRead(byte[] p, int offset, int len)
    {
        // Returns 0 when more bytes are needed, -1 for a bad header, or the number of bytes
        // consumed. For example, a header announcing 100 bytes needs 105: with 80 available it
        // returns 0, and with 200 it copies 105 and returns 105, leaving the rest for the next
        // call.
        if (len < NET_PACKET_HEAD_SIZE)
        {
            return 0; // 半个包，返回0表示半个包 
        }

        // 取出协议头
        byte packetFlag = p[offset + 0];

        UInt16 dataSize = BitConverter.ToUInt16(p, offset + 1);
        UInt16 seq = BitConverter.ToUInt16(p, offset + 3);

        // Flag values 64 through 95 pass this check.
        if (packetFlag >> 5 != PROTOCOL_FLAG)
        {
            IcLog.LogError("NetPacket flag error");
            return -1; // 包头不对，返回-1表示协议错误
        }

        // dataSize is unsigned, so the first test only rejects zero.
        if (dataSize <= 0 || dataSize > CG_CmdPacket.MAX_CMD_PACKET_SIZE)
        {
            IcLog.LogError(string.Format("NetPacket size error ({0})", dataSize));
            return -1; // 包不对，返回-1表示协议错误
        }

        int packetTotalSize = dataSize + NET_PACKET_HEAD_SIZE;

        if (len < packetTotalSize)
            return 0; // 半个包，返回0表示半个包

        System.Buffer.BlockCopy(p, offset, m_buffer, 0, packetTotalSize);
        m_totalSize = packetTotalSize;

        return packetTotalSize;
    }

    public int GetHeadSize()
    {
        return NET_PACKET_HEAD_SIZE;
    }

    public int GetTotalSize()
    {
        return m_totalSize;
    }

    public byte[] GetBuffer()
    {
        return m_buffer;
    }
}
