/*
 * Lets one client allocate a Photon view ID and broadcast it in a buffered RPC. Every client,
 * including later joiners, then spawns the same prefab under that shared ID.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class ManualPhotonViewAllocator : MonoBehaviour
{
    public GameObject Prefab;

    public void AllocateManualPhotonView()
    {
        PhotonView pv = this.gameObject.GetPhotonView();
        if (pv == null)
        {
            Debug.LogError("Can't do manual instantiation without PhotonView component.");
            return;
        }

        int id = PhotonNetwork.AllocateViewID();
        // AllBuffered also runs the RPC on the sender and replays it to players who join later.
        pv.RPC("InstantiateRpc", PhotonTargets.AllBuffered, id);
    }
    
    [RPC]
    public void InstantiateRpc(int viewID)
    {
        // Spawns 5 units above the last input hit point; a prefab without OnClickDestroy throws
        // two lines below.
        GameObject go = Instantiate(Prefab, InputToEvent.inputHitPos + new Vector3(0f,5f,0f), Quaternion.identity) as GameObject;
        go.GetPhotonView().viewID = viewID;
        OnClickDestroy ocd = go.GetComponent<OnClickDestroy>();
        ocd.DestroyByRpc = true;
    }
}
