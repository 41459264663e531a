// Stand-in for PUN's Extensions (GameObject.GetPhotonView()); named apart because the project declares a namespace Extensions.
using UnityEngine;

public static class PhotonExtensions
{
    public static PhotonView GetPhotonView(this GameObject go)
    {
        return go.GetComponent<PhotonView>();
    }
}
