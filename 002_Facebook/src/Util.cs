/*
 * Common helpers: finding menu objects under the UI roots, the config tables (from the Config
 * bundle once it is downloaded, else from the resources "Config/<name>"), the commander level of an
 * amount of experience, the diamond prices of time, gold and iron, the VS rating of a rank credit,
 * a loading tip, MD5, the bundle key and the network check.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class Util
{
    // Diamond prices: one diamond for each started minute, 100 gold or 50 iron.
    private const int SECONDS_PER_DIAMOND = 60;
    private const int GOLD_PER_DIAMOND = 100;
    private const int IRON_PER_DIAMOND = 50;
    // The language texts hold the tips LoadingTip1..LoadingTip5.
    private const int LOADING_TIP_COUNT = 5;

    private static AssetBundle configAssetBundle;

    public static bool IsAssetBundleLoaded
    {
        get { return configAssetBundle != null; }
    }

    public static void SetConfigAssetBundle(AssetBundle _assetBundle)
    {
        configAssetBundle = _assetBundle;
    }

    // The text of a config table, or null (logged) when there is none of that name.
    public static string GetRecourceText(string _name)
    {
        TextAsset asset = null;
        if (configAssetBundle != null)
        {
            asset = configAssetBundle.Load(_name, typeof(TextAsset)) as TextAsset;
        }
        if (asset == null)
        {
            asset = Resources.Load("Config/" + _name) as TextAsset;
        }
        if (asset == null)
        {
            MyDebug.Debug.LogError("No config table " + _name);
            return null;
        }
        return asset.text;
    }

    // The first object of that name, active or not, under the active UI roots; null if none.
    public static GameObject FindMenuGameObject(string _name)
    {
        foreach (UnityEngine.Object root in UnityEngine.Object.FindObjectsOfType(typeof(UIRoot)))
        {
            Transform found = FindInChildren(((UIRoot)root).transform, _name);
            if (found != null)
            {
                return found.gameObject;
            }
        }
        MyDebug.Debug.LogError("No menu object " + _name);
        return null;
    }

    private static Transform FindInChildren(Transform _parent, string _name)
    {
        for (int i = 0; i < _parent.childCount; i++)
        {
            Transform child = _parent.GetChild(i);
            if (child.name == _name)
            {
                return child;
            }
            Transform found = FindInChildren(child, _name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static int GetPlayerLevel(int _exp)
    {
        return DataUtil.GetCmdLevel(_exp);
    }

    public static int SccondToDiamond(int _seconds)
    {
        return CeilDiv(_seconds, SECONDS_PER_DIAMOND);
    }

    public static int GoldToDiamond(int _gold)
    {
        return CeilDiv(_gold, GOLD_PER_DIAMOND);
    }

    public static int IronToDiamond(int _iron)
    {
        return CeilDiv(_iron, IRON_PER_DIAMOND);
    }

    // Rounds up; nothing (zero or less) costs nothing.
    private static int CeilDiv(int _amount, int _per)
    {
        if (_amount <= 0)
        {
            return 0;
        }
        return (_amount + _per - 1) / _per;
    }

    // Sorts in place: two neighbours are swapped whenever _needSwap(first, second) is true.
    public static void BubbleSort<T>(List<T> _list, Func<T, T, bool> _needSwap)
    {
        for (int i = 0; i < _list.Count - 1; i++)
        {
            for (int j = 0; j < _list.Count - 1 - i; j++)
            {
                if (_needSwap(_list[j], _list[j + 1]))
                {
                    T temp = _list[j];
                    _list[j] = _list[j + 1];
                    _list[j + 1] = temp;
                }
            }
        }
    }

    public static string GetLoadingTip()
    {
        int index = UnityEngine.Random.Range(1, LOADING_TIP_COUNT + 1);
        return MonoSingleton<LanguageManager>.inst.GetText("LoadingTip" + index);
    }

    // The lowercase hex MD5 of the UTF-8 text.
    public static string Md5(string _text)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(_text));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    // The VS rating band holding the rank credit (bounds inclusive); the lowest band below them all.
    public static VSRating GetVSRating(int _rankCredit)
    {
        List<VSRating> list = BasicAttrManager.instance.VSRatingDataList;
        VSRating result = list[0];
        foreach (VSRating v in list)
        {
            if (_rankCredit >= v.minVal && _rankCredit <= v.maxVal)
            {
                result = v;
            }
        }
        return result;
    }

    // The key of the downloaded bundles: fileKey of the "Keys" resource.
    public static string GetFileK()
    {
        Keys keys = Resources.Load("Keys") as Keys;
        if (keys == null)
        {
            MyDebug.Debug.LogError("No Keys resource");
            return string.Empty;
        }
        return keys.fileKey;
    }

    public static bool NetworkReachable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
