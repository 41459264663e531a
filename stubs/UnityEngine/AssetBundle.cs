// Stand-in for UnityEngine.AssetBundle: here a zip of named assets. Each entry is a TextAsset named
// by its file name less the extension; the main asset is the entry named "mainAsset", else the first.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly List<TextAsset> assets = new List<TextAsset>();

        AssetBundle()
        {
        }

        internal static AssetBundle FromBytes(byte[] bytes)
        {
            AssetBundle bundle = new AssetBundle();
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        if (entry.FullName.EndsWith("/")) continue;
                        MemoryStream data = new MemoryStream();
                        using (Stream s = entry.Open()) s.CopyTo(data);
                        bundle.assets.Add(new TextAsset(Path.GetFileNameWithoutExtension(entry.Name), data.ToArray()));
                    }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("The asset bundle can't be loaded because it is not a valid asset bundle.");
                return null;
            }
            return bundle;
        }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            return new AssetBundleCreateRequest(FromBytes(binary));
        }

        public Object mainAsset
        {
            get
            {
                Object main = Load("mainAsset");
                return main != null ? main : (assets.Count > 0 ? assets[0] : null);
            }
        }

        public Object Load(string name)
        {
            return Load(name, typeof(Object));
        }

        public Object Load(string name, Type type)
        {
            foreach (TextAsset asset in assets)
                if (asset.name == name && type.IsInstanceOfType(asset)) return asset;
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (TextAsset asset in assets) asset.isDestroyed = true;
            assets.Clear();
            isDestroyed = true;
        }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        readonly AssetBundle bundle;

        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            this.bundle = bundle;
            // Unlike Unity, where the request completes on a later frame, this stub's request is
            // done at once. isDone is already true when CreateFromMemory returns, and bytes that
            // are not a zip give a request whose assetBundle is null.
            Finish();
        }

        public AssetBundle assetBundle
        {
            get { return bundle; }
        }
    }
}
