// Stands in for Prime31's MiniJsonExtensions (string/collection JSON helpers); hands on to the one
// MiniJSON implementation (MiniJsonCore).
using System.Collections;
using System.Collections.Generic;

// Demo.cs and GPGSManager.cs import the Prime31 namespace; the helpers themselves are global.
namespace Prime31
{
}

public static class MiniJsonExtensions
{
    public static string toJson(this IDictionary obj)
    {
        return MiniJsonCore.Serialize(obj);
    }

    public static string toJson(this IList obj)
    {
        return MiniJsonCore.Serialize(obj);
    }

    /// <summary>
    /// Nested objects come back as Hashtable and arrays as ArrayList; bad text gives null.
    /// </summary>
    public static Hashtable hashtableFromJson(this string json)
    {
        return MiniJsonCore.Parse(json, true) as Hashtable;
    }

    /// <summary>
    /// Rows come back as Dictionary&lt;string,object&gt;; bad text gives null.
    /// </summary>
    public static List<object> listFromJson(this string json)
    {
        return MiniJsonCore.Parse(json, false) as List<object>;
    }
}
