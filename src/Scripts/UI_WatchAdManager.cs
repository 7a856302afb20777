using UnityEngine;

// The WatchAd screen's manager: counts the rewarded videos watched since the last game over.
public class UI_WatchAdManager : UI_BaseManager
{
	private int			m_iVideosWatched;

	public void ResetVideosWatched()
	{
		m_iVideosWatched = 0;
	}
}
