/*
 * Destroys its object when clicked, either through PhotonNetwork.Destroy or, when DestroyByRpc is
 * set, through a buffered RPC.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class OnClickDestroy : Photon.MonoBehaviour
{
    public bool DestroyByRpc;

    void OnClick()
    {
        if (!DestroyByRpc)
        {
            PhotonNetwork.Destroy(this.gameObject);
        }
        else
        {
            photonView.RPC("DestroyRpc", PhotonTargets.AllBuffered);
        }
    }
   

    [RPC]
    public void DestroyRpc()
    {
        Destroy(this.gameObject);
        // Each client frees the view ID after removing its copy.
        PhotonNetwork.UnAllocateViewID(photonView.viewID);
    }
}
