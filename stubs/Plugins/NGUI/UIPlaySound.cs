// Stand-in for NGUI's UIPlaySound: plays a UI sound on a click.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
    public AudioClip audioClip;
    public float volume = 1f;

    protected void OnClick()
    {
        if (enabled)
            NGUITools.PlaySound(audioClip, volume);
    }
}
