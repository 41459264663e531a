// Stands in for the Facebook SDK's Facebook.MiniJSON.Json (imported by AndroidFacebook.cs; the FB
// stand-in reads its settings and writes its Graph answers with it). Hands on to MiniJsonCore.
namespace Facebook.MiniJSON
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
