// Stand-in for PUN's PhotonPlayer: an actor of the room (number, name, master flag, custom properties).
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PhotonPlayer
{
    public readonly bool isLocal;
    public string name;
    readonly Hashtable properties = new Hashtable();

    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        this.isLocal = isLocal;
        ID = actorID;
        this.name = name;
    }

    public int ID { get; internal set; }

    public bool isMasterClient
    {
        get { return PhotonNetwork.room != null && PhotonNetwork.MasterId == ID; }
    }

    public Hashtable customProperties
    {
        get { return properties; }
    }

    // Merges the given properties (a null value removes one); the local player's go to the room.
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null) return;
        PhotonNetwork.Merge(properties, propertiesToSet);
        PhotonNetwork.SendPlayerProperties(this, propertiesToSet);
    }

    public override string ToString()
    {
        return string.Format("#{0:00} '{1}'{2}", ID, name, isMasterClient ? " (master)" : "");
    }
}
