/*
 * Keeps a unit's shadow just behind the unit in depth, so the depth sorting of the battlefield
 * (which moves units in z by their lane) never draws one unit's shadow over a neighbour.
 */
using UnityEngine;

public class ShadowControl : MonoBehaviour
{
    private const float BEHIND = 1f;

    void LateUpdate()
    {
        Transform parent = transform.parent;
        if (parent == null)
        {
            return;
        }
        Vector3 pos = transform.position;
        pos.z = parent.position.z + BEHIND;
        transform.position = pos;
    }
}
