// Stand-in for PUN's PhotonStream: the values an observed component writes or reads in OnPhotonSerializeView.
using System.Collections.Generic;

/// <summary>
/// Queues written values in order, or returns received ones in that order.
/// </summary>
public class PhotonStream
{
    readonly bool write;
    readonly List<object> data;
    int readIndex;

    internal PhotonStream(bool write, object[] incoming)
    {
        this.write = write;
        data = incoming == null ? new List<object>() : new List<object>(incoming);
    }

    public bool isWriting
    {
        get { return write; }
    }

    internal int Count
    {
        get { return data.Count; }
    }

    public void SendNext(object obj)
    {
        if (write) data.Add(obj);
    }

    public object ReceiveNext()
    {
        if (write || readIndex >= data.Count) return null;
        return data[readIndex++];
    }

    internal object[] ToArray()
    {
        return data.ToArray();
    }
}
