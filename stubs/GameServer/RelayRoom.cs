// Stand-in for the Photon server's game state: rooms, their actors, custom properties and buffered RPCs.
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text.Json;

namespace GameServer
{
    // One client connection: its lobby (game version), name, and its room and actor number once joined.
    public class RelayPeer
    {
        public TcpClient Tcp;
        public NetworkStream Stream;
        public string Version;
        public string Name = "";
        public bool InLobby;
        public RelayRoom Room;
        public int Actor;
        public RelayProps Props = new RelayProps();
    }

    public class RelayRoom
    {
        public string Version;
        public string Name;
        public bool Open;
        public bool Visible;
        public int MaxPlayers;
        public string[] LobbyKeys;
        public RelayProps Props = new RelayProps();
        public List<RelayPeer> Actors = new List<RelayPeer>();
        public int NextActor;
        public int Master;
        // Buffered RPCs (the lines as sent), replayed to each later joiner.
        public List<(int Actor, int View, string Line)> Buffer = new List<(int, int, string)>();

        public bool Full
        {
            get { return MaxPlayers > 0 && Actors.Count >= MaxPlayers; }
        }
    }

    // A custom property table as the clients send it: {"ht":[[key,value],...]}, keys compared by their
    // JSON; a null value removes a key.
    public class RelayProps
    {
        readonly List<(string Raw, JsonElement Key, JsonElement Value)> pairs = new List<(string, JsonElement, JsonElement)>();

        public void Merge(JsonElement table)
        {
            if (table.ValueKind != JsonValueKind.Object || !table.TryGetProperty("ht", out JsonElement list)) return;
            foreach (JsonElement pair in list.EnumerateArray())
            {
                JsonElement key = pair[0].Clone();
                JsonElement value = pair[1].Clone();
                string raw = key.GetRawText();
                int at = pairs.FindIndex(p => p.Raw == raw);
                if (at >= 0) pairs.RemoveAt(at);
                if (value.ValueKind != JsonValueKind.Null) pairs.Add((raw, key, value));
            }
        }

        // Writes the table; with keys given, only the string keys among them (the lobby listing).
        public void Write(Utf8JsonWriter w, ICollection<string> keys)
        {
            w.WriteStartObject();
            w.WriteStartArray("ht");
            foreach (var p in pairs)
            {
                if (keys != null && !(p.Key.ValueKind == JsonValueKind.Object && p.Key.TryGetProperty("s", out JsonElement s) && keys.Contains(s.GetString()))) continue;
                w.WriteStartArray();
                p.Key.WriteTo(w);
                p.Value.WriteTo(w);
                w.WriteEndArray();
            }
            w.WriteEndArray();
            w.WriteEndObject();
        }
    }
}
