/*
 * IsVisible tells whether a GameObject can be seen: it is active and its position lies inside the
 * view of the camera that draws its layer.
 */
using UnityEngine;

public static class GameObjectExtension
{
    public static bool IsVisible(this GameObject _go)
    {
        if (_go == null || !_go.activeInHierarchy)
        {
            return false;
        }
        Camera cam = NGUITools.FindCameraForLayer(_go.layer);
        if (cam == null)
        {
            return false;
        }
        Vector3 vp = cam.WorldToViewportPoint(_go.transform.position);
        return vp.z >= 0f && vp.x >= 0f && vp.x <= 1f && vp.y >= 0f && vp.y <= 1f;
    }
}
