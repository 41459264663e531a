// Stand-in for Photon's connection (PhotonPeer): one TCP connection to the room relay, one JSON message a line.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

/// <summary>
/// Send appends each message as a newline-terminated JSON object to a buffer that Flush writes once
/// the background thread has connected; that thread queues every received line as a message, which
/// the main thread takes with TryReceive. Close sets a flag that keeps later _failed or _lost
/// messages out of the queue.
/// </summary>
internal class PhotonWire
{
    readonly ConcurrentQueue<JsonElement> incoming = new ConcurrentQueue<JsonElement>();
    readonly MemoryStream pending = new MemoryStream();
    readonly object sendLock = new object();
    TcpClient tcp;
    Stream stream;
    volatile bool closed;

    // Connects on a background thread; the outcome and every received message are queued for the main
    // thread: {"op":"_connected"}, {"op":"_failed"}, then the relay's messages, then {"op":"_lost"}.
    public PhotonWire(string address)
    {
        Thread reader = new Thread(() => Run(address));
        reader.IsBackground = true;
        reader.Name = "Photon reader";
        reader.Start();
    }

    public bool TryReceive(out JsonElement message)
    {
        return incoming.TryDequeue(out message);
    }

    public void Send(string op, Action<Utf8JsonWriter> body)
    {
        lock (sendLock)
        {
            using (Utf8JsonWriter w = new Utf8JsonWriter(pending))
            {
                w.WriteStartObject();
                w.WriteString("op", op);
                if (body != null) body(w);
                w.WriteEndObject();
            }
            pending.WriteByte((byte)'\n');
        }
    }

    // Writes out what Send queued (once connected).
    public void Flush()
    {
        lock (sendLock)
        {
            if (stream == null || closed || pending.Length == 0) return;
            try
            {
                stream.Write(pending.GetBuffer(), 0, (int)pending.Length);
                stream.Flush();
            }
            catch (Exception)
            {
                // the reader reports the lost connection
            }
            pending.SetLength(0);
        }
    }

    public void Close()
    {
        closed = true;
        lock (sendLock)
        {
            if (tcp != null) tcp.Close();
        }
    }

    void Run(string address)
    {
        try
        {
            int colon = address.LastIndexOf(':');
            string host = colon > 0 ? address.Substring(0, colon) : address;
            int port = colon > 0 ? int.Parse(address.Substring(colon + 1)) : 5055;
            TcpClient client = new TcpClient();
            client.NoDelay = true;
            client.Connect(host, port);
            lock (sendLock)
            {
                if (closed)
                {
                    client.Close();
                    return;
                }
                tcp = client;
                stream = client.GetStream();
            }
        }
        catch (Exception)
        {
            if (!closed) Push("{\"op\":\"_failed\"}");
            return;
        }
        Push("{\"op\":\"_connected\"}");
        try
        {
            StreamReader reader = new StreamReader(stream, new UTF8Encoding(false));
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Length > 0) Push(line);
            }
        }
        catch (Exception)
        {
        }
        if (!closed) Push("{\"op\":\"_lost\"}");
    }

    void Push(string json)
    {
        using (JsonDocument doc = JsonDocument.Parse(json))
        {
            incoming.Enqueue(doc.RootElement.Clone());
        }
    }
}
