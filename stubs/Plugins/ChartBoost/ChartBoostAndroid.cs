// Stands in for Prime31's ChartBoost Android plugin: an ad stand-in that records each call (name and
// log line); cacheInterstitial caches one ad at once, and showInterstitial records the show (nothing
// is drawn) and uses it up.
using System.Collections.Generic;
using UnityEngine;

public static class ChartBoostAndroid
{
    /// <summary>The calls made, oldest first, e.g. "init", "cacheInterstitial".</summary>
    public static readonly List<string> Calls = new List<string>();

    private static bool cached;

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
        cached = true;
    }

    public static bool hasCachedInterstitial()
    {
        Record("hasCachedInterstitial");
        return cached;
    }

    public static void showInterstitial()
    {
        Record("showInterstitial");
        cached = false;
    }
}
