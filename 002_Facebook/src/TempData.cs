/*
 * Holds values one page hands to the next (e.g. the unit code a unit page shows, the diamonds an
 * alert asks for), by name, across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class TempData : MonoSingleton<TempData>
{
    private Dictionary<string, object> data = new Dictionary<string, object>();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Put(string key, object value)
    {
        data[key] = value;
    }

    // The value put under key, or null when none was.
    public object Get(string key)
    {
        object value;
        data.TryGetValue(key, out value);
        return value;
    }
}
