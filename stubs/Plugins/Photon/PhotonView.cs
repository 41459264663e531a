// Stand-in for PUN's PhotonView: a network identity (viewID) for RPCs and the observed component's serialization.
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
    [SerializeField]
    int viewIdField;
    public int instantiationId;
    // Level prefix of the view; levels are never prefixed here, so it stays 0.
    public int prefix;
    public Component observed;
    public ViewSynchronization synchronization;

    public int viewID
    {
        get
        {
            if (viewIdField == 0) Awake();
            return viewIdField;
        }
        set
        {
            SetId(value);
        }
    }

    public int ownerId
    {
        get { return viewID / 1000; }
    }

    public bool isSceneView
    {
        get { return ownerId == 0; }
    }

    public bool isMine
    {
        get { return ownerId == PhotonNetwork.player.ID || (isSceneView && PhotonNetwork.IsMasterClient); }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, target, parameters);
    }

    void Awake()
    {
        if (viewIdField == 0) viewIdField = PhotonNetwork.SceneViewID(gameObject.name);
        PhotonNetwork.RegisterView(this, 0);
    }

    void OnDestroy()
    {
        PhotonNetwork.UnregisterView(this);
    }

    void SetId(int id)
    {
        int old = viewIdField;
        viewIdField = id;
        PhotonNetwork.RegisterView(this, old);
    }
}
