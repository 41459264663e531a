// Stand-in for UnityEngine.PlayerPrefs: key/value pairs kept in a file in EngineHost.DataFolder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(EngineHost.DataFolder, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath) return values;
                loadedFrom = FilePath;
                values = new Dictionary<string, object>();
                if (!File.Exists(loadedFrom)) return values;
                foreach (string line in File.ReadAllLines(loadedFrom, Encoding.UTF8))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Unescape(parts[1]), value = Unescape(parts[2]);
                    if (parts[0] == "i") values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                    else if (parts[0] == "f") values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                    else values[key] = value;
                }
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Each set writes the whole file at once, while Unity keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static string GetString(string key) { return GetString(key, ""); }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            // As with Set, a removed key is written out at once, where Unity waits for Save.
            if (Values.Remove(key)) Save();
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : pair.Value.ToString();
                sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(EngineHost.DataFolder);
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
