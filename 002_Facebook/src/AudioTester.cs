/*
 * Polls the F key every frame through TestFireClip, using Inspector-set fields.
 */
using UnityEngine;

public class AudioTester : MonoBehaviour {
	[SerializeField]
	private string unitCode;

	[SerializeField]
	private int loopTimes;

	void Update () {
		TestFireClip();
	}

	void TestFireClip() {
		if (Input.GetKeyDown(KeyCode.F)) {
		}
	}
}
