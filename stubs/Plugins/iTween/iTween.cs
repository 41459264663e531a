// Stands in for iTween (tweening library): each tween is an iTween component on its target that
// moves a value, scale or shake over simulated time (after its delay, with its ease) and sends the
// onupdate / oncomplete messages to their targets, as iTween does.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeOutExpo,
        easeOutElastic,
    }

    public enum LoopType
    {
        none,
    }

    private enum Kind
    {
        Value,
        Scale,
        Shake,
    }

    private Kind kind;
    private Hashtable args;
    private float time;
    private float delay;
    private float elapsed;
    private EaseType ease;
    private float fromValue;
    private float toValue;
    private Vector3 fromVector;
    private Vector3 toVector;
    private bool isLocal;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>Tweens a number from "from" to "to", sending it to "onupdate" each frame.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, Kind.Value, args);
        tween.fromValue = Convert.ToSingle(args["from"]);
        tween.toValue = Convert.ToSingle(args["to"]);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        iTween tween = Launch(target, Kind.Scale, Hash("time", time));
        tween.fromVector = target.transform.localScale;
        tween.toVector = scale;
    }

    /// <summary>Sets the scale to "scale" at once and tweens it back to what it was.</summary>
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, Kind.Scale, args);
        tween.toVector = target.transform.localScale;
        tween.fromVector = (Vector3)args["scale"];
        target.transform.localScale = tween.fromVector;
    }

    /// <summary>Shakes the position by up to "amount", fading out, then puts it back.</summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, Kind.Shake, args);
        tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween.fromVector = tween.isLocal ? target.transform.localPosition : target.transform.position;
        tween.toVector = (Vector3)args["amount"];
    }

    /// <summary>Stops every tween on the object where it is (no complete message).</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.enabled = false;
            Destroy(tween);
        }
    }

    private static iTween Launch(GameObject target, Kind kind, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        // Only "time", "delay" and "easetype" set the timing here, and other iTween keys such as
        // "looptype", "speed" and "ignoretimescale" are ignored.
        tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        tween.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
        return tween;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay)
        {
            return;
        }
        float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
        Apply(t);
        if (t >= 1f)
        {
            // Only the message name and target are used, so an "oncompleteparams" value is not
            // passed as iTween passes it, and no "onstart" message is ever sent.
            Send("oncomplete", "oncompletetarget", null);
            enabled = false;
            Destroy(this);
        }
    }

    private void Apply(float t)
    {
        float e = t >= 1f ? 1f : Ease(t);
        switch (kind)
        {
            case Kind.Value:
                Send("onupdate", "onupdatetarget", fromValue + (toValue - fromValue) * e);
                break;
            case Kind.Scale:
                transform.localScale = fromVector + (toVector - fromVector) * e;
                break;
            case Kind.Shake:
                if (t >= 1f)
                {
                    SetPosition(fromVector);
                }
                else
                {
                    float left = 1f - t;
                    Vector3 offset = new Vector3(UnityEngine.Random.Range(-toVector.x, toVector.x),
                                                 UnityEngine.Random.Range(-toVector.y, toVector.y),
                                                 UnityEngine.Random.Range(-toVector.z, toVector.z));
                    SetPosition(fromVector + offset * left);
                }
                break;
        }
    }

    private void SetPosition(Vector3 position)
    {
        if (isLocal)
        {
            transform.localPosition = position;
        }
        else
        {
            transform.position = position;
        }
    }

    private float Ease(float t)
    {
        if (t <= 0f)
        {
            return 0f;
        }
        if (ease == EaseType.easeOutElastic)
        {
            const float period = 0.3f;
            return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - period / 4f) * (2f * Mathf.PI) / period) + 1f;
        }
        return 1f - Mathf.Pow(2f, -10f * t);
    }

    private void Send(string messageKey, string targetKey, object value)
    {
        if (!args.ContainsKey(messageKey))
        {
            return;
        }
        GameObject receiver = args.ContainsKey(targetKey) ? (GameObject)args[targetKey] : gameObject;
        if (value == null)
        {
            receiver.SendMessage((string)args[messageKey], SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            receiver.SendMessage((string)args[messageKey], value, SendMessageOptions.DontRequireReceiver);
        }
    }
}
