// One run of the game: the engine's settings, the scenes, and the typed commands of README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Launcher
{
    /// <summary>
    /// Commands run one at a time, and nearly every command ends with one or more EngineHost.Step
    /// frames before its reply is returned.
    /// </summary>
    public class Session
    {
        public readonly Settings Settings;
        /// <summary>
        /// Only "quit" sets this flag, which ends Program's read loop.
        /// </summary>
        public bool Ended;

        public Session(Settings settings)
        {
            Settings = settings;
        }

        /// Sets the engine up, registers the scenes and loads Level0, as a new process of the game
        /// would (tests start many in one process).
        public string Start()
        {
            // The network and engine state are reset before anything of the new run is built.
            PhotonNetwork.Disconnect();
            EngineHost.Reset();
            // The game's singletons of the last start (a static holding its own class's instance) are
            // gone, as are the unit events' handlers of its destroyed commanders.
            foreach (Type type in typeof(Player).Assembly.GetTypes())
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (field.FieldType == type && type.IsClass && !field.IsInitOnly) field.SetValue(null, null);
            // These static events are cleared so that handlers from the previous start are not
            // called.
            UnitManager2D.UnitStartedEndEvent = null;
            UnitManager2D.UnitDestroyEvent = null;
            UnitManager2D.UnitBeAttackEvent = null;
            AndroidPhone.Shown.Clear();
            ChartBoostAndroid.Calls.Clear();
            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(Settings.Data);
            EngineHost.DataFolder = Settings.Data;
            EngineHost.DeviceId = Settings.Device;
            // Register has to come before LoadLevel, because Level0 reads the session that
            // Register stores.
            Scenes.Register(this);
            Application.LoadLevel("Level0");
            // One frame runs before the reply, so Level0's objects exist before the first command.
            EngineHost.Step();
            return "started Level0";
        }

        public string Execute(string line)
        {
            var words = Split(line);
            // An empty line or a whitespace-only line yields no words and gets an empty reply.
            if (words.Count == 0) return string.Empty;
            // Missing arguments, bad numbers and reflection failures all become an "error:" reply.
            // A wrapped exception reports its inner message.
            try
            {
                switch (words[0])
                {
                    case "screen": return View.Show();
                    case "click": return Click(words[1]);
                    // A tap is a drag whose start and end points are the same.
                    case "tap": return Pointer(Vector(words, 1), Vector(words, 1));
                    case "drag": return Pointer(Vector(words, 1), Vector(words, 3));
                    case "swipe2": return TwoFingers(Vector(words, 1), Vector(words, 3));
                    case "key":
                        // Key names ignore case, and every listed key is pressed before the single
                        // frame runs.
                        foreach (string key in words.Skip(1)) EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), key, true));
                        EngineHost.Step();
                        return "key " + string.Join(" ", words.Skip(1));
                    // TrimStart drops the opening quote that Split keeps on a quoted word.
                    case "type": return Type(words[1], words.Count > 2 ? words[2].TrimStart('"') : string.Empty);
                    case "wait":
                        // Seconds are parsed with the invariant culture, so "0.5" means half a
                        // second on every machine.
                        EngineHost.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                        return "time " + Time.time.ToString("0.0");
                    case "add": return Add(words);
                    case "pause":
                    case "resume":
                        EngineHost.Pause(words[0] == "pause");
                        return words[0] + "d";
                    case "quit":
                        Ended = true;
                        return "bye";
                    default: return "unknown command: " + words[0];
                }
            }
            catch (Exception e)
            {
                return "error: " + (e.InnerException ?? e).Message;
            }
        }

        /// <summary>
        /// A quote toggles quoting and is dropped, except a quote that opens a word, which is kept
        /// as its first character. For example, `type Name "Big Tank"` gives `type`, `Name`, `"Big
        /// Tank`. `""` gives the word `"`, which Type trims to an empty string.
        /// </summary>
        static List<string> Split(string line)
        {
            var words = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line)
            {
                if (c == '"') { quoted = !quoted; any = true; if (quoted && sb.Length == 0) sb.Append(c); continue; }
                if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any) words.Add(sb.ToString());
                    sb.Length = 0;
                    any = false;
                    continue;
                }
                sb.Append(c);
                any = true;
            }
            if (any) words.Add(sb.ToString());
            return words;
        }

        static Vector3 Vector(List<string> words, int at)
        {
            // Two numbers starting at index at become x and y, and z is always 0.
            return new Vector3(float.Parse(words[at]), float.Parse(words[at + 1]), 0f);
        }

        /// <summary>
        /// The pointer is pressed at from, then moved in five steps (0.2, 0.4 … 1.0 of the way),
        /// then released at to, for seven frames in all.
        /// </summary>
        string Pointer(Vector3 from, Vector3 to)
        {
            EngineHost.SetMouse(from, true);
            EngineHost.Step();
            const int steps = 5;
            for (int i = 1; i <= steps; i++)
            {
                EngineHost.SetMouse(Vector3.Lerp(from, to, i / (float)steps), true);
                EngineHost.Step();
            }
            EngineHost.SetMouse(to, false);
            EngineHost.Step();
            return "pointer up at " + to.x + " " + to.y;
        }

        /// Two fingers, one 20 px above and one below the point, moved together from `from` to `to`.
        string TwoFingers(Vector3 from, Vector3 to)
        {
            // The two fingers sit 40 px apart. Six positions from i 0 to 5 include the start
            // point, and SetTouches() with no touches lifts both fingers.
            var apart = new Vector2(0f, 20f);
            for (int i = 0; i <= 5; i++)
            {
                Vector2 at = Vector3.Lerp(from, to, i / 5f);
                EngineHost.SetTouches(at - apart, at + apart);
                EngineHost.Step();
            }
            EngineHost.SetTouches();
            EngineHost.Step();
            return "fingers up at " + to.x + " " + to.y;
        }

        string Click(string target)
        {
            // The reply is taken before the frame runs, so it reports the click rather than what
            // followed it.
            string result = View.Click(target);
            EngineHost.Step();
            return result;
        }

        string Type(string path, string text)
        {
            string result = View.Type(path, text);
            EngineHost.Step();
            return result;
        }

        /// `add Class [PATH] [FIELD=VALUE ...] [ITEM ...]`: the component goes on the object at PATH (made
        /// with its parents when missing); then, as the editor's inspector and context menu do before
        /// play, each FIELD takes its VALUE (an object's path for a component field, commas for an
        /// array) and each ITEM of the class's context menu runs.
        string Add(List<string> words)
        {
            // The class name is looked up first by full name in every loaded assembly. Failing
            // that, it is matched by short name among Component types of the game and engine
            // assemblies.
            string className = words[1];
            // The game's classes by name, the engine's and the packages' (namespaced) by their short name too.
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null)
                ?? typeof(Player).Assembly.GetTypes().Concat(typeof(Component).Assembly.GetTypes())
                    .FirstOrDefault(t => t.Name == className && typeof(Component).IsAssignableFrom(t));
            if (type == null) return "no class " + className;
            // FIELD and ITEM words are read from index 3 onward, so giving any of them requires
            // giving PATH too.
            var go = words.Count > 2 ? Place(words[2]) : new GameObject(className);
            Component component = go.AddComponent(type);
            foreach (string word in words.Skip(3))
            {
                int eq = word.IndexOf('=');
                // A word without "=" names a context menu item. If no method carries that item,
                // First throws and the reply is an error.
                if (eq < 0)
                {
                    type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .First(m => m.GetCustomAttributes(typeof(ContextMenu), true).Cast<ContextMenu>().Any(c => c.menuItem == word))
                        .Invoke(component, null);
                    continue;
                }
                FieldInfo field = type.GetField(word.Substring(0, eq), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                field.SetValue(component, Value(field.FieldType, word.Substring(eq + 1)));
            }
            // One frame runs after every field is set and every item has run.
            EngineHost.Step();
            return "added " + className + " to " + View.PathOf(go.transform);
        }

        /// <summary>
        /// Place finds the object, or creates it and, recursively, its missing parents. For "a/b/c"
        /// it creates c under Place("a/b"). A path whose only slash is its first character makes a
        /// root object named after the slash.
        /// </summary>
        static GameObject Place(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go != null) return go;
            int slash = path.LastIndexOf('/');
            go = new GameObject(path.Substring(slash + 1));
            if (slash > 0) go.transform.parent = Place(path.Substring(0, slash)).transform;
            return go;
        }

        static object Value(Type type, string text)
        {
            // Array elements are parsed one by one with this same method. For example, "1,2,3" for
            // int[] gives three ints.
            if (type.IsArray)
            {
                string[] parts = text.Split(',');
                Array array = Array.CreateInstance(type.GetElementType(), parts.Length);
                for (int i = 0; i < parts.Length; i++) array.SetValue(Value(type.GetElementType(), parts[i]), i);
                return array;
            }
            // A component value names an object's path, and the first component of the field's
            // type on that object or its children is used.
            if (typeof(Component).IsAssignableFrom(type)) return GameObject.Find(text).GetComponentInChildren(type);
            if (type.IsEnum) return Enum.Parse(type, text, true);
            // Enums ignore case, and other values are converted with the invariant culture.
            return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
