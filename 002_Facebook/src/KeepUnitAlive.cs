/*
 * When a "PreLoadLevel" message arrives and this object sits under another parent, it is
 * reattached to the assigned parent and deactivated.
 */
using UnityEngine;

public class KeepUnitAlive : MonoBehaviour {

	public Transform parent;
	void Awake () {
		Messenger.AddListener ("PreLoadLevel", PreLoadLevel);
	}
	
	void OnDestroy () {
		Messenger.RemoveListener("PreLoadLevel", PreLoadLevel);
	}

	void PreLoadLevel()
	{
		if (transform.parent != parent) {
						transform.parent = parent;
						NGUITools.SetActive (gameObject, false);	
				}
	}
}
