/*
 * A network message for a unit that has not been created yet on this side: the unit's name, the
 * NetworkManager_F method that handles it and its text. UnitNetMessageCacheManager keeps these and
 * replays them in arrival order once the unit exists.
 */
public class UnitMessageData
{
    public string _id;
    public string _method;
    public string _message;

    /// <param name="_time">Not kept: the handler checks the time stamp inside the message text.</param>
    public UnitMessageData(string _unitID, string _rpcMethod, string _messageText, float _time)
    {
        _id = _unitID;
        _method = _rpcMethod;
        _message = _messageText;
    }
}
