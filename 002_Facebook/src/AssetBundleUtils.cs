/*
 * Keeps a static cache of asset bundles that arrive as encrypted bytes inside an outer bundle,
 * keyed by the URL with the version appended. DownloadAssetBundle is a coroutine that fetches the
 * outer bundle through Unity's download cache, decrypts its main TextAsset, builds the real bundle
 * from memory and then stores it. GetAssetBundle returns the stored bundle, or null until that
 * coroutine has finished successfully. Unload and Clear release bundles and drop their entries, so
 * a later download starts again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AssetBundleUtils
{
    private class AssetBundleRef
    {
        public AssetBundle assetBundle = null;
        public int version;
        public string url;

        public AssetBundleRef(string url, int version)
        {
            this.url = url;
            this.version = version;
        }
    }

    static private Dictionary<string, AssetBundleRef> dictAssetBundleRefs;

    static AssetBundleUtils()
    {
        dictAssetBundleRefs = new Dictionary<string, AssetBundleRef>();
    }

    public static AssetBundle GetAssetBundle(string url, int version)
    {
        // The key is plain concatenation: url "bundles/ui" with version 3 gives "bundles/ui3".
        // Every method here builds it the same way.
        string key = url + version;
        AssetBundleRef abRef;
        if (dictAssetBundleRefs.TryGetValue(key, out abRef))
            return abRef.assetBundle;
        else
            return null;
    }


    public static IEnumerator DownloadAssetBundle(string url, int version)
    {
        string keyName = url + version;

        if (dictAssetBundleRefs.ContainsKey(keyName))
        {
            yield return null;
        }
        else
        {
            MyDebug.Debug.Log(url);
            WWW www = WWW.LoadFromCacheOrDownload(url, version);
            www.threadPriority = ThreadPriority.High;
            yield return www;

            // On error nothing is stored, so GetAssetBundle keeps returning null and a later call
            // tries the download again.
            if (www.error != null)
            {
                MyDebug.Debug.LogError(www.error);
            }
            else
            {
                AssetBundleRef abRef = new AssetBundleRef(url, version);
                TextAsset textasset = www.assetBundle.mainAsset as TextAsset;
                byte[] dataBytes = textasset.bytes;
                Encryption enc = new DESEncryption();
                dataBytes = enc.Decrypt(dataBytes, Util.GetFileK());
                AssetBundleCreateRequest abcr = AssetBundle.CreateFromMemory(dataBytes);
                yield return abcr;
                abRef.assetBundle = abcr.assetBundle;
                dictAssetBundleRefs.Add(keyName, abRef);
                // The outer bundle and its objects are unloaded only after its decrypted bytes
                // have been turned into the new bundle kept above.
                www.assetBundle.Unload(true);
            }
        }
    }

    public static void Unload(string url, int version, bool allObjects = true)
    {
        string key = url + version;
        Unload(key, allObjects);
    }

    public static void Unload(string key, bool allObjects)
    {
        AssetBundleRef abRef;
        if (dictAssetBundleRefs.TryGetValue(key, out abRef))
        {
            abRef.assetBundle.Unload(allObjects);
            abRef.assetBundle = null;
            dictAssetBundleRefs.Remove(key);
        }
    }

    public static void Clear()
    {
        // Keys are copied first because Unload removes entries, and removing from a Dictionary
        // while enumerating it throws.
        List<string> keys = dictAssetBundleRefs.Keys.ToList();
        foreach (string key in keys)
            Unload(key, true);
        dictAssetBundleRefs.Clear();
    }
}
