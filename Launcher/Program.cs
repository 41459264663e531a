// The start (see README.md): builds the scenes in code, loads Level0, runs frames and reads typed
// commands from standard input or from --script FILE.
using System;
using System.IO;

namespace Launcher
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var session = new Session(Settings.Parse(args));
            TextReader input = session.Settings.Script != null ? new StreamReader(session.Settings.Script) : Console.In;
            Console.WriteLine(session.Start());
            string line;
            while (!session.Ended && (line = input.ReadLine()) != null)
            {
                Console.WriteLine(session.Execute(line));
            }
            return 0;
        }
    }
}
