/*
 * Context-menu tool that logs each child's local position as a "new Vector3(x,y,z)," line rounded
 * with F0, the same form as the list in ChestManager's constructor.
 */
using UnityEngine;
using System.Text;

public class ChestPoints : MonoBehaviour {

	[ContextMenu("Execute")]
	public void Execute()
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0;i < transform.childCount;i ++)
		{
			sb.Append("new Vector3(" + transform.GetChild(i).localPosition.x.ToString("F0") + "," + transform.GetChild(i).localPosition.y.ToString("F0") + "," + transform.GetChild(i).localPosition.z.ToString("F0") + "),\n");
		}    
		
		MyDebug.Debug.Log(sb.ToString());
	}
}
