/*
 * Keeps its object active only when it wakes within three seconds of startup.
 */
using UnityEngine;

public class LoginAudio : MonoBehaviour
{

    void Awake ()
    {
        if (Time.realtimeSinceStartup > 3f) {
            gameObject.SetActive (false);
        }
    }
}
