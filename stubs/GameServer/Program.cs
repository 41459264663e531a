// Stand-in of the game's servers (see README.md): started on 127.0.0.1 with the ports from its arguments;
// runs until killed or until its standard input closes.
using System;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int photonPort = IntArg(args, "--photon-port", 5055);
            Relay relay = new Relay(photonPort);
            relay.Start();
            Console.WriteLine("Photon relay on 127.0.0.1:" + photonPort);

            // (the RPC gate starts here, on --port)

            while (Console.In.ReadLine() != null)
            {
            }
            relay.Stop();
            return 0;
        }

        static int IntArg(string[] args, string name, int fallback)
        {
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == name) return int.Parse(args[i + 1]);
            return fallback;
        }
    }
}
