/*
 * A unit-creation message from the other side that arrived before the battle scene could build the
 * unit: the NetworkManager_F method to call and its text, replayed after entering the battle.
 */
public class UnitCreateMessageData
{
    public string rpcMethod;
    public string messageContent;

    public UnitCreateMessageData(string _rpcMethod, string _messageContent)
    {
        rpcMethod = _rpcMethod;
        messageContent = _messageContent;
    }
}
