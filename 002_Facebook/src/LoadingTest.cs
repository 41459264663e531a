/*
 * An empty MonoBehaviour; its Awake and Start do nothing.
 */
using MyDebug;
using UnityEngine;

public class LoadingTest : MonoBehaviour
{
	private void Awake()
	{
	}

	private void Start()
	{
	}
}
