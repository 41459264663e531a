/*
 * Sends JSON-RPC calls to the gate server one at a time and dispatches the replies. RPC throttles
 * each method name, runs the preMethod hooks, builds the payload and queues a coroutine holding
 * ticket jsonRPCCount. RPC_Coroutine waits until jsonRPCRunCount reaches its ticket, then encrypts
 * and posts the payload through WWWHelper with this object as the target. WWWExtension reports
 * back through SendMessage, and both result handlers advance jsonRPCRunCount, which releases the
 * next request. OnWWWSuccess decrypts the reply, checks the envelope and invokes the RPCClient
 * method named in it.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using LanExt.MiniJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyDebug;
using Debug = MyDebug.Debug;

public class UserWWWService : MonoSingleton<UserWWWService>
{
    /// <summary>
    /// Calls to the same method name closer than 0.1 s apart are dropped.
    /// </summary>
    const float MIN_REQUEST_INTERVAL = .1f;
    private RPCClient client = new RPCClient();
    private Encryption encryption = new DESEncryption(); 
    public int languageVersion { get; set; }
    public int configVersion { get; set; }
    /// <summary>
    /// The last accepted send time per method name.
    /// </summary>
    private Dictionary<string, float> rpcTimes = new Dictionary<string, float>();
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
    
    /// <summary>
    /// The next ticket to hand out; jsonRPCRunCount is the ticket currently allowed to send.
    /// </summary>
    int jsonRPCCount=0;

    int jsonRPCRunCount;

    public static Action preMethod;
    public void RPC(string method, params object[] values)
    {
        // Without network the call is dropped before any time is recorded.
        if (!Util.NetworkReachable())
        {
            return;
        }
        if (rpcTimes.ContainsKey(method))
        {
            // Rejected calls leave the stored time unchanged: after an accepted call at 5.00, a
            // call at 5.05 is dropped and one at 5.11 is accepted.
            if ((Time.realtimeSinceStartup - rpcTimes[method] ) > MIN_REQUEST_INTERVAL)
            {
                rpcTimes[method] = Time.realtimeSinceStartup;
            }
            else
            {
                Debug.LogWarning("can not call RPC method times in one second  method is :" + method);
                return;
            }
        }
        else
        {
            rpcTimes.Add(method,Time.realtimeSinceStartup);
        }

        if (preMethod != null)
        {
            // Frame 1 is RPC's caller; a preMethod handler that is itself that caller is not
            // invoked again for this call.
            var trace = new StackFrame(1);
            var m = trace.GetMethod();

            foreach (Delegate d in preMethod.GetInvocationList())
            {
                if (d.Method != m)
                {
                    d.DynamicInvoke();
                }
            }
        }
        var jsonRPC=GetJsonRPC("Model_Profile", method, values);
        // The first call gets ticket 0, matching the initial jsonRPCRunCount.
        StartCoroutine(RPC_Coroutine(jsonRPC, jsonRPCCount));
        jsonRPCCount++;
    }

    IEnumerator RPC_Coroutine(string json,int count)
    {
        // Polling in one-second steps means a queued request can start up to a second after the
        // previous one finishes.
        while (jsonRPCRunCount != count)
        {
            yield return new WaitForSeconds(1);
        }
        MyDebug.Debug.Log(json);
        json = encryption.Encrypt(json, GameController.Instance.Config.key);
        MyDebug.Debug.Log(GameController.Instance.Config.gate_url);
        WWWHelper h = new WWWHelper(GameController.Instance.Config.gate_url, json, gameObject);
    }

    public void OnWWWSuccess(string data)
    {
        data = encryption.Decrypt(data, GameController.Instance.Config.key);
        MyDebug.Debug.Log(data);
        var dic = Json.Deserialize(data) as Dictionary<string, object>;
        if (dic != null)
        {
            if (dic.ContainsKey("jsonrpc") && dic["jsonrpc"].ToString() == "2.0" 
                && dic.ContainsKey("id") && dic["id"].ToString() == "1" 
                && dic.ContainsKey("params") && dic.ContainsKey("method"))
            {
                var methodStr = dic["method"].ToString();
                var paramsObj = dic["params"];   
                // GetMethod finds public instance methods by exact name.
                var m = client.GetType().GetMethod(methodStr);
                if (m == null)
                {
                    OnWWWError("-32600");
                }
                else
                {
                    // The counter advances before Invoke, so the next request is released even if
                    // the handler throws.
                    jsonRPCRunCount++;
                    m.Invoke(client, new object[] {paramsObj});
                }
            }
            else
            {
                OnWWWError("-32600");
            }

        }
        else
        {
            OnWWWError("-32600");
        }
    }

    void OnWWWError(string error)
    {
        if (TutorialMgr.Inst.IsWork)
        {
            TutorialMgr.Inst.Quit();
        }
        // Failures also advance the counter, so the queue keeps moving after an error or timeout.
        jsonRPCRunCount++;
        Debug.LogError(error);
        Singleton<AlertFor>.inst.AlertForLoadLevel("ERROR", error, "OK");
    }

    /// <summary>
    /// params holds the caller's values followed by five fixed entries: country, user id, device
    /// id, platform, and "build-languageVersion-configVersion" (e.g. "1.2-3-5").
    /// </summary>
    string GetJsonRPC(string methodMode,string method,params object[] values)
    {
        List< object > param=null;
        if (values == null)
            param = new List<object>();
        else
            param = new List<object>(values);

        param.Add(Player.Instance.CountryID);
        param.Add(Player.Instance.UserId);
        param.Add(MonoSingleton<DeviceInfo>.inst.DeviceId);
        param.Add(GameController.Instance.Config.platform);//android和bb平臺標識
        param.Add(GameController.Instance.Config.current_game_build_version + "-" + languageVersion + "-" + configVersion);
        var jsonStr = Json.Serialize(new Dictionary<string, object>
        {
            {"jsonrpc","2.0"},
            {"method",methodMode+":"+method},
            {"params", param},
            {"id","1"}
        });
        return jsonStr;
    }


    /// <summary>
    /// Drops the queued coroutines and restarts ticketing from 0; both counters must be reset
    /// together or later tickets would wait forever.
    /// </summary>
    public void Reset()
    {
        StopAllCoroutines();
        jsonRPCCount = 0;
        jsonRPCRunCount = 0;

    }

    public override void Release()
    {
        client = null;
        encryption = null;
        rpcTimes = null;
    }
}
