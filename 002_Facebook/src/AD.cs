/*
 * Two seconds after Start, shows a cached ChartBoost interstitial, or else requests one to be
 * cached. Nothing happens while the tutorial runs or when the player's ADShow flag is false.
 */
using UnityEngine;
using System.Collections;

public class AD : MonoBehaviour {

	void Awake () {
	}
	
	void Start () {
		if (ADShow ()) {
			StartCoroutine (ShowChartBoost ());
		}
	}

	IEnumerator ShowChartBoost () {
		yield return new WaitForSeconds (2);

		if (ChartBoostAndroid.hasCachedInterstitial ()) {
			ChartBoostAndroid.showInterstitial ();
		}
		else {
			CacheChartBoost ();
		}
	}

	void CacheChartBoost () {
		ChartBoostAndroid.cacheInterstitial ();
	}

	private bool ADShow()
		{
			if (TutorialMgr.Inst.IsWork) 
			{
				return false;
			}

			if(Player.Instance.ADShow == false)
			{
				return false;
			}

			return true;
		}
}
