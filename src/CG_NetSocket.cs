/*
 * Wraps one .NET Socket behind a call-and-check interface: each operation catches its own
 * exceptions, logs them through IcLog, and reports failure as false, null or -1 instead of
 * throwing. A caller first calls Initialize, or Attach for a socket that Accept returned. It then
 * either calls BindAddr and Listen, or Connect or BeginConnect, and afterwards moves data with
 * Recv/Send or RecvFrom/SendTo. The I/O methods poll with a zero timeout first, so on a
 * non-blocking socket they return 0 at once when there is nothing to do. Close shuts the socket
 * down and drops it.
 */
using UnityEngine;
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;

public class CG_NetSocket
{
    /// <summary>
    /// Passed to Socket.Listen as the number of pending connections the OS may queue before Accept
    /// takes them.
    /// </summary>
    const int MAX_LISTEN_BACKLOG = 5;
    /// <summary>
    /// BindAddr compares its argument to this exact string, and on a match binds to every local
    /// interface instead of resolving the name.
    /// </summary>
    const string LOCALHOST = "localhost";

    /// <summary>
    /// Null until Initialize or Attach, and again after Close or Reset; the methods that check for
    /// null answer false or 0 rather than touching it.
    /// </summary>
    private Socket m_socket = null;

    public CG_NetSocket()
    {
        Reset();
    }

    static int m_nCount = 0;

    /// <summary>
    /// Runs when the object is collected and closes a socket that is still held; if Close already
    /// ran, the field is null and this does nothing.
    /// </summary>
    ~CG_NetSocket()
    {
        Close();
    }

    /// <summary>
    /// Used for sockets that are already connected, such as one returned by Accept; the result is
    /// that of SetNonBlocking, so false also when socket is null.
    /// </summary>
    public bool Attach(Socket socket)
    {
        m_socket = socket;

        return SetNonBlocking();
    }

    /// <summary>
    /// Shutdown is only attempted while Connected, because shutting down an unconnected socket
    /// throws; Reset then nulls the field so a second Close returns false.
    /// </summary>
    public bool Close()
    {
        try
        {
            if (m_socket == null)
            {
                return false;
            }
            if (m_socket.Connected)
            {
                m_socket.Shutdown(SocketShutdown.Both);
            }
            m_socket.Close();
            Reset();
        }
        catch (SocketException se)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", se.ErrorCode));
            IcLog.LogError(se);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true both when the connect finished and when a non-blocking connect has only
    /// started; in the second case completion must be detected later, for example by CanWrite
    /// turning true.
    /// </summary>
    public bool Connect(string strAddr, int port)
    {
        try
        {
            m_socket.Connect(strAddr, port);
        }
        catch (SocketException se)
        {
            // WouldBlock and InProgress are how a non-blocking socket reports a connect still
            // under way, so they fall through to the success return instead of being logged.
            SocketError err = (SocketError)se.ErrorCode;
            if (err != SocketError.WouldBlock && err != SocketError.InProgress)
            {
                IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", se.ErrorCode));
                IcLog.LogError(se);
                return false;
            }
        }
        catch (System.Security.SecurityException se)
        {
            IcLog.LogWarning("Check your internet connection.");
            IcLog.LogException(se);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Needs a socket from Initialize that BindAddr has already bound; the queue length is
    /// MAX_LISTEN_BACKLOG.
    /// </summary>
    public bool Listen()
    {
        try
        {
            m_socket.Listen(MAX_LISTEN_BACKLOG);
        }
        catch (SocketException se)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", se.ErrorCode));
            IcLog.LogError(se);
            return false;
        }
        catch (ObjectDisposedException oe)
        {
            IcLog.LogError(oe);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Any protocol other than Udp gives an IPv4 TCP stream socket. A new socket starts out
    /// blocking, so SetNonBlocking has to follow for the polling I/O below to return at once.
    /// </summary>
    public bool Initialize(ProtocolType protocolType)
    {
        try
        {
            if (protocolType == ProtocolType.Udp)
            {
                m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            }
            else
            {
                m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            }
        }
        catch (SocketException se)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", se.ErrorCode));
            IcLog.LogError(se);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Result: above 0 is the byte count read into buf at offset; 0 means nothing to read now,
    /// either the poll was negative or the read would block; -1 means the peer closed or an error
    /// occurred.
    /// </summary>
    public int Recv(byte[] buf, int offset, int len)
    {
        if (!CanRead())
        {
            return 0;
        }

        int ret = 0;
        try
        {
            // Poll for read also turns true when the peer has closed, so after a positive poll a
            // 0-byte Receive marks that close and is turned into -1.
            ret = m_socket.Receive(buf, offset, len, SocketFlags.None);

            //the remote side has closed
            if (ret == 0)
            {
                return -1;
            }
        }
        catch (SocketException se)
        {
            // WouldBlock leaves ret at 0 so the caller simply tries again on a later call; any
            // other socket error becomes -1.
            SocketError err = (SocketError)se.ErrorCode;
            if (err != SocketError.WouldBlock)
            {
                IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", se.ErrorCode));
                IcLog.LogError(se);
                ret = -1;
            }
        }
        catch (ObjectDisposedException oe)
        {
            IcLog.LogError(oe);
            ret = -1;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            ret = -1;
        }

        return ret;
    }

    /// <summary>
    /// ret = 0 : try again
    /// ret &lt; 0 : socket error
    /// </summary>
    public int Send(byte[] buf, int offset, int len)
    {
        if (!CanWrite())
        {
            return 0;
        }

        int ret = 0;
        try
        {
            // On a non-blocking socket Send may take fewer than len bytes; the caller has to
            // advance by the returned count and resend the rest.
            ret = m_socket.Send(buf, offset, len, SocketFlags.None);
        }
        catch (SocketException se)
        {
            SocketError err = (SocketError)se.ErrorCode;
            if (err != SocketError.WouldBlock)
            {
                IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", se.ErrorCode));
                IcLog.LogError(se);
                ret = -1;
            }
        }
        catch (ObjectDisposedException oe)
        {
            IcLog.LogError(oe);
            ret = -1;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            ret = -1;
        }

        return ret;
    }

    /// <summary>
    /// Datagram counterpart of Recv: remoteEP receives the sender's address, and the same 0 and -1
    /// results apply, except that a zero-length datagram returns 0 here rather than -1.
    /// </summary>
    public int RecvFrom(byte[] buf, int offset, int len, ref EndPoint remoteEP)
    {
        if (!CanRead())
        {
            return 0;
        }

        int ret = 0;
        try
        {
            ret = m_socket.ReceiveFrom(buf, offset, len, SocketFlags.None, ref remoteEP);
        }
        catch (SocketException se)
        {
            SocketError err = (SocketError)se.ErrorCode;
            if (err != SocketError.WouldBlock)
            {
                IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", se.ErrorCode));
                IcLog.LogError(se);
                ret = -1;
            }
        }
        catch (ObjectDisposedException oe)
        {
            IcLog.LogError(oe);
            ret = -1;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            ret = -1;
        }

        return ret;
    }

    /// <summary>
    /// Sends one datagram to remoteEP; returns the bytes sent, 0 when the poll says the socket
    /// cannot take data now or the send would block, -1 on error.
    /// </summary>
    public int SendTo(byte[] buf, int offset, int len, EndPoint remoteEP)
    {
        if (!CanWrite())
        {
            return 0;
        }

        int ret = 0;
        try
        {
            ret = m_socket.SendTo(buf, offset, len, SocketFlags.None, remoteEP);
        }
        catch (SocketException se)
        {
            SocketError err = (SocketError)se.ErrorCode;
            if (err != SocketError.WouldBlock)
            {
                IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", se.ErrorCode));
                IcLog.LogError(se);
                ret = -1;
            }
        }
        catch (ObjectDisposedException oe)
        {
            IcLog.LogError(oe);
            ret = -1;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            ret = -1;
        }

        return ret;
    }

    /// <summary>
    /// Zero-timeout poll: true when the socket can take data without blocking, which also becomes
    /// true once a non-blocking connect completes.
    /// </summary>
    public bool CanWrite()
    {
        if (m_socket == null)
        {
            return false;
        }

        try
        {
            return m_socket.Poll(0, SelectMode.SelectWrite);
        }
        catch (SocketException se)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", se.ErrorCode));
            IcLog.LogError(se);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }
    }

    /// <summary>
    /// Zero-timeout poll: true when data is waiting, when a listening socket has a connection to
    /// accept, or when the peer has closed.
    /// </summary>
    public bool CanRead()
    {
        if (m_socket == null)
        {
            return false;
        }

        try
        {
            return m_socket.Poll(0, SelectMode.SelectRead);
        }
        catch (SocketException se)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", se.ErrorCode));
            IcLog.LogError(se);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }
    }

    /// <summary>
    /// After this, Receive, Send and Connect throw WouldBlock-type errors instead of waiting, which
    /// the methods above turn into 0 or true.
    /// </summary>
    public bool SetNonBlocking()
    {
        if (m_socket == null)
        {
            return false;
        }

        try
        {
            m_socket.Blocking = false;
        }
        catch (SocketException se)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", se.ErrorCode));
            IcLog.LogError(se);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// The address must be IPv4-compatible because Initialize only builds InterNetwork sockets; the
    /// port is used as given.
    /// </summary>
    public bool BindAddr(string strIp, int port)
    {
        try
        {
            EndPoint localEP = null;

            if (strIp != LOCALHOST)
            {
                IPHostEntry hostInfo = Dns.GetHostEntry(strIp);
                // Takes the first resolved address of the socket's family; if none matches, Find
                // yields null, the IPEndPoint constructor throws, and the generic catch below
                // returns false.
                IPAddress ipAddress = Array.Find(hostInfo.AddressList, a => a.AddressFamily == m_socket.AddressFamily);
                localEP = new IPEndPoint(ipAddress, port);
            }
            else
            {
                localEP = new IPEndPoint(IPAddress.Any, port);
            }

            m_socket.Bind(localEP);
        }
        catch (SocketException se)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", se.ErrorCode));
            IcLog.LogError(se);
            return false;
        }
        catch (ObjectDisposedException oe)
        {
            IcLog.LogError(oe);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Sets the OS send buffer to len bytes; a call before Initialize throws on the null field and
    /// is reported as false.
    /// </summary>
    public bool SetSendBufferSize(int len)
    {
        try
        {
            m_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer, len);
        }
        catch (SocketException se)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", se.ErrorCode));
            IcLog.LogError(se);
            return false;
        }
        catch (ObjectDisposedException oe)
        {
            IcLog.LogError(oe);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same as SetSendBufferSize but for the OS receive buffer.
    /// </summary>
    public bool SetRecvBufferSize(int len)
    {
        try
        {
            m_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, len);
        }
        catch (SocketException se)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", se.ErrorCode));
            IcLog.LogError(se);
            return false;
        }
        catch (ObjectDisposedException oe)
        {
            IcLog.LogError(oe);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Fills strIP and port from the bound local endpoint; when the socket is not bound the
    /// endpoint is null, the access throws, the catch returns false, and the ref arguments keep
    /// their old values.
    /// </summary>
    public bool GetLocalAddr(ref string strIP, ref int port)
    {
        try
        {
            IPEndPoint localEP = (IPEndPoint)m_socket.LocalEndPoint;
            strIP = localEP.Address.ToString();
            port = localEP.Port;
        }
        catch (SocketException se)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", se.ErrorCode));
            IcLog.LogError(se);
            return false;
        }
        catch (ObjectDisposedException oe)
        {
            IcLog.LogError(oe);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same as GetLocalAddr but for the connected peer; an unconnected socket makes it return false
    /// with the arguments unchanged.
    /// </summary>
    public bool GetRemoteAddr(ref string strIP, ref int port)
    {
        try
        {
            IPEndPoint remoteEP = (IPEndPoint)m_socket.RemoteEndPoint;
            strIP = remoteEP.Address.ToString();
            port = remoteEP.Port;
        }
        catch (SocketException se)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", se.ErrorCode));
            IcLog.LogError(se);
            return false;
        }
        catch (ObjectDisposedException oe)
        {
            IcLog.LogError(oe);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only forgets the socket without closing it; Close calls it after closing, and the
    /// constructor uses it to start empty.
    /// </summary>
    public void Reset()
    {
        m_socket = null;
    }

    /// <summary>
    /// Polls first so Accept never waits: returns null when no connection is pending or accepting
    /// fails, otherwise the new socket, which the caller usually hands to Attach.
    /// </summary>
    public Socket Accept()
    {
        if (!CanRead())
        {
            return null;
        }

        Socket sock = null;
        try
        {
            sock = m_socket.Accept();
        }
        catch (SocketException se)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", se.ErrorCode));
            IcLog.LogError(se);
        }
        catch (ObjectDisposedException oe)
        {
            IcLog.LogError(oe);
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
        }

        return sock;
    }

    public bool SetReuseAddr(bool reuse)
    {
        return true;
    }

    /// <summary>
    /// The socket is made blocking before the asynchronous connect and passed as the callback's
    /// AsyncState; the callback must call EndConnect on it and switch back to non-blocking, as
    /// CG_TCPSession.ConnectCallback does.
    /// </summary>
    public bool BeginConnect(string strAddr, int port, AsyncCallback callback)
    {
        try
        {
            m_socket.Blocking = true;
            m_socket.BeginConnect(strAddr, port, callback, m_socket);
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }

        return true;
    }
}
