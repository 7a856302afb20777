/*
 * Routes ad requests from game code to one of several ad service components. Each AdServiceBase
 * subclass reports its EAdService through ServiceType. AdManager.Awake indexes the
 * inspector-ordered m_tEnabledServices list into a dictionary by that value. LoadAd,
 * isAdAvailable, ShowAd and HideBannerAd look a service up there, falling back to the first list
 * entry when no service is named. Interstitial and reward video callbacks are stored beforehand by
 * their setters and handed to the service only when ShowAd runs, so they must be set before
 * showing. RewardVideoEventArgs carries the reward outcome, type and amount back through that
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityShared.Ads
{
    public class RewardVideoEventArgs : EventArgs
    {
        public enum RewardResult
        {
            Finished,
            Skipped,
            Failed,
        }
        /// <summary>
        /// Defaults to Failed, so a service that fills in nothing reports a failed reward with an
        /// empty type and zero amount.
        /// </summary>
        public RewardResult Result = RewardResult.Failed;
        public string Type = string.Empty;
        public double Amount = 0;
    }

    public abstract class AdServiceBase : MonoBehaviour
    {
        /// <summary>
        /// Stays Noof unless a subclass assigns it. AdManager keys its dictionary by this value, so
        /// every enabled service needs a distinct one.
        /// </summary>
        protected EAdService m_eService = EAdService.Noof;
        public EAdService ServiceType { get { return m_eService; } }

        public abstract void LoadBanner();
        public abstract void LoadInterstitial();
        public abstract void LoadRewardVideo();
        public abstract void ShowBanner(bool show);
        public abstract bool ShowInterstitial(Action<EventArgs> callback);
        public abstract bool ShowRewardVideo(Action<RewardVideoEventArgs> callback);
        /// <summary>
        /// Both availability checks default to false, so for a service that does not override them
        /// isAdAvailable reports no interstitial or reward video ready.
        /// </summary>
        public virtual bool isRewardVideoAvailable()
        {
            return false;
        }
        public virtual bool isInterstitialAvailable()
        {
            return false;
        }
    }

    public class AdManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake to whichever AdManager woke last; nothing else in this class sets it.
        /// </summary>
        public static AdManager Instance { get; private set; }

        /// <summary>
        /// Null until SetInterstitialCallback runs; ShowAd passes whatever is stored at that
        /// moment, and a later call to the setter changes only future ShowAd calls.
        /// </summary>
        private Action<EventArgs> m_tInterstitialCallback = null;
        private Action<RewardVideoEventArgs> m_tRewardVideoCallback = null;

        /// <summary>
        /// Order matters: when a call names no service, only the first entry is used, whatever the
        /// ad type.
        /// </summary>
        [Tooltip("Add enabled services to this list in order of decreasing preference. If multiple ad serices support a given ad type, we will use the one higher on this list.")]
        public List<AdServiceBase> m_tEnabledServices = new List<AdServiceBase>();

        /// <summary>
        /// Filled once in Awake from m_tEnabledServices; services added to the list afterwards are
        /// never looked up.
        /// </summary>
        private Dictionary<EAdService, AdServiceBase> m_tAdServiceDictionary = new Dictionary<EAdService, AdServiceBase>();

        void OnDestroy()
        {
        }

        // Use this for initialization
        void Awake()
        {
            // Instance is assigned before the loop, so it is set even if a repeated ServiceType
            // makes Add throw partway through.
            Instance = this;
            foreach (AdServiceBase tAd in m_tEnabledServices)
            {
                Debug.Log(string.Format("UnityShared.Ads: Adding service {0}.", tAd.ServiceType));
                // Dictionary.Add throws on a repeated key, so two enabled services reporting the
                // same ServiceType (for example two left at Noof) stop registration at the second
                // one.
                m_tAdServiceDictionary.Add(tAd.ServiceType, tAd);
            }
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void SetBannerPosition(EBannerPosition position)
        {
            AdServiceBase tService = null;
            // Only the GoogleAdMob entry is consulted; with no such service enabled the call does
            // nothing.
            m_tAdServiceDictionary.TryGetValue(EAdService.GoogleAdMob, out tService);

            if (tService != null)
            {
                (tService as AdServiceGoogleAdMob).SetBannerPosition(position);
            }
        }

        /// <summary>
        /// Set callback that will be called when interstitial has been shown
        /// </summary>
        /// <param name="callback"></param>
        public void SetInterstitialCallback(Action<EventArgs> callback)
        {
            // Set local reference to callback
            m_tInterstitialCallback = callback;
        }

        /// <summary>
        /// Set callback that will be called when reward video has been shown
        /// </summary>
        /// <param name="callback"></param>
        public void SetRewardVideoCallback(Action<RewardVideoEventArgs> callback)
        {
            // Set local reference to callback
            m_tRewardVideoCallback = callback;
        }

        /// <summary>
        /// Loads an ad from the specified service.
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="service">Service.</param>
        public void LoadAd(EAdType type, EAdService service = EAdService.Noof)
        {
            // An empty list would make the index-0 fallback below throw, so this returns first.
            if (m_tEnabledServices.Count == 0)
            {
                Debug.Log(string.Format("UnityShared.Ads: Could not show ad, no services enabled."));
                return;
            }

            // Noof means no preference: with services A then B in the list, LoadAd(EAdType.Banner)
            // loads a banner from A.
            if (service == EAdService.Noof)
            {
                service = m_tEnabledServices[0].ServiceType;
            }

            Debug.Log(string.Format("UnityShared.Ads: LoadAd({0}, {1}).", type, service));

            AdServiceBase tService = null;
            m_tAdServiceDictionary.TryGetValue(service, out tService);

            // A named service that is not in the dictionary ends the call here without loading
            // anything.
            if (tService == null)
            {
                Debug.Log(string.Format("UnityShared.Ads: Could not load ad, {0} service not supported.", service));
                return;
            }

            // An EAdType value without a case matches nothing and loads nothing.
            switch (type)
            {
                // Load banner
                case EAdType.Banner:
                    {
                        tService.LoadBanner();
                    }
                    break;

                // Load interstitial
                case EAdType.Interstital:
                    {
                        tService.LoadInterstitial();
                    }
                    break;

                // Load reward video
                case EAdType.Reward:
                    {
                        tService.LoadRewardVideo();
                    }
                    break;
            }
        }

        /// <summary>
        /// Determines if ad is available
        /// </summary>
        /// <returns><c>true</c>, if ad available <c>false</c> otherwise.</returns>
        /// <param name="type">Type.</param>
        /// <param name="service">Service.</param>
        public bool isAdAvailable (EAdType type, EAdService service = EAdService.Noof)
        {
            if (m_tEnabledServices.Count == 0)
            {
                Debug.Log(string.Format("UnityShared.Ads: Could not show ad, no services enabled."));
                return false;
            }

            if (service == EAdService.Noof)
            {
                service = m_tEnabledServices[0].ServiceType;
            }

            AdServiceBase tService = null;
            m_tAdServiceDictionary.TryGetValue(service, out tService);

            if (tService == null)
            {
                Debug.Log(string.Format("UnityShared.Ads: ad is not availabe, {0} service not supported.", service));
                return false;
            }

            switch (type)
            {
                // Banner
                case EAdType.Banner:
                    {
                        // Banners report available without asking the service.
                        Debug.Log(string.Format("UnityShared.Ads: Function not supported for banner ads."));
                        return true;
                    }

                // Interstitial
                case EAdType.Interstital:
                    {
                        return tService.isInterstitialAvailable();
                    }

                // Reward video
                case EAdType.Reward:
                    {
                        return tService.isRewardVideoAvailable();
                    }

                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Show an ad from the specified service.
        /// </summary>
        /// <returns><c>true</c>, if ad was shown, <c>false</c> otherwise.</returns>
        /// <param name="type">Type.</param>
        /// <param name="service">Service.</param>
        public bool ShowAd(EAdType type, EAdService service = EAdService.Noof)
        {
            if (m_tEnabledServices.Count == 0)
            {
                Debug.Log(string.Format("UnityShared.Ads: Could not show ad, no services enabled."));
                return false;
            }

            if (service == EAdService.Noof)
            {
                service = m_tEnabledServices[0].ServiceType;
            }

            Debug.Log(string.Format("UnityShared.Ads: ShowAd({0}, {1}).", type, service));

            AdServiceBase tService = null;
            m_tAdServiceDictionary.TryGetValue(service, out tService);

            if (tService == null)
            {
                Debug.Log(string.Format("UnityShared.Ads: Could not show ad, {0} service not supported.", service));
                return false;
            }

            // A banner request breaks out and returns true from the final line once ShowBanner is
            // called. Interstitial and reward requests return the service's own result, and any
            // other type returns false.
            switch (type)
            {
                // Show banner
                case EAdType.Banner:
                    {
                        tService.ShowBanner(true);
                    }
                    break;

                // Show interstitial
                case EAdType.Interstital:
                    {
                        // The stored callback is passed even when it is null.
                        return tService.ShowInterstitial(m_tInterstitialCallback);
                    }

                // Show reward video
                case EAdType.Reward:
                    {
                        return tService.ShowRewardVideo(m_tRewardVideoCallback);
                    }

                default:
                    {
                        return false;
                    }
            }
            return true;
        }

        public void HideBannerAd(EAdService service = EAdService.Noof)
        {
            // Unlike the other entry points, this returns without logging when no services are
            // enabled.
            if (m_tEnabledServices.Count == 0)
            {
                return;
            }

            if (service == EAdService.Noof)
            {
                service = m_tEnabledServices[0].ServiceType;
            }

            AdServiceBase tService = null;
            m_tAdServiceDictionary.TryGetValue(service, out tService);

            if (tService == null)
            {
                Debug.Log(string.Format("UnityShared.Ads: Could not show ad, {0} service not supported.", service));
                return;
            }

            // Hiding is ShowBanner(false) on the resolved service, using the same Noof fallback to
            // the first list entry.
            tService.ShowBanner(false);
        }
    }
}
