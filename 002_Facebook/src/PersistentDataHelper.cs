/*
 * The game's small local records, kept in PlayerPrefs: plain values by key, on/off settings, the
 * cached update list of the bundles and whether the tutorial was tried.
 */
using UnityEngine;

public static class PersistentDataHelper
{
    private const string UPDATE_LIST = "UpdateList";
    private const string TRIED_TUTORIAL = "TriedTutorial";

    public static void SetValue(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static void SetValueAndSave(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    public static string GetValue(string key)
    {
        return GetValue(key, string.Empty);
    }

    public static string GetValue(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void Remove(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static bool GetBool(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    // The cached update list JSON, or null when none is cached.
    public static string GetUpdateList()
    {
        if (!PlayerPrefs.HasKey(UPDATE_LIST))
        {
            return null;
        }
        return PlayerPrefs.GetString(UPDATE_LIST);
    }

    public static void SetUpdateList(string json)
    {
        SetValueAndSave(UPDATE_LIST, json);
    }

    public static void DeleteUpdateList()
    {
        PlayerPrefs.DeleteKey(UPDATE_LIST);
        PlayerPrefs.Save();
    }

    public static bool IsTriedTutorial()
    {
        return GetBool(TRIED_TUTORIAL, false);
    }

    public static void RecordTryTutorial()
    {
        SetBool(TRIED_TUTORIAL, true);
        PlayerPrefs.Save();
    }

    public static void ClearTutorialRecord()
    {
        PlayerPrefs.DeleteKey(TRIED_TUTORIAL);
        PlayerPrefs.Save();
    }
}
