/*
 * Removes its whole GameObject on Awake when the device's current quality ranks below
 * requiredQuality.
 */
using UnityEngine;

public class FxWithQuality : MonoBehaviour 
{
	public QualityManager.Quality requiredQuality = QualityManager.Quality.High;
	
	void Awake()
	{
		if(requiredQuality > QualityManager.currentQuality)
			Object.DestroyImmediate(this.gameObject);
	}
}
