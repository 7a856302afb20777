/*
 * Gives the player one extra chance after a game over in return for watching a rewarded video ad.
 * DoExtraChance sends an analytics event, registers HandleShowResult as the reward callback and
 * then asks for the ad. Only a finished ad hides the game-over screens, restarts play through the
 * UI controller and the game logic, and sets a flag. ShouldDoExtraChance and IsExtraChance read
 * that flag until ResetExtraChance clears it.
 */
using UnityEngine;
using UnityShared.Analytics;
using UnityShared.Ads;

public class UI_ExtraChanceManager:UI_BaseManager
{
	private bool m_bExtraChanceGiven = false;
	public GameObject logic_object;
	TheLogic logic;

	void Start()
	{
		// Start must run before a finished ad arrives, because the callback calls into the logic
		// looked up here.
		logic_object = GameObject.Find ("TheLogic_Hi");
		logic = logic_object.GetComponent<TheLogic> ();
	}

	public void DoExtraChance ()
	{
		AnalyticsManager.Get().SendEvent(new ExtraChanceEvent());
		AdManager.Instance.SetRewardVideoCallback(HandleShowResult);
		AdManager.Instance.ShowAd(EAdType.Reward, EAdService.UnityAds);
	}

	void HandleShowResult (UnityShared.Ads.RewardVideoEventArgs i_tResult)
	{
		switch (i_tResult.Result) {
		case RewardVideoEventArgs.RewardResult.Finished:
			UI_Controller.Instance.SetTutorialDisabled (true);
			UI_Controller.Instance.ShowScreens (EScreenType.PauseScreen);
			UI_Controller.Instance.HideScreens (EScreenType.GameOver, true);
			UI_Controller.Instance.HideScreens (EScreenType.GameOver_ExtraChance, true);
			UI_Controller.Instance.HideScreens (EScreenType.GameOver_Gatcha, true);
			UI_Controller.Instance.SwitchScreens (EScreenType.CoreGame);
			UI_Controller.Instance.StartPauseTimer();
			UI_Controller.Instance.ResetBestScore();
			logic.ExtraChance();
			m_bExtraChanceGiven = true;
			SaveData.Instance.IncrementInt(ESaveDataKeyInt.IncentivisedAdsWatched, 1);
			UI_Controller.Instance.StartGame();
			Debug.Log ("ad finished");

			break;
		// Skipped and failed ads only log, so the flag stays clear and the chance can be offered
		// again.
		case RewardVideoEventArgs.RewardResult.Skipped:
			Debug.Log ("ad skipped");
			break;
		case RewardVideoEventArgs.RewardResult.Failed:
			Debug.Log ("ad failed");
			break;
		}
	}

	public bool ShouldDoExtraChance ()
	{
		return !m_bExtraChanceGiven;
	}

	public void ResetExtraChance ()
	{
		m_bExtraChanceGiven = false;
	}

	public bool IsExtraChance ()
	{
		return m_bExtraChanceGiven;
	}
}
