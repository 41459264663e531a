/*
 * Merge adds the counts of another unit-count table into this one: codes already present add up,
 * new codes are copied.
 */
using System.Collections.Generic;

public static class DictionaryExtension
{
    public static void Merge(this Dictionary<string, int> _self, Dictionary<string, int> _other)
    {
        if (_other == null)
        {
            return;
        }
        foreach (KeyValuePair<string, int> kv in _other)
        {
            int count;
            _self.TryGetValue(kv.Key, out count);
            _self[kv.Key] = count + kv.Value;
        }
    }
}
