/*
 * Load test for the RPC gate. Start fires indexMax - index requests in a single frame, each
 * randomly calling one of two methods. Each request passes its loop index as the user id and a new
 * GUID as the device id. Replies come back to OnWWWSuccess or OnWWWError through WWWHelper.
 * WWWExtension adds every successful request's duration to the static time and increments count,
 * which the handlers log as a completion ratio and an average latency.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LanExt.MiniJSON;
using MyDebug;
using Debug = MyDebug.Debug;

public class ServerTest : MonoBehaviour
{
    public int index = 0;
    public int indexMax = 1000;
    private int maxcount = 0;


    public static float time = 0;

    public string country = "3";
    Encryption encryption = new DESEncryption();
    public static int count;
    public List<string> methodList = new List<string>()
    {
        "getUserData",
        "GetLeaderboard"
    };
	// Use this for initialization
	void Start ()
	{
        // The total request count, used as the denominator of the completion ratio.
        maxcount = indexMax - index;
        UnityEngine.Random.seed = DateTime.Now.Second;
	    while (index<indexMax)
	    {
            Test();
            index++;
	    }
	}

    void Test()
    {
        // The integer Range excludes its upper bound, so this picks index 0 or 1.
        string jsonRPC = GetJsonRPC("Model_Profile", methodList[UnityEngine.Random.Range(0,2)]);
            jsonRPC = encryption.Encrypt(jsonRPC, GameController.Instance.Config.key);
            WWWHelper h = new WWWHelper(GameController.Instance.Config.gate_url, jsonRPC, gameObject);
    }
    string GetJsonRPC(string methodMode, string method, params object[] values)
    {
        List<object> param = null;
        if (values == null)
            param = new List<object>();
        else
            param = new List<object>(values);

        param.Add(country);
        // The loop index fills the slot where UserWWWService sends the user id.
        param.Add(index.ToString());
        param.Add(Guid.NewGuid().ToString());
        param.Add("GooglePlay");//android平臺標識
        param.Add("1.0");
        var jsonStr = Json.Serialize(new Dictionary<string, object>
        {
            {"jsonrpc","2.0"},
            {"method",methodMode+":"+method},
            {"params", param},
            {"id","1"}
        });
        return jsonStr;
    }

    public void OnWWWSuccess(string data)
    {
        data = encryption.Decrypt(data, GameController.Instance.Config.key);
        Debug.Log(data);
        Debug.Log(count);
        Debug.Log((float)count/maxcount);
        // Average seconds per successful request, since count grows only on success.
        Debug.Log(time/count);
    }

    public void OnWWWError(string data)
    {
        Debug.LogError(data);
        Debug.LogError(time / count);

    }

	// Update is called once per frame
	void Update () {
	    
	}
}
