/*
 * Moves the object across the horizontal plane with the WASD keys, at speed units per second
 * scaled by frame time.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class MoveByKeys : Photon.MonoBehaviour
{
    public float speed = 10f;

    private void Update()
    {
        // Opposite keys held together cancel out.
        if (Input.GetKey(KeyCode.A))
        {
            this.transform.position += Vector3.left * (speed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.D))
        {
            this.transform.position += Vector3.right * (speed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.W))
        {
            this.transform.position += Vector3.forward * (speed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.S))
        {
            this.transform.position += Vector3.back * (speed * Time.deltaTime);
        }
    }

    private void Start()
    {
        // Only the owning client keeps Update running, so remote copies are not driven by local
        // keys.
        this.enabled = this.photonView.isMine;
	}
}
