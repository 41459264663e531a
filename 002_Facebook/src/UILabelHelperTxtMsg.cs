/*
 * A label helper variant that keeps the font setup but skips every spacing change.
 */
using UnityEngine;

public class UILabelHelperTxtMsg : UILabelHelper {

	
	protected override void SetSpaceX()
	{
		
	}
}
