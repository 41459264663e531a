/*
 * Binds the shared AlertPop context to the NGUI root view on Awake. On disable it sets
 * buttonClicked, so coroutines waiting on the alert finish once it is hidden.
 */
using UnityEngine;
public class AlertPopLogic : MonoBehaviour
{
    public NguiRootContext View;

    private void Awake()
    {
        if (View == null)
        {
            View = GetComponent<NguiRootContext>();
        }

        if (View == null)
        {
            MyDebug.Debug.LogError("View is null", gameObject);
        }
        View.SetContext(AlertPop.inst);
    }
    void OnDisable()
    {
        AlertPop.inst.buttonClicked = true;
    }
}
