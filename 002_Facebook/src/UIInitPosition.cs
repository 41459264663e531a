using UnityEngine;

public class UIInitPosition : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Resets local position at Awake, whatever it was placed at in the scene.
		this.transform.localPosition = Vector3.zero;
	}
	

}
