// Stand-in for PUN classic's PhotonNetwork: connection, lobby, rooms, players, RPCs and views over the local room relay.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonNetwork
{
    // Where the room relay listens ("host:port"); the Launcher sets it from its settings.
    public static string ServerAddress = "127.0.0.1:5055";

    public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;
    /// <summary>
    /// In PUN, setting offline mode also raises the connected callback; here it is a plain field,
    /// so changing it sends no message.
    /// </summary>
    public static bool offlineMode;
    public static int sendRate = 20;
    public static int sendRateOnSerialize = 10;

    static bool messageQueueRunning = true;
    static PhotonWire wire;
    static PeerState state = PeerState.PeerCreated;
    static string gameVersion;
    static readonly NetworkingPeer peer = new NetworkingPeer();
    static readonly Queue<JsonElement> localEvents = new Queue<JsonElement>();
    static PhotonHandler handler;
    static int serverOffset;
    static int ping;
    static int pingSentAt;
    static float lastSerializeTime;

    static readonly PhotonPlayer localPlayer = new PhotonPlayer(true, -1, "");
    static Room currentRoom;
    static readonly Dictionary<int, PhotonPlayer> actors = new Dictionary<int, PhotonPlayer>();
    static int masterId;
    static RoomInfo[] roomList = new RoomInfo[0];
    static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    static readonly HashSet<int> allocatedViewIds = new HashSet<int>();

    public static bool connected
    {
        get { return offlineMode || (wire != null && state != PeerState.Connecting && state != PeerState.Disconnected); }
    }

    public static ConnectionState connectionState
    {
        get
        {
            if (offlineMode) return ConnectionState.Connected;
            switch (state)
            {
                case PeerState.PeerCreated:
                case PeerState.Disconnected:
                    return ConnectionState.Disconnected;
                case PeerState.Connecting:
                    return ConnectionState.Connecting;
                default:
                    return ConnectionState.Connected;
            }
        }
    }

    public static PeerState connectionStateDetailed
    {
        get { return state; }
    }

    public static NetworkingPeer networkingPeer
    {
        get { return peer; }
    }

    public static Room room
    {
        get { return currentRoom; }
    }

    public static PhotonPlayer player
    {
        get { return localPlayer; }
    }

    public static PhotonPlayer[] playerList
    {
        get
        {
            if (currentRoom == null) return new PhotonPlayer[] { localPlayer };
            List<PhotonPlayer> list = new List<PhotonPlayer>(actors.Values);
            list.Sort((a, b) => a.ID.CompareTo(b.ID));
            return list.ToArray();
        }
    }

    public static string playerName
    {
        get { return localPlayer.name; }
        set
        {
            localPlayer.name = value;
            if (wire != null) wire.Send("name", w => w.WriteString("name", value));
        }
    }

    // Incoming messages wait while this is false (during scene loads).
    public static bool isMessageQueueRunning
    {
        get { return messageQueueRunning; }
        set { messageQueueRunning = value; }
    }

    // Server time in seconds.
    public static double time
    {
        get
        {
            if (offlineMode) return Time.time;
            return (uint)peer.ServerTimeInMilliSeconds / 1000.0;
        }
    }

    internal static int ServerTimeMs
    {
        get { return Environment.TickCount + serverOffset; }
    }

    internal static bool IsMasterClient
    {
        get { return offlineMode || (currentRoom != null && masterId == localPlayer.ID); }
    }

    internal static int MasterId
    {
        get { return masterId; }
    }

    /// <summary>
    /// Unlike PUN, which takes its server and app ID from its settings asset, this stub connects to
    /// ServerAddress; the outcome arrives later as a _connected or _failed message handled in
    /// Dispatch.
    /// </summary>
    public static void ConnectUsingSettings(string version)
    {
        EnsureHandler();
        if (wire != null)
        {
            Debug.LogWarning("ConnectUsingSettings() failed: already connected or connecting (" + state + ").");
            return;
        }
        gameVersion = version;
        state = PeerState.Connecting;
        wire = new PhotonWire(ServerAddress);
        pingSentAt = Environment.TickCount;
        string name = localPlayer.name;
        wire.Send("hello", w =>
        {
            w.WriteString("version", version);
            w.WriteString("name", name);
        });
        Log("Connecting to the Photon relay at " + ServerAddress + " (" + version + ")");
    }

    public static void Disconnect()
    {
        if (offlineMode)
        {
            offlineMode = false;
            LeftRoomCleanup();
            state = PeerState.Disconnected;
            QueueLocal("_closed");
            return;
        }
        if (wire == null) return;
        wire.Close();
        wire = null;
        LeftRoomCleanup();
        state = PeerState.Disconnected;
        QueueLocal("_closed");
    }

    public static void SendOutgoingCommands()
    {
        if (wire != null) wire.Flush();
    }

    public static void FetchServerTimestamp()
    {
        if (wire == null) return;
        pingSentAt = Environment.TickCount;
        wire.Send("time", null);
    }

    /// <summary>
    /// PUN returns the peer's round-trip time, kept current by ongoing traffic; here the value
    /// changes only when a welcome or time reply is dispatched.
    /// </summary>
    public static int GetPing()
    {
        return ping;
    }

    public static RoomInfo[] GetRoomList()
    {
        return roomList;
    }

    public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
    {
        if (!ReadyForRoom("CreateRoom")) return;
        state = PeerState.Joining;
        Hashtable playerProps = localPlayer.customProperties;
        wire.Send("create", w =>
        {
            w.WriteString("name", roomName);
            w.WriteBoolean("visible", isVisible);
            w.WriteBoolean("open", isOpen);
            w.WriteNumber("max", maxPlayers);
            w.WritePropertyName("props");
            PhotonCodec.Write(w, customRoomProperties ?? new Hashtable());
            w.WriteStartArray("lobby");
            if (propsToListInLobby != null)
                foreach (string key in propsToListInLobby) w.WriteStringValue(key);
            w.WriteEndArray();
            w.WritePropertyName("player");
            PhotonCodec.Write(w, playerProps);
        });
    }

    public static void JoinRoom(string roomName)
    {
        if (!ReadyForRoom("JoinRoom")) return;
        state = PeerState.Joining;
        Hashtable playerProps = localPlayer.customProperties;
        wire.Send("join", w =>
        {
            w.WriteString("name", roomName);
            w.WritePropertyName("player");
            PhotonCodec.Write(w, playerProps);
        });
    }

    // The master client asks the relay to drop the player's connection.
    public static void CloseConnection(PhotonPlayer kickPlayer)
    {
        if (kickPlayer == null || currentRoom == null || wire == null) return;
        if (!IsMasterClient)
        {
            Debug.LogError("CloseConnection: only the master client can kick another player.");
            return;
        }
        wire.Send("kick", w => w.WriteNumber("actor", kickPlayer.ID));
    }

    public static int AllocateViewID()
    {
        int owner = localPlayer.ID;
        for (int sub = 1; sub < 1000; sub++)
        {
            int id = owner * 1000 + sub;
            if (!allocatedViewIds.Contains(id) && !views.ContainsKey(id))
            {
                allocatedViewIds.Add(id);
                return id;
            }
        }
        throw new InvalidOperationException("AllocateViewID() failed: no free view IDs for player " + owner);
    }

    public static void UnAllocateViewID(int viewID)
    {
        allocatedViewIds.Remove(viewID);
    }

    // Destroys the object here and on the other clients (and drops its buffered RPCs on the relay).
    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null) return;
        // PUN network-destroys only an object it instantiated, and only from its owner or the
        // master client; this stub takes any object, sends all its view IDs and destroys it here.
        PhotonView[] targetViews = targetGo.GetComponentsInChildren<PhotonView>(true);
        if (currentRoom != null && wire != null && targetViews.Length > 0)
        {
            wire.Send("destroy", w =>
            {
                w.WriteStartArray("views");
                foreach (PhotonView v in targetViews) w.WriteNumberValue(v.viewID);
                w.WriteEndArray();
            });
        }
        foreach (PhotonView v in targetViews) allocatedViewIds.Remove(v.viewID);
        UnityEngine.Object.Destroy(targetGo);
    }

    // ---- used by PhotonView, PhotonPlayer, Room ----

    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        if (parameters == null) parameters = new object[0];
        if (offlineMode)
        {
            if (target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered)
                ExecuteRpc(view.viewID, methodName, parameters, localPlayer, time);
            return;
        }
        if (currentRoom == null || wire == null)
        {
            Debug.LogWarning("RPC " + methodName + " dropped: not in a room.");
            return;
        }
        bool local = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && IsMasterClient);
        if (!(target == PhotonTargets.MasterClient && IsMasterClient))
        {
            int id = view.viewID;
            wire.Send("rpc", w =>
            {
                w.WriteNumber("view", id);
                w.WriteString("method", methodName);
                w.WriteString("target", target.ToString());
                w.WriteStartArray("args");
                foreach (object p in parameters) PhotonCodec.Write(w, p);
                w.WriteEndArray();
            });
        }
        if (local) ExecuteRpc(view.viewID, methodName, parameters, localPlayer, time);
    }

    internal static void SendPlayerProperties(PhotonPlayer who, Hashtable props)
    {
        if (currentRoom == null || wire == null || !who.isLocal) return;
        wire.Send("props", w =>
        {
            w.WriteNumber("actor", who.ID);
            w.WritePropertyName("props");
            PhotonCodec.Write(w, props);
        });
        SendMonoMessage("OnPhotonPlayerPropertiesChanged", new object[] { who, props });
    }

    internal static void SendRoomProperties(Room target, Hashtable props)
    {
        if (target != currentRoom || wire == null) return;
        wire.Send("props", w =>
        {
            w.WriteNumber("actor", 0);
            w.WritePropertyName("props");
            PhotonCodec.Write(w, props);
        });
        SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", null);
    }

    internal static void SendRoomOpen(Room target, bool open)
    {
        if (target != currentRoom || wire == null) return;
        wire.Send("roomState", w => w.WriteBoolean("open", open));
    }

    internal static void RegisterView(PhotonView view, int oldId)
    {
        PhotonView known;
        if (oldId != 0 && views.TryGetValue(oldId, out known) && ReferenceEquals(known, view)) views.Remove(oldId);
        if (view.viewID != 0) views[view.viewID] = view;
    }

    internal static void UnregisterView(PhotonView view)
    {
        PhotonView known;
        if (views.TryGetValue(view.viewID, out known) && ReferenceEquals(known, view)) views.Remove(view.viewID);
    }

    // A scene view left without an ID takes one from its object's name (1..999, owner 0), the same on
    // every client, as the editor gives each scene view its own.
    internal static int SceneViewID(string objectName)
    {
        uint hash = 2166136261;
        foreach (char c in objectName)
        {
            hash ^= c;
            hash *= 16777619;
        }
        return (int)(hash % 999) + 1;
    }

    // ---- main thread: once per frame from PhotonHandler ----

    internal static void Service()
    {
        while (messageQueueRunning)
        {
            JsonElement message;
            if (localEvents.Count > 0) message = localEvents.Dequeue();
            else if (wire == null || !wire.TryReceive(out message)) break;
            PhotonWire from = wire;
            try
            {
                Dispatch(message);
            }
            catch (Exception e)
            {
                Debug.LogError("Photon: " + e);
            }
            if (from != wire && from != null) break;
        }
        if (currentRoom != null && wire != null && actors.Count > 1 && sendRateOnSerialize > 0 && Time.time - lastSerializeTime >= 1f / sendRateOnSerialize)
        {
            lastSerializeTime = Time.time;
            SerializeViews();
        }
        if (wire != null) wire.Flush();
    }

    static void Dispatch(JsonElement m)
    {
        string op = m.GetProperty("op").GetString();
        switch (op)
        {
            case "_connected":
                state = PeerState.Connected;
                SendMonoMessage("OnConnectedToPhoton", null);
                break;
            case "_failed":
                wire = null;
                state = PeerState.Disconnected;
                Debug.LogWarning("Photon: can't connect to the relay at " + ServerAddress);
                SendMonoMessage("OnFailedToConnectToPhoton", null);
                break;
            case "_lost":
                wire = null;
                LeftRoomCleanup();
                state = PeerState.Disconnected;
                SendMonoMessage("OnDisconnectedFromPhoton", null);
                break;
            case "_closed":
                SendMonoMessage("OnDisconnectedFromPhoton", null);
                break;
            case "welcome":
            case "time":
                ping = Environment.TickCount - pingSentAt;
                // Photon's peer tracks the server clock within its protocol; this stub estimates
                // it from the round trip: a reply saying 50000 that arrives 80 ms after the
                // request sets ping to 80 and makes ServerTimeMs read 50040 at that moment.
                serverOffset = m.GetProperty("time").GetInt32() + ping / 2 - Environment.TickCount;
                break;
            case "lobby":
                roomList = ReadRoomList(m.GetProperty("rooms"));
                if (state == PeerState.Connected)
                {
                    state = PeerState.JoinedLobby;
                    SendMonoMessage("OnJoinedLobby", null);
                    SendMonoMessage("OnReceivedRoomList", null);
                }
                else if (state == PeerState.JoinedLobby)
                {
                    SendMonoMessage("OnReceivedRoomListUpdate", null);
                }
                break;
            case "joined":
                EnterRoom(m);
                break;
            case "createFailed":
                state = PeerState.JoinedLobby;
                Debug.LogWarning("Photon: create room failed: " + m.GetProperty("msg").GetString());
                SendMonoMessage("OnPhotonCreateRoomFailed", null);
                break;
            case "joinFailed":
                state = PeerState.JoinedLobby;
                Debug.LogWarning("Photon: join room failed: " + m.GetProperty("msg").GetString());
                SendMonoMessage("OnPhotonJoinRoomFailed", null);
                break;
            case "enter":
            {
                if (currentRoom == null) break;
                PhotonPlayer newcomer = ReadPlayer(m.GetProperty("player"));
                actors[newcomer.ID] = newcomer;
                SendMonoMessage("OnPhotonPlayerConnected", newcomer);
                break;
            }
            case "exit":
            {
                if (currentRoom == null) break;
                int actor = m.GetProperty("actor").GetInt32();
                PhotonPlayer gone;
                if (!actors.TryGetValue(actor, out gone)) break;
                actors.Remove(actor);
                int master = m.GetProperty("master").GetInt32();
                if (master != masterId)
                {
                    masterId = master;
                    PhotonPlayer newMaster;
                    actors.TryGetValue(master, out newMaster);
                    SendMonoMessage("OnMasterClientSwitched", newMaster);
                }
                SendMonoMessage("OnPhotonPlayerDisconnected", gone);
                break;
            }
            case "props":
            {
                if (currentRoom == null) break;
                int actor = m.GetProperty("actor").GetInt32();
                Hashtable props = PhotonCodec.ReadTable(m.GetProperty("props"));
                if (actor == 0)
                {
                    Merge(currentRoom.customProperties, props);
                    SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", null);
                }
                else
                {
                    PhotonPlayer who;
                    if (!actors.TryGetValue(actor, out who)) break;
                    Merge(who.customProperties, props);
                    SendMonoMessage("OnPhotonPlayerPropertiesChanged", new object[] { who, props });
                }
                break;
            }
            case "roomState":
                if (currentRoom != null) currentRoom.SetOpenFromServer(m.GetProperty("open").GetBoolean());
                break;
            case "rpc":
            {
                if (currentRoom == null) break;
                PhotonPlayer sender;
                actors.TryGetValue(m.GetProperty("sender").GetInt32(), out sender);
                ExecuteRpc(m.GetProperty("view").GetInt32(), m.GetProperty("method").GetString(), PhotonCodec.ReadArray(m.GetProperty("args")), sender, m.GetProperty("time").GetUInt32() / 1000.0);
                break;
            }
            case "ser":
                ReceiveSerialized(m);
                break;
            case "destroy":
                foreach (JsonElement id in m.GetProperty("views").EnumerateArray())
                {
                    PhotonView v;
                    if (views.TryGetValue(id.GetInt32(), out v) && v != null) UnityEngine.Object.Destroy(v.gameObject);
                }
                break;
            case "kicked":
                Log("Photon: the master client closed this connection.");
                Disconnect();
                break;
        }
    }

    static void EnterRoom(JsonElement m)
    {
        actors.Clear();
        localPlayer.ID = m.GetProperty("actor").GetInt32();
        actors[localPlayer.ID] = localPlayer;
        foreach (JsonElement p in m.GetProperty("players").EnumerateArray())
        {
            PhotonPlayer other = ReadPlayer(p);
            if (other.ID != localPlayer.ID) actors[other.ID] = other;
        }
        masterId = m.GetProperty("master").GetInt32();
        currentRoom = new Room(m.GetProperty("room"));
        state = PeerState.Joined;
        if (m.GetProperty("created").GetBoolean()) SendMonoMessage("OnCreatedRoom", null);
        SendMonoMessage("OnJoinedRoom", null);
    }

    static void LeftRoomCleanup()
    {
        currentRoom = null;
        actors.Clear();
        masterId = 0;
        localPlayer.ID = -1;
        roomList = new RoomInfo[0];
    }

    static PhotonPlayer ReadPlayer(JsonElement p)
    {
        PhotonPlayer result = new PhotonPlayer(false, p.GetProperty("actor").GetInt32(), p.GetProperty("name").GetString());
        Merge(result.customProperties, PhotonCodec.ReadTable(p.GetProperty("props")));
        return result;
    }

    static RoomInfo[] ReadRoomList(JsonElement rooms)
    {
        List<RoomInfo> list = new List<RoomInfo>();
        foreach (JsonElement r in rooms.EnumerateArray()) list.Add(new RoomInfo(r));
        return list.ToArray();
    }

    // PUN's merge: a null value removes the key.
    internal static void Merge(Hashtable target, System.Collections.Hashtable changes)
    {
        List<System.Collections.DictionaryEntry> entries = new List<System.Collections.DictionaryEntry>();
        foreach (System.Collections.DictionaryEntry e in changes) entries.Add(e);
        foreach (System.Collections.DictionaryEntry e in entries)
        {
            if (e.Value == null) target.Remove(e.Key);
            else target[e.Key] = e.Value;
        }
    }

    // Calls every [RPC] method of that name on the view's MonoBehaviours whose parameters fit the
    // arguments (a PhotonMessageInfo may follow them).
    static void ExecuteRpc(int viewId, string methodName, object[] args, PhotonPlayer sender, double timestamp)
    {
        PhotonView view;
        if (!views.TryGetValue(viewId, out view) || view == null)
        {
            Debug.LogWarning("Photon: received RPC \"" + methodName + "\" for view " + viewId + ", which doesn't exist here.");
            return;
        }
        bool found = false;
        foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
        {
            foreach (MethodInfo mi in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (mi.Name != methodName || !mi.IsDefined(typeof(RPC), true)) continue;
                ParameterInfo[] ps = mi.GetParameters();
                object[] callArgs = null;
                if (ps.Length == args.Length && Fits(ps, args))
                {
                    callArgs = args;
                }
                else if (ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo) && Fits(ps, args))
                {
                    callArgs = new object[ps.Length];
                    Array.Copy(args, callArgs, args.Length);
                    callArgs[args.Length] = new PhotonMessageInfo(sender, timestamp, view);
                }
                if (callArgs == null) continue;
                found = true;
                try
                {
                    mi.Invoke(mb, callArgs);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogError("RPC " + methodName + ": " + e.InnerException);
                }
            }
        }
        if (!found) Debug.LogError("Photon: view " + viewId + " has no [RPC] method " + methodName + " taking " + args.Length + " argument(s).");
    }

    static bool Fits(ParameterInfo[] ps, object[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            Type t = ps[i].ParameterType;
            if (args[i] == null ? t.IsValueType : !t.IsInstanceOfType(args[i])) return false;
        }
        return true;
    }

    static void SerializeViews()
    {
        foreach (PhotonView view in new List<PhotonView>(views.Values))
        {
            // PUN can also observe a Transform or Rigidbody directly; this stub serializes only
            // views whose observed component is a MonoBehaviour with an OnPhotonSerializeView
            // method.
            MonoBehaviour observed = view == null ? null : view.observed as MonoBehaviour;
            if (observed == null || view.synchronization == ViewSynchronization.Off || !view.isMine) continue;
            PhotonStream stream = new PhotonStream(true, null);
            if (!CallSerialize(observed, stream, new PhotonMessageInfo(localPlayer, time, view)) || stream.Count == 0) continue;
            object[] data = stream.ToArray();
            int id = view.viewID;
            wire.Send("ser", w =>
            {
                w.WriteNumber("view", id);
                w.WriteStartArray("data");
                foreach (object o in data) PhotonCodec.Write(w, o);
                w.WriteEndArray();
            });
        }
    }

    static void ReceiveSerialized(JsonElement m)
    {
        PhotonView view;
        if (currentRoom == null || !views.TryGetValue(m.GetProperty("view").GetInt32(), out view) || view == null) return;
        MonoBehaviour observed = view.observed as MonoBehaviour;
        if (observed == null) return;
        PhotonPlayer sender;
        actors.TryGetValue(m.GetProperty("sender").GetInt32(), out sender);
        PhotonStream stream = new PhotonStream(false, PhotonCodec.ReadArray(m.GetProperty("data")));
        CallSerialize(observed, stream, new PhotonMessageInfo(sender, m.GetProperty("time").GetUInt32() / 1000.0, view));
    }

    static bool CallSerialize(MonoBehaviour observed, PhotonStream stream, PhotonMessageInfo info)
    {
        MethodInfo mi = observed.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (mi == null) return false;
        try
        {
            mi.Invoke(observed, new object[] { stream, info });
        }
        catch (TargetInvocationException e)
        {
            Debug.LogError("OnPhotonSerializeView: " + e.InnerException);
            return false;
        }
        return true;
    }

    // PUN's messages go to every GameObject that holds a MonoBehaviour.
    static void SendMonoMessage(string methodName, object arg)
    {
        Log("Photon: " + methodName);
        HashSet<GameObject> done = new HashSet<GameObject>();
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
        {
            MonoBehaviour mb = o as MonoBehaviour;
            if (mb == null || mb.gameObject == null || !done.Add(mb.gameObject)) continue;
            if (arg != null) mb.gameObject.SendMessage(methodName, arg, SendMessageOptions.DontRequireReceiver);
            else mb.gameObject.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
        }
    }

    static void QueueLocal(string op)
    {
        using (JsonDocument doc = JsonDocument.Parse("{\"op\":\"" + op + "\"}"))
        {
            localEvents.Enqueue(doc.RootElement.Clone());
        }
    }

    static bool ReadyForRoom(string call)
    {
        if (wire == null || state != PeerState.JoinedLobby)
        {
            Debug.LogError(call + "() failed: the client isn't in the lobby (" + state + ").");
            return false;
        }
        return true;
    }

    static void EnsureHandler()
    {
        if (handler != null) return;
        GameObject go = new GameObject("PhotonMono");
        UnityEngine.Object.DontDestroyOnLoad(go);
        handler = go.AddComponent<PhotonHandler>();
    }

    static void Log(string line)
    {
        // PUN also has the Informational and Full log levels; this stub's enum holds only
        // ErrorsOnly, so with that value nothing is logged here.
        if (logLevel != PhotonLogLevel.ErrorsOnly) Debug.Log(line);
    }
}
