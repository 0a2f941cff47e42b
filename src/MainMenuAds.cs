/*
 * Decides once at startup whether to play a video ad: more than 1800 seconds since the stored time
 * of the last ad, at least one menu view, a random roll, no owned ad-removal item, and Android or
 * iPhone.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

public class MainMenuAds : MonoBehaviour {

	// Use this for initialization
	void Start () {
		bool showAds = false;
		DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		int timeNow = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;

		int timeSinceLastAd = PlayerPrefs.GetInt("TimeSinceLastVideoAd", 0);

		if(timeNow - timeSinceLastAd > 1800 && PlayerPrefs.GetInt("MainMenuViews") > 0)
		{
			// The upper bound is exclusive, so with 1 view the roll gives 0 to 10 and 5 of 11
			// values pass; each extra view adds a passing value.
			if(UnityEngine.Random.Range(0, 10 + PlayerPrefs.GetInt("MainMenuViews")) >= 6)
			{
				showAds = true;
			}
		}
		
		if(ASFTFInGameStore.checkItemBalance("no_ads_product") > 0)
		{
			showAds = false;
		}

		if(showAds)
		{
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				ShowAd();
				// Clearing the count and saving the time restarts both conditions for the next ad.
				PlayerPrefs.SetInt("MainMenuViews", 0);
				PlayerPrefs.SetInt("TimeSinceLastVideoAd", timeNow);
			}
		}
	}
	
	public void ShowAd()
	{
		if (Advertisement.IsReady())
		{
			Advertisement.Show();
		}
	}
}
