/*
 * Editor marker for a city spot that snaps like the chest markers: whole-number local position,
 * identity rotation and unit scale. Its gizmo icon name comes from the integer value of cityType,
 * so 2 gives "Point 2.gif".
 */
using UnityEngine;

[ExecuteInEditMode]
public class CityPoint : MonoBehaviour
{
    public CityType cityType;

    void OnEnable()
    {
        Vector3 localPosition = transform.localPosition;
        localPosition.x = Mathf.Round(localPosition.x);
        localPosition.y = Mathf.Round(localPosition.y);
        localPosition.z = Mathf.Round(localPosition.z);
        transform.localPosition = localPosition;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "Point " + (int)cityType + ".gif");
    }

}
