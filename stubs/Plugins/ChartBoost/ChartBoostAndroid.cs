// Stands in for Prime31's ChartBoost Android plugin: an ad stand-in that records each call (name and
// log line) and shows nothing; no ad is ever fetched, so none is ever cached.
using System.Collections.Generic;
using UnityEngine;

public static class ChartBoostAndroid
{
    /// <summary>The calls made, oldest first, e.g. "init", "cacheInterstitial".</summary>
    public static readonly List<string> Calls = new List<string>();

    private static void Record(string call)
    {
        Calls.Add(call);
        Debug.Log("ChartBoost: " + call);
    }

    public static void init(string appId, string appSignature)
    {
        Record("init");
    }

    public static void onStart()
    {
        Record("onStart");
    }

    public static void cacheInterstitial()
    {
        Record("cacheInterstitial");
    }

    public static bool hasCachedInterstitial()
    {
        Record("hasCachedInterstitial");
        return false;
    }

    public static void showInterstitial()
    {
        Record("showInterstitial");
    }
}
