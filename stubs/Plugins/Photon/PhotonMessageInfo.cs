// Stand-in for PUN's PhotonMessageInfo: who sent an RPC or serialized state, when (server time), for which view.
public class PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;
    readonly double sentAt;

    internal PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView view)
    {
        this.sender = sender;
        sentAt = timestamp;
        photonView = view;
    }

    public double timestamp
    {
        get { return sentAt; }
    }
}
