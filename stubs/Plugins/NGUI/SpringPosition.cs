// Stand-in for NGUI's SpringPosition: moves an object to a local position with a spring, frame by frame.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    protected void Update()
    {
        transform.localPosition = SpringLerp(transform.localPosition, target, strength, Time.deltaTime);
        if ((transform.localPosition - target).sqrMagnitude < 0.01f)
        {
            transform.localPosition = target;
            enabled = false;
            if (onFinished != null)
                onFinished();
        }
    }

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp == null)
            sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    /// <summary>
    /// NGUI's spring: each millisecond closes strength thousandths of the gap.
    /// </summary>
    internal static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        float ms = Mathf.Round(Mathf.Min(deltaTime, 1f) * 1000f);
        float keep = Mathf.Pow(1f - Mathf.Clamp01(0.001f * strength), ms);
        return to + (from - to) * keep;
    }
}
