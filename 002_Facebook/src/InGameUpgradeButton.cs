/*
 * Holds a reference to the upgrade button.
 */
using UnityEngine;

public class InGameUpgradeButton : MonoBehaviour
{
    public UIButton upgradeBtn;

    void OnLevelUp()
    {

    }
        	void Start ()
	        {
    	      	}
}
