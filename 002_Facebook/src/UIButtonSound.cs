/*
 * A UIPlaySound that, once asset bundles are loaded, replaces its clip and volume in Awake with
 * the "buttonClick" entries from UnitsAudioHelper. Otherwise the inspector values stay.
 */
using UnityEngine;

public class UIButtonSound : UIPlaySound
{
    void Awake()
    {
        if (Util.IsAssetBundleLoaded)
        {
            audioClip = UnitsAudioHelper.GetButtonAudioClip("buttonClick");
            volume = UnitsAudioHelper.GetAudioVolume("buttonClick");
        }
    }
}
