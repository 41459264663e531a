/*
 * While enabled, each frame pulses the LineRenderer width between 0.3 and 0.6 and stretches point
 * 1 forward to the distance of the first physics hit, or to 360 units when the ray hits nothing.
 */
using UnityEngine;

public class Laser : MonoBehaviour {
	Transform trans;
	LineRenderer lineRenderer;
	RaycastHit hitInfo;
	bool isEnabled;
	float maxLength = 360;

	void Awake () {
		trans = transform;
		isEnabled = false;
		lineRenderer = gameObject.GetComponent<LineRenderer>();
	}

	public void SetEnabled(bool _isEnabled) {
		isEnabled = _isEnabled;

		lineRenderer.enabled = isEnabled;
	}
	
	void Update () {
		if (!isEnabled) return;

		float value = 0.3f + Mathf.PingPong(Time.time*0.5f, 0.3f);

		lineRenderer.SetWidth(value, value);

		if (Physics.Raycast(trans.position, trans.forward, out hitInfo)) {
			lineRenderer.SetPosition(1, Vector3.forward * hitInfo.distance);
		} else {
			lineRenderer.SetPosition(1, Vector3.forward * maxLength);
		}
	}
}
