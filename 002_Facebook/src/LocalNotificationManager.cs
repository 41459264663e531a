/*
 * Keeps one pending reminder: schedules a notification on pause or quit, stores its id in
 * PlayerPrefs, and cancels that id on Start and on resume.
 */
using UnityEngine;

public class LocalNotificationManager : MonoBehaviour {

    public int NotificationId {
        // Returns -1 when no id has been stored yet.
        get { return PlayerPrefs.GetInt("NotificationId", -1); } 
        set { PlayerPrefs.SetInt("NotificationId", value); }
    }

    void Start()
    {
        Clear();
    }

    private void Add()
    {
        string title = MonoSingleton<LanguageManager>.inst.GetText("NotificationTitle");
        // Random.Range with integers excludes the upper bound, so the key ends in 1 or 2.
        string body = MonoSingleton<LanguageManager>.inst.GetText("NotificationContent" + Random.Range(1, 3));
        // 48 hours in seconds: 48 * 3600 = 172800.
        long delay = 48 * 3600;
        string ticker = MonoSingleton<LanguageManager>.inst.GetText("NotificationTicker");
        NotificationId = GPGSAndroid.ScheduleNotification(delay, title, body, ticker);
    }

    private void Clear()
    {
        GPGSAndroid.CancelNotification(NotificationId);
    }

    void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            Add();
        }
        else
        {
            Clear();
        }
    }

    void OnApplicationQuit()
    {
        Add();
    }
}
