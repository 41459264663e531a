/*
 * Keeps a time per key in collectState. Whenever UserWWWService raises preMethod, it drops entries
 * older than the server start time and sends the rest in an "UpdateCollectState" RPC, skipping the
 * call when none remain.
 */
using System.Collections.Generic;

public class CollectionManager : MonoSingleton<CollectionManager>
{
    public Dictionary<string, double> collectState = new Dictionary<string, double>();

    void OnEnable()
    {
        UserWWWService.preMethod += UpdateCollectState;
    }

    void OnDisable()
    {
        UserWWWService.preMethod -= UpdateCollectState;
    }

    public void UpdateCollectState()
    {
        List<string> timeout = new List<string>();
        // Expired keys are gathered first because a Dictionary can't be changed while it is being
        // enumerated.
        foreach (var keypair in collectState)
        {
            if (keypair.Value < ServersTime.Inst.serverStartTime)
            {
                timeout.Add(keypair.Key);
            }
        }
        foreach (var key in timeout)
        {
            collectState.Remove(key);
        }
        if (collectState.Count > 0)
            UserWWWService.inst.RPC("UpdateCollectState", collectState);
    }

    public override void Release()
    {
        collectState.Clear();
    }
}
