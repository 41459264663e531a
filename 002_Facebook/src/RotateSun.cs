/*
 * Spins this object about its local z axis at rotateSpeed degrees per second.
 */
using UnityEngine;

public class RotateSun : MonoBehaviour {

	private Transform myTransform;
	public float rotateSpeed = 10f;
	
	void Awake()
	{
		myTransform = transform;

	}

	void Update()
	{
		myTransform.Rotate( 0, 0, rotateSpeed * Time.deltaTime);
	}

	
	}
