/*
 * A click turns the listed objects on and off, skipping nulls. A button named "PlayButton" clicks
 * itself at Start when the city manager requests automatic map entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIButtonGameObjects : MonoBehaviour {


	public List<GameObject> activate;
	public List<GameObject> deactivate;
	
	void OnClick () 
	{
		if (enabled)
		{
			foreach (GameObject g in activate) {
				if (g != null) NGUITools.SetActive(g, true);
			}
			// This loop runs after the activation loop, so an object in both lists ends up
			// inactive.
			foreach(GameObject g	in	deactivate) 
			{
			if (g != null) NGUITools.SetActive(g, false);
                		}
		}

	}

	void Start()
	{
		if (name == "PlayButton" && CityManager.inst.AutoGotoMap)
		{
			OnClick();
            MainPageLogic.isInMap = true;
			CityManager.inst.AutoGotoMap = false;
		}
	}

}
