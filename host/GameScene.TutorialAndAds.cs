using UnityEngine;
using UnityShared.Ads;

namespace Host
{
	// The tutorial's texts and the second ad service (GameScene.cs builds the tutorial screen, the extra-chance
	// screen and the AdManager with Unity Ads).
	public static partial class GameScene
	{
		static partial void AddTutorialAndAds()
		{
			// each tutorial step switches to its screen anew: the screen's text follows the step once shown
			Find("InteractiveFTUE").m_tSetActiveEvent.AddListener(s_tFtue.UpdateFTUEText);

			AdManager tAds = Object.FindObjectOfType<AdManager>();
			AdServiceGoogleAdMob tAdMob = tAds.gameObject.AddComponent<AdServiceGoogleAdMob>();
			tAdMob.m_AndroidBannerAdID = "android-banner";
			tAdMob.m_AndroidInterstitialAdID = "android-interstitial";
			tAdMob.m_AndroidRewardAdID = "android-reward";
			tAds.m_tEnabledServices.Add(tAdMob);
		}
	}
}
