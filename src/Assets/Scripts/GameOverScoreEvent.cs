/*
 * Runs the game-over results screen through public callbacks that share bEnteringScreen: GoingIn
 * sets it, and TextSetEvent and ScoreAnimationEvent act only while it is set. TextSetEvent fills
 * the score, coin and gatcha-bar displays and records whether coins are pending, so it must run
 * before ScoreAnimationEvent for that run's coins to be added.
 */
using UnityEngine;

public class GameOverScoreEvent : MonoBehaviour 
{
	private UI_ScoreManager scoreManager;
	private UI_CoinCounterManager softCurrencyManager;
	private UI_CharacterStoreManager charStoreMan;
	public PopUpChoiceController popUpChoiceCont;
	private TheLogic logicRef;

	private bool bToAddSoftCurrency = false;
	public bool bEnteringScreen = true;

	void Start()
	{
		scoreManager = UI_Controller.Instance.m_tScoreManager;
		softCurrencyManager = UI_Controller.Instance.m_tCoinCounterManager;
		charStoreMan = UI_Controller.Instance.m_tCharacterStoreManager;
		logicRef = FindObjectOfType<TheLogic> ();
	}

	public void GoingIn()
	{
		bEnteringScreen = true;
	}

	public void GoingOut()
	{
		// The first GoingOut after GoingIn only clears the flag; later calls hide the results
		// button.
		if (bEnteringScreen == false)
		{
			softCurrencyManager.ChangeResultsButtonDisplay (false);
		} else {
			bEnteringScreen = false;
		}
	}

	public void ScoreAnimationEvent()
	{
		if (bEnteringScreen) 
		{
			// Pending coins are handed to the results screen; with none, the in-game coin counter
			// is hidden instead.
			if (bToAddSoftCurrency) {
				UI_Controller.Instance.AddResultsScreenSoftCurrency (softCurrencyManager.inGameCurrentSoftCurrency);
				softCurrencyManager.ChangeResultsButtonDisplay (false);
			} else {
				softCurrencyManager.coinCounter.HideScreen (true);
			}
		}
	}

	public void TextSetEvent()
	{
		if (bEnteringScreen) 
		{
			// Refreshed first, because bHasUnlockedAllGatchaCars chooses both the bar update below
			// and the button handling at the end.
			charStoreMan.CheckUnlockedAllGatchaCars ();

			softCurrencyManager.m_tCounterText.text = softCurrencyManager.inGameCurrentSoftCurrency.ToString ();
			scoreManager.SetGameOverScoreText ();

			if (charStoreMan.bHasUnlockedAllGatchaCars == false) {
				softCurrencyManager.gatchaBarController.CalculateBarPercentage (SaveData.Instance.GetInt (ESaveDataKeyInt.Coins));
				// The localisation component is disabled while its text is replaced, then
				// re-enabled.
				softCurrencyManager.gatchaBarController.gatchaBarSubtitleObject.GetComponent<UnityShared.Localisation.TranslatedText> ().enabled = false;
				softCurrencyManager.gatchaBarController.gatchaBarSubtitleObject.GetComponent<UnityShared.Localisation.TranslatedText> ().text = softCurrencyManager.gatchaBarController.gatchaBarSubtitleStringNotUnlockedAll;
				softCurrencyManager.gatchaBarController.gatchaBarSubtitleObject.GetComponent<UnityShared.Localisation.TranslatedText> ().enabled = true;
				softCurrencyManager.gatchaBarController.allCarsUnlockedImageObject.SetActive (false);
			} 
			else 
			{
				softCurrencyManager.gatchaBarController.SetFakeBarPercentage ();
			}

			//Dismiss Mission - If Challenge Ended With Mission Complete Panel Still Up By Chance
			if (logicRef.bCompletingMission) 
			{
				logicRef.DismissMissionComplete ();

				//Clear MissionComplete Timer
				softCurrencyManager.ClearTimer ();
			}


			// Earned coins keep the buttons hidden and gatcha counting off until
			// ScoreAnimationEvent adds them. Without coins, a full bar (fill 1.0 or more) starts
			// gatcha counting while cars remain locked; otherwise dialogs and buttons are checked
			// and shown.
			if (softCurrencyManager.inGameCurrentSoftCurrency > 0) {
				bToAddSoftCurrency = true;
				softCurrencyManager.ChangeResultsButtonDisplay (false);
				softCurrencyManager.gatchaBarController.bGatchaCounting = false;
			} else {
				bToAddSoftCurrency = false;
				if (softCurrencyManager.gatchaBarController.ProgressBar.fillAmount >= 1.0f) {
					softCurrencyManager.ChangeResultsButtonDisplay (false);
					if (charStoreMan.bHasUnlockedAllGatchaCars == false) {
						softCurrencyManager.gatchaBarController.bGatchaCounting = true;
					} else {
						//Update Popups And Show
						softCurrencyManager.CheckForDialogsAndShowButtons ();
					}
				} else {
					softCurrencyManager.gatchaBarController.bGatchaCounting = false;
					softCurrencyManager.CheckForDialogsAndShowButtons ();
				}
			}

		}

	}
}
