// Stand-in for the Photon server PvP matches meet on: lobby room list, rooms, actors and master client,
// custom properties, RPCs (buffered too), serialized views, server time. One JSON message a line over TCP.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public class Relay
    {
        readonly object gate = new object();
        readonly List<RelayPeer> peers = new List<RelayPeer>();
        readonly List<RelayRoom> rooms = new List<RelayRoom>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly int port;
        TcpListener listener;

        public Relay(int port)
        {
            this.port = port;
        }

        public void Start()
        {
            // The relay listens on the loopback address only, so only processes on the same
            // machine can connect. The Photon servers that clients reach are connected to over the
            // network.
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "relay accept" }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            lock (gate)
            {
                foreach (RelayPeer p in peers.ToArray()) p.Tcp.Close();
            }
        }

        int Now
        {
            get { return (int)(clock.ElapsedMilliseconds & int.MaxValue); }
        }

        void Accept()
        {
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                tcp.NoDelay = true;
                RelayPeer peer = new RelayPeer { Tcp = tcp, Stream = tcp.GetStream() };
                lock (gate) peers.Add(peer);
                new Thread(() => Read(peer)) { IsBackground = true, Name = "relay peer" }.Start();
            }
        }

        void Read(RelayPeer peer)
        {
            try
            {
                StreamReader reader = new StreamReader(peer.Stream, new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0) continue;
                    try
                    {
                        using (JsonDocument doc = JsonDocument.Parse(line))
                        {
                            lock (gate) Handle(peer, doc.RootElement);
                        }
                    }
                    catch (Exception e) when (!(e is IOException))
                    {
                        Console.Error.WriteLine("relay: bad message: " + e.Message);
                    }
                }
            }
            catch (Exception)
            {
            }
            lock (gate)
            {
                if (peer.Room != null) Leave(peer);
                peers.Remove(peer);
                peer.Tcp.Close();
            }
        }

        void Handle(RelayPeer peer, JsonElement m)
        {
            RelayRoom room = peer.Room;
            switch (m.GetProperty("op").GetString())
            {
                case "hello":
                    peer.Version = m.GetProperty("version").GetString();
                    peer.Name = m.GetProperty("name").GetString() ?? "";
                    Send(peer, Message("welcome", w => w.WriteNumber("time", Now)));
                    peer.InLobby = true;
                    SendLobby(peer);
                    break;
                case "name":
                    // A name change is stored for this peer only and reaches no other actor in the
                    // room. Photon passes a player's changed name on to the others in the room.
                    peer.Name = m.GetProperty("name").GetString() ?? "";
                    break;
                case "time":
                    Send(peer, Message("time", w => w.WriteNumber("time", Now)));
                    break;
                case "create":
                {
                    string name = m.GetProperty("name").GetString() ?? Guid.NewGuid().ToString();
                    if (!peer.InLobby || FindRoom(peer.Version, name) != null)
                    {
                        Send(peer, Message("createFailed", w => w.WriteString("msg", peer.InLobby ? "A room named " + name + " exists." : "Not in the lobby.")));
                        break;
                    }
                    RelayRoom created = new RelayRoom
                    {
                        Version = peer.Version,
                        Name = name,
                        Visible = m.GetProperty("visible").GetBoolean(),
                        Open = m.GetProperty("open").GetBoolean(),
                        MaxPlayers = m.GetProperty("max").GetInt32(),
                        LobbyKeys = m.GetProperty("lobby").EnumerateArray().Select(k => k.GetString()).ToArray(),
                    };
                    created.Props.Merge(m.GetProperty("props"));
                    rooms.Add(created);
                    Join(peer, created, true, m.GetProperty("player"));
                    break;
                }
                case "join":
                {
                    string name = m.GetProperty("name").GetString();
                    RelayRoom target = FindRoom(peer.Version, name);
                    string why = !peer.InLobby ? "Not in the lobby." : target == null ? "No room named " + name + "." : !target.Open ? "The room is closed." : target.Full ? "The room is full." : null;
                    if (why != null) Send(peer, Message("joinFailed", w => w.WriteString("msg", why)));
                    else Join(peer, target, false, m.GetProperty("player"));
                    break;
                }
                case "rpc":
                {
                    if (room == null) break;
                    string target = m.GetProperty("target").GetString();
                    int view = m.GetProperty("view").GetInt32();
                    string line = Message("rpc", w =>
                    {
                        w.WriteNumber("sender", peer.Actor);
                        w.WriteNumber("view", view);
                        w.WriteString("method", m.GetProperty("method").GetString());
                        w.WritePropertyName("args");
                        m.GetProperty("args").WriteTo(w);
                        w.WriteNumber("time", Now);
                    });
                    if (target == "MasterClient")
                    {
                        RelayPeer master = room.Actors.FirstOrDefault(a => a.Actor == room.Master);
                        if (master != null && master != peer) Send(master, line);
                        break;
                    }
                    SendOthers(room, peer, line);
                    if (target.EndsWith("Buffered")) room.Buffer.Add((peer.Actor, view, line));
                    break;
                }
                case "ser":
                    if (room == null) break;
                    SendOthers(room, peer, Message("ser", w =>
                    {
                        w.WriteNumber("sender", peer.Actor);
                        w.WriteNumber("view", m.GetProperty("view").GetInt32());
                        w.WritePropertyName("data");
                        m.GetProperty("data").WriteTo(w);
                        w.WriteNumber("time", Now);
                    }));
                    break;
                case "destroy":
                {
                    if (room == null) break;
                    HashSet<int> views = new HashSet<int>(m.GetProperty("views").EnumerateArray().Select(v => v.GetInt32()));
                    room.Buffer.RemoveAll(b => views.Contains(b.View));
                    SendOthers(room, peer, m.GetRawText());
                    break;
                }
                case "props":
                {
                    if (room == null) break;
                    int actor = m.GetProperty("actor").GetInt32();
                    RelayPeer owner = room.Actors.FirstOrDefault(a => a.Actor == actor);
                    if (actor == 0) room.Props.Merge(m.GetProperty("props"));
                    else if (owner != null) owner.Props.Merge(m.GetProperty("props"));
                    else break;
                    SendOthers(room, peer, m.GetRawText());
                    if (actor == 0) UpdateLobby(room.Version);
                    break;
                }
                case "roomState":
                    if (room == null) break;
                    room.Open = m.GetProperty("open").GetBoolean();
                    SendOthers(room, peer, m.GetRawText());
                    UpdateLobby(room.Version);
                    break;
                case "kick":
                {
                    if (room == null || room.Master != peer.Actor) break;
                    int actor = m.GetProperty("actor").GetInt32();
                    RelayPeer kicked = room.Actors.FirstOrDefault(a => a.Actor == actor);
                    if (kicked != null && kicked != peer) Send(kicked, Message("kicked", null));
                    break;
                }
            }
        }

        RelayRoom FindRoom(string version, string name)
        {
            return rooms.FirstOrDefault(r => r.Version == version && r.Name == name);
        }

        // The newcomer gets its actor number, the room and its players, then the buffered RPCs; the
        // others get the newcomer. The first actor in a room is its master client.
        void Join(RelayPeer peer, RelayRoom room, bool created, JsonElement playerProps)
        {
            peer.InLobby = false;
            peer.Room = room;
            peer.Actor = ++room.NextActor;
            peer.Props = new RelayProps();
            peer.Props.Merge(playerProps);
            if (room.Actors.Count == 0) room.Master = peer.Actor;
            SendOthers(room, peer, Message("enter", w =>
            {
                w.WritePropertyName("player");
                WritePlayer(w, peer);
            }));
            room.Actors.Add(peer);
            Send(peer, Message("joined", w =>
            {
                w.WriteBoolean("created", created);
                w.WriteNumber("actor", peer.Actor);
                w.WriteNumber("master", room.Master);
                w.WritePropertyName("room");
                WriteRoom(w, room, false);
                w.WriteStartArray("players");
                foreach (RelayPeer a in room.Actors) WritePlayer(w, a);
                w.WriteEndArray();
            }));
            foreach (var b in room.Buffer) Send(peer, b.Line);
            UpdateLobby(room.Version);
        }

        // The others learn who left and who is master now (the lowest actor number left).
        void Leave(RelayPeer peer)
        {
            RelayRoom room = peer.Room;
            room.Actors.Remove(peer);
            room.Buffer.RemoveAll(b => b.Actor == peer.Actor);
            peer.Room = null;
            if (room.Actors.Count == 0)
            {
                rooms.Remove(room);
            }
            else
            {
                if (room.Master == peer.Actor) room.Master = room.Actors.Min(a => a.Actor);
                SendOthers(room, peer, Message("exit", w =>
                {
                    w.WriteNumber("actor", peer.Actor);
                    w.WriteNumber("master", room.Master);
                }));
            }
            UpdateLobby(room.Version);
        }

        // The lobby lists the visible, open rooms that have space, with the properties listed for it.
        void SendLobby(RelayPeer peer)
        {
            Send(peer, Message("lobby", w =>
            {
                w.WriteStartArray("rooms");
                foreach (RelayRoom r in rooms)
                    if (r.Version == peer.Version && r.Visible && r.Open && !r.Full) WriteRoom(w, r, true);
                w.WriteEndArray();
            }));
        }

        void UpdateLobby(string version)
        {
            foreach (RelayPeer p in peers)
                if (p.InLobby && p.Version == version) SendLobby(p);
        }

        static void WriteRoom(Utf8JsonWriter w, RelayRoom r, bool listing)
        {
            w.WriteStartObject();
            w.WriteString("name", r.Name);
            w.WriteBoolean("open", r.Open);
            w.WriteBoolean("visible", r.Visible);
            w.WriteNumber("max", r.MaxPlayers);
            w.WriteNumber("count", r.Actors.Count);
            w.WritePropertyName("props");
            r.Props.Write(w, listing ? r.LobbyKeys : null);
            w.WriteStartArray("lobby");
            foreach (string k in r.LobbyKeys) w.WriteStringValue(k);
            w.WriteEndArray();
            w.WriteEndObject();
        }

        static void WritePlayer(Utf8JsonWriter w, RelayPeer p)
        {
            w.WriteStartObject();
            w.WriteNumber("actor", p.Actor);
            w.WriteString("name", p.Name);
            w.WritePropertyName("props");
            p.Props.Write(w, null);
            w.WriteEndObject();
        }

        static string Message(string op, Action<Utf8JsonWriter> body)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms))
                {
                    w.WriteStartObject();
                    w.WriteString("op", op);
                    body?.Invoke(w);
                    w.WriteEndObject();
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        void SendOthers(RelayRoom room, RelayPeer sender, string line)
        {
            foreach (RelayPeer a in room.Actors)
                if (a != sender) Send(a, line);
        }

        static void Send(RelayPeer peer, string line)
        {
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
                peer.Stream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception)
            {
                // its reader thread drops the peer
            }
        }
    }
}
