// Stand-in for UnityEngine.SystemInfo: a plain Android phone; the device id comes from EngineHost.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel { get { return "Android Phone"; } }
        public static string deviceUniqueIdentifier { get { return EngineHost.DeviceId; } }
    }
}
