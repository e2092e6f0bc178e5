// Stand-in game server (not the real one): its listeners on 127.0.0.1 and the server list.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Listens on 127.0.0.1: the server list, the update list and the operator's web pages
    /// (notices, gift codes, activation) over HTTP (under the game config's URL head), the login
    /// server and the map server, one thread per connection. With a save file, the world is read
    /// from it at the start and written to it a moment after requests and at the end.
    /// </summary>
    public class StandInServer : IDisposable
    {
        private readonly World m_world;
        private readonly Parts m_parts;
        private readonly TcpListener m_login;
        private readonly TcpListener m_map;
        private readonly HttpListener m_http = new HttpListener();
        private readonly LoginService m_loginService;
        private readonly MapService m_mapService;
        private readonly string m_savePath;
        private readonly Timer m_saveTimer;
        private volatile bool m_changed;

        public int HttpPort { get; private set; }

        /// <summary>
        /// A TCP port of 0 takes a free one; LoginPort and MapPort tell which. The GM accounts log
        /// in with GM power.
        /// </summary>
        public StandInServer(int httpPort, int loginPort, int mapPort, params string[] gmAccounts)
            : this(null, httpPort, loginPort, mapPort, gmAccounts)
        {
        }

        /// <summary>
        /// The world is kept in the save file (none: in memory only).
        /// </summary>
        public StandInServer(string savePath, int httpPort, int loginPort, int mapPort, params string[] gmAccounts)
        {
            m_savePath = savePath;
            m_world = World.Load(savePath);
            // Every two seconds, the world is saved if a request may have changed it.
            m_saveTimer = new Timer(state => { if (m_changed) { m_changed = false; Save(); } }, null, 2000, 2000);
            m_world.m_gmAccounts.UnionWith(gmAccounts);
            // CG_CmdPacket's server encoding is GBK (code page 936).
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            HttpPort = httpPort;
            m_login = new TcpListener(IPAddress.Loopback, loginPort);
            m_map = new TcpListener(IPAddress.Loopback, mapPort);
            m_parts = new Parts(m_world);
            m_loginService = new LoginService(m_parts, () => MapPort);
            m_mapService = new MapService(m_parts);
        }

        public int LoginPort { get { return ((IPEndPoint)m_login.LocalEndpoint).Port; } }
        public int MapPort { get { return ((IPEndPoint)m_map.LocalEndpoint).Port; } }

        public void Start()
        {
            m_login.Start();
            m_map.Start();
            m_http.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", HttpPort));
            m_http.Start();
            StartThread(() => Accept(m_login, Changes(m_loginService.OnCommand), null));
            StartThread(() => Accept(m_map, Changes(m_mapService.OnCommand), session => { m_mapService.OnClose(session); m_changed = true; }));
            StartThread(ServeHttp);
        }

        public void Dispose()
        {
            m_login.Stop();
            m_map.Stop();
            m_http.Close();
            m_saveTimer.Dispose();
            Save();
        }

        // Writes the world to the save file, if there is one.
        private void Save()
        {
            if (m_savePath != null)
            {
                m_world.Save(m_savePath);
            }
        }

        // Each request may change the world.
        private Action<Session, short, CG_CmdPacket> Changes(Action<Session, short, CG_CmdPacket> onCommand)
        {
            return (session, cmd, packet) => { onCommand(session, cmd, packet); m_changed = true; };
        }

        private static void StartThread(ThreadStart run)
        {
            new Thread(run) { IsBackground = true }.Start();
        }

        private static void Accept(TcpListener listener, Action<Session, short, CG_CmdPacket> onCommand, Action<Session> onClose)
        {
            try
            {
                while (true)
                {
                    Session session = new Session(listener.AcceptSocket());
                    StartThread(() =>
                    {
                        session.Run(onCommand);
                        onClose?.Invoke(session);
                    });
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void ServeHttp()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = m_http.GetContext();
                    string path = context.Request.Url.AbsolutePath;
                    string body = null;
                    if (path.EndsWith("/serverlist.txt"))
                    {
                        body = ServerList(context.Request.LocalEndPoint.Address.ToString());
                    }
                    else if (path.EndsWith("/update.txt") || path.EndsWith("/updateSS.txt"))
                    {
                        // IcUpdateAssistant's update list: no update packages, the windows and activities it opens.
                        body = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "update.txt"));
                    }
                    else if (path.EndsWith("/notice_menu.aspx"))
                    {
                        // IcAnnounceUI's notice list (yinku, count, then url and name a line):
                        // this server's one notice page.
                        body = string.Format("yinku,1\nhttp://{0}/notice.html,Notice\n", context.Request.Url.Authority);
                    }
                    else if (path.EndsWith("/notice.html"))
                    {
                        body = "<html><body>Stand-in game server: no news.</body></html>";
                    }
                    else if (path.EndsWith("/GetCdkeyList.aspx"))
                    {
                        // IcRedEnvelopePanelManage's list of the codes the account got: none, as
                        // no code is ever given here.
                        body = "[]";
                    }
                    else if (path.EndsWith("/userjh.aspx"))
                    {
                        // IcLoginPanelManager's account activation: -22, the code is wrong.
                        body = "-22";
                    }
                    else if (path.Contains("/NewUserInterface/"))
                    {
                        // IcSystemConfigUI's gift code: refused (1 would be taken).
                        body = "0";
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    if (body != null)
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(body);
                        context.Response.ContentType = "text/plain; charset=utf-8";
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                    context.Response.Close();
                }
            }
            catch (HttpListenerException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// The table that AccountManager and IcUpdateAssistant read: the head line (yinku, cells
        /// per line, server lines, inner copy 0), then this one login server, at the address it
        /// was asked on.
        /// </summary>
        private string ServerList(string ip)
        {
            return string.Format("yinku,5,1,0\n1,Stand-in server,{0},{1},0\n", ip, LoginPort);
        }
    }
}
