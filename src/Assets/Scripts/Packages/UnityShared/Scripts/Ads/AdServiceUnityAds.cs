/*
 * Adapts the Unity Ads SDK to the AdServiceBase interface, using the "video" placement for
 * interstitials and "rewardedVideo" for reward videos. Each Show method checks
 * Advertisement.IsReady for its placement, stores the caller's callback and passes a private
 * result handler in ShowOptions. When Unity Ads reports the outcome, that handler converts it and
 * invokes the stored callback. The Load methods do nothing and banners are not supported, so
 * readiness depends entirely on the SDK's own loading.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace UnityShared.Ads
{
    public class AdServiceUnityAds : AdServiceBase
    {
        /// <summary>
        /// Set only when a show actually starts, so a later successful ShowInterstitial replaces it
        /// and only the most recent caller is notified.
        /// </summary>
        Action<EventArgs> m_tInterstitialCallback = null;
        /// <summary>
        /// Not cleared after it is invoked; it is replaced only by the next successful
        /// ShowRewardVideo.
        /// </summary>
        Action<RewardVideoEventArgs> m_tRewardVideoCallback = null;

        public AdServiceUnityAds()
        {
            m_eService = EAdService.UnityAds;
        }

        public override void LoadBanner()
        {
        }

        public override void LoadInterstitial()
        {
        }

        public override void LoadRewardVideo()
        {

        }

        public override void ShowBanner(bool show)
        {
            Debug.Log("UnityShared.Ads: UnityAds does not support banner ads.");
        }

        /// <summary>
        /// Determines if interstitial is available
        /// </summary>
        /// <returns><c>true</c>, if interstitial available <c>false</c> otherwise.</returns>
        public override bool isInterstitialAvailable()
        {
            return Advertisement.IsReady("video");
        }

        /// <summary>
        /// Show interstitial ad
        /// </summary>
        /// <returns></returns>
        public override bool ShowInterstitial(Action<EventArgs> callback)
        {
            // The callback is stored only inside this branch, so when the placement is not ready
            // the previous callback is kept and the caller gets false instead.
            if (Advertisement.IsReady("video"))
            {
                // Set callback
                m_tInterstitialCallback = callback;

                var options = new ShowOptions { resultCallback = HandShowResultInterstitial };
                Advertisement.Show("video", options);
                return true;
            }

            Debug.Log(string.Format("UnityShared.Ads: Failed to show interstitial as it wasn't ready."));
            return false;
        }

        /// <summary>
        /// Determines if reward video is available
        /// </summary>
        /// <returns><c>true</c>, if reward video available <c>false</c> otherwise.</returns>
        public override bool isRewardVideoAvailable()
        {
            return Advertisement.IsReady("rewardedVideo");
        }

        /// <summary>
        /// Show reward ad
        /// </summary>
        /// <returns></returns>
        public override bool ShowRewardVideo(Action<RewardVideoEventArgs> callback)
        {
            if (Advertisement.IsReady("rewardedVideo"))
            {
                // Set callback
                m_tRewardVideoCallback = callback;

                var options = new ShowOptions { resultCallback = HandShowResultRewardVideo };
                Advertisement.Show("rewardedVideo", options);
                return true;
            }

            Debug.Log(string.Format("UnityShared.Ads: Failed to show reward video as it wasn't ready."));
            return false;
        }

        /// <summary>
        /// Invokes the callback with empty EventArgs whatever the ShowResult, so finished, skipped
        /// and failed interstitials look the same to the caller.
        /// </summary>
        private void HandShowResultInterstitial(ShowResult i_tResult)
        {
            Debug.Log(string.Format("UnityShared.Ads: HandShowResultInterstitial."));

            if (m_tInterstitialCallback != null)
            {
                m_tInterstitialCallback(new EventArgs());
            }
        }

        /// <summary>
        /// Maps the SDK's ShowResult onto RewardVideoEventArgs.RewardResult one to one; Type and
        /// Amount are left unset here.
        /// </summary>
        private void HandShowResultRewardVideo(ShowResult i_tResult)
        {
            Debug.Log(string.Format("UnityShared.Ads: HandShowResultRewardVideo."));

            if (m_tRewardVideoCallback != null)
            {
                var reward = new RewardVideoEventArgs();
                switch (i_tResult)
                {
                    case ShowResult.Finished:
                        reward.Result = RewardVideoEventArgs.RewardResult.Finished;
                        break;

                    case ShowResult.Skipped:
                        reward.Result = RewardVideoEventArgs.RewardResult.Skipped;
                        break;

                    case ShowResult.Failed:
                        reward.Result = RewardVideoEventArgs.RewardResult.Failed;
                        break;
                }

                m_tRewardVideoCallback(reward);
            }
        }
    }
}
