/*
 * Receives a remote object's transform over Photon and replays it about a third to half a second
 * in the past, so there are usually two buffered samples on either side of the shown moment.
 * OnPhotonSerializeView is the only writer of the 20-slot buffer, kept newest-first. Update is the
 * only reader, and only on copies this client does not own. When the render time falls inside the
 * buffer, Update eases toward a point blended between two samples. When it is past the newest
 * sample, it extrapolates from the two newest, or after a second just moves forward.
 */
using UnityEngine;
using LantaTo.Ext;

public class PhotonTransformSync : Photon.MonoBehaviour {
    public enum SyncOption { Pos = 0, Rot = 1, Trans = 2 }
    public SyncOption syncOption = SyncOption.Trans;

    private Transform myTransform;
    internal struct State
    {
        internal double timestamp;
        internal Vector3 pos;
        internal Quaternion rot;
    }

    private State[] m_BufferedState = new State[20];
    private int m_TimestampCount;
    [SerializeField]
    private double m_InterpolationBackTime = 0.35;
	
	private float physInterp = 0.1f;
	
	Transform fighter;

    private void Awake()
    {
        myTransform = transform;
        fighter = myTransform.Find("Fighter");
		
		// These send rates are global to PhotonNetwork, so every instance overrides them for the
		// whole client.
		PhotonNetwork.sendRate = 20;
		PhotonNetwork.sendRateOnSerialize = 20;
		// A slow link gets a deeper delay (0.5 s) so the render time still has a newer sample to
		// blend toward.
		if (PhotonNetwork.GetPing() < 200)
			m_InterpolationBackTime = 0.35;
		else
			m_InterpolationBackTime = 0.5;
		photonView.observed = this;
        photonView.synchronization = ViewSynchronization.Unreliable;
        // With offlineMode set, disabling the component stops Update from running.
        if (PhotonNetwork.offlineMode)
           enabled = false;
    }
	
    /// <summary>
    /// Scratch values reused by Update and the serializer. position and roattion keep the last
    /// received value between calls, so in Pos mode the stored rotation is the last one received,
    /// or identity if none arrived.
    /// </summary>
    double interpolationTime;
    double extrapolationLength;
    private Vector3 position = Vector3.zero;
    private Quaternion roattion = Quaternion.identity;
    double length;
	int i;
	State rhs;
	State lhs;
	float t;
	State lastest;

    private void Update()
    {
	    if (PhotonNetwork.connected && !photonView.isMine)
        {
			interpolationTime = PhotonNetwork.time - m_InterpolationBackTime;
			// An empty buffer has timestamp 0 in slot 0 and so also takes the else branch.
			if (m_BufferedState[0].timestamp > interpolationTime)
			{
				// Scans from newest to oldest for the first sample at or before the render time,
				// falling back to the oldest filled slot.
				for(i = 0; i < m_TimestampCount; i++)
				{
					if(m_BufferedState[i].timestamp <= interpolationTime || i == m_TimestampCount - 1)
					{
                        // rhs is the newer neighbour and lhs the older sample. At i == 0 both are
                        // the same slot, length is 0 and t stays 0.
                        rhs = m_BufferedState[Mathf.Max(i - 1, 0)];
                        lhs = m_BufferedState[i];
				
                        length = rhs.timestamp - lhs.timestamp;
                        t = 0.0F;
                        // if t=0 => lastState->pos = currentPos
                        // if t=1 => state->pos = targetPos
                        if (length > 0.0001)
                            t = (float)((interpolationTime - lhs.timestamp) / length);
                        if (syncOption == SyncOption.Trans)
                        {
                            // The outer Lerp with physInterp moves only 10% of the way to the
                            // target each frame, which smooths jumps between samples.
                            myTransform.position = Vector3.Lerp(myTransform.position, Vector3.Lerp(lhs.pos, rhs.pos, t), physInterp);
                            myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.Slerp(lhs.rot, rhs.rot, t), physInterp);
                        }
                        else if (syncOption == SyncOption.Pos)
                        {
                            myTransform.position = Vector3.Lerp(myTransform.position, Vector3.Lerp(lhs.pos, rhs.pos, t), physInterp);
                        }
                        else if (syncOption == SyncOption.Rot)
                        {
                            myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.Slerp(lhs.rot, rhs.rot, t), physInterp);
                        }

						return;
					}
				}
			}
			else
			{
                extrapolationLength = interpolationTime - m_BufferedState[0].timestamp;
				if(extrapolationLength < 1.0 && m_TimestampCount >= 2)
				{
                    if (syncOption == SyncOption.Trans)
                    {
                        // Velocity is the difference of the two newest samples over their time
                        // gap. Example: x = 10 at 5.0 and x = 8 at 4.9 gives 20/s, and 0.05 s
                        // later x = 11.
                        myTransform.position = m_BufferedState[0].pos + (m_BufferedState[0].pos - m_BufferedState[1].pos) / (float)(m_BufferedState[0].timestamp - m_BufferedState[1].timestamp) * (float)extrapolationLength;
                        myTransform.rotation = m_BufferedState[0].rot;
                    }
                    else if (syncOption == SyncOption.Pos)
                    {
                        myTransform.position = m_BufferedState[0].pos + (m_BufferedState[0].pos - m_BufferedState[1].pos) / (float)(m_BufferedState[0].timestamp - m_BufferedState[1].timestamp) * (float)extrapolationLength;
                    }
                    else if (syncOption == SyncOption.Rot)
                    {
                        myTransform.rotation = m_BufferedState[0].rot;
                    }
				}
				else
				{
					// With fewer than two samples, or no data for a second or more, the object
					// keeps going along its local forward axis at 200 units per second.
					myTransform.Translate(0, 0, 200 * Time.deltaTime);
				}
			}
        }
    }
	
    int j;
    State state;
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            if (syncOption == SyncOption.Trans)
            {
                // The Fighter child's transform is sent, while receivers apply it to their own
                // root transform.
                stream.SendNext(fighter.position);
                stream.SendNext(fighter.rotation);
            }
            else if (syncOption == SyncOption.Pos)
            {
                stream.SendNext(fighter.position);
            }
            else if (syncOption == SyncOption.Rot)
            {
                stream.SendNext(fighter.rotation);
            }
        }
        else
        {
            if (syncOption == SyncOption.Trans)
            {
			    position = (Vector3) stream.ReceiveNext();
                roattion = (Quaternion) stream.ReceiveNext();
            }
            else if (syncOption == SyncOption.Pos)
            {
			    position = (Vector3) stream.ReceiveNext();
            }
            else if (syncOption == SyncOption.Rot)
            {
                roattion = (Quaternion) stream.ReceiveNext();
            }

		    // Shifting every slot down by one drops the oldest sample and frees slot 0.
		    for (j=m_BufferedState.Length-1; j >= 1; j--)
		    {
			    m_BufferedState[j] = m_BufferedState[j-1];
		    }
 
            state.pos = position;
            state.rot = roattion;
			
		    // info.timestamp is on the same clock as PhotonNetwork.time, which Update compares
		    // against.
		    state.timestamp = info.timestamp;
		    m_BufferedState[0] = state;
 
		    // The count stops at the buffer length, 20.
		    m_TimestampCount = Mathf.Min(m_TimestampCount + 1, m_BufferedState.Length);
        }
    }
}
