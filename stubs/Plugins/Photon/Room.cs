// Stand-in for PUN's RoomInfo (a lobby listing) and Room (the room the client is in).
using System.Text.Json;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class RoomInfo
{
    protected string nameField;
    protected bool openField;
    protected int maxPlayersField;
    protected int playerCountField;
    protected Hashtable customPropertiesField;

    /// <summary>
    /// Unlike PUN, which builds a listing from the server's property table, this stub reads a JSON
    /// object with the keys name, open, max, count and props. GetProperty throws
    /// KeyNotFoundException if any key is missing.
    /// </summary>
    internal RoomInfo(JsonElement r)
    {
        nameField = r.GetProperty("name").GetString();
        openField = r.GetProperty("open").GetBoolean();
        maxPlayersField = r.GetProperty("max").GetInt32();
        playerCountField = r.GetProperty("count").GetInt32();
        customPropertiesField = PhotonCodec.ReadTable(r.GetProperty("props"));
    }

    public string name
    {
        get { return nameField; }
    }

    public bool open
    {
        get { return openField; }
    }

    public virtual int playerCount
    {
        get { return playerCountField; }
    }

    public Hashtable customProperties
    {
        get { return customPropertiesField; }
    }

    public override string ToString()
    {
        return string.Format("Room: '{0}' {1}/{2} {3}", nameField, playerCount, maxPlayersField, openField ? "open" : "closed");
    }
}

public class Room : RoomInfo
{
    internal Room(JsonElement r) : base(r)
    {
    }

    public new bool open
    {
        get { return openField; }
        set
        {
            if (value == openField) return;
            openField = value;
            PhotonNetwork.SendRoomOpen(this, value);
        }
    }

    public override int playerCount
    {
        get { return PhotonNetwork.playerList.Length; }
    }

    // Merges the given properties (a null value removes one) and sends them to the others.
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null) return;
        PhotonNetwork.Merge(customPropertiesField, propertiesToSet);
        PhotonNetwork.SendRoomProperties(this, propertiesToSet);
    }

    internal void SetOpenFromServer(bool value)
    {
        openField = value;
    }
}
