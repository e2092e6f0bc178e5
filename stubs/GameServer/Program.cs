// Stand-in game server (not the real one): the console program.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        /// <summary>
        /// GameServer [httpPort loginPort mapPort], by default 7000 7001 7002 as in the client's
        /// settings (Resources/), and runs until Ctrl+C.
        /// </summary>
        public static int Main(string[] args)
        {
            int[] ports = { 7000, 7001, 7002 };
            for (int i = 0; i < args.Length && i < ports.Length; i++)
            {
                ports[i] = int.Parse(args[i]);
            }
            using (StandInServer server = new StandInServer(ports[0], ports[1], ports[2]))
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
