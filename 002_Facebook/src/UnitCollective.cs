/*
 * Registers this transform with UnitManager2D as an A or non-A unit container on Start. In global
 * state 2, it also destroys all of the container's existing children.
 */
using UnityEngine;

public class UnitCollective : MonoBehaviour
{
    public bool isA;
	// Use this for initialization
	void Start ()
    {
        UnitManager2D.Instance.RegisterCollective(transform, isA);

        if (GlobalStateKeeper.Instance.IsInState(2))
        {
            ClearChildren();
        }
	}

    void OnDestroy()
    {
    }

    private void ClearChildren()
    {
        int amt = transform.childCount;
        // Destroy is deferred to the end of the frame, so GetChild(i) still indexes the original
        // children throughout the loop.
        for (int i = 0; i < amt; i++)
        {
            GameObject.Destroy(transform.GetChild(i).gameObject);
        }
    }
}
