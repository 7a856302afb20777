using System;
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;

namespace UnityShared.Ads
{
    public class AdServiceGoogleAdMob : AdServiceBase
    {
        public string m_iOSBannerAdID;
        public string m_iOSInterstitialAdID;
        public string m_iOSRewardAdID;
        public string m_AndroidBannerAdID;
        public string m_AndroidInterstitialAdID;
        public string m_AndroidRewardAdID;

        Action<EventArgs> m_tInterstitialCallback = null;
        Action<RewardVideoEventArgs> m_tRewardVideoCallback = null;

        GoogleMobileAds.Api.AdSize m_tAdSize = AdSize.SmartBanner;
        GoogleMobileAds.Api.AdPosition m_tAdPosition;
        GoogleMobileAds.Api.InterstitialAd m_tInterstitialAd = null;
        BannerView m_tBannerView = null;
        GoogleMobileAds.Api.RewardBasedVideoAd m_tRewardVideoAd = null;

        public AdServiceGoogleAdMob()
        {
            m_eService = EAdService.GoogleAdMob;
        }

        public void SetBannerPosition(EBannerPosition position)
        {
            switch (position)
            {
                case EBannerPosition.Bottom:
                    m_tAdPosition = AdPosition.Bottom;
                    break;

                case EBannerPosition.BottomLeft:
                    m_tAdPosition = AdPosition.BottomLeft;
                    break;

                case EBannerPosition.BottomRight:
                    m_tAdPosition = AdPosition.BottomRight;
                    break;

                default:
                case EBannerPosition.Center:
                    m_tAdPosition = AdPosition.Center;
                    break;

                case EBannerPosition.Top:
                    m_tAdPosition = AdPosition.Top;
                    break;

                case EBannerPosition.TopLeft:
                    m_tAdPosition = AdPosition.TopLeft;
                    break;

                case EBannerPosition.TopRight:
                    m_tAdPosition = AdPosition.TopRight;
					break;				
            }
        }

        public override void LoadBanner()
        {

        }

        public override void LoadInterstitial()
        {

        }

        /// <summary>
        /// Load reward video ad
        /// </summary>
        public override void LoadRewardVideo()
        {
#if UNITY_ANDROID
            string adUnitId = m_AndroidRewardAdID;
#elif UNITY_IPHONE
            string adUnitId = m_iOSRewardAdID;
#else
            string adUnitId = "unexpected_platform";
#endif
            Debug.Log(string.Format("UnityShared.Ads: Loading reward video Ad '{0}'.", adUnitId));

            m_tRewardVideoAd = RewardBasedVideoAd.Instance;
            AdRequest request = new AdRequest.Builder().Build();
            m_tRewardVideoAd.LoadAd(request, adUnitId);
            m_tRewardVideoAd.OnAdLoaded -= HandleOnAdLoaded;
            m_tRewardVideoAd.OnAdLoaded += HandleOnAdLoaded;
            m_tRewardVideoAd.OnAdFailedToLoad -= HandleOnAdFailedToLoad;
            m_tRewardVideoAd.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        }

        /// <summary>
        /// Show banner ad
        /// </summary>
        /// <param name="show"></param>
        public override void ShowBanner(bool show)
        {
            if (show == true)
            {

                // Initialise banner
        #if UNITY_ANDROID
                    string adUnitId = m_AndroidBannerAdID;
        #elif UNITY_IPHONE
                    string adUnitId = m_iOSBannerAdID;
        #else
                    string adUnitId = "unexpected_platform";
        #endif
                Debug.Log(string.Format("UnityShared.Ads: Showing banner Ad '{0}'.", adUnitId));

                ShowBanner(false);
                m_tBannerView = new BannerView(adUnitId, m_tAdSize, m_tAdPosition);

                AdRequest request = new AdRequest.Builder().Build();
                m_tBannerView.LoadAd(request);
                m_tBannerView.OnAdOpening += HandleOnAdOpening;
                m_tBannerView.OnAdLoaded += HandleOnAdLoaded;
                m_tBannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
            }
            else
            {
                if (m_tBannerView != null)
                {
                    m_tBannerView.Destroy();
                    m_tBannerView = null;
                }
            }
        }

        /// <summary>
        /// Show interstitial ad
        /// </summary>
        /// <returns></returns>
        public override bool ShowInterstitial(Action<EventArgs> callback)
        {
            // Set callback
            m_tInterstitialCallback = callback;

#if UNITY_ANDROID
            string adUnitId = m_AndroidInterstitialAdID;
#elif UNITY_IPHONE
            string adUnitId = m_iOSInterstitialAdID;
#else
            string adUnitId = "unexpected_platform";
#endif

            Debug.Log(string.Format("UnityShared.Ads: Showing interstitial Ad '{0}'.", adUnitId));

            // create new interstitial and ad request
            if (m_tInterstitialAd != null)
            {
                m_tInterstitialAd.Destroy();
            }
            m_tInterstitialAd = new InterstitialAd(adUnitId);
            AdRequest request = new AdRequest.Builder().Build();

            // Load new request
            m_tInterstitialAd.LoadAd(request);

            // Register for ad events.
            m_tInterstitialAd.OnAdLoaded += HandleOnAdLoaded;
            m_tInterstitialAd.OnAdFailedToLoad += HandleOnAdFailedToLoad;
            m_tInterstitialAd.OnAdClosed += HandleOnInterstitialClosed;

            return true;
        }

        /// <summary>
        /// Determines if reward video is available
        /// </summary>
        /// <returns><c>true</c>, if reward video is available <c>false</c> otherwise.</returns>
        public override bool isRewardVideoAvailable()
        {
            return m_tRewardVideoAd != null && m_tRewardVideoAd.IsLoaded() == true;
        }

        /// <summary>
        /// Show reward ad
        /// </summary>
        /// <returns></returns>
        public override bool ShowRewardVideo(Action<RewardVideoEventArgs> callback)
        {
            // Set callback
            m_tRewardVideoCallback = callback;

#if UNITY_ANDROID
            string adUnitId = m_AndroidRewardAdID;
#elif UNITY_IPHONE
            string adUnitId = m_iOSRewardAdID;
#else
            string adUnitId = "unexpected_platform";
#endif

            if (m_tRewardVideoAd != null && m_tRewardVideoAd.IsLoaded() == true)
            {
                Debug.Log(string.Format("UnityShared.Ads: Showing reward video Ad '{0}'.", adUnitId));

                m_tRewardVideoAd.Show();

                m_tRewardVideoAd.OnAdClosed -= HandleOnRewardVideoClosed;
                m_tRewardVideoAd.OnAdClosed += HandleOnRewardVideoClosed;
                m_tRewardVideoAd.OnAdRewarded -= HandleOnRewardVideoRewarded;
                m_tRewardVideoAd.OnAdRewarded += HandleOnRewardVideoRewarded;

                return true;
            }

            Debug.Log(string.Format("UnityShared.Ads: Failed to show reward video as it wasn't loaded. '{0}'.", adUnitId));
            return false;
        }

        public void HandleOnAdOpening(object sender, EventArgs args)
        {
            Debug.Log("UnityShared.Ads: OnAdOpening event received.");
        }

        public void HandleOnAdLoaded(object sender, EventArgs args)
        {
            Debug.Log("UnityShared.Ads: OnAdLoaded event received.");

            if (sender == m_tInterstitialAd)
            {
                m_tInterstitialAd.Show();
            }
        }

        public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            Debug.Log("UnityShared.Ads: OnAdFailedToLoad event received. " + args.Message);
        }

        public void HandleOnInterstitialClosed(object sender, EventArgs e)
        {
            Debug.Log("UnityShared.Ads: HandleOnInterstitialClosed.");
            if (m_tInterstitialCallback != null)
            {
                m_tInterstitialCallback(new EventArgs());
            }
        }

        public void HandleOnRewardVideoClosed(object sender, EventArgs e)
        {
            Debug.Log("UnityShared.Ads: HandleOnRewardVideoClosed.");
            if (m_tRewardVideoCallback != null)
            {
                var reward = new RewardVideoEventArgs();
                reward.Result = RewardVideoEventArgs.RewardResult.Skipped;
                m_tRewardVideoCallback(reward);
                m_tRewardVideoCallback = null;
            }
        }

        public void HandleOnRewardVideoRewarded(object sender, Reward e)
        {
            Debug.Log(string.Format("UnityShared.Ads: HandleOnRewardVideoRewarded. {0} {1}", e.Type, e.Amount));

            if (m_tRewardVideoCallback != null)
            {
                var reward = new RewardVideoEventArgs();
                reward.Result = RewardVideoEventArgs.RewardResult.Finished;
                reward.Type = e.Type;
                reward.Amount = e.Amount;
                m_tRewardVideoCallback(reward);
                m_tRewardVideoCallback = null;
            }
        }
    }
}
