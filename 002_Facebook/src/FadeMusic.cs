/*
 * Fades its music in: the audio source's volume rises from silence to the given volume over the
 * duration.
 */
using UnityEngine;

public class FadeMusic : MonoBehaviour
{
    public float duration = 1f;

    private float targetVolume;
    private float elapsed;
    private bool fading = false;

    public void FadeIn(float _volume)
    {
        targetVolume = _volume;
        elapsed = 0;
        fading = true;
        GetComponent<AudioSource>().volume = 0;
    }

    void Update()
    {
        if (!fading)
        {
            return;
        }
        elapsed += Time.deltaTime;
        float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1f;
        GetComponent<AudioSource>().volume = targetVolume * t;
        fading = t < 1f;
    }
}
