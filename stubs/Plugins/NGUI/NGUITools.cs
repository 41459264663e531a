// Stand-in for NGUI's NGUITools: helpers on the object tree, cameras, layers and the UI sound volume.
using UnityEngine;

public static class NGUITools
{
    private static bool mLoaded;
    private static float mGlobalVolume = 1f;

    /// <summary>
    /// Volume of UI sounds, kept in PlayerPrefs ("Sound").
    /// </summary>
    public static float soundVolume
    {
        get
        {
            if (!mLoaded)
            {
                mLoaded = true;
                mGlobalVolume = PlayerPrefs.GetFloat("Sound", 1f);
            }
            return mGlobalVolume;
        }
        set
        {
            if (mGlobalVolume != value || !mLoaded)
            {
                mLoaded = true;
                mGlobalVolume = value;
                PlayerPrefs.SetFloat("Sound", value);
            }
        }
    }

    /// <summary>
    /// Plays a UI sound from the main camera, scaled by soundVolume.
    /// </summary>
    public static AudioSource PlaySound(AudioClip clip, float volume)
    {
        volume *= soundVolume;
        Camera cam = Camera.main;
        if (clip == null || volume <= 0.01f || cam == null)
            return null;
        AudioSource source = cam.GetComponent<AudioSource>();
        if (source == null)
            source = cam.gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.Play();
        return source;
    }

    /// <summary>
    /// Random integer from min to max, both included.
    /// </summary>
    public static int RandomRange(int min, int max)
    {
        if (min == max)
            return min;
        return Random.Range(min, max + 1);
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
            go.SetActive(state);
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return NguiUtils.GetComponentInParents<T>(go);
    }

    /// <summary>
    /// The camera that draws the layer: its culling mask holds the layer.
    /// </summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (Camera cam in Camera.allCameras)
        {
            if ((cam.cullingMask & mask) != 0)
                return cam;
        }
        return null;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
            SetLayer(t.GetChild(i).gameObject, layer);
    }

    /// <summary>
    /// After a move in the tree NGUI finds the widgets' panels again; no widget keeps its panel here.
    /// </summary>
    public static void MarkParentAsChanged(GameObject go)
    {
    }
}
