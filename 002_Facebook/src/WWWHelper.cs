/*
 * Constructing a WWWHelper is all it takes to start a request: the created object survives scene
 * loads, and its name carries the creation time.
 */
using System;
using UnityEngine;

/// WWW網絡類的幫助工具
/// 會自動生成個遊戲對象來處理異步請求網絡
/// 當url請求成功後會返回到 oncompletetarget 的OnWWWSuccess函數上
/// 當url請求失敗或者超時後會返回到 oncompletetarget 的OnWWWError函數上
public class WWWHelper
{

    public WWWHelper(string url, string postData, GameObject oncompletetarget)
    {
        var obj=new GameObject("WWWObject"+Time.realtimeSinceStartup);
        UnityEngine.Object.DontDestroyOnLoad(obj);
        var ex= obj.AddComponent<WWWExtension>();
	    ex.url = url;
	    ex.postData = postData;
        ex.target = oncompletetarget;
         
    }
}
