// Stands in for LantaTo.MiniJSON.Json (MiniJSON): objects are Dictionary<string,object>, arrays
// List<object>, integers long, other numbers double. Hands on to MiniJsonCore.
namespace LantaTo.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return MiniJsonCore.Parse(json, false);
        }

        public static string Serialize(object obj)
        {
            return MiniJsonCore.Serialize(obj);
        }
    }
}
