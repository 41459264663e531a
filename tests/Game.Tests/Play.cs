using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using Launcher;

namespace Game.Tests
{
    /// One play for a test: the server stand-in in this process on free ports with its own data
    /// folder, and Launcher sessions pointed at it (Run starts one and types the commands).
    public sealed class Play : IDisposable
    {
        public readonly string Folder;
        public readonly string Content;
        public readonly int Port = FreePort();
        public readonly int PhotonPort = FreePort();
        public Session Session;
        IDisposable server;

        public Play(string name, [CallerFilePath] string source = "")
        {
            Folder = Path.Combine(Path.GetTempPath(), "game-tests", name);
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            Content = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", ".."));
            StartServer();
        }

        /// A new German player in the main menu (1000 gold, 500 iron, 50 diamonds, headquarters level 1).
        public static Play Menu(string name)
        {
            var play = new Play(name);
            play.Run("wait 2", "click Level1.Country.OnGermanyClick", "wait 3");
            return play;
        }

        /// A start of the Launcher with no server (its calls are refused) and its own new data folder,
        /// holding the phone's account file when one is given.
        public static Session Offline(string name, string phone = null, [CallerFilePath] string source = "")
        {
            string data = Path.Combine(Path.GetTempPath(), "game-tests-" + name);
            if (Directory.Exists(data)) Directory.Delete(data, true);
            Directory.CreateDirectory(data);
            if (phone != null) File.WriteAllText(Path.Combine(data, "phone.json"), phone);
            var session = new Session(Settings.Parse(new[] { "--server", "http://127.0.0.1:9", "--data", data, "--content", Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "..")) }));
            session.Start();
            return session;
        }

        /// The server's players (one JSON file each) are kept over a stop and a start.
        public void StartServer(string key = "test-rpc-key")
        {
            server = GameServer.Server.Start(Port, PhotonPort, Path.Combine(Folder, "server"), Content, key, "test-file-key");
        }

        public void StopServer()
        {
            if (server != null) server.Dispose();
            server = null;
        }

        /// A new start of the Launcher (the same client data each time), then the commands; returns
        /// what they printed.
        public string Run(params string[] commands)
        {
            Session = new Session(Settings.Parse(new[]
            {
                "--server", "http://127.0.0.1:" + Port, "--photon", "127.0.0.1:" + PhotonPort,
                "--key", "test-rpc-key", "--filekey", "test-file-key",
                "--data", Path.Combine(Folder, "client"), "--content", Content,
            }));
            Session.Start();
            return Type(commands);
        }

        /// More commands in the running session.
        public string Type(params string[] commands)
        {
            var output = new StringBuilder();
            foreach (string command in commands) output.AppendLine(Session.Execute(command));
            return output.ToString();
        }

        public void Dispose()
        {
            StopServer();
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
