// The Launcher's settings: from a settings file (key=value lines, --settings FILE) and the arguments
// (--name value), arguments last. They point the client at this machine, never at AppConfig.cs's address.
using System;
using System.Collections.Generic;
using System.IO;

namespace Launcher
{
    /// <summary>
    /// Parse fills these public fields by reflection: a settings-file key or argument name equal to
    /// a field's name in lower case (server, photon, key, filekey, data, device, content, script)
    /// replaces that field's default, so a new public string field becomes settable with no other
    /// change.
    /// </summary>
    public class Settings
    {
        public string Server = "http://127.0.0.1:8080";
        public string Photon = "127.0.0.1:5055";
        public string Key = "local-rpc-key";
        public string FileKey = "local-file-key";
        public string Data = Path.Combine(Path.GetTempPath(), "game-data");
        public string Device = "local-device";
        /// <summary>
        /// This initializer runs for every new Settings, so each instance repeats the directory
        /// search in FindContent.
        /// </summary>
        public string Content = FindContent();
        /// <summary>
        /// Script has no default and stays null unless a settings file or argument names it.
        /// </summary>
        public string Script;

        /// The checkout holding 002_Facebook (its Config tables are the project's Resources).
        static string FindContent()
        {
            // The program's base directory is searched before the current directory, and each
            // search walks upward from its start (the start included); the first folder that holds
            // 002_Facebook wins, and the current directory is the fallback.
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    if (Directory.Exists(Path.Combine(dir.FullName, "002_Facebook"))) return dir.FullName;
                }
            }
            return Directory.GetCurrentDirectory();
        }

        public static Settings Parse(string[] args)
        {
            var values = new Dictionary<string, string>();
            // Both passes read the arguments as name/value pairs at even indices, so a last
            // argument without a value is ignored.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                // Several --settings files are read in argument order, and a later file overwrites
                // earlier keys.
                if (args[i] == "--settings")
                {
                    foreach (var line in File.ReadAllLines(args[i + 1]))
                    {
                        int eq = line.IndexOf('=');
                        // A line is split at its first '='; lines without '=', with '=' first, or
                        // starting with '#' are skipped. Keys keep their case and must be lower
                        // case to match a field.
                        if (eq > 0 && !line.StartsWith("#")) values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
            }
            // This second pass runs after every file is read, so `--server X` overrides a file's
            // server=... wherever either appears on the command line.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i].StartsWith("--") && args[i] != "--settings") values[args[i].Substring(2)] = args[i + 1];
            }
            var s = new Settings();
            foreach (var f in typeof(Settings).GetFields())
            {
                string v;
                // The field name is lowered before the lookup (FileKey becomes filekey), and keys
                // that match no field are dropped without notice.
                if (values.TryGetValue(f.Name.ToLowerInvariant(), out v)) f.SetValue(s, v);
            }
            return s;
        }
    }
}
