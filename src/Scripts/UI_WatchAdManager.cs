using UnityEngine;
using UnityShared.Ads;

// The WatchAd screen: its button shows a rewarded video while fewer than m_iMaxVideos were watched since the last
// game over (UI_Controller.ResetVideosWatched); each finished video counts as an incentivised ad watched.
public class UI_WatchAdManager : UI_BaseManager
{
	public GameObject	m_tWatchAdButton;
	public int			m_iMaxVideos = 1;

	private int			m_iVideosWatched;

	public override void DoOnEnable()
	{
		m_tWatchAdButton.SetActive(m_iVideosWatched < m_iMaxVideos);
	}

	public void WatchAd()
	{
		AdManager.Instance.SetRewardVideoCallback(HandleShowResult);
		AdManager.Instance.ShowAd(EAdType.Reward, EAdService.UnityAds);
	}

	private void HandleShowResult(RewardVideoEventArgs i_tResult)
	{
		if (i_tResult.Result == RewardVideoEventArgs.RewardResult.Finished)
		{
			m_iVideosWatched++;
			SaveData.Instance.IncrementInt(ESaveDataKeyInt.IncentivisedAdsWatched, 1);
			DoOnEnable();
		}
	}

	public void ResetVideosWatched()
	{
		m_iVideosWatched = 0;
	}
}
