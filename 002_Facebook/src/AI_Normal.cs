/*
 * Removes itself in Awake during an endless battle. Otherwise Start attaches the extra-story wave
 * controller and the normal action controller.
 */
using UnityEngine;

public class AI_Normal : MonoBehaviour {
	
	void Awake () {
		
		bool condition1 = !(GlobalStateKeeper.Instance.IsInState(GlobalGameState.StartBattleEndless));
		
		if (!condition1)
		{
			Destroy(this);
			return;	
		}
	}
	
	void Start () {		
		gameObject.AddComponent<WaveControl_ExtraStory>();
		gameObject.AddComponent<ActionControl_Normal>();
	}
}
