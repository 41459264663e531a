/*
 * Runs one HTTP POST for WWWHelper and then destroys itself. Start sends postData as the form
 * field "postData" and waits up to 30 seconds. It then calls OnWWWSuccess or OnWWWError on target
 * through SendMessage and disposes the request. The properties must be set before Start runs,
 * which WWWHelper does right after AddComponent.
 */
using UnityEngine;
using System.Collections;
using MyDebug;
using Debug = MyDebug.Debug;


public class WWWExtension : MonoBehaviour
{
    public string url { private get; set; }
    public string postData { private get; set; }
    public GameObject target { private get; set; }
    private float timeoutTime=30;
    IEnumerator Start()
    {
        var startTime = Time.realtimeSinceStartup;

        var form = new WWWForm();
        if (postData != null) form.AddField("postData", postData);

        var headers = form.headers;
        headers["USER_AGENT"] = "UNITY3D";
        var postData_ = form.data;

        var www = new WWW(url, postData_, headers);
        // The request is polled every frame until it finishes or the timeout passes.
        while (!www.isDone)
        {
            if (Time.realtimeSinceStartup - startTime > timeoutTime)
            {
                break;
            }
            yield return null;
        }

        // If the request is still not done here, the loop ended on the timeout.
        if (www.isDone)
        {
            if (www.error != null)
            {
                if (target != null)
                {
                    Debug.LogError(www.error);
                    // With RequireReceiver, Unity logs an error if target has no OnWWWError
                    // method.
                    target.SendMessage("OnWWWError", MonoSingleton<LanguageManager>.inst.GetText("ConnectionMsg"), SendMessageOptions.RequireReceiver);
                }
            }
            else
            {
                // Every successful request adds to ServerTest's statics, even when it was not sent
                // by ServerTest.
                ServerTest.time += (Time.realtimeSinceStartup - startTime);
                ServerTest.count++;
                Debug.Log(string.Format("{0}:{1}s", "WWW use time", Time.realtimeSinceStartup - startTime));
                if (target != null)
                {
                    target.SendMessage("OnWWWSuccess", www.text, SendMessageOptions.RequireReceiver);
                }
            }
        }
        else
        {
            if (target != null)
            {
                target.SendMessage("OnWWWError", MonoSingleton<LanguageManager>.inst.GetText("TIME OUT"), SendMessageOptions.RequireReceiver);
            }
        }
        // Runs on every path, so each request object cleans itself up.
        www.Dispose();
        Destroy(gameObject);
    }

}
