/*
 * On Start, initializes ChartBoost, calls its onStart and pre-caches an interstitial for later
 * display.
 */
using UnityEngine;

public class ADInit : MonoBehaviour {

	void Start () {
		InitChartBoost ();
	}

	void InitChartBoost () {
		ChartBoostAndroid.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");
		ChartBoostAndroid.onStart ();
		ChartBoostAndroid.cacheInterstitial ();
	}
}
