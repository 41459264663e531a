// Stand-in for UnityEngine.Application: the Android platform, scene loading by name, quit, paths.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback logCallback;
        static string levelName = "";

        /// <summary>
        /// These values are fixed: the platform is always Android, isPlaying is always true and
        /// reachability is always the local network, where Unity reports the real state.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isPlaying { get { return true; } }
        public static string bundleIdentifier { get { return EngineHost.BundleIdentifier; } }
        public static string loadedLevelName { get { return levelName; } }

        // Nothing here can check the build, so nothing is claimed about it.
        public static bool genuineCheckAvailable { get { return false; } }
        public static bool genuine { get { return false; } }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static ThreadPriority backgroundLoadingPriority { get; set; }

        public static string persistentDataPath { get { return Folder(""); } }

        static string Folder(string sub)
        {
            string path = Path.Combine(EngineHost.DataFolder, sub);
            Directory.CreateDirectory(path);
            return path.TrimEnd('/', '\\');
        }

        public static void LoadLevel(string name) { EngineHost.QueueLoad(name, false); }
        public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.QueueLoad(name, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return EngineHost.QueueLoad(name, true); }

        public static void Quit()
        {
            EngineHost.Quit();
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            logCallback = handler;
        }

        public static void OpenURL(string url)
        {
            // Only logs the address, where Unity opens it.
            Debug.Log("OpenURL: " + url);
        }

        public static void CaptureScreenshot(string filename)
        {
            // No image file is written, unlike Unity.
            Debug.Log("CaptureScreenshot: " + filename + " (nothing is drawn here)");
        }

        internal static void SetLoaded(string name, int index, bool additive)
        {
            levelName = name;
            if (!additive) Time.LevelLoaded();
        }

        internal static void Reset()
        {
            levelName = "";
            logCallback = null;
        }
    }
}
