/*
 * The server's clock: set from the time the server sends with the profile, then advancing with the
 * real time since start-up, so timers don't depend on the device clock. serverStartTime is the
 * server time of the first sync of this session. Also formats a number of seconds for display.
 */
using System;
using UnityEngine;

public class ServersTime
{
    private static ServersTime _inst;
    public static ServersTime Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new ServersTime();
            }
            return _inst;
        }
    }

    public double serverStartTime;

    private double syncedServerTime;
    private float syncedRealtime;
    private bool synced;

    // Server time in seconds (Unix time once synced).
    public double ServerTime
    {
        get { return syncedServerTime + (Time.realtimeSinceStartup - syncedRealtime); }
    }

    public void SetServerTime(double _serverTime)
    {
        syncedServerTime = _serverTime;
        syncedRealtime = Time.realtimeSinceStartup;
        if (!synced)
        {
            synced = true;
            serverStartTime = _serverTime;
        }
    }

    // "h:mm:ss" from one hour up, else "mm:ss"; partial seconds count as a whole second and
    // negative times as zero. Example: 3725 gives "1:02:05", 59.2 gives "01:00".
    public static string FormatTime(double _seconds)
    {
        int total = (int)Math.Ceiling(Math.Max(0, _seconds));
        int hours = total / 3600;
        int minutes = (total % 3600) / 60;
        int seconds = total % 60;
        if (hours > 0)
        {
            return string.Format("{0}:{1:00}:{2:00}", hours, minutes, seconds);
        }
        return string.Format("{0:00}:{1:00}", minutes, seconds);
    }
}
