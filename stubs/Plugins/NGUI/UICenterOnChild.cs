// Stand-in for NGUI's UICenterOnChild: springs the scroll view above so that one child of this object sits in the panel's centre.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;

    /// <summary>
    /// Called when the spring has brought the child to the centre.
    /// </summary>
    public SpringPanel.OnFinished onFinished;

    /// <summary>
    /// Called as soon as a child is chosen, before the move.
    /// </summary>
    public System.Action onStartCenterOn;

    private UIScrollView mScrollView;
    private GameObject mCenteredObject;

    public GameObject centeredObject
    {
        get { return mCenteredObject; }
    }

    protected void OnEnable()
    {
        Recenter();
    }

    /// <summary>
    /// Centres the active child nearest to the panel's centre.
    /// </summary>
    public void Recenter()
    {
        UIScrollView sv = ScrollView();
        if (sv == null || sv.panel == null)
            return;
        Vector3 center = sv.panel.worldCenter;
        Transform closest = null;
        float min = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeInHierarchy)
                continue;
            float d = (t.position - center).sqrMagnitude;
            if (d < min)
            {
                min = d;
                closest = t;
            }
        }
        CenterOn(closest);
    }

    public void CenterOn(Transform target)
    {
        UIScrollView sv = ScrollView();
        if (target == null || sv == null || sv.panel == null)
            return;
        mCenteredObject = target.gameObject;
        Transform panelTrans = sv.panel.transform;
        Vector3 offset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(sv.panel.worldCenter);
        offset.z = 0f;
        SpringPanel.Begin(panelTrans.gameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
        if (onStartCenterOn != null)
            onStartCenterOn();
    }

    private UIScrollView ScrollView()
    {
        if (mScrollView == null)
            mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        return mScrollView;
    }
}
