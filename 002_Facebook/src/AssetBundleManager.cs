/*
 * Downloads the two asset bundles the game needs at startup, the language texts and the config,
 * and signals when both are ready. Init first reads the update list cached in persistent storage,
 * and fetches it from the server only when nothing is cached. It then fills updateList and starts
 * one download coroutine per bundle. Each coroutine records its bundle version on UserWWWService,
 * downloads and loads the bundle, and adds perProgress to progress. Update polls progress and
 * broadcasts "AssetBundleDownloadCompleted" once it equals totleProgress. That can only happen
 * after both the "Languages" and "Config" entries exist and load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LanExt.MiniJSON;
using MyDebug;
using Debug = MyDebug.Debug;

public class AssetBundleManager : MonoSingleton<AssetBundleManager>
{

    /// <summary>
    /// Maps a bundle key ("Languages" or "Config") to its entry, which is read for "url" and
    /// "version".
    /// </summary>
    private Dictionary<string, Dictionary<string, object>> updateList = new Dictionary<string, Dictionary<string, object>>();

    /// <summary>
    /// The two download coroutines each add 10, so 20 means both bundles are done; Update tests for
    /// equality, so the sum must land exactly on totleProgress.
    /// </summary>
    public int progress = 0;
    private int totleProgress = 20;
    private int perProgress = 10;

    public IEnumerator Init()
    {
        string json = PersistentDataHelper.GetUpdateList();
        Dictionary<string, object> dict = Json.Deserialize(json) as Dictionary<string, object>;
        if (dict == null)
        {
            // The configured format string receives the platform as its only argument.
            string url = string.Format(GameController.Instance.Config.updateList_url, GameController.Instance.Config.platform);
            // The elapsed-time query parameter makes every request URL different.
            url = url + "?t=" + Time.realtimeSinceStartup;
            WWW www = new WWW(url);
            yield return www;
            if (www.error != null)
            {
                Debug.LogError(www.error);
                // On a network error a fresh Init coroutine starts immediately and this one ends,
                // so retries repeat with no delay until one succeeds.
                StartCoroutine(Init());
                yield break;
            }
            else
            {
                Debug.Log(Time.realtimeSinceStartup);
                Debug.Log("www UpdateList = " + www.text);
                updateList.Clear();
                // Any entry whose value is not a JSON object is stored as null by the "as" cast.
                dict = Json.Deserialize(www.text) as Dictionary<string, object>;
                foreach (var item in dict)
                {
                    updateList.Add(item.Key, item.Value as Dictionary<string, object>);
                }
                // The raw text is cached, so later launches skip the download until the cached
                // list is deleted (RPCClient does this on error "-32097").
                PersistentDataHelper.SetUpdateList(www.text);
            }
        }
        else
        {
            updateList.Clear();
            foreach (var item in dict)
            {
                updateList.Add(item.Key, item.Value as Dictionary<string, object>);
            }
        }
        // Reached from both the cached and the downloaded path.
        DownloadAssetBundle();
    }

    /// <summary>
    /// 啓動 AssetBundle 更新
    /// </summary>
    private void DownloadAssetBundle()
    {
            // The two coroutines run concurrently and each updates progress on its own.
            StartCoroutine(DownloadLanguageAssetBundle());
            StartCoroutine(DownLoadConfigAssetBundle());
                
    }



    IEnumerator DownloadLanguageAssetBundle()
    {
        string key = "Languages";
        if (updateList.ContainsKey(key))
        {
            string url = updateList[key]["url"].ToString();
            // The version is also stored on UserWWWService, which sends it inside every RPC's
            // version string.
            int version = int.Parse(updateList[key]["version"].ToString());
            MonoSingleton<UserWWWService>.inst.languageVersion = version;
            Debug.Log(Time.realtimeSinceStartup);
            yield return StartCoroutine(AssetBundleUtils.DownloadAssetBundle(url, version));
            Debug.Log(Time.realtimeSinceStartup);
            AssetBundle ab = AssetBundleUtils.GetAssetBundle(url, version);


            if (ab != null)
            {
                // The text asset is named after the current language enum value.
                TextAsset asset = ab.Load(MonoSingleton<LanguageManager>.inst.language.ToString(), typeof (TextAsset)) as TextAsset;
                // If the current language is missing, English is tried; if English is also
                // missing, LoadLanguage receives null.
                if (asset == null && MonoSingleton<LanguageManager>.inst.language != SupportedLanguage.English)
                {
                    Debug.LogWarning(MonoSingleton<LanguageManager>.inst.language + " not exit! use English instead");
                    asset = ab.Load(SupportedLanguage.English.ToString(), typeof (TextAsset)) as TextAsset;
                }
                MonoSingleton<LanguageManager>.inst.LoadLanguage(asset);

                // The bundle is unloaded once its text has been handed to LanguageManager.
                AssetBundleUtils.Unload(url, version);

                progress += perProgress;
            }
            else
            {
                // A null bundle restarts the whole coroutine, which downloads again without any
                // delay.
                StartCoroutine(DownloadLanguageAssetBundle());
            }
        }
    }

    private IEnumerator DownLoadConfigAssetBundle()
    {
        string key = "Config";
        if (updateList.ContainsKey(key))
        {
            string url = updateList[key]["url"].ToString();
            int version = int.Parse(updateList[key]["version"].ToString());
            MonoSingleton<UserWWWService>.inst.configVersion = version;
            Debug.Log(Time.realtimeSinceStartup);
            yield return StartCoroutine(AssetBundleUtils.DownloadAssetBundle(url, version));
            Debug.Log(Time.realtimeSinceStartup);
            AssetBundle ab = AssetBundleUtils.GetAssetBundle(url, version);
            if (ab == null)
            {
                StartCoroutine(DownLoadConfigAssetBundle());
                yield break;
            }
            // Unlike the language bundle, this one stays loaded and is handed to Util.
            Util.SetConfigAssetBundle(ab);
            
            progress += perProgress;
        }
    }

    void Update()
    {
        if (progress == totleProgress)
        {
            // Disabling the component stops Update, so the broadcast happens only once.
            enabled = false;
            Messenger.Broadcast("AssetBundleDownloadCompleted");
        }
    }

    public override void Release()
    {
    }
}
