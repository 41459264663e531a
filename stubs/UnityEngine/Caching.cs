// Stand-in for UnityEngine.Caching: the cache of downloaded bundles (WWW.LoadFromCacheOrDownload).
using System.IO;

namespace UnityEngine
{
    public static class Caching
    {
        internal static string Folder
        {
            get { return Path.Combine(EngineHost.DataFolder, "BundleCache"); }
        }

        public static bool CleanCache()
        {
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            return true;
        }
    }
}
