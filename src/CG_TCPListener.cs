/*
 * Accepts TCP connections for a listening socket and turns each one into a CG_TCPSession that is
 * sent its seed at once. The seed is random when encryption is on and 0 when it is off; a shared,
 * locked random generator supplies it.
 */
using UnityEngine;
using System.Net.Sockets;
using System.Security.Cryptography;

public class CG_TCPListener
{
    private static readonly RandomNumberGenerator s_rng = RandomNumberGenerator.Create();

    private bool m_bEncrypt;
    private CG_NetSocket m_socket = null;

    private CG_TCPListener()
    {
        m_socket = new CG_NetSocket();
    }

    private void Close()
    {
        m_socket.Close();
    }

    private bool StartListen(string strIp, int port)
    {
        return StartListen(strIp, port, true);
    }

    /// <summary>
    /// Binding happens before the encrypt flag is stored, so a failed bind leaves the previous
    /// flag; Listen's result is returned.
    /// </summary>
    private bool StartListen(string strIp, int port, bool encrypt)
    {
        m_socket.Initialize(ProtocolType.Tcp);
        m_socket.SetReuseAddr(true);
        if (!m_socket.BindAddr(strIp, port))
        {
            return false;
        }

        m_bEncrypt = encrypt;

        return m_socket.Listen();
    }

    private CG_TCPSession AcceptNewSession()
    {
        if (!m_socket.CanRead())
        {
            return null;
        }

        // A positive read poll on a listening socket means a connection is pending, so Accept
        // returns without waiting.
        Socket sock = m_socket.Accept();
        if (sock == null)
        {
            return null;
        }

        CG_TCPSession session = new CG_TCPSession();
        session.Attach(sock);
        session.SendSeed(ComputeSeed());

        return session;
    }

    /// <summary>
    /// Two parts from NextSeedPart, each below short.MaxValue, fill the high and low 16 bits; e.g.
    /// parts 4660 and 22136 give 0x12345678, and the high part stays under 0x7FFF so the seed is
    /// never negative.
    /// </summary>
    private int ComputeSeed()
    {
        int seed = 0;

        if (m_bEncrypt == false)
        {
            return seed;
        }

        seed |= NextSeedPart() << 16;
        seed |= NextSeedPart();

        return seed;
    }

    private static int NextSeedPart()
    {
        byte[] bytes = new byte[2];
        lock (s_rng)
        {
            s_rng.GetBytes(bytes);
        }
        // The two random bytes form a little-endian value from 0 to 65535; e.g. bytes 0x34,0x12
        // give 4660, and the modulo keeps the result from 0 to 32766.
        return (bytes[0] | (bytes[1] << 8)) % short.MaxValue;
    }

}
