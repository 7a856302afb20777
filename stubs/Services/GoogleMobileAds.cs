// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): an ad loads at once and shows nothing;
// the events a load and a finished show would fire come on the next frame (no load fails, nobody clicks).
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top,
		Bottom,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
		Center
	}

	public sealed class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public sealed class AdRequest
	{
		public sealed class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		/// <summary>
		/// Never set in this stub, so it is always null.
		/// </summary>
		public string Message { get; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class BannerView
	{
		private readonly string m_sAdUnitId;

		public event EventHandler<EventArgs> OnAdLoaded;
		/// <summary>
		/// Handlers added to this event and to OnAdOpening are dropped, so neither ever fires,
		/// whereas the SDK raises them on a failed load and on opening.
		/// </summary>
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad { add { } remove { } }
		public event EventHandler<EventArgs> OnAdOpening { add { } remove { } }

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			m_sAdUnitId = adUnitId;
			Debug.Log("BannerView: " + adUnitId + " at " + position);
		}

		public void LoadAd(AdRequest request)
		{
			ServiceCallbacks.Later(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
		}

		public void Destroy() { Debug.Log("BannerView.Destroy: " + m_sAdUnitId); }
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad { add { } remove { } }
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId) { Debug.Log("InterstitialAd: " + adUnitId); }

		public void LoadAd(AdRequest request)
		{
			ServiceCallbacks.Later(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
		}

		public void Show()
		{
			Debug.Log("InterstitialAd.Show");
			ServiceCallbacks.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
		}

		public void Destroy() { Debug.Log("InterstitialAd.Destroy"); }
	}

	public class RewardBasedVideoAd
	{
		public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

		private bool m_bLoaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad { add { } remove { } }
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<Reward> OnAdRewarded;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			Debug.Log("RewardBasedVideoAd.LoadAd: " + adUnitId);
			m_bLoaded = true;
			ServiceCallbacks.Later(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
		}

		public bool IsLoaded() { return m_bLoaded; }

		// a shown ad is used up: load another before the next show
		public void Show()
		{
			m_bLoaded = false;
			ServiceCallbacks.Later(() =>
			{
				// Type and amount are fixed here, whereas the SDK reports those configured for the
				// ad unit.
				OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
				OnAdClosed?.Invoke(this, EventArgs.Empty);
			});
		}
	}
}
