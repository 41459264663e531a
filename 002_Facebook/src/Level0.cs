/*
 * Startup scene logic. It stops with an alert when the build is reported as not genuine or when
 * there is no network, and otherwise starts AssetBundleManager's initialisation. When
 * "AssetBundleDownloadCompleted" arrives it loads Level1.
 */
using UnityEngine;

public class Level0 : MonoBehaviour
{
    void Awake()
    {
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        Messenger.AddListener("AssetBundleDownloadCompleted", AssetBundleDownloadCompleted);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        GPGSManager.AlertButtonClickedEvent += alertButtonClickedEvent;
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("AssetBundleDownloadCompleted", AssetBundleDownloadCompleted);
        GPGSManager.AlertButtonClickedEvent -= alertButtonClickedEvent;
    }

    
    // Use this for initialization
    void Start()
    {
        if (Application.genuineCheckAvailable && !Application.genuine)
        {
            GPGSAndroid.ShowAlert(LanguageManager.inst.GetText("ERROR"), LanguageManager.inst.GetText("ApplicationAltered"), LanguageManager.inst.GetText("Quit"), string.Empty);
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MyDebug.Debug.LogError("NetworkReachability is NotReachable");
            GPGSAndroid.ShowAlert("Connection error", "Unable to connect with the server. Check your internet connection and try again!", "OK", string.Empty);
            return;
        }
            
        StartCoroutine(AssetBundleManager.inst.Init());
    }

    void AssetBundleDownloadCompleted()
    {
        Application.LoadLevel("Level1");
    }

    private void alertButtonClickedEvent(string msg)
    {
        // Buttons are told apart by their label text, so these strings must match the labels
        // passed to ShowAlert.
        if (msg == LanguageManager.inst.GetText("Quit"))
        {
            Application.Quit();
        }

        if (msg == "OK" || msg == LanguageManager.inst.GetText("Try again"))
        {
            // Start is run again rather than Awake, so the listeners are not added twice; OK comes
            // from the network alert, and the reachability check repeats.
            this.Start();
        }
    }
}
