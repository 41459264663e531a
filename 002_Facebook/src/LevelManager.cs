/*
 * Startup gate: quits a build that fails Unity's genuine check, then loads Level1 only when the
 * network is reachable; otherwise it shows an alert whose retry button reruns Start.
 */
using UnityEngine;



public class LevelManager : MonoBehaviour {



    void Awake()
    {

        if (Application.genuineCheckAvailable && !Application.genuine) {

            Application.Quit ();

        }

        GPGSManager.AlertButtonClickedEvent += AlertButtonClickedEvent;
    }

	void OnDestroy()
	{
		// Unsubscribing from the static event keeps it from calling into a destroyed instance.
		GPGSManager.AlertButtonClickedEvent -= AlertButtonClickedEvent;
	}



   

    void Start()
    {


        BasicAttrManager.instance.Awake();
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MyDebug.Debug.LogError("Not Connect To Internet!");
            GPGSAndroid.ShowAlert("Connection error", "Unable to connect with the server.Check your internet connection and try again.", "Try again", string.Empty);
            return;
        }

        Application.LoadLevel ("Level1");

    }

    

	void AlertButtonClickedEvent(string str)
	{
		// The button label is matched against the localized "Try again" text.
		if(str == MonoSingleton<LanguageManager>.inst.GetText("Try again"))
		{
			Start ();
		}
	}

}
