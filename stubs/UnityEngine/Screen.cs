// Stand-in for UnityEngine.Screen: a fixed 960x640 phone screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 960; } }
        public static int height { get { return 640; } }
        public static int sleepTimeout { get; set; }
    }
}
