/*
 * Editor marker for a chest spot. When enabled, even in edit mode, it snaps its local position to
 * whole numbers and resets rotation and scale, and it draws the Start.png gizmo icon.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChestPoint : MonoBehaviour {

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
		Gizmos.DrawIcon(transform.position, "Start.png");
	}
}
