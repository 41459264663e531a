// Stands in for the old global MiniJSON class (jsonDecode): objects are Hashtable, arrays
// ArrayList, numbers double, as its callers cast them. Hands on to MiniJsonCore.
public class MiniJSON
{
    public static object jsonDecode(string json)
    {
        return MiniJsonCore.Parse(json, true);
    }
}
