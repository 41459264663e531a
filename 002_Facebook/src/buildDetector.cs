/*
 * Reports whether a collider is in this object's trigger: set on enter and stay, cleared on exit.
 */
using UnityEngine;

public class buildDetector : MonoBehaviour
{
	public bool IsDetected;

	private void Start()
	{
		IsDetected = false;
	}

	private void OnTriggerEnter(Collider other)
	{
		IsDetected = true;
	}

	private void OnTriggerStay(Collider other)
	{
		IsDetected = true;
	}

	private void OnTriggerExit(Collider other)
	{
		IsDetected = false;
	}
}
