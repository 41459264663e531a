/*
 * Reports through IsStarted whether Start has run since Awake cleared the flag.
 */
using UnityEngine;

public class LoadingCamera : MonoBehaviour 
{
	
	bool isStarted = false;
	public bool IsStarted
	{
		get{
			return isStarted;
		}
	}
	// Use this for initialization
	void Awake () 
	{
		isStarted = false;
	}
	
	void Start () 
	{
		isStarted = true;
	}
}
