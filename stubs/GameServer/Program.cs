// Stand-in game server (not the real one): the console program.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        /// <summary>
        /// GameServer [httpPort loginPort mapPort] [gmAccount ...], by default 7000 7001 7002 as in
        /// the client's settings (Resources/), and runs until Ctrl+C or SIGTERM. The accounts named
        /// after the ports log in with GM power. The accounts and roles are kept in world.json
        /// beside the program, read at the start and written while it runs and at its stop.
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
            string savePath = System.IO.Path.Combine(AppContext.BaseDirectory, "world.json");
            using (StandInServer server = new StandInServer(savePath, ports[0], ports[1], ports[2], gmAccounts))
            {
                server.Start();
                Console.WriteLine("Stand-in game server: http://127.0.0.1:{0}/serverlist.txt, login 127.0.0.1:{1}, map 127.0.0.1:{2}",
                    server.HttpPort, server.LoginPort, server.MapPort);
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                // SIGTERM (kill PID) stops it as Ctrl+C does, so that the world is saved.
                using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, context => { context.Cancel = true; stop.Set(); }))
                {
                    stop.WaitOne();
                }
            }
            return 0;
        }
    }
}
