/*
 * Drives a robot opponent. Awake picks a fixed robot type at random from attack, defense and
 * normal, and initializes the added wave and action controllers with that type and a command
 * level. It then schedules SwitchMode, which alternates the action controller between the fixed
 * type and a random other type and reschedules itself each time. On the game-end message it
 * destroys the wave controller and itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI_Robot : MonoBehaviour {
	int cmdLevel = 0;	
	private WaveControl_Robot rwc;
	private ActionControl_Robot rac;
	private RobotType fixedRobotType;	
	private RobotType curRobotType;
	private List<RobotType> robotTypes;
	
	void Awake() {
        MyDebug.Debug.Log("AI_Robot Start");
        Messenger.AddListener("GameEndEvent", OnGameEnd);

		bool condition2 = false;
		
		// Within the first 3 seconds of game time the command level is 1; otherwise it comes from
		// the remote player's level.
		if (Time.time < 3.0f) {
			condition2 = true;
		}
		
		if (condition2) {
			cmdLevel = 1;
		} else {					
			cmdLevel = RemotePlayerManager.Inst.RemotePlayer.Level;
		}
		
        rwc = gameObject.AddComponent<WaveControl_Robot>();
        rac = gameObject.AddComponent<ActionControl_Robot>();
		robotTypes = new List<RobotType>();
		
		robotTypes.Add(RobotType.attack);
		robotTypes.Add(RobotType.defense);
		robotTypes.Add(RobotType.normal);
		
		int randomValue;
		
		System.DateTime now = System.DateTime.Now;
		// The seed is the current second (0 to 59), which fixes the outcome of this pick.
		UnityEngine.Random.seed = now.Second;	
		randomValue = UnityEngine.Random.Range(0, robotTypes.Count);
		
		curRobotType = fixedRobotType = robotTypes[randomValue];
		
		rwc.Init();    
		rac.Init(fixedRobotType, cmdLevel);
		
		// Removing the fixed type leaves the two other types as SwitchMode's alternatives.
		robotTypes.RemoveAt(randomValue);
		
		Invoke("SwitchMode", GetSwitchOtherTime(fixedRobotType));
	}
	
	private void SwitchMode() {

		int nextSwitchTime = 120;
	
		try {
			if(curRobotType == fixedRobotType) {
				int randomValue = UnityEngine.Random.Range(0, robotTypes.Count);
				curRobotType = robotTypes[randomValue];
				nextSwitchTime = GetSwitchOtherTime(fixedRobotType);
			}
			else {
				curRobotType = fixedRobotType;
				nextSwitchTime = GetSwitchBackTime(fixedRobotType);
			}
	
			rac.SwitchMode(curRobotType);
			Invoke("SwitchMode", nextSwitchTime);
		}
		catch
		{
			MyDebug.Debug.LogError("RobotAI => SwitchMode Error Occur !!!");
			Invoke("SwitchMode", nextSwitchTime);
		}
	}
	
	private int GetSwitchOtherTime(RobotType _robotType){
		int switchTime = 60;
		
		switch(_robotType) {
		case RobotType.normal:
			switchTime = 60;
			break;
		case RobotType.defense:
			switchTime = 60;
			break;
		case RobotType.attack:
			switchTime = 60;
			break;	
		}
		return switchTime;
	}
	
	private int GetSwitchBackTime(RobotType _robotType){
		int switchTime = 60;
		
		switch(_robotType) {
		case RobotType.normal:
			switchTime = 60;
			break;
		case RobotType.defense:
			switchTime = 60;
			break;
		case RobotType.attack:
			switchTime = 60;
			break;
		}
		return switchTime;
	}
	
	void OnDestroy() {
		Messenger.RemoveListener("GameEndEvent", OnGameEnd);
	}

	private void OnGameEnd() {
		Destroy(rwc);
		Destroy(this);
	}
}
