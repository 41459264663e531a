/*
 * Holds a robot's state type, the time it entered that state and its last command position.
 * EnterRState updates the type and the time together.
 */
using UnityEngine;
using UsefulScripts.GridAugmentation;

public class RobotState {
	public RobotStateType stateType;
	public Vector3 lastCmdPosition;
	public float lastEnterRSTime;
	
	public void EnterRState(RobotStateType _stateType){
		stateType = _stateType;
		lastEnterRSTime = Time.time;
	}
	
	public string FormatToString() {

		return "stateType :" + stateType + 
			" lastCmdPosition:" + lastCmdPosition + 
			" lastEnterRSTime:" + lastEnterRSTime;
	}
}
