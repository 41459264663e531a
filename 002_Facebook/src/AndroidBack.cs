/*
 * Turns the Escape key (the Android back button) into a quit prompt. It subscribes to the alert
 * callback, shows a localized dialog, and quits only when the pressed button's text equals the
 * localized Quit label.
 */
using UnityEngine;

public class AndroidBack : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GPGSManager.AlertButtonClickedEvent += alertButtonClickedEvent;
            GPGSAndroid.ShowAlert(MonoSingleton<LanguageManager>.inst.GetText("INFO"), MonoSingleton<LanguageManager>.inst.GetText("QuitMsg"), MonoSingleton<LanguageManager>.inst.GetText("NO"), MonoSingleton<LanguageManager>.inst.GetText("Quit"));
        }
    }

    private void alertButtonClickedEvent(string msg)
    {
        // Unsubscribes first, so each reply is handled once.
        GPGSManager.AlertButtonClickedEvent -= alertButtonClickedEvent;

        if (msg == MonoSingleton<LanguageManager>.inst.GetText("Quit"))
        {
            Application.Quit();
        }
    } 
}
