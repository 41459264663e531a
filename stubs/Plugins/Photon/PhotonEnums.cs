// Stand-in for PUN's enums: RPC targets, peer and connection states, log level, view synchronization.
public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered
}

public enum PeerState
{
    PeerCreated,
    Connecting,
    Connected,
    JoinedLobby,
    ConnectedToGameserver,
    Joining,
    Joined,
    Disconnected
}

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected
}

public enum PhotonLogLevel
{
    ErrorsOnly
}

public enum ViewSynchronization
{
    Off,
    Unreliable
}
