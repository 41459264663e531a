/*
 * Sets up the endless-mode AI: on Start it resets the wave index to 1 and attaches the wave and
 * action controllers.
 */
using UnityEngine;

public class AI_Endless : MonoBehaviour {

	public static int WAVEINDEX = 1;
	public const int TOTAL_WAVE = 60;
    public static int MAX_WAVEINDEX = 1;

	void Awake() {
	}
	
	void Start() {
        WAVEINDEX = 1;
		gameObject.AddComponent<WaveControl_Endless>();
		gameObject.AddComponent<ActionControl_Normal>();
	}
}
