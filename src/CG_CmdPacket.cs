/*
 * Serializes and parses the body of a command as a flat byte buffer. Writers append fixed-size
 * numbers and length-prefixed strings at a write cursor in an owned buffer. Readers consume the
 * same layout at a read cursor, over either that buffer or an external array. BeginWrite or one of
 * the BeginRead overloads sets the mode and resets the cursors, and must come before the matching
 * Read or Write calls. Numbers go through BitConverter, so they use the host byte order, and
 * strings are converted between client UTF-8 text and the server encoding. Every access is
 * bounds-checked, logging and failing rather than throwing.
 */
using System;
using System.Text;
using UnityEngine;


public class CG_CmdPacket
{
    /// <summary>
    /// Capacity the constructor allocates; SetSize or CopyData replace it with a buffer of another
    /// size.
    /// </summary>
    public const int DEFAULT_CMD_PACKET_SIZE = 1024;
    /// <summary>
    /// SetSize refuses anything larger, so no packet buffer ever exceeds 16384 bytes.
    /// </summary>
    public const int MAX_CMD_PACKET_SIZE = 1024 * 16; // 最大16K

    public const int BYTE_SIZE = 1;		//	byte(s)
    public const int INT32_SIZE = 4;		//	byte 
    public const int SHORT_SIZE = 2;		//	byte
    public const int FLOAT_SIZE = 4;		//  byte
    public const int LONG64_SIZE = 8;


    public const int OP_READ = 1;
    public const int OP_WRITE = 2;

    /// <summary>
    /// Next byte to read, an absolute index into m_pReadData rather than a count from the start of
    /// the payload.
    /// </summary>
    public int m_nReadOffset;
    /// <summary>
    /// Current mode, OP_READ or OP_WRITE, or 0 before any Begin call; GetData uses it to choose
    /// which buffer to return.
    /// </summary>
    public int m_op;
    /// <summary>
    /// In write mode this is the number of bytes written; in read mode it is the absolute end index
    /// that reads may not pass, which is the length plus any start offset.
    /// </summary>
    public int m_nLen;
    public int m_nWriteOffset;
    /// <summary>
    /// Capacity of m_pData; writes fail once m_nLen would exceed it.
    /// </summary>
    public int m_nMaxSize;

    private byte[] m_pData;
    /// <summary>
    /// Buffer that reads come from; BeginRead stores the caller's array reference here instead of
    /// copying it.
    /// </summary>
    private byte[] m_pReadData;

    public CG_CmdPacket()
    {
        m_nMaxSize = 0;
        m_nLen = 0;
        m_nReadOffset = 0;
        m_nWriteOffset = 0;

        m_pData = null;
        m_pReadData = null;

        m_op = 0;

        SetSize(DEFAULT_CMD_PACKET_SIZE);
    }


    /// <summary>
    /// Encoding of strings on the wire; ReadString and WriteString convert between it and
    /// clientEncoding, while the raw variants skip the conversion.
    /// </summary>
    public static System.Text.Encoding serverEncoding = System.Text.Encoding.GetEncoding(936);

    public static System.Text.Encoding clientEncoding = System.Text.Encoding.UTF8;

    private static EEncType m_eEncType = EEncType.EEnc_GBK;

    public void BeginWrite()
    {
        // Keeps the existing buffer, so the next writes overwrite earlier bytes from index 0.
        m_nLen = 0;
        m_nWriteOffset = 0;
        m_op = OP_WRITE;
    }

    public void BeginRead(byte[] p, int len)
    {
        m_pReadData = p;
        m_nLen = len;
        m_nReadOffset = 0;
        m_op = OP_READ;
    }

    public void BeginRead(byte[] p, int len, int offset)
    {
        m_pReadData = p;
        // m_nLen becomes an absolute end: with offset 5 and len 100, reads run from index 5 up to
        // index 105.
        m_nLen = len + offset;
        m_nReadOffset = offset;
        m_op = OP_READ;
    }

    public void BeginRead()
    {
        // Re-reads the owned buffer from the start over its current length, for example after
        // CopyData filled it.
        this.BeginRead(m_pData, m_nLen);
    }


    //--------------------------------------------------------------------------------
    //  string
    //--------------------------------------------------------------------------------
    private string ReadString(bool encoding)
    {
        // Wire layout is a short length that counts one trailing terminator byte, then the text
        // bytes, then that terminator; "abc" arrives as 4, three bytes, 0.
        string szResult = string.Empty;
        // 长度
        short len = this.ReadShort();
        // A zero or negative length returns empty without consuming any terminator byte.
        if (len < 1) return szResult;

        // 长度为1表示字符串内容为空
        if (len == 1)
        {
            m_nReadOffset++; // 跳过存储的结束符
            return string.Empty;
        }

        byte[] temp = new byte[len - 1]; // 减1是因为服务端发过来的字符串长度比实际内容多一个结束符
        // 读取字符串 + 结束符
        if (this.ReadData(temp, len - 1))
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                byte[] bUTF8 = null;
                if (encoding)
                {
                    // Server bytes are converted to UTF-8 before decoding; the raw variant decodes
                    // the bytes as UTF-8 directly.
                    bUTF8 = System.Text.Encoding.Convert(serverEncoding, clientEncoding, temp);
                }
                else
                {
                    bUTF8 = temp;
                }
                szResult = clientEncoding.GetString(bUTF8);
            }
            else
            {

            }
        }
        // Consumes the terminator byte that the length prefix counted.
        byte b = this.ReadByte(); // 读掉
        return szResult;
    }

    public string ReadString()
    {
        return ReadString(true);
    }

    public string ReadRawString()
    {
        return ReadString(false);
    }



    //--- read ----------------------------------------------------------------
    public float ReadFloat()
    {
        // All numeric reads follow this pattern: ReadData reserves the bytes and returns their
        // index. On failure the default 0 comes back with the cursor unmoved, so a short packet
        // looks the same as a real zero to the caller.
        float f = 0.0f;
        int offset = 0;
        if (this.ReadData(FLOAT_SIZE, ref offset))
        {
            f = BitConverter.ToSingle(m_pReadData, offset);
        }
        return f;
    }

    public long ReadLong64()
    {
        long ll = 0;
        int offset = 0;
        if (this.ReadData(LONG64_SIZE, ref offset))
        {
            ll = BitConverter.ToInt64(m_pReadData, offset);
        }
        return ll;
    }

    public int ReadInt()
    {
        int i = 0;
        int offset = 0;
        if (this.ReadData(INT32_SIZE, ref offset))
        {
            i = BitConverter.ToInt32(m_pReadData, offset);
        }

        return i;
    }

    public short ReadShort()
    {
        short s = 0;
        int offset = 0;
        if (this.ReadData(SHORT_SIZE, ref offset))
        {
            s = BitConverter.ToInt16(m_pReadData, offset);
        }
        return s;
    }

    public byte ReadByte()
    {
        byte b = 0;
        int offset = 0;
        if (this.ReadData(BYTE_SIZE, ref offset))
        {
            b = m_pReadData[offset];
        }
        return b;
    }

    public sbyte ReadSByte()
    {
        // Reinterprets the bits of the byte, so 255 reads as -1.
        return (sbyte)this.ReadByte();
    }


    //--- write ---------------------------------------------------------------

    //程序内部的字符串需要转换为0GB
    private bool WriteString(string str, bool encoding)
    {
        // A null string writes nothing and returns false.
        if (str == null) return false;

        IcLog.AddLogText("WriteString_len=" + str.Length);

        IcLog.AddLogText("Application.platform=" + Application.platform);

        byte[] bUTF = clientEncoding.GetBytes(str);

        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            byte[] bGBK = null;
            if (encoding)
            {
                bGBK = System.Text.Encoding.Convert(clientEncoding, serverEncoding, bUTF);

            }
            else
            {
                bGBK = bUTF;
            }

            // The prefix counts server-encoding bytes plus one for the terminator, not characters,
            // mirroring what ReadString expects.
            short size = (short)bGBK.Length;
            // 长度
            if (!this.WriteShort((short)(size + 1))) return false;

            // 字符串内容 + 结束符
            if (!this.WriteData(bGBK, size)) return false;

            // Each part is written separately, so if a later part fails the earlier ones stay in
            // the buffer and the string is left partial.
            if (!this.WriteByte((sbyte)0)) return false;
        }
        else
        {

        }

        return true;
    }

    public bool WriteString(string str)
    {
        return WriteString(str, true);
    }

    public bool WriteRawString(string str)
    {
        return WriteString(str, false);
    }

    public bool WriteFloat(float f)
    {
        // Numeric writes append BitConverter bytes in host order and fail without writing if the
        // capacity would be exceeded.
        return this.WriteData(BitConverter.GetBytes(f), CG_CmdPacket.FLOAT_SIZE);
    }

    public bool WriteLong64(long l)
    {
        return this.WriteData(BitConverter.GetBytes(l), CG_CmdPacket.LONG64_SIZE);
    }

    public bool WriteInt(int i)
    {
        return this.WriteData(BitConverter.GetBytes(i), CG_CmdPacket.INT32_SIZE);
    }

    public bool WriteShort(short s)
    {
        return this.WriteData(BitConverter.GetBytes(s), CG_CmdPacket.SHORT_SIZE);
    }

    public bool WriteByte(byte b)
    {
        return this.WriteData(b);
    }

    public bool WriteByte(sbyte b)
    {
        return this.WriteData((byte)b);
    }

    public bool CopyData(byte[] buf, int len)
    {
        // Replaces the owned buffer with a new one exactly len bytes long, so capacity equals the
        // copied length afterwards; mode and cursors are left unchanged.
        if (!SetSize(len))
            return false;

        Buffer.BlockCopy(buf, 0, m_pData, 0, len);
        m_nLen = len;

        return true;
    }

    //--- property ------------------------------------------------------------
    public byte[] GetData()
    {
        // return in read mode, read m_pReadData
        if (m_op == OP_READ)
            return m_pReadData;

        // return in write mode
        return m_pData;
    }
    /// <summary>
    /// In read mode this is the end index, which includes any start offset given to BeginRead.
    /// </summary>
    public int GetDataSize() { return m_nLen; }
    public int GetMaxSize() { return m_nMaxSize; }
    /// <summary>
    /// Allocates a fresh zeroed buffer and discards the previous contents, without touching m_nLen
    /// or the cursors.
    /// </summary>
    public bool SetSize(int len)
    {
        if (len > MAX_CMD_PACKET_SIZE)
            return false;

        m_pData = new byte[len];
        m_nMaxSize = len;

        return (m_pData != null) ? true : false;
    }
    /// <summary>
    /// Copies from index 0 of the source's current buffer, so for a source opened with a read
    /// offset the copy also holds the bytes before that offset.
    /// </summary>
    public bool CloneFrom(CG_CmdPacket packet)
    {
        return CopyData(packet.GetData(), packet.GetDataSize());
    }

    /// <summary>
    /// Keeps m_nLen, so reading stops exactly where writing ended; the owned buffer is shared for
    /// reading, not copied.
    /// </summary>
    public void FromWrite2Read()
    {
        m_op = OP_READ;
        m_pReadData = m_pData;
        m_nReadOffset = 0;
    }

    public bool IsReading()
    {
        return m_op == OP_READ;
    }

    public bool IsWritting()
    {
        return m_op == OP_WRITE;
    }

    //--- private method ------------------------------------------------------
    private bool WriteData(byte[] data, int len)
    {
        // Capacity is checked against m_nLen while the copy goes to m_nWriteOffset; BeginWrite
        // resets both, so the two stay equal across writes.
        if (m_nLen + len > m_nMaxSize)
        {
            IcLog.LogError("CmdPacket WriteData failed.");
            return false;
        }

        if (data == null)
        {
            IcLog.LogError("CmdPacket WriteData failed.");
            return false;
        }

        Buffer.BlockCopy(data, 0, m_pData, m_nWriteOffset, len);
        m_nLen += len;
        m_nWriteOffset += len;

        return true;
    }

    private bool WriteData(byte data)
    {
        int len = CG_CmdPacket.BYTE_SIZE;
        if (m_nLen + len > m_nMaxSize)
        {
            IcLog.LogError("CmdPacket WriteData failed.");
            return false;
        }

        m_pData[m_nWriteOffset] = data;
        m_nLen += len;
        m_nWriteOffset += len;

        return true;
    }

    /// <summary>
    /// Reserves len bytes by handing back the current cursor in offset and advancing it, leaving
    /// the byte conversion to the caller; on failure offset keeps the caller's value.
    /// </summary>
    private bool ReadData(int len, ref int offset)
    {
        if (len <= 0)
        {
            IcLog.LogError("CmdPacket ReadData failed.");
            return false;
        }

        if (m_nReadOffset + len > m_nLen)
        {
            IcLog.LogError("CmdPacket ReadData failed.");
            return false;
        }

        offset = m_nReadOffset;
        m_nReadOffset += len;

        return true;
    }

    /// <summary>
    /// Copying variant used for strings: moves len bytes from the cursor into data, then advances
    /// the cursor.
    /// </summary>
    private bool ReadData(byte[] data, int len)
    {
        if (len <= 0 || data == null)
        {
            IcLog.LogError("CmdPacket ReadData failed.");
            return false;
        }

        if (m_nReadOffset + len > m_nLen)
        {
            IcLog.LogError("CmdPacket ReadData failed.");
            return false;
        }

        Buffer.BlockCopy(m_pReadData, m_nReadOffset, data, 0, len);
        m_nReadOffset += len;

        return true;
    }

    /// <summary>
    /// Gives the text byte count that WriteString would emit, without the prefix and terminator; on
    /// iPhone it returns the character count instead.
    /// </summary>
    public static int GetSEncLen(string strOri)
    {
        byte[] bUTF = clientEncoding.GetBytes(strOri);
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            byte[] bGBK = null;
            bGBK = System.Text.Encoding.Convert(clientEncoding, serverEncoding, bUTF);
            return bGBK.Length;
        }

        return strOri.Length;
    }
}
