// Stand-in for UnityEngine.Resources: assets made by the factories registered with EngineHost.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return EngineHost.LoadResource(path);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = EngineHost.LoadResource(path);
            return asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            EngineHost.UnloadResource(assetToUnload);
        }
    }
}
