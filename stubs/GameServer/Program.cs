// Stand-in game server (not the real one): the console program.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        /// <summary>
        /// GameServer [httpPort loginPort mapPort] [gmAccount ...], by default 7000 7001 7002 as in
        /// the client's settings (Resources/), and runs until Ctrl+C. The accounts named after
        /// the ports log in with GM power.
        /// </summary>
        public static int Main(string[] args)
        {
            int[] ports = { 7000, 7001, 7002 };
            int n = 0;
            int port;
            while (n < args.Length && n < ports.Length && int.TryParse(args[n], out port))
            {
                ports[n++] = port;
            }
            string[] gmAccounts = new string[args.Length - n];
            Array.Copy(args, n, gmAccounts, 0, gmAccounts.Length);
            using (StandInServer server = new StandInServer(ports[0], ports[1], ports[2], gmAccounts))
            {
                server.Start();
                Console.WriteLine("Stand-in game server: http://127.0.0.1:{0}/serverlist.txt, login 127.0.0.1:{1}, map 127.0.0.1:{2}",
                    server.HttpPort, server.LoginPort, server.MapPort);
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
