/*
 * Holds the UI texts of the chosen language and looks them up by key. A language text has one
 * "key=value" line a text; blank lines and lines starting with '#' are skipped and "\n" in a value
 * is a line break. GetText fills {0}, {1}... from its arguments; a missing key gives the key itself.
 * Unit names are keyed by the full unit code (short name) and code + "_Full" (full name).
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageManager : MonoSingleton<LanguageManager>
{
    public SupportedLanguage language = SupportedLanguage.English;

    private Dictionary<string, string> texts = new Dictionary<string, string>();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void LoadLanguage(TextAsset asset)
    {
        if (asset == null)
        {
            MyDebug.Debug.LogError("No language text to load");
            return;
        }
        texts.Clear();
        string[] lines = asset.text.Split('\n');
        foreach (string raw in lines)
        {
            string line = raw.TrimEnd('\r');
            if (line.Length == 0 || line[0] == '#')
            {
                continue;
            }
            int eq = line.IndexOf('=');
            if (eq <= 0)
            {
                continue;
            }
            texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
        }
    }

    public string GetText(string key, params object[] args)
    {
        string value;
        if (key == null || !texts.TryGetValue(key, out value))
        {
            MyDebug.Debug.LogWarning("No text for key: " + key);
            return key;
        }
        if (args != null && args.Length > 0)
        {
            return string.Format(value, args);
        }
        return value;
    }

    public string GetUnitShortName(string unitCode)
    {
        return GetText(unitCode);
    }

    public string GetUnitFullName(string unitCode)
    {
        if (texts.ContainsKey(unitCode + "_Full"))
        {
            return GetText(unitCode + "_Full");
        }
        return GetText(unitCode);
    }
}
