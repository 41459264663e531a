/*
 * Marks where the player hears from: menu sounds play at its place. In battle it rides on the
 * battle camera, whose listener hears the units the player is looking at loudest.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private static AudioManager _inst = null;
    public static AudioManager Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = FindObjectOfType(typeof(AudioManager)) as AudioManager;
                if (_inst == null)
                {
                    GameObject go = new GameObject("AudioManager");
                    _inst = go.AddComponent<AudioManager>();
                }
            }
            return _inst;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// It stays with the camera; when the camera's scene goes, it goes too.
    /// </summary>
    public void BindCamera(Transform _camera)
    {
        transform.parent = _camera;
        transform.localPosition = Vector3.zero;
    }
}
