/*
 * Drives the game scene through text commands given to Run, such as clicks, taps, calls and waits
 * in seconds or frames, and checks the car store, cash purchases, the gatcha, the daily wheel, the
 * free gift, the results promo and two popups against SaveData and UI state. Most tests call Begin
 * first and then set SaveData values or object fields directly before acting. The static
 * properties look their objects up again on each read, so after Restart or m_tHost.Start they
 * reach the new scene's objects. Dispose restores the purchase flag, platform and culture that
 * tests change, then calls Dispose.
 */
using System;
using System.Globalization;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
	// The car store, in-app purchases, gatcha, daily wheel, free gift, results promo and popups (J11-J15, J21).
	public class StoreAndRewardsTests : HostTest, IDisposable
	{
		private static UI_CharacterStoreManager Store { get { return UI_Controller.Instance.m_tCharacterStoreManager; } }
		private static UI_CoinCounterManager Coins { get { return UI_Controller.Instance.m_tCoinCounterManager; } }
		/// <summary>
		/// A scene search on every read, so a wheel rebuilt by a restart is found anew.
		/// </summary>
		private static UI_DailyRewardManager Wheel { get { return UnityEngine.Object.FindObjectOfType<UI_DailyRewardManager>(); } }
		private static RewardScreenController Gift { get { return Coins.resultsPromoCont.rewardScreenCont; } }
		/// <summary>
		/// Indexes the store's objects in display order: OpenStore(1) shows The Hatchback, so
		/// Car(1) is that car.
		/// </summary>
		private static UI_HorseProperties Car(int i) { return Store.m_tCharacterStoreObjects[i].m_tHorsePropertiesObject; }
		private static int Saved(ESaveDataKeyInt eKey) { return SaveData.Instance.GetInt(eKey); }
		/// <summary>
		/// xUnit builds a new instance for each test, so this holds the culture from before the
		/// test, which Dispose puts back.
		/// </summary>
		private readonly CultureInfo m_tCulture = CultureInfo.CurrentCulture;

		void IDisposable.Dispose()
		{
			// Tests that set purchases as paid must not leave later tests paid.
			UnityPurchasing.m_bPaid = false;
			// One theory switches to IPhonePlayer; Android is put back for the tests that follow.
			Application.platform = RuntimePlatform.Android;
			CultureInfo.CurrentCulture = m_tCulture;
			Dispose();
		}

		// the game scene, the tutorial seen
		private void Begin()
		{
			// 3.1 s is just past the splash's 3 s switch to the game scene, and the flag is
			// written before the next half second of frames runs.
			Run("seconds 3.1", "call SaveData.SetBool FTUEset False", "seconds 0.5");
		}

		// a run from the tap-to-start screen that ends out of the area with these coins, and its results' animation events
		private void RunToResults(int iCoins = 0)
		{
			// The coins are set one second into the run, and the following 3 s let it end on the
			// GameOver screen.
			Run("click PlayButton", "seconds 0.5", "tap", "seconds 1", "call UI_CoinCounterManager.SetInGameSoftCurrencyText " + iCoins, "seconds 3");
			Assert.Equal(EScreenType.GameOver, UI_Controller.Instance.m_eCurrentScreen);
			// Results is only reached once the screen check above has passed.
			Results();
		}

		/// <summary>
		/// Switches screens directly rather than by a button; each right-arrow click moves one car
		/// along, so OpenStore(4) lands on The Donut Van.
		/// </summary>
		private void OpenStore(int iRight)
		{
			UI_Controller.Instance.SwitchScreens(EScreenType.CharacterStore);
			Run("seconds 0.5");
			for (int i = 0; i < iRight; i++)
			{
				Run("click RightArrow", "seconds 0.3");
			}
		}

		// the wheel shown and stopped on this segment (a spin that ends there)
		private void SpinTo(int iSegment)
		{
			// With no start velocity or random part, the spin adds no turn of its own and the
			// angle set below decides the segment.
			Wheel.m_fSpinStartVelocity = Wheel.m_fSpinRandom = 0f;
			Run("click DailyRewardButton", "seconds 0.5");
			// Set after the wheel is shown: 60° per segment, so segment 3 puts z at -180°.
			Wheel.m_tSpinner.localEulerAngles = new Vector3(0f, 0f, -60f * iSegment);
			// Two frames let the click start the spin and the spin settle on its segment.
			Run("click SpinButton", "frames 2");
		}

		[Fact]
		public void TheStoreBuysACarWithEnoughCoinsRefusesWithoutAndSelectsAnOwnedCarThatStaysAfterARestart()
		{
			Begin();
			// Buying The Hatchback leaves 50, so its price is 150; the Camper later costs more
			// than those 50.
			SaveData.Instance.SetInt(ESaveDataKeyInt.Coins, 200);
			// The {0} in the description is filled with the store bonus, giving "3 more donuts".
			Car(1).m_sDescription = "{0} more donuts";
			Car(1).m_iStoreBonus = 3;
			OpenStore(1);
			Assert.Equal("The Hatchback", Store.m_tItemName.text);
			Assert.Equal("3 more donuts", Store.m_tItemDescription.text);
			float fAngle = TheLogic.Instance.currentShopCar.transform.localEulerAngles.y;
			// A 10-pixel drag to the left turns the shop car by 25°, that is 2.5° per pixel.
			Run("press 540 1200", "frames 1", "press 530 1200", "frames 1");
			Assert.Equal(fAngle + 25f, TheLogic.Instance.currentShopCar.transform.localEulerAngles.y, 2);
			Run("release", "frames 1");
			Run("click BuyButton", "frames 1");
			Assert.Equal(50, Saved(ESaveDataKeyInt.Coins));
			Assert.True(Car(1).m_bUnlocked);
			Assert.Equal(1, Saved(ESaveDataKeyInt.CurrentCar));
			Assert.Equal("Car_Hatchback", SaveData.Instance.GetString(ESaveDataKeyString.Player));
			Assert.Equal(1, TheLogic.Instance.CurrentGameCarNum);
			// With 50 coins the Camper's buy does nothing: it stays locked and the coins stay at
			// 50.
			Run("click RightArrow", "seconds 0.3", "click BuyButton", "frames 1");
			Assert.Equal("The Camper", Store.m_tItemName.text);
			Assert.False(Car(2).m_bUnlocked);
			Assert.Equal(50, Saved(ESaveDataKeyInt.Coins));
			// Playing from the default car selects it, although The Hatchback was the last car
			// bought.
			Run("click LeftArrow", "seconds 0.3", "click LeftArrow", "seconds 0.3", "click PlayButton", "seconds 0.5");
			Assert.Equal(0, Saved(ESaveDataKeyInt.CurrentCar));
			Assert.Equal("Car_Default(Clone)", TheLogic.Instance.CurrentCar.name);
			Assert.Equal(EScreenType.CoreGame, UI_Controller.Instance.m_eCurrentScreen);
			// Unlocks are read back from saved data after the restart; the refused Camper stays
			// locked.
			Restart();
			Begin();
			Assert.True(Car(1).m_bUnlocked);
			Assert.False(Car(2).m_bUnlocked);
		}

		// the doubler first, then the limo: the doubler's popup, once seen, stands for the other's
		[Fact]
		public void ACashPurchaseFailsUnpaidAndPaidUnlocksTheCarSetsTheFlagsAndShowsItsPopupOnce()
		{
			Begin();
			// Car 3 has the same cash price as the Donut Van shown below.
			Assert.Equal("$0.99", Car(3).m_sStoreCashCost);
			OpenStore(4);
			Assert.Equal("The Donut Van", Store.m_tItemName.text);
			Assert.Equal("$0.99", Store.m_tBuyButtonText.text);
			// Unpaid, the click changes nothing: no unlock, no NoAds, and the buy button stays up.
			Run("click CashButton", "frames 2");
			Assert.False(Car(4).m_bUnlocked);
			Assert.False(SaveData.Instance.GetBool(ESaveDataKeyBool.NoAds));
			Assert.True(Store.m_tBuyButton.activeSelf);
			UnityPurchasing.m_bPaid = true;
			Run("click CashButton", "frames 2");
			Assert.True(Car(4).m_bUnlocked);
			// A paid doubler purchase also sets NoAds and OwnsDoubler.
			Assert.True(SaveData.Instance.GetBool(ESaveDataKeyBool.NoAds));
			Assert.True(SaveData.Instance.GetBool(ESaveDataKeyBool.OwnsDoubler));
			PopUpGenericController tPopUp = Store.popUpCont;
			Assert.Equal("Donut doubler!", tPopUp.header.text);
			Run("click PopUpOkButton");
			// The OK is what saves this flag; the next cash purchase then opens no popup.
			Assert.True(SaveData.Instance.GetBool(ESaveDataKeyBool.OtherIAPPopupDisplayed));
			Run("click LeftArrow", "seconds 0.3", "click CashButton", "frames 2");
			Assert.True(Car(3).m_bUnlocked);
			Assert.False(tPopUp.PopUpScreen.isActiveAndEnabled);
		}

		// restoring is offered on iOS only; there, the paid products come back through the same road
		[Theory]
		[InlineData(RuntimePlatform.Android, true, false)]
		[InlineData(RuntimePlatform.IPhonePlayer, false, false)]
		[InlineData(RuntimePlatform.IPhonePlayer, true, true)]
		public void RestoringPurchasesUnlocksTheCashCarsOnIosWhenPaid(RuntimePlatform ePlatform, bool bPaid, bool bRestored)
		{
			Begin();
			// The platform is set after Begin, so it only affects the restore call.
			Application.platform = ePlatform;
			UnityPurchasing.m_bPaid = bPaid;
			Run("call UI_OptionsManager.RestorePurchases", "frames 2");
			// Android with a paid store restores nothing, and neither does an unpaid iOS restore;
			// only paid iOS unlocks both cash cars and both flags.
			Assert.Equal(bRestored, Car(3).m_bUnlocked && Car(4).m_bUnlocked);
			Assert.Equal(bRestored, SaveData.Instance.GetBool(ESaveDataKeyBool.NoAds) && SaveData.Instance.GetBool(ESaveDataKeyBool.OwnsDoubler));
			// Car 2, a coin car, is never restored.
			Assert.False(Car(2).m_bUnlocked);
		}

		[Fact]
		public void AFullGatchaBarSpendsThePriceSpinsAndUnlocksTheCarItLandsOnAndThePriceClimbs()
		{
			Begin();
			// 60 coins against a first price of 50, so 10 remain after the spin.
			SaveData.Instance.SetInt(ESaveDataKeyInt.Coins, 60);
			RunToResults();
			// Zero coins earned on this run, and the bar shows 50/50.
			Assert.Equal("50/50", Coins.gatchaBarController.gatchaBarText.text);
			Run("click GatchaButton", "seconds 1.1");
			Assert.Equal(EScreenType.CharacterStore, UI_Controller.Instance.m_eCurrentScreen);
			Assert.Equal(10, Saved(ESaveDataKeyInt.Coins));
			// At 2.6 s the spin is still going; by 5.6 s it has ended.
			Run("seconds 1.5");
			Assert.True(Store.DoingGatcha);
			Run("seconds 3");
			Assert.False(Store.DoingGatcha);
			UI_HorseProperties tWon = Store.m_tCurrentCharacterStoreObject.m_tHorsePropertiesObject;
			Assert.True(tWon.m_bUnlocked);
			Assert.False(tWon.m_bDonutDoubler);
			// Two unlocked cars: the default one and the car won.
			Assert.Equal(2, Store.CalcNumUnlockedCars(out _));
			Assert.Equal(tWon.m_sPrefabName, SaveData.Instance.GetString(ESaveDataKeyString.Player));
			Assert.Equal(1, Saved(ESaveDataKeyInt.CurrentGatchaIndex));
			// The ladder moves to step 1, whose price is 100.
			Assert.Equal(100, UnityEngine.Object.FindObjectOfType<GatchaManager>().GetCurrentGatchaPrice());
			Run("click BackButton", "seconds 2");
			// Leaving the store charges nothing more and takes no car back.
			Assert.Equal(10, Saved(ESaveDataKeyInt.Coins));
			Assert.Equal(2, Store.CalcNumUnlockedCars(out _));
		}

		[Theory]
		[InlineData(0, 50)]
		[InlineData(3, 400)]
		[InlineData(7, 400)]
		public void TheGatchaPriceFollowsTheSavedLadderStepAndStaysAtItsTop(int iStep, int iPrice)
		{
			Begin();
			SaveData.Instance.SetInt(ESaveDataKeyInt.CurrentGatchaIndex, iStep);
			// Restarting the host makes the game read the saved step at startup; 7 is past the
			// ladder's end and costs the same 400 as step 3.
			m_tHost.Start();
			Begin();
			Assert.Equal(iPrice, UnityEngine.Object.FindObjectOfType<GatchaManager>().GetCurrentGatchaPrice());
		}

		[Theory]
		[InlineData(49, false, true, false)]
		[InlineData(50, false, true, true)]
		[InlineData(0, true, false, false)]
		public void TheGatchaButtonIsPressableWithThePriceAndHidesWhenNoCarIsLeft(int iCoins, bool bAllOwned, bool bShown, bool bPressable)
		{
			Begin();
			SaveData.Instance.SetInt(ESaveDataKeyInt.Coins, iCoins);
			if (bAllOwned)
			{
				// Owning these three hides the button even though the Donut Van stays locked.
				Array.ForEach(new string[] { "Car_Hatchback", "Car_Camper", "Car_Limo" }, UI_Controller.Instance.UnlockCharacter);
			}
			RunToResults();
			UnityEngine.UI.Button tButton = Coins.gatchaBarController.GatchaButton;
			Assert.Equal(bShown, tButton.gameObject.activeSelf);
			// A hidden button counts as not pressable, whatever its interactable flag says.
			Assert.Equal(bPressable, bShown && tButton.interactable);
		}

		[Fact]
		public void TheDailyWheelShowsWhenReadyPaysTheSegmentItStopsOnSavesTheCoinsAndThenWaitsForTheNextDay()
		{
			Begin();
			// With no saved day, the wheel is ready on the first start.
			Assert.True(Wheel.m_tDailyRewardObjects[0].activeSelf);
			SpinTo(3);
			Assert.Equal(UI_DailyRewardManager.EDailyRewardState.Ready, Wheel.m_eState);
			Assert.Equal("50 coins!", Wheel.m_tRewardText.text);
			Run("click ClaimButton", "seconds 1.1");
			Assert.Equal(UI_DailyRewardManager.EDailyRewardState.Timer, Wheel.m_eState);
			Assert.True(Wheel.m_tTimerObjects[0].activeSelf);
			Assert.False(Wheel.m_tDailyRewardObjects[0].activeSelf);
			// The countdown starts just under a full day after the claim.
			Assert.StartsWith("23:59:", Wheel.m_tTimerText.text);
			Restart();
			Begin();
			// Both the 50 coins and the claimed day survive the restart.
			Assert.Equal(50, Saved(ESaveDataKeyInt.Coins));
			Assert.Equal(UI_DailyRewardManager.EDailyRewardState.Timer, Wheel.m_eState);
		}

		// segment 2 is the car: a locked car is won, an owned one pays the backup coins; segment 4 spins again
		[Theory]
		[InlineData(2, false, "You won Car_Hatchback!", 0, UI_DailyRewardManager.EDailyRewardState.Collect)]
		[InlineData(2, true, "Car_Hatchback is yours already: 50 coins!", 50, UI_DailyRewardManager.EDailyRewardState.Collect)]
		[InlineData(4, false, "Free spin!", 0, UI_DailyRewardManager.EDailyRewardState.Showing)]
		public void TheWheelsCarAndFreeSpinPrizes(int iSegment, bool bOwned, string sText, int iCoins, UI_DailyRewardManager.EDailyRewardState eAfter)
		{
			Begin();
			// Only The Hatchback is left in the wheel's car list, so the car segment can name no
			// other car.
			Wheel.m_tAllHorseProperties.RemoveAll(c => c.m_sPrefabName != "Car_Hatchback");
			if (bOwned)
			{
				UI_Controller.Instance.UnlockCharacter("Car_Hatchback");
			}
			SpinTo(iSegment);
			Assert.Equal(sText, Wheel.m_tRewardText.text);
			Run("click ClaimButton");
			Assert.Equal(eAfter, Wheel.m_eState);
			Assert.Equal(iCoins, Saved(ESaveDataKeyInt.Coins));
			// Car 1 ends up unlocked only on segment 2, whether it was owned before or won here.
			Assert.Equal(iSegment == 2, Car(1).m_bUnlocked);
			// The current car changes only when the car is newly won; the backup coins leave the
			// default car.
			Assert.Equal(iSegment == 2 && !bOwned ? "Car_Hatchback" : "Car_Default", Logic.CurrentCarController.m_sPrefabName);
		}

		// the wheel and the free gift keep one day; a missing day counts as a day ago (the first day is rewarded)
		[Theory]
		[InlineData(-86401.0, true)]
		[InlineData(-86000.0, false)]
		[InlineData(double.NaN, true)]
		public void TheDailyRewardsAreReadyOnceTheirIntervalHasPassed(double dSecondsAgo, bool bReady)
		{
			Begin();
			// The day is written with DateTime.ToString, in the current culture; NaN stands for an
			// empty saved day.
			SaveData.Instance.SetString(ESaveDataKeyString.DailyRewardDay, double.IsNaN(dSecondsAgo) ? "" : DateTime.UtcNow.AddSeconds(dSecondsAgo).ToString());
			// One second past 86400 s is ready; 86000 s is not.
			Assert.Equal(bReady, Wheel.ShouldDisplay());
			Assert.Equal(bReady, Gift.IsRewardReady());
		}

		// the day the wheel's claim saves is read the same by the wheel and the free gift after the device's culture changes
		[Fact]
		public void TheDailyRewardsReadTheirSavedDayAfterTheCultureChanges()
		{
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			Begin();
			SpinTo(3);
			Run("click ClaimButton", "seconds 1.1");
			// The th-TH culture's default calendar is the Thai Buddhist one, so its years differ
			// from en-US's for the same day.
			CultureInfo.CurrentCulture = new CultureInfo("th-TH");
			Restart();
			Begin();
			Assert.Equal(UI_DailyRewardManager.EDailyRewardState.Timer, Wheel.m_eState);
			Assert.StartsWith("23:59:", Wheel.m_tTimerText.text);
			Assert.False(Gift.IsRewardReady());
		}

		// a smash before the caravan is in does nothing; mistakes in the commands are logged and the program goes on
		[Fact]
		public void TheFreeGiftDropsACaravanWhoseSmashGivesCoinsThatTheResultsBank()
		{
			Begin();
			RunToResults();
			Assert.True(Gift.readyObject.activeSelf);
			Run("click FreeGiftButton", "seconds 0.6");
			// The four lines run as one script, and exactly two of them log an exception; the
			// final wait still runs, which the caravan check below depends on.
			m_tHost.Execute(new System.IO.StringReader("click SmashButton\ncall UI_CoinCounterManager.SetInGameSoftCurrencyText x\nprint UI_CharacterStoreManager.m_tCharacterStoreObjects.9\nseconds 2.9"));
			Assert.Equal(2, EngineLoop.ExceptionsLogged);
			// GameHost.Read gets a value by a dotted path; 3.5 s after the click the caravan is at
			// y -200.
			Assert.Equal(-200f, ((GameObject)GameHost.Read("RewardScreenController.currentCaravan")).transform.position.y);
			Run("click SmashButton", "seconds 2.5");
			int iReward = int.Parse(Gift.rewardText.text);
			// The shown reward is one of the gift's listed amounts.
			Assert.Contains(iReward, Gift.rewards);
			Run("click CollectButton", "seconds 0.5");
			Assert.Equal(EScreenType.GameOver, UI_Controller.Instance.m_eCurrentScreen);
			Results();
			// Coins started at 0, so after Results the saved total equals the reward.
			Assert.Equal(iReward, Saved(ESaveDataKeyInt.Coins));
			Assert.False(Gift.IsRewardReady());
			Assert.False(Gift.readyObject.activeSelf);
		}

		// the gift when ready; else the doubler until owned, then a locked car for cash; the timer in the gift's last 5 minutes
		[Theory]
		[InlineData(-86400.0, false, "FreeGiftReady")]
		[InlineData(-10.0, false, "DoublerPromo")]
		[InlineData(-10.0, true, "CarPromo")]
		[InlineData(-86200.0, true, "FreeGiftWait")]
		public void TheResultsPromoPicksTheGiftTheDoublerALockedCarOrTheTimer(double dSecondsAgo, bool bDoubler, string sShown)
		{
			Begin();
			// 86400 s ago is a full day; 86200 s leaves 200 s, which is inside the last 5 minutes.
			SaveData.Instance.SetString(ESaveDataKeyString.DailyRewardDay, DateTime.UtcNow.AddSeconds(dSecondsAgo).ToString());
			SaveData.Instance.SetBool(ESaveDataKeyBool.OwnsDoubler, bDoubler);
			ResultsPromoController tPromo = Coins.resultsPromoCont;
			tPromo.CheckToShowRewardBar();
			GameObject[] tShown = Array.FindAll(new GameObject[] { Gift.readyObject, Gift.waitObject, tPromo.donutDoublerPromoObject, tPromo.regularPromoObject }, o => o.activeSelf);
			// Exactly one of the four objects may be active, and its name tells which one was
			// picked.
			Assert.Equal(sShown, Assert.Single(tShown).name);
		}

		// coins counted over several frames: the promo is picked once (a second pick would show the timer)
		[Fact]
		public void CountedCoinsOnTheResultsPickThePromoOnce()
		{
			Begin();
			// Today's day with the doubler owned means the car promo; a second pick would show the
			// timer instead.
			SaveData.Instance.SetString(ESaveDataKeyString.DailyRewardDay, DateTime.UtcNow.ToString());
			SaveData.Instance.SetBool(ESaveDataKeyBool.OwnsDoubler, true);
			RunToResults(2);
			Run("seconds 2");
			Assert.Equal(2, Saved(ESaveDataKeyInt.Coins));
			Assert.True(Coins.resultsButtons.isActiveAndEnabled);
			Assert.True(Coins.resultsPromoCont.regularPromoObject.activeSelf);
		}

		[Fact]
		public void TheInAppWarningShowsOnTheFirstStartOnlyAndItsOkGoesOnToTheTutorial()
		{
			// 3.6 s covers the splash plus half a second in the game scene; Begin is not called,
			// so the tutorial flag is left as it was saved.
			Run("seconds 3.6");
			PopUpGenericController tPopUp = Store.popUpCont;
			Assert.True(tPopUp.PopUpScreen.isActiveAndEnabled);
			Assert.Equal("In-app purchases", tPopUp.header.text);
			Run("click PopUpOkButton", "seconds 0.5");
			Assert.False(tPopUp.PopUpScreen.isActiveAndEnabled);
			Assert.Equal(EScreenType.InteractiveFTUE, UI_Controller.Instance.m_eCurrentScreen);
			Restart();
			Run("seconds 3.6");
			// After the restart the saved answer keeps the popup closed.
			Assert.False(Store.popUpCont.PopUpScreen.isActiveAndEnabled);
		}

		// the criteria: 600 s played, 2 runs this session, a rewarded video, a score of 15
		[Theory]
		[InlineData(600, 2, 1, 15, true)]
		[InlineData(0, 2, 1, 15, false)]
		[InlineData(600, 1, 1, 15, false)]
		[InlineData(600, 2, 0, 15, false)]
		[InlineData(600, 2, 1, 14, false)]
		public void ThePushAskShowsOnceItsCriteriaAreMetAndNotAgainOnceAnswered(int iPlayed, int iRuns, int iVideos, int iScore, bool bAsked)
		{
			Begin();
			// Two passes: the first may ask, and the second, after a host restart, must not.
			for (int i = 0; i < 2; i++)
			{
				UnityShared.Analytics.AnalyticsManager.Get().m_analyticsData.totalGameTime = iPlayed;
				SaveData.Instance.SetInt(ESaveDataKeyInt.IncentivisedAdsWatched, iVideos);
				Run("click PlayButton", "seconds 0.5", "tap", "seconds 4");
				// Set after the run and before Results, so the results read these values.
				UI_Controller.Instance.coreLoopsThisSession = iRuns;
				TheLogic.Instance.Score = iScore;
				Results();
				PopUpChoiceController tAsk = Coins.popUpChoiceCont;
				Assert.Equal(bAsked && i == 0, tAsk.PopUpChoiceScreen.isActiveAndEnabled);
				// While the ask is shown, the results buttons are hidden.
				Assert.Equal(!bAsked || i == 1, Coins.resultsButtons.isActiveAndEnabled);
				// No is clicked even when nothing was asked; the results buttons must be up either
				// way.
				Run("click No");
				Assert.True(Coins.resultsButtons.isActiveAndEnabled);
				// The flag is set only when the ask was shown and answered.
				Assert.Equal(bAsked, SaveData.Instance.GetBool(ESaveDataKeyBool.AskedForPushNotifications));
				m_tHost.Start();
				Begin();
			}
		}
	}
}
