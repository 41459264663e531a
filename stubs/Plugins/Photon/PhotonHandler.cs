// Stand-in for PUN's PhotonHandler: the hidden, persistent object that runs PhotonNetwork's messages once per frame.
using UnityEngine;

internal class PhotonHandler : MonoBehaviour
{
    void Update()
    {
        PhotonNetwork.Service();
    }
}
