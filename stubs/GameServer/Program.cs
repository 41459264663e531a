// Stand-in of the game's servers (see README.md): started on 127.0.0.1 with the ports from its arguments;
// runs until killed or until its standard input closes (with --no-stdin, or stdin from /dev/null: until killed).
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = int.Parse(Arg(args, "--port", "8080"));
            int photonPort = int.Parse(Arg(args, "--photon-port", "5055"));
            string data = Arg(args, "--data", Path.Combine(Path.GetTempPath(), "game-server-data"));
            string content = Arg(args, "--content", Server.FindContent());
            using (Server.Start(port, photonPort, data, content, Arg(args, "--key", "local-rpc-key"), Arg(args, "--file-key", "local-file-key")))
            {
                Console.WriteLine("Photon relay on 127.0.0.1:" + photonPort);
                Console.WriteLine("Gate, update list and bundles on http://127.0.0.1:" + port + "/ (players in " + data + ")");
                if (Array.IndexOf(args, "--no-stdin") >= 0 || StdinIsNull())
                {
                    Thread.Sleep(Timeout.Infinite);
                }
                while (Console.In.ReadLine() != null)
                {
                }
            }
            return 0;
        }

        static bool StdinIsNull()
        {
            try
            {
                FileSystemInfo target = File.ResolveLinkTarget("/proc/self/fd/0", false);
                return target != null && target.FullName == "/dev/null";
            }
            catch (Exception)
            {
                return false;
            }
        }

        static string Arg(string[] args, string name, string fallback)
        {
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == name) return args[i + 1];
            return fallback;
        }
    }

    // The servers in one process, for Program.Main and for tests; photonPort 0 leaves the relay out.
    public static class Server
    {
        public static IDisposable Start(int port, int photonPort, string dataDir, string contentDir, string key, string fileKey)
        {
            Relay relay = null;
            if (photonPort > 0)
            {
                relay = new Relay(photonPort);
                relay.Start();
            }
            Gate gate = new Gate(port, key, Bundles.Build(contentDir, fileKey), new Players(dataDir, new Tables(contentDir)));
            gate.Start();
            return new Stopper(() =>
            {
                gate.Stop();
                if (relay != null) relay.Stop();
            });
        }

        // The folder holding 002_Facebook, above the current directory or the program.
        public static string FindContent()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "002_Facebook"))) return dir.FullName;
            return Directory.GetCurrentDirectory();
        }

        class Stopper : IDisposable
        {
            readonly Action stop;

            public Stopper(Action stop)
            {
                this.stop = stop;
            }

            public void Dispose()
            {
                stop();
            }
        }
    }
}
