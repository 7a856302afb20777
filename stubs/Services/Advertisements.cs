// Stand-in for Unity Ads (UnityEngine.Advertisements): every placement is ready; a show shows nothing
// and reports Finished on the next frame (a test may set m_eResult to have it skipped or failed).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		// set only by tests
		public static ShowResult m_eResult = ShowResult.Finished;

		public static bool IsReady(string placementId) { return true; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.Log("Advertisement.Show: " + placementId);
			ServiceCallbacks.Later(() => showOptions.resultCallback?.Invoke(m_eResult));
		}
	}
}
