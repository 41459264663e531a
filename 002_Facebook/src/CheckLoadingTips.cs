/*
 * A context-menu test that logs ten thousand loading tips; its lifecycle methods do nothing.
 */
using MyDebug;
using UnityEngine;

public class CheckLoadingTips : MonoBehaviour
{
	private void Awake()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	[ContextMenu("Test")]
	private void Test()
	{
		for (int i = 0; i < 10000; i++)
		{
			MyDebug.Debug.Log(Util.GetLoadingTip());
		}
	}
}
