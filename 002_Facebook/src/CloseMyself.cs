/*
 * Sends a click to one of two PageController mask handlers, chosen by the functionName string.
 * Execute, run from the inspector context menu, copies that name from the UIButtonMessage
 * components and keeps the last one if there are several.
 */
using UnityEngine;

public class CloseMyself : MonoBehaviour {
	
	public string functionName = string.Empty;
	
	void OnClick()
	{
		if(enabled == false)
		{
			return;
		}
		

		{
			// Any other name is only logged.
			if(functionName=="ClickSecondMask")
			{
				MonoSingleton<PageController>.inst.ClickSecondMask();
			}
			else if(functionName=="ClickFirstMask")
			{
				MonoSingleton<PageController>.inst.ClickFirstMask();
			}
			else
			{
				MyDebug.Debug.Log(functionName);
			}
		}
	}
	
	[ContextMenu("Execute")]
	public void Execute()
	{
		var comps = GetComponents<UIButtonMessage>();
		if(comps.Length>1)
		{
			MyDebug.Debug.LogWarning(gameObject.name,gameObject);	
		}
		
		foreach(var com in comps)
		{
			functionName = com.functionName;	
		}

	}

}
