using UnityEngine;

public class UIInitState : MonoBehaviour {

	public bool state;

	// Use this for initialization
	void Awake () {
		// Sets this object's active state at Awake from the inspector flag.
		gameObject.SetActive(state);
	}
	

}
