// Stand-in for NGUI's UIDrawCall: here only its Clipping kinds (nothing is drawn).
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping
    {
        None,
        SoftClip,
    }
}
