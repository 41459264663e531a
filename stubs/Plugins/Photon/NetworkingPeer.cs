// Stand-in for PUN's NetworkingPeer: the connection's server clock.
public class NetworkingPeer
{
    // The relay's clock in milliseconds, as estimated from its last time reply.
    public int ServerTimeInMilliSeconds
    {
        get { return PhotonNetwork.ServerTimeMs; }
    }
}
